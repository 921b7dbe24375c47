// Stand-in for the Unity engine's base object: names, ids, destroy, instantiate and the
// engine's null semantics for destroyed objects. As in Unity, Instantiate carries only fields of a
// value type, a string, an engine object, or an array or List of those; the copy keeps its own
// initial value of any other field.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int _nextId;
        readonly int _id = ++_nextId;
        string _name;
        internal bool destroyed;

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        public int GetInstanceID()
        {
            return _id;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && destroyed;
        }

        public override int GetHashCode()
        {
            return _id;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return o != null;
        }

        public static void Destroy(Object obj)
        {
            if (obj != null) Engine.pendingDestroys.Add(obj);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.ActiveObjects().SelectMany(go => go.components).OfType<T>().ToArray();
        }

        public static Object Instantiate(Object original)
        {
            return Instantiate<Object>(original);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            // An original that is neither a GameObject nor a Component, such as a Material, throws
            // an invalid cast here. Unity clones such assets.
            var source = original as GameObject ?? ((Component)(object)original).gameObject;
            var map = new Dictionary<object, object>();
            var copy = CopyTree(source, map);
            foreach (var pair in map)
            {
                if (pair.Key is Component from) CopyFields(from, (Component)pair.Value, map);
            }
            if (copy.activeInHierarchy) Engine.Activate(copy, true);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            // The copy keeps the source's name exactly, while Unity adds " (Clone)" to the name of
            // an instantiated object.
            var copy = new GameObject(source.name, source.transform.GetType());
            copy.tag = source.tag;
            copy.activeSelf = source.activeSelf;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localScale = source.transform.localScale;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var c in source.components.Skip(1))
            {
                var cc = (Component)System.Activator.CreateInstance(c.GetType());
                cc.gameObject = copy;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (var child in source.transform.children)
            {
                CopyTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            if (from is Behaviour b) ((Behaviour)to).enabledField = b.enabledField;
            for (var type = from.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
            {
                bool engineType = type.Namespace != null && (type.Namespace.StartsWith("UnityEngine") || type.Namespace == "TMPro");
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(System.NonSerializedAttribute)) || !(engineType || f.IsPublic || f.IsDefined(typeof(SerializeField))) || !Carried(f.FieldType)) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        static bool Carried(System.Type type)
        {
            if (type.IsArray) return Carried(type.GetElementType());
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Carried(type.GetGenericArguments()[0]);
            // A field whose type is a class marked Serializable fails this test, so the copy keeps
            // its own initial value. Unity copies such fields as well.
            return type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom(type);
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value is Object && map.TryGetValue(value, out var mapped)) return mapped;
            if (value is System.Array array)
            {
                var copy = (System.Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)System.Activator.CreateInstance(value.GetType());
                foreach (var item in list) copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }
    }
}
