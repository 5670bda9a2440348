/*
 * A plain stand-in for the engine, not the engine: objects, game objects, components, behaviours and
 * coroutines, written from what the game's scripts call. EngineLoop runs the frames.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        static readonly List<Object> toDestroy = new List<Object>();

        public virtual string name { get; set; }

        // A destroyed object compares equal to null, as the scripts' null checks expect.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => base.Equals(other);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            if (!(obj is null)) toDestroy.Add(obj);
        }

        internal static void EndFrame()
        {
            foreach (Object obj in toDestroy.ToArray())
            {
                obj.destroyed = true;
                if (obj is GameObject go)
                {
                    GameObject.all.Remove(go);
                    go.components.ForEach(c => c.destroyed = true);
                }
                if (obj is Component component) component.gameObject.components.Remove(component);
            }
            toDestroy.Clear();
            Coroutine.running.RemoveAll(c => c.owner.destroyed);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            ((target as Component)?.gameObject ?? (GameObject)target).keepOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object =>
            GameObject.all.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<T>()).ToArray();

        /// <summary>
        /// Copies the object and its components with their serialized fields; a field that points at the
        /// original or one of its components points at the copy's. The copy is active and awake.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = new GameObject(original.name + "(Clone)") { tag = original.tag };
            Dictionary<object, object> map = new Dictionary<object, object> { [original] = copy };
            foreach (Component component in original.components.Skip(1))
                copy.Add((Component)Activator.CreateInstance(component.GetType(), true));
            for (int i = 0; i < original.components.Count; i++)
                map[original.components[i]] = copy.components[i];
            for (int i = 0; i < original.components.Count; i++)
                CopyFields(original.components[i], copy.components[i], map);
            copy.transform.position = position;
            EngineLoop.AwakeAll();
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            for (Type type = from.GetType(); type != typeof(Component); type = type.BaseType)
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!field.IsDefined(typeof(NonSerializedAttribute)) &&
                        (field.IsPublic || field.IsDefined(typeof(SerializeField)) || type.Assembly == typeof(Object).Assembly))
                    {
                        object value = field.GetValue(from);
                        field.SetValue(to, value != null && map.TryGetValue(value, out object mapped) ? mapped : value);
                    }
        }
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool keepOnLoad;
        bool active = true;

        public string tag = "Untagged";
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            all.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            active = value;
            if (value) EngineLoop.AwakeAll();
        }

        public bool CompareTag(string value) => tag == value;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T AddComponent<T>() where T : Component, new() => Add(new T());

        internal T Add<T>(T component) where T : Component
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public static GameObject Find(string name) => all.FirstOrDefault(go => go.activeInHierarchy && go.name == name);
        public static GameObject FindGameObjectWithTag(string tag) => all.FirstOrDefault(go => go.activeInHierarchy && go.tag == tag);
    }

    public class Component : Object
    {
        internal bool awoken, started;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 localScale = Vector3.one;
        public Transform parent;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Runs the routine to its first yield at once; EngineLoop resumes it after Update.</summary>
        public Coroutine StartCoroutine(IEnumerator routine) => new Coroutine(this, routine);
        public void StopCoroutine(Coroutine routine) => Coroutine.running.Remove(routine);

        /// <summary>Calls the script's own method of that name, if it has one; an exception is logged.</summary>
        internal void Send(string message, params object[] args)
        {
            (Type, string) key = (GetType(), message);
            if (!messages.TryGetValue(key, out MethodInfo method))
                messages[key] = method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try { method?.Invoke(this, args); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
        }
    }

    public sealed class Coroutine
    {
        internal static readonly List<Coroutine> running = new List<Coroutine>();
        internal readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        int frame;
        double due;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
            running.Add(this);
            Step();
        }

        void Step()
        {
            bool more = false;
            try { more = routine.MoveNext(); }
            catch (Exception e) { Debug.LogError(e); }
            if (!more)
            {
                running.Remove(this);
                return;
            }
            frame = EngineLoop.frameCount;
            due = Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0);
        }

        /// <summary>Resumes each routine whose yield was made in an earlier frame and whose wait is over.</summary>
        internal static void ResumeAll()
        {
            foreach (Coroutine c in running.ToArray())
                if (running.Contains(c) && c.frame < EngineLoop.frameCount && Time.time >= c.due - 1e-6)
                    c.Step();
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public sealed class SerializeField : Attribute { }

    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }
}
