// Part of the plain stand-in for the Unity engine (not the engine itself).
using System;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1,
        HideInInspector = 2,
        DontSaveInEditor = 4,
        NotEditable = 8,
        DontSaveInBuild = 16,
        DontUnloadUnusedAsset = 32,
        DontSave = 52,
        HideAndDontSave = 61
    }

    // Base of everything the engine owns. Once destroyed (at the end of the frame that asked for it)
    // an Object equals null and is false as a bool, as in Unity.
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string objectName = "";
        [NonSerialized] public HideFlags hideFlags;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value ?? ""; }
        }

        static bool Alive(Object o) { return (object)o != null && !o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            if ((object)a == (object)b) return true;
            if ((object)a == null) return !Alive(b);
            if ((object)b == null) return !Alive(a);
            return false;
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return Alive(o); }

        public override bool Equals(object other)
        {
            if (other == null) return !Alive(this);
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        internal Object ShallowCopy() { Object o = (Object)MemberwiseClone(); o.destroyed = false; return o; }

        // A GameObject (or a component's GameObject) is cloned with its whole hierarchy, active in the scene.
        public static Object Instantiate(Object original) { return Engine.Instantiate(original); }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

        // Takes effect at the end of the current frame.
        public static void Destroy(Object obj) { Engine.QueueDestroy(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if ((object)go == null && target is Component) go = ((Component)target).gameObject;
            if (go == null) return;
            go.transform.root.gameObject.dontDestroyOnLoad = true;
        }

        // Active scene objects only; objects flagged DontSave are not returned, as in Unity.
        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in Engine.LiveSceneObjects())
            {
                if (!go.activeInHierarchy || (go.hideFlags & HideFlags.DontSave) != 0) continue;
                foreach (Component c in go.components)
                    if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            }
            return null;
        }
    }
}
