// Stand-in for Unity's engine core (UnityEngine.Object, GameObject, Component, Behaviour, MonoBehaviour):
// not Unity, only the members that the game calls, doing what Unity does for them. Messages are found by
// name; PlayerLoop (PlayerLoop.cs) runs them frame by frame for the host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;

        public virtual string name { get; set; }

        // As in Unity, a destroyed object equals null.
        public static bool operator ==(Object a, Object b)
        {
            return IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && IsNull(this);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        static bool IsNull(Object o)
        {
            return o is null || o.destroyed;
        }

        // Destroyed at the end of the frame, as Unity does.
        public static void Destroy(Object obj)
        {
            if (!IsNull(obj) && !PlayerLoop.doomed.Contains(obj))
                PlayerLoop.doomed.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? ((Component)target).gameObject;
            // Marks the root of whatever object is given, even a child, unlike Unity, which keeps
            // only root objects and logs a warning when handed a child object; setting this flag
            // is all the stub does.
            go.transform.root.gameObject.kept = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return PlayerLoop.objects.Where(g => g.activeInHierarchy)
                .Select(g => g.components.OfType<T>().FirstOrDefault()).FirstOrDefault(c => c != null);
        }

        // Copies the object with its children and components; references into the original point into
        // the copy. The copy joins the scene and wakes.
        public static T Instantiate<T>(T original) where T : Object
        {
            var source = original as GameObject ?? ((Component)(object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var copy = Clone(source, map);
            foreach (var pair in map.Where(p => p.Key is Component))
                CopyFields((Component)pair.Key, (Component)pair.Value, map);
            copy.transform.parentTransform = null;
            copy.transform.localPosition = source.transform.position;
            copy.transform.localRotation = source.transform.rotation;
            if (copy.activeInHierarchy)
                GameObject.Visit(copy, true);
            return (T)map[original];
        }

        static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
        {
            // The copy keeps the original's name, unlike Unity, which appends (Clone) to the name
            // of the copied root object.
            var go = new GameObject(source.name, source.transform.GetType()) { tag = source.tag };
            go.active = source.active;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (var c in source.components.Skip(1))
                map[c] = go.Attach(c.GetType());
            foreach (var child in source.transform.children)
                Clone(child.gameObject, map);
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (var t = from.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsDefined(typeof(NonSerializedAttribute)) && !typeof(Delegate).IsAssignableFrom(f.FieldType)
                        && (t.Assembly == typeof(Object).Assembly || f.IsPublic || f.IsDefined(typeof(SerializeField))))
                        f.SetValue(to, Map(f.GetValue(from), map));
        }

        /// <summary>
        /// Only engine objects, arrays and generic lists are remapped or rebuilt. Any other
        /// reference, such as an instance of a plain serializable class, ends up shared by the
        /// original and the copy, unlike Unity, whose serializer gives the copy its own instance.
        /// </summary>
        static object Map(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
                return map.TryGetValue(o, out var mapped) ? mapped : o;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    copy.SetValue(Map(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list)
                    copy.Add(Map(item, map));
                return copy;
            }
            // Listeners added at run time are not copied, as in Unity.
            return value is Events.UnityEventBase ? Activator.CreateInstance(value.GetType()) : value;
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
                return;
            if (obj is Component c)
            {
                if (c is Behaviour b)
                    b.Sleep(c.gameObject.activeInHierarchy, true);
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                return;
            }
            var go = (GameObject)obj;
            var all = go.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToArray();
            foreach (var g in all)
                foreach (var b in g.components.OfType<Behaviour>().ToArray())
                    b.Sleep(g.activeInHierarchy, true);
            foreach (var g in all)
            {
                g.destroyed = true;
                foreach (var component in g.components)
                    component.destroyed = true;
            }
            go.transform.parentTransform?.children.Remove(go.transform);
            PlayerLoop.objects.RemoveAll(g => g.destroyed);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, isPrefab, kept;

        public string tag = "Untagged";

        public GameObject(string name = "New Game Object", params Type[] components) : this(name, false, components)
        {
        }

        internal GameObject(string name, bool prefab, Type[] types)
        {
            this.name = name;
            isPrefab = prefab;
            transform = (Transform)Attach(types.FirstOrDefault(typeof(Transform).IsAssignableFrom) ?? typeof(Transform));
            if (!prefab)
                PlayerLoop.objects.Add(this);
            foreach (var type in types.Where(t => !typeof(Transform).IsAssignableFrom(t)))
                AddComponent(type);
        }

        public Transform transform { get; }

        public bool activeSelf => active;

        // A prefab built by the host is not in the scene, so neither it nor its children are active there.
        public bool activeInHierarchy => active && !destroyed
            && (transform.parentTransform == null ? !isPrefab : transform.parentTransform.gameObject.activeInHierarchy);

        public static GameObject Find(string name)
        {
            // Compares the whole name only, unlike Unity, which reads a name containing slashes as
            // a path through the hierarchy.
            return PlayerLoop.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            active = value;
            Refresh(was);
        }

        internal void Refresh(bool was)
        {
            if (was != activeInHierarchy && !PlayerLoop.building)
                Visit(this, !was);
        }

        internal static void Visit(GameObject go, bool on)
        {
            foreach (var b in go.components.OfType<Behaviour>().ToArray())
                if (on) b.Wake(); else b.Sleep(true, false);
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObject.active)
                    Visit(child.gameObject, on);
        }

        public bool CompareTag(string tag)
        {
            // A tag that is not defined simply fails to match here, unlike Unity, which reports an
            // error for an undefined tag.
            return this.tag == tag;
        }

        internal Component Attach(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            // Unity's serializer leaves no serialized UnityEvent null.
            for (var t = type; t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType) && f.GetValue(c) == null)
                        f.SetValue(c, Activator.CreateInstance(f.FieldType));
            return c;
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(required.type) == null)
                    AddComponent(required.type);
            var c = Attach(type);
            if (c is Behaviour b && activeInHierarchy && !PlayerLoop.building)
                b.Wake();
            return c;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(type.IsInstanceOfType);
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        // Depth first, this object first; inactive objects are left out unless asked for.
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy)
                return;
            found.AddRange(go.components.OfType<T>());
            foreach (var child in go.transform.children)
                Collect(child.gameObject, includeInactive, found);
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
                if (t.gameObject.activeInHierarchy && t.GetComponent<T>() != null)
                    return t.GetComponent<T>();
            return default;
        }

        public void SendMessage(string methodName, object value = null)
        {
            // Sends to every MonoBehaviour on the object, whether or not the object is active. A
            // method that no component has is skipped in silence. Unity sends nothing to inactive
            // objects and by default logs an error when no component receives the message.
            foreach (var b in components.OfType<MonoBehaviour>().ToArray())
                b.Send(methodName, value == null ? new object[0] : new[] { value });
        }
    }

    public class Component : Object
    {
        [NonSerialized] GameObject owner;

        public GameObject gameObject { get => owner; internal set => owner = value; }

        public Transform transform => owner.transform;

        public override string name { get => owner.name; set => owner.name = value; }

        public string tag { get => owner.tag; set => owner.tag = value; }

        public bool CompareTag(string tag) => owner.CompareTag(tag);

        public T GetComponent<T>() => owner.GetComponent<T>();

        public T GetComponentInChildren<T>(bool includeInactive = false) => owner.GetComponentInChildren<T>(includeInactive);

        public T GetComponentInParent<T>() => owner.GetComponentInParent<T>();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => owner.GetComponentsInChildren<T>(includeInactive);

        public void SendMessage(string methodName, object value = null) => owner.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        [NonSerialized] internal bool awake, started;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value)
                    return;
                isEnabled = value;
                if (awake && gameObject.activeInHierarchy)
                    Send(value ? "OnEnable" : "OnDisable");
            }
        }

        public bool isActiveAndEnabled => isEnabled && !destroyed && gameObject.activeInHierarchy;

        // Awake on first activation, then OnEnable.
        internal void Wake()
        {
            if (destroyed)
                return;
            if (!awake)
            {
                awake = true;
                Send("Awake");
            }
            if (isActiveAndEnabled)
                Send("OnEnable");
        }

        // On deactivation: OnDisable, and the coroutines end; on destruction OnDestroy follows.
        internal void Sleep(bool wasActive, bool destroy)
        {
            if (awake && isEnabled && wasActive)
                Send("OnDisable");
            PlayerLoop.coroutines.RemoveAll(c => ReferenceEquals(c.owner, this));
            if (destroy && awake)
                Send("OnDestroy");
        }

        internal void Send(string method, params object[] args)
        {
            var m = PlayerLoop.FindMethod(GetType(), method, args.Length);
            if (m == null)
                return;
            try
            {
                // The return value is dropped, so a message such as Start written as an
                // IEnumerator method never runs any of its body, unlike Unity, which starts such a
                // message as a coroutine.
                m.Invoke(this, args);
            }
            catch (TargetInvocationException e)
            {
                // As in Unity, an exception in a script is logged and the loop goes on.
                Debug.LogError(e.InnerException);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public static void print(object message)
        {
            Debug.Log(message);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { owner = this, routine = routine };
            PlayerLoop.coroutines.Add(c);
            c.Resume();
            return c;
        }

        public void Invoke(string methodName, float time)
        {
            PlayerLoop.invokes.Add((this, methodName, Time.time + time));
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float until;
        internal bool realtime;
        internal int frame;

        internal bool Due => frame < Time.frameCount && (realtime ? Time.realtimeSinceStartup : Time.time) >= until;

        internal void Resume()
        {
            if (!routine.MoveNext())
            {
                PlayerLoop.coroutines.Remove(this);
                return;
            }
            frame = Time.frameCount;
            realtime = routine.Current is WaitForSecondsRealtime;
            // Only WaitForSeconds and WaitForSecondsRealtime set a wait. Any other yielded value,
            // including a nested coroutine or IEnumerator, resumes on the next frame, unlike
            // Unity, which waits for a yielded coroutine to finish.
            until = routine.Current is WaitForSeconds w ? Time.time + w.seconds
                : routine.Current is WaitForSecondsRealtime r ? Time.realtimeSinceStartup + r.seconds : 0;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForSecondsRealtime
    {
        internal readonly float seconds;

        public WaitForSecondsRealtime(float time)
        {
            seconds = time;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type type;

        public RequireComponent(Type requiredComponent)
        {
            type = requiredComponent;
        }
    }
}
