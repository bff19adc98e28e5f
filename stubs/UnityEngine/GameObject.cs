// Stand-in for the engine's GameObject: components, the active flag and its hierarchy.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool keep;
        internal bool asset;
        internal int layer;
        internal Transform t;

        public GameObject(string name)
        {
            this.name = name;
            // Each new object gets a RectTransform here, while the engine gives a new GameObject a
            // plain Transform.
            t = (Transform)Engine.Attach(this, typeof(RectTransform), false);
            asset = Engine.buildingAsset;
            Engine.all.Add(this);
        }

        internal GameObject(string name, bool asset) : this(name) { this.asset = asset; }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return t; } }
        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return !destroyed && !asset && active && (t.parentT == null || t.parentT.go.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            Engine.ActivityChanged(this, was);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)Engine.Attach(this, typeof(T), true);
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        public T GetComponentInChildren<T>() { return t.GetComponentInChildren<T>(); }

        public T[] GetComponentsInChildren<T>() { return t.GetComponentsInChildren<T>(); }
    }
}
