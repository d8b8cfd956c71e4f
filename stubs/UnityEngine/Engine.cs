// Part of the plain stand-in for the Unity engine (not the engine itself): the host's entry and the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public static string streamingAssetsPath;
        public static string persistentDataPath;
        public static string resourcesPath;
        public static bool quitRequested;
        public static int frameCount;

        // ---- state ----
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<MonoBehaviour> heldAwake = new List<MonoBehaviour>();
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
        static int holdAwake;
        static string pendingScene;
        internal static double time;
        internal static float deltaTime;

        internal struct InputState
        {
            public Vector3 mousePosition;
            public bool buttonDown, buttonUp, buttonHeld, pointerOverUI;
            public HashSet<KeyCode> keysUp;
        }
        internal static InputState input;
        static InputState nextInput;
        static bool hasNextInput;

        public static GameObject CreatePrefab(string path)
        {
            string n = path;
            int cut = n.LastIndexOf('/');
            if (cut >= 0) n = n.Substring(cut + 1);
            GameObject go = new GameObject(n);
            go.isPrefabAsset = true;
            prefabs[path] = go;
            return go;
        }

        public static void SetInput(Vector3 mousePosition, bool buttonDown, bool buttonUp, bool buttonHeld,
                                    IEnumerable<KeyCode> keysUp, bool pointerOverUI)
        {
            nextInput.mousePosition = mousePosition;
            nextInput.buttonDown = buttonDown;
            nextInput.buttonUp = buttonUp;
            nextInput.buttonHeld = buttonHeld;
            nextInput.pointerOverUI = pointerOverUI;
            nextInput.keysUp = keysUp == null ? new HashSet<KeyCode>() : new HashSet<KeyCode>(keysUp);
            hasNextInput = true;
        }

        public static void RunFrame(float deltaTime)
        {
            Engine.deltaTime = deltaTime;
            time += deltaTime;
            frameCount++;
            if (hasNextInput) input = nextInput;
            hasNextInput = false;

            // A loaded scene's duplicates that destroy themselves in Awake go before any Start, as in Unity.
            if (pendingScene != null) { LoadPendingScene(); ApplyDestroys(); }

            // Start, until no behaviour is left waiting (a Start may add components).
            for (bool again = true; again; )
            {
                again = false;
                foreach (MonoBehaviour mb in behaviours.ToArray())
                {
                    if (mb.started || !mb.awoken || !mb.isActiveAndEnabled) continue;
                    mb.started = true;
                    Call(mb, "Start");
                    again = true;
                }
            }

            // Update is the only per-frame message sent here; FixedUpdate and LateUpdate are never
            // called, unlike Unity, which sends both in its frame loop.
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.started && mb.isActiveAndEnabled) Call(mb, "Update");

            RunCoroutines();
            ApplyDestroys();

            // The frame's input is used up; the pointer stays where it was.
            input.buttonDown = input.buttonUp = input.buttonHeld = false;
            input.keysUp = null;
        }

        public static IEnumerable<GameObject> SceneObjects
        {
            get
            {
                List<GameObject> list = new List<GameObject>();
                foreach (GameObject go in objects)
                    if (go.InScene) list.Add(go);
                return list;
            }
        }

        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            pendingDestroy.Clear();
            heldAwake.Clear();
            prefabs.Clear();
            Resources.Clear();
            holdAwake = 0;
            pendingScene = null;
            SceneManager.Clear();
            time = 0;
            deltaTime = 0;
            frameCount = 0;
            input = new InputState();
            nextInput = new InputState();
            hasNextInput = false;
            quitRequested = false;
            EventSystem.current = null;
            Camera.all.Clear();
            Screen.Clear();
            AudioListener.volume = 1f;
            Cursor.texture = null;
        }

        // ---- registry ----
        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        // Scene objects not yet destroyed, in creation order (a copy, safe against changes).
        internal static List<GameObject> LiveSceneObjects()
        {
            List<GameObject> list = new List<GameObject>(objects.Count);
            foreach (GameObject go in objects)
                if (go.InScene) list.Add(go);
            return list;
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (type == typeof(Transform) || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("AddComponent: cannot add " + type);
                return null;
            }
            // RequireComponent attributes are not looked at here, unlike Unity, which adds the
            // required components along with the new one.
            Component c = (Component)Activator.CreateInstance(type, true);
            c.Attach(go);
            go.components.Add(c);
            if (c is Camera) Camera.all.Add((Camera)c);
            MonoBehaviour mb = c as MonoBehaviour;
            if ((object)mb != null)
            {
                behaviours.Add(mb);
                if (go.activeInHierarchy) Wake(mb);
            }
            if (c is PolygonCollider2D) ((PolygonCollider2D)c).TakeShape();
            return c;
        }

        // ---- lifecycle ----
        static readonly Dictionary<string, Dictionary<Type, MethodInfo>> messageCache = new Dictionary<string, Dictionary<Type, MethodInfo>>();

        static MethodInfo FindMessage(Type type, string message)
        {
            Dictionary<Type, MethodInfo> byType;
            if (!messageCache.TryGetValue(message, out byType))
                messageCache[message] = byType = new Dictionary<Type, MethodInfo>();
            MethodInfo found;
            if (byType.TryGetValue(type, out found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == message && m.GetParameters().Length == 0 && !m.ContainsGenericParameters) { found = m; break; }
            byType[type] = found;
            return found;
        }

        // Calls a message if the behaviour's class has it; a script's exception is logged, as Unity does.
        internal static void Call(MonoBehaviour mb, string message)
        {
            MethodInfo m = FindMessage(mb.GetType(), message);
            if (m == null) return;
            // A message that returns IEnumerator, such as a coroutine Start, is only called, so
            // its body never runs, unlike Unity, which starts it as a coroutine.
            try { m.Invoke(mb, null); }
            catch (TargetInvocationException e) { LogException(e.InnerException ?? e); }
        }

        internal static void LogException(Exception e) { Debug.LogError(e.ToString()); }

        // Awake once, then the enabled notification, for a behaviour whose object is active in the hierarchy.
        // While held (a scene being built, a clone being made) it waits; objects kept out of scenes
        // (HideFlags.DontSave) never wait.
        static void Wake(MonoBehaviour mb)
        {
            if (holdAwake > 0 && (mb.gameObject.hideFlags & HideFlags.DontSave) == 0)
            {
                if (!heldAwake.Contains(mb)) heldAwake.Add(mb);
                return;
            }
            if (mb.destroyed || !mb.gameObject.activeInHierarchy) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            SyncEnabled(mb);
        }

        /// <summary>
        /// Only records the enabled state and tells an EventSystem; scripts get no OnEnable or
        /// OnDisable message, unlike Unity, which sends both.
        /// </summary>
        static void SyncEnabled(MonoBehaviour mb)
        {
            bool on = mb.awoken && mb.isActiveAndEnabled;
            if (on == mb.enabledState) return;
            mb.enabledState = on;
            if (mb is EventSystem) ((EventSystem)mb).EnabledChanged(on);
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (mb.awoken) SyncEnabled(mb);
        }

        static void HoldAwake() { holdAwake++; }

        static void ReleaseAwake()
        {
            if (--holdAwake > 0) return;
            MonoBehaviour[] list = heldAwake.ToArray();
            heldAwake.Clear();
            foreach (MonoBehaviour mb in list) Wake(mb);
        }

        // The object's subtree became active (awake what was never awoken) or inactive in the hierarchy.
        internal static void ActiveChanged(GameObject go, bool active)
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (Component c in go.components)
                if (c is MonoBehaviour) list.Add((MonoBehaviour)c);
            foreach (Transform child in go.transform.children) Collect(child, list);
            foreach (MonoBehaviour mb in list)
            {
                if (active) Wake(mb);
                else
                {
                    SyncEnabled(mb);
                    foreach (Coroutine co in coroutines)
                        if ((object)co.owner == mb) co.done = true;
                }
            }
        }

        static void Collect(Transform t, List<MonoBehaviour> list)
        {
            if (!t.gameObject.activeSelf) return;
            foreach (Component c in t.gameObject.components)
                if (c is MonoBehaviour) list.Add((MonoBehaviour)c);
            foreach (Transform child in t.children) Collect(child, list);
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines)
                if ((object)co.owner == owner) co.done = true;
        }

        static void Step(Coroutine co)
        {
            co.lastFrame = frameCount;
            co.resumeAt = 0;
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { LogException(e); more = false; }
            if (!more) { co.done = true; return; }
            object y = co.routine.Current;
            // Only WaitForSeconds delays a routine; any other yielded value, including null, a
            // Coroutine or a nested IEnumerator, resumes it on the next frame, unlike Unity, which
            // waits for a yielded Coroutine or IEnumerator to finish.
            if (y is WaitForSeconds) co.resumeAt = time + ((WaitForSeconds)y).seconds;
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
                if (co.lastFrame == frameCount) continue;
                if (time < co.resumeAt) continue;
                Step(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        // ---- destroy ----
        internal static void QueueDestroy(Object obj)
        {
            if (obj == null) return;
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
                return;
            }
            if (!pendingDestroy.Contains(obj)) pendingDestroy.Add(obj);
        }

        static void ApplyDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                Object[] list = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object o in list) DestroyNow(o);
            }
            Compact();
        }

        /// <summary>
        /// No OnDestroy message is sent to destroyed behaviours, unlike Unity, which calls it on
        /// each one.
        /// </summary>
        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            GameObject go = o as GameObject;
            if ((object)go != null)
            {
                bool wasActive = go.activeInHierarchy;
                if (wasActive) { go.SetActiveRaw(false); ActiveChanged(go, false); }
                go.transform.DetachRaw();
                DestroyTree(go);
                return;
            }
            Component c = o as Component;
            if ((object)c != null)
            {
                c.destroyed = true;
                if (c is MonoBehaviour)
                {
                    MonoBehaviour mb = (MonoBehaviour)c;
                    SyncEnabled(mb);
                    StopCoroutines(mb);
                }
                if ((object)c.gameObject != null) c.gameObject.components.Remove(c);
                return;
            }
            o.destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
            go.destroyed = true;
            foreach (Component c in go.components)
            {
                c.destroyed = true;
                if (c is MonoBehaviour)
                {
                    MonoBehaviour mb = (MonoBehaviour)c;
                    if (mb.enabledState) SyncEnabled(mb);
                    StopCoroutines(mb);
                }
            }
        }

        // Drops destroyed objects from the engine's lists.
        static void Compact()
        {
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            Camera.all.RemoveAll(c => c.destroyed);
        }

        // ---- scenes ----
        internal static void RequestScene(string name) { pendingScene = name; }

        static void LoadPendingScene()
        {
            string name = pendingScene;
            pendingScene = null;
            foreach (GameObject go in objects.ToArray())
            {
                if (go.destroyed || !go.InScene || (object)go.transform.parent != null) continue;
                if (go.dontDestroyOnLoad || (go.hideFlags & HideFlags.DontSave) != 0) continue;
                DestroyNow(go);
            }
            Compact();
            SceneManager.SetActive(name);
            HoldAwake();
            try { SceneManager.RaiseLoaded(); }
            finally { ReleaseAwake(); }
        }

        // ---- instantiate ----
        internal static Object Instantiate(Object original)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject;
            if ((object)srcGo == null && original is Component) srcGo = ((Component)original).gameObject;
            if ((object)srcGo == null)
            {
                Object copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return copy;
            }

            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<Component[]> pairs = new List<Component[]>();
            HoldAwake();
            GameObject clone;
            try
            {
                clone = CloneTree(srcGo, null, map, pairs);
                clone.name = srcGo.name + "(Clone)";
                foreach (Component[] p in pairs) CopyFields(p[0], p[1], map);
            }
            finally { ReleaseAwake(); }
            if (original is GameObject) return clone;
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<Component[]> pairs)
        {
            GameObject dst = new GameObject(src.name);
            dst.tag = src.tag;
            dst.SetActiveRaw(src.activeSelf);
            map[src] = dst;
            Transform st = src.transform, dt = dst.transform;
            map[st] = dt;
            if ((object)parent != null) dt.SetParent(parent, false);
            dt.localPos = st.localPos;
            dt.localRot = st.localRot;
            dt.localScl = st.localScl;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component d = AddComponent(dst, c.GetType());
                map[c] = d;
                pairs.Add(new Component[] { c, d });
            }
            foreach (Transform child in st.children) CloneTree(child.gameObject, dt, map, pairs);
            return dst;
        }

        // Serialized fields as Unity copies them: public fields of the game's scripts, every field of the
        // stand-in's own components; references into the copied hierarchy go to the copy's own parts.
        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            bool builtin = src.GetType().Assembly == typeof(Engine).Assembly;
            for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || f.IsLiteral) continue;
                    // Private fields marked SerializeField are skipped for the game's scripts,
                    // unlike Unity, which copies them like public ones.
                    if (!builtin && !f.IsPublic) continue;
                    if (!Serializable(f.FieldType)) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map));
                }
            }
            if (src is Behaviour) ((Behaviour)dst).enabledField = ((Behaviour)src).enabledField;
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && Serializable(t.GetElementType());
            // A list of lists or of arrays passes this check, unlike Unity, which serializes
            // neither.
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (t.IsValueType && t.Assembly == typeof(Engine).Assembly) return true;
            if (t.IsGenericType || t.IsInterface || t.IsAbstract || typeof(Delegate).IsAssignableFrom(t)) return false;
            return t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly;
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            if (v == null) return null;
            Object o = v as Object;
            if ((object)o != null)
            {
                Object m;
                return map.TryGetValue(o, out m) ? m : o;
            }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string) return v;
            Array a = v as Array;
            if (a != null)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
                return copy;
            }
            IList list = v as IList;
            if (list != null)
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object e in list) copy.Add(CopyValue(e, map));
                return copy;
            }
            if (t.Assembly == typeof(Engine).Assembly) return v;
            object c = t.IsValueType ? Activator.CreateInstance(t)
                     : t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                       ? Activator.CreateInstance(t, true)
                       : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsLiteral && (f.IsPublic || t.IsValueType) && Serializable(f.FieldType))
                        f.SetValue(c, CopyValue(f.GetValue(v), map));
            return c;
        }
    }
}
