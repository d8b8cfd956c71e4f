// Part of the plain stand-in for the Unity engine (not the engine itself).
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] GameObject owner;

        internal void Attach(GameObject go) { owner = go; }

        /// <summary>
        /// A destroyed component still gives back its old object here, unlike Unity, which throws a
        /// MissingReferenceException when the gameObject of a destroyed component is read.
        /// </summary>
        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return (object)owner == null ? null : owner.transform; } }

        public override string name
        {
            get { return (object)owner == null ? "" : owner.name; }
            set { if ((object)owner != null) owner.name = value; }
        }

        public string tag
        {
            get { return owner.tag; }
            set { owner.tag = value; }
        }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
    }

    public class Behaviour : Component
    {
        [NonSerialized] internal bool enabledField = true;

        public bool enabled
        {
            get { return enabledField; }
            set
            {
                if (enabledField == value) return;
                enabledField = value;
                MonoBehaviour mb = this as MonoBehaviour;
                if ((object)mb != null) Engine.EnabledChanged(mb);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return enabledField && !destroyed && gameObject.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        // Engine bookkeeping: Awake done, Start done, OnEnable state.
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool started;
        [NonSerialized] internal bool enabledState;

        // Runs the routine at once up to its first yield, then once a frame after Update.
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }

        // The named method (private or public) takes the one argument and returns the routine.
        public Coroutine StartCoroutine(string methodName, object value)
        {
            for (Type t = GetType(); t != null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != methodName || m.GetParameters().Length != 1) continue;
                    return StartCoroutine((IEnumerator)m.Invoke(this, new object[] { value }));
                }
            }
            Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
            return null;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal double resumeAt;
        internal int lastFrame;
        internal bool done;
    }
}
