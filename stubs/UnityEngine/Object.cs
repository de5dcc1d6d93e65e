// Stand-in of Unity's Object, ScriptableObject and the script attributes (UnityEngine), written for
// this project's scripts; not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum FindObjectsInactive { Exclude, Include }

    public enum FindObjectsSortMode { None }

    public class Object
    {
        private string objectName = "";

        internal bool destroyed;

        public virtual string name
        {
            get => objectName;
            set => objectName = value;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aAlive = a is not null && !a.destroyed;
            bool bAlive = b is not null && !b.destroyed;
            if (!aAlive || !bAlive)
                return aAlive == bAlive;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object obj) => obj is not null && !obj.destroyed;

        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj is not null)
                Engine.ScheduleDestroy(obj, t);
        }

        internal virtual void DestroyNow()
        {
            destroyed = true;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Cloner.Clone(original, position, rotation);

        public static T FindFirstObjectByType<T>() where T : Object => FindObjectsByType<T>(FindObjectsSortMode.None).FirstOrDefault();

        public static T[] FindObjectsByType<T>(FindObjectsSortMode sortMode) where T : Object =>
            FindObjectsByType<T>(FindObjectsInactive.Exclude, sortMode);

        public static T[] FindObjectsByType<T>(FindObjectsInactive findObjectsInactive, FindObjectsSortMode sortMode) where T : Object
        {
            bool include = findObjectsInactive == FindObjectsInactive.Include;
            List<T> found = new();
            foreach (GameObject go in Engine.SceneObjects)
            {
                if (!include && !go.activeInHierarchy)
                    continue;
                if (go is T t)
                    found.Add(t);
                foreach (Component c in go.components)
                {
                    if (c is T tc)
                        found.Add(tc);
                }
            }
            return found.ToArray();
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            T instance = (T)Activator.CreateInstance(typeof(T), true);
            // Unity's CreateInstance leaves the name empty. Here the instance is named after its
            // type.
            instance.name = typeof(T).Name;
            return instance;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class RequireComponent : Attribute
    {
        public Type Type { get; }

        public RequireComponent(Type type)
        {
            Type = type;
        }
    }

    // Instantiate: copies a GameObject hierarchy; the components' fields are copied and references
    // into the hierarchy are pointed at the copies.
    internal static class Cloner
    {
        internal static Object Clone(Object original, Vector3 position, Quaternion rotation)
        {
            // An original that is neither a GameObject nor a Component fails this cast. Unity also
            // instantiates other objects, such as ScriptableObject assets.
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> copies = new();
            GameObject copy = CopyTree(source, null, copies);
            copy.name = source.name + "(Clone)";
            foreach (var pair in copies)
            {
                if (pair.Key is Component c && c is not Transform)
                    CopyFields(c, pair.Value, copies);
            }
            copy.transform.SetPositionAndRotation(position, rotation);
            foreach (var pair in copies)
            {
                if (pair.Key is GameObject go)
                    ((GameObject)pair.Value).SetActiveQuietly(go.activeSelf);
            }
            foreach (GameObject go in copy.Hierarchy())
            {
                if (go.activeInHierarchy)
                    Engine.Activate(go);
            }
            return original is GameObject ? copy : copies[original];
        }

        private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> copies)
        {
            GameObject copy = new(source.name);
            copy.SetActiveQuietly(false);
            if (source.transform is RectTransform rect)
                ((RectTransform)copy.AddComponent(typeof(RectTransform))).sizeDelta = rect.sizeDelta;
            copy.transform.SetParent(parent, false);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            copies[source] = copy;
            copies[source.transform] = copy.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform)
                    continue;
                Component added = copy.AddComponent(c.GetType());
                if (c is Behaviour b)
                    ((Behaviour)added).enabled = b.enabled;
                copies[c] = added;
            }
            foreach (Transform child in source.transform.children)
                CopyTree(child.gameObject, copy.transform, copies);
            return copy;
        }

        private static void CopyFields(Component source, Object copy, Dictionary<Object, Object> copies)
        {
            for (Type type = source.GetType(); type != typeof(Component) && type != typeof(Behaviour) && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                // Copies every instance field, including private fields without SerializeField.
                // Unity copies only serialized fields and leaves the others at their initializer
                // values. Lists and other references that are not Objects are shared with the
                // source here, while Unity's serialization gives the copy its own.
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(source);
                    if (value is Object obj && copies.TryGetValue(obj, out Object mapped))
                        value = mapped;
                    field.SetValue(copy, value);
                }
            }
        }
    }
}
