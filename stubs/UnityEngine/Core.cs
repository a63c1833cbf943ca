// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour and the
// engine loop that runs their life cycle (Awake, OnEnable, Start, Update, OnDisable, OnDestroy,
// OnApplicationQuit), Invoke, SendMessage, Instantiate's copy and delayed Destroy, headless, frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    /// <summary>
    /// The header text is dropped here, while Unity's HeaderAttribute keeps it in its header field
    /// for the Inspector.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] private string _name = string.Empty;
        [NonSerialized] private static int _nextId;
        [NonSerialized] private readonly int _id = ++_nextId;

        public virtual string name { get => _name; set => _name = value; }

        public int GetInstanceID() => _id;

        public override string ToString() => name + " (" + GetType().Name + ")";
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override int GetHashCode() => _id;

        private static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.Instantiate(original, parent, false, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Engine.Instantiate(original, null, false, position, rotation);

        public static void Destroy(Object obj, float t = 0f) => Engine.Destroy(obj, t);
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // Here a child object sends its whole root to the kept scene, while Unity accepts only
            // root objects or components on them and logs a warning for any other object.
            if (go != null) go.transform.root.gameObject.sceneHandle = SceneManagement.SceneManager.DontDestroyHandle;
        }

        public static Object FindObjectOfType(Type type) => Engine.AllLiveObjects().SelectMany(g => g.components).FirstOrDefault(c => type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy);
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal Transform _transform;
        [NonSerialized] internal bool activeSelfFlag = true;
        [NonSerialized] internal bool wasActive;
        /// <summary>A prefab template loaded from Resources: never alive, never in a scene.</summary>
        [NonSerialized] internal bool isAsset;
        [NonSerialized] internal int sceneHandle;

        /// <summary>
        /// Any string is accepted as a tag here, while Unity's tag setter throws for a tag that is
        /// not defined in the project's tag list.
        /// </summary>
        public string tag = "Untagged";

        public GameObject(string name) : this(name, false, Type.EmptyTypes) { }
        public GameObject(string name, params Type[] components) : this(name, false, components) { }

        internal GameObject(string name, bool asset, Type[] componentTypes)
        {
            this.name = name;
            isAsset = asset;
            _transform = componentTypes.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            _transform.gameObject = this;
            components.Add(_transform);
            if (!asset) Engine.AddRoot(this);
            foreach (Type t in componentTypes)
            {
                if (t != typeof(Transform) && t != typeof(RectTransform)) AddComponent(t);
            }
            if (!asset) Engine.RefreshActive(this);
        }

        public Transform transform => _transform;
        public GameObject gameObject => this;
        public bool activeSelf => activeSelfFlag;
        public bool activeInHierarchy => !isAsset && !destroyed && activeSelfFlag && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            activeSelfFlag = value;
            if (!isAsset) Engine.RefreshActive(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (!isAsset && wasActive) Engine.Activate(c);
            return c;
        }

        public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> result = new List<T>();
            Collect(this, includeInactive, result);
            return result.ToArray();
        }

        private static void Collect<T>(GameObject go, bool includeInactive, List<T> result)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            result.AddRange(go.GetComponents<T>());
            foreach (Transform child in go._transform.children.ToArray()) Collect(child.gameObject, includeInactive, result);
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null);
        /// <summary>
        /// A name with no matching method is skipped silently here, and inactive objects still
        /// receive the message. Unity's default SendMessage logs an error when nothing receives it,
        /// and it sends no messages to inactive objects.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToArray())
            {
                Engine.Call(mb, methodName, value, true);
            }
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject _gameObject;

        public GameObject gameObject { get => _gameObject; internal set => _gameObject = value; }
        public Transform transform => _gameObject._transform;
        public override string name { get => _gameObject.name; set => _gameObject.name = value; }
        public string tag { get => _gameObject.tag; set => _gameObject.tag = value; }

        public Component GetComponent(Type type) => _gameObject.GetComponent(type);
        public T GetComponent<T>() => _gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => _gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        [NonSerialized] internal bool enabledFlag = true;

        public bool enabled
        {
            get => enabledFlag;
            set
            {
                if (enabledFlag == value) return;
                enabledFlag = value;
                if (this is MonoBehaviour mb && !_gameObject.isAsset) Engine.EnabledChanged(mb);
            }
        }

        public bool isActiveAndEnabled => enabledFlag && _gameObject != null && _gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started, enabledCalled;
        [NonSerialized] internal List<KeyValuePair<float, string>> invokes;

        public void Invoke(string methodName, float time)
        {
            (invokes ??= new List<KeyValuePair<float, string>>()).Add(new KeyValuePair<float, string>(Time.time + time, methodName));
        }
    }

    /// <summary>
    /// The frame loop for the host and the tests. Step() runs one frame: time, input edges, Start,
    /// Update, coroutines, video ends, invokes, delayed destroys, 2D physics, the layout pass, then a
    /// pending scene load.
    /// </summary>
    public static class Engine
    {
        private static readonly List<GameObject> _roots = new List<GameObject>();
        private static readonly List<MonoBehaviour> _live = new List<MonoBehaviour>();
        private static readonly List<KeyValuePair<float, Object>> _destroyQueue = new List<KeyValuePair<float, Object>>();
        private static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();

        public static int ErrorCount { get; private set; }

        public static IEnumerable<GameObject> RootObjects => _roots.Where(r => !r.destroyed).ToArray();

        public static void LogException(Exception e)
        {
            if (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
            ErrorCount++;
            Console.Error.WriteLine("Exception: " + e);
        }

        public static void Step()
        {
            // Every frame advances by the same step, 1/targetFrameRate or 1/60 when no rate is set
            // (60 gives about 0.0167 s). Unity's deltaTime is measured elapsed time, so it varies
            // from frame to frame.
            float dt = 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
            Time.Advance(dt);
            Input.NextFrame();

            MonoBehaviour[] live = _live.ToArray();
            foreach (MonoBehaviour mb in live)
            {
                if (!mb.destroyed && !mb.started && mb.isActiveAndEnabled)
                {
                    mb.started = true;
                    Call(mb, "Start", null, false);
                }
            }
            // Only Start and Update run from script messages in a frame. LateUpdate and
            // FixedUpdate, which Unity also calls, are never looked up here.
            foreach (MonoBehaviour mb in live) if (!mb.destroyed && mb.started && mb.isActiveAndEnabled) Call(mb, "Update", null, false);

            MEC.Timing.Step();
            Video.VideoPlayer.StepAll();

            foreach (MonoBehaviour mb in _live.ToArray())
            {
                if (mb.invokes == null || mb.destroyed) continue;
                foreach (KeyValuePair<float, string> inv in mb.invokes.Where(i => i.Key <= Time.time).ToArray())
                {
                    mb.invokes.Remove(inv);
                    Call(mb, inv.Value, null, false);
                }
            }

            foreach (KeyValuePair<float, Object> d in _destroyQueue.Where(d => d.Key <= Time.time).ToArray())
            {
                _destroyQueue.Remove(d);
                DestroyNow(d.Value);
            }

            Physics2D.Simulate(dt);

            foreach (MonoBehaviour mb in _live.ToArray())
            {
                // Every active, enabled controller is laid out again on every frame. Unity
                // rebuilds only the layouts that were marked dirty.
                if (!mb.destroyed && mb.isActiveAndEnabled && mb is UI.ILayoutController layout)
                {
                    try
                    {
                        layout.SetLayoutHorizontal();
                        layout.SetLayoutVertical();
                    }
                    catch (Exception e) { LogException(e); }
                }
            }

            SceneManagement.SceneManager.ProcessPendingLoad();
        }

        /// <summary>Destroys every object and clears the loop's state, for a fresh run.</summary>
        public static void Reset()
        {
            DestroyAll();
            _destroyQueue.Clear();
            Time.ResetTime();
            Input.ResetInput();
            Physics2D.ResetContacts();
            MEC.Timing.ResetStatics();
            Video.VideoPlayer.ResetStatics();
            SceneManagement.SceneManager.ResetScenes();
            Application.isQuitting = false;
            ErrorCount = 0;
        }

        internal static void DestroyAll()
        {
            // Objects that OnDisable or OnDestroy create meanwhile are destroyed too.
            while (_roots.Count > 0)
            {
                foreach (GameObject root in _roots.ToArray()) DestroyNow(root);
            }
        }

        internal static void Quit()
        {
            foreach (MonoBehaviour mb in _live.ToArray()) if (!mb.destroyed) Call(mb, "OnApplicationQuit", null, false);
            DestroyAll();
        }

        internal static IEnumerable<GameObject> AllLiveObjects()
        {
            foreach (GameObject root in _roots.ToArray())
            {
                foreach (GameObject go in Subtree(root)) yield return go;
            }
        }

        internal static IEnumerable<GameObject> Subtree(GameObject go)
        {
            yield return go;
            foreach (Transform child in go._transform.children.ToArray())
            {
                foreach (GameObject g in Subtree(child.gameObject)) yield return g;
            }
        }

        internal static void AddRoot(GameObject go)
        {
            if (go.isAsset || _roots.Contains(go)) return;
            go.sceneHandle = SceneManagement.SceneManager.ActiveHandle;
            _roots.Add(go);
        }

        internal static void RemoveRoot(GameObject go) => _roots.Remove(go);

        #region Life cycle
        internal static void RefreshActive(GameObject go)
        {
            bool now = go.activeInHierarchy;
            if (now == go.wasActive) return;
            go.wasActive = now;
            if (now)
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (!go.wasActive) return;
                    Activate(c);
                }
            }
            else
            {
                foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray()) Disable(mb);
            }
            foreach (Transform child in go._transform.children.ToArray()) RefreshActive(child.gameObject);
        }

        internal static void Activate(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.destroyed) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                _live.Add(mb);
                Call(mb, "Awake", null, false);
            }
            if (mb.enabledFlag && !mb.enabledCalled && mb.gameObject.wasActive && !mb.destroyed)
            {
                mb.enabledCalled = true;
                Call(mb, "OnEnable", null, false);
            }
        }

        private static void Disable(MonoBehaviour mb)
        {
            if (!mb.enabledCalled) return;
            mb.enabledCalled = false;
            Call(mb, "OnDisable", null, false);
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (mb.enabledFlag && mb.gameObject.wasActive) Activate(mb);
            else if (!mb.enabledFlag) Disable(mb);
        }

        /// <summary>Calls a message by name, public or private, declared on the type or a base type.</summary>
        internal static bool Call(MonoBehaviour mb, string methodName, object value, bool withValue)
        {
            MethodInfo m = FindMethod(mb.GetType(), methodName);
            if (m == null) return false;
            try
            {
                ParameterInfo[] ps = m.GetParameters();
                m.Invoke(mb, ps.Length == 0 ? null : new[] { withValue || value != null ? value : null });
            }
            catch (Exception e) { LogException(e); }
            return true;
        }

        private static MethodInfo FindMethod(Type type, string methodName)
        {
            if (_methods.TryGetValue((type, methodName), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length <= 1);
                if (found != null) break;
            }
            _methods[(type, methodName)] = found;
            return found;
        }
        #endregion

        #region Destroy
        internal static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            _destroyQueue.Add(new KeyValuePair<float, Object>(Time.time + t, obj));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go) DestroyGameObject(go);
            else if (obj is Transform tr) DestroyGameObject(tr.gameObject);
            else if (obj is Component c) DestroyComponent(c);
            else obj.destroyed = true;
        }

        private static void DestroyGameObject(GameObject go)
        {
            if (go.destroyed) return;
            if (go.wasActive)
            {
                go.activeSelfFlag = false;
                RefreshActive(go);
            }
            foreach (GameObject g in Subtree(go).Reverse())
            {
                foreach (Component c in g.components.ToArray()) DestroyComponent(c);
                g.destroyed = true;
            }
            if (go._transform.parent != null) go._transform.parent.children.Remove(go._transform);
            RemoveRoot(go);
        }

        private static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                Disable(mb);
                if (mb.awoken) Call(mb, "OnDestroy", null, false);
                _live.Remove(mb);
            }
            c.destroyed = true;
            c.gameObject.components.Remove(c);
        }
        #endregion

        #region Instantiate
        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) throw new ArgumentException("The Object you want to instantiate is null.");

            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CopyTree(source, map);
            clone.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map.ToArray())
            {
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            }

            _roots.Add(clone);
            clone.sceneHandle = SceneManagement.SceneManager.ActiveHandle;
            Transform ct = clone._transform;
            if (parent != null) ct.SetParentInternal(parent, false);
            if (position.HasValue)
            {
                ct.position = position.Value;
                ct.rotation = rotation.Value;
            }
            foreach (GameObject g in Subtree(clone)) g.isAsset = false;
            RefreshActive(clone);
            return original is GameObject ? clone : map[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name, true, source._transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            go.activeSelfFlag = source.activeSelfFlag;
            go.tag = source.tag;
            source._transform.CopyLocalTo(go._transform);
            map[source] = go;
            map[source._transform] = go._transform;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = go;
                if (c is Behaviour b) ((Behaviour)copy).enabledFlag = b.enabledFlag;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source._transform.children)
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy._transform.parentTransform = go._transform;
                go._transform.children.Add(childCopy._transform);
            }
            return go;
        }

        /// <summary>
        /// Copies what Unity serializes: public or [SerializeField] fields of the game's types, and
        /// every field of the stand-in's own types that is not [NonSerialized]. References into the
        /// copied hierarchy point into the copy.
        /// </summary>
        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            Assembly stubs = typeof(Engine).Assembly;
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly) continue;
                    if (t.Assembly != stubs && !IsSerialized(f)) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
        }

        internal static bool IsSerialized(FieldInfo f)
        {
            if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
            Type ft = f.FieldType;
            return !typeof(Delegate).IsAssignableFrom(ft) && ft != typeof(object) && !ft.IsInterface;
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o:
                    return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case Array arr:
                    Array copy = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
                    for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), map), i);
                    return copy;
                case IList list when value.GetType().IsGenericType:
                    IList listCopy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) listCopy.Add(CopyValue(item, map));
                    return listCopy;
                // Any other reference value, such as an instance of a [Serializable] class, is
                // shared between the original and the clone here. Unity's Instantiate gives the
                // clone its own copy of such a value.
                default:
                    return value;
            }
        }
        #endregion
    }
}

namespace UnityEngine.UI
{
    /// <summary>Called by the frame step's layout pass on every enabled, active behaviour that has it.</summary>
    public interface ILayoutController
    {
        void SetLayoutHorizontal();
        void SetLayoutVertical();
    }
}
