// Stand-in of Unity's GameObject, Component, Behaviour and MonoBehaviour (UnityEngine), written for
// this project's scripts; not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new();
        private bool activeSelfValue = true;
        internal bool isAsset;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            SetTransform(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            Engine.Register(this);
            foreach (Type type in components)
            {
                if (type != typeof(Transform) && type != typeof(RectTransform))
                    AddComponent(type);
            }
        }

        public Transform transform { get; private set; }

        public bool activeSelf => activeSelfValue;

        public bool activeInHierarchy =>
            activeSelfValue && !destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        internal IEnumerable<GameObject> Hierarchy()
        {
            yield return this;
            foreach (Transform child in transform.children.ToList())
            {
                foreach (GameObject go in child.gameObject.Hierarchy())
                    yield return go;
            }
        }

        private void SetTransform(Transform newTransform)
        {
            newTransform.gameObject = this;
            if (transform is not null)
            {
                newTransform.CopyFrom(transform);
                components[components.IndexOf(transform)] = newTransform;
            }
            else
            {
                components.Add(newTransform);
            }
            transform = newTransform;
        }

        // Sets the flag without messages, while a copy is put together.
        internal void SetActiveQuietly(bool value) => activeSelfValue = value;

        public void SetActive(bool value)
        {
            if (value == activeSelfValue)
                return;

            List<GameObject> wasActive = Hierarchy().Where(g => g.activeInHierarchy).ToList();
            activeSelfValue = value;
            foreach (GameObject go in Hierarchy().ToList())
            {
                bool before = wasActive.Contains(go);
                if (!before && go.activeInHierarchy)
                    Engine.Activate(go);
                else if (before && !go.activeInHierarchy)
                    Engine.Deactivate(go);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform))
            {
                if (transform is not RectTransform)
                    SetTransform(new RectTransform());
                return transform;
            }

            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true).Cast<RequireComponent>())
            {
                if (GetComponent(require.Type) == null)
                    AddComponent(require.Type);
            }

            Component component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            if (activeInHierarchy && !isAsset && !Engine.Building)
                Engine.Awaken(component);
            return component;
        }

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            Hierarchy().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();

        /// <summary>
        /// Inactive objects are searched too, so a component on an inactive parent is found;
        /// Unity's GetComponentInParent without includeInactive returns only components on active
        /// GameObjects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t is not null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return default;
        }

        internal override void DestroyNow()
        {
            if (destroyed)
                return;

            foreach (GameObject go in Hierarchy().Reverse().ToList())
            {
                if (go.activeInHierarchy)
                    Engine.Deactivate(go);
                foreach (Component c in go.components)
                    c.destroyed = true;
                go.destroyed = true;
                Engine.Unregister(go);
            }
            transform.parent?.children.Remove(transform);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);

        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();

        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();

        internal override void DestroyNow()
        {
            if (destroyed)
                return;

            if (this is Behaviour b && b.awoken && b.isActiveAndEnabled)
                Engine.Send(b, "OnDisable");
            gameObject.components.Remove(this);
            destroyed = true;
        }
    }

    public class Behaviour : Component
    {
        private bool enabledValue = true;
        internal bool awoken;
        internal bool started;

        public bool enabled
        {
            get => enabledValue;
            set
            {
                if (value == enabledValue)
                    return;
                enabledValue = value;
                if (awoken && gameObject.activeInHierarchy)
                    Engine.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }

        public bool isActiveAndEnabled => enabledValue && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new();
        internal bool stopped;
        internal int startFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }
    }
}
