// Stand-in for the Unity engine's GameObject: components, activation, tags, lookups and messages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name) : this(name, new Type[0])
        {
        }

        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            var transformType = types.FirstOrDefault(t => typeof(Transform).IsAssignableFrom(t)) ?? typeof(Transform);
            var t = (Transform)Activator.CreateInstance(transformType);
            t.gameObject = this;
            t.awoken = true;
            components.Add(t);
            Engine.roots.Add(this);
            foreach (var type in types.Where(type => !typeof(Transform).IsAssignableFrom(type))) AddComponent(type);
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        /// <summary>
        /// Any string is accepted as a tag in this stub. Unity throws when the tag is not defined
        /// in its tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public bool activeSelf { get; internal set; } = true;

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            bool was = activeInHierarchy;
            activeSelf = value;
            if (was == activeInHierarchy) return;
            if (value) Engine.Activate(this, true);
            else Engine.Deactivate(this, true);
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(type.IsInstanceOfType);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(required.type) == null) AddComponent(required.type);
            }
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            if (activeInHierarchy) Engine.Wake(c);
            return c;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return Engine.Tree(this, includeInactive).SelectMany(go => go.components.OfType<T>()).ToArray();
        }

        public static GameObject Find(string name)
        {
            return Engine.ActiveObjects().FirstOrDefault(go => go.name == name);
        }

        public void SendMessage(string methodName)
        {
            // A name that no component has is skipped without a word here. Unity's SendMessage
            // logs a "has no receiver" error by default.
            foreach (var c in components.ToArray()) Engine.Call(c, methodName);
        }

        public void BroadcastMessage(string methodName)
        {
            foreach (var go in Engine.Tree(this, false)) go.SendMessage(methodName);
        }
    }
}
