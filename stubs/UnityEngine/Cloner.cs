// Stand-in for Unity's Instantiate: clones a whole hierarchy, copying serialized fields and remapping references inside it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        sealed class Identity : IEqualityComparer<object>
        {
            public new bool Equals(object a, object b) { return ReferenceEquals(a, b); }
            public int GetHashCode(object o) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o); }
        }

        internal static Object Instantiate(Object original)
        {
            // Only a GameObject or a component can be cloned here, and anything else fails this
            // cast, unlike Unity, which also clones assets such as materials and
            // ScriptableObjects.
            GameObject root = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>(new Identity());
            List<GameObject> made = new List<GameObject>();
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            foreach (Transform t in root.transform._Tree())
            {
                GameObject src = t.gameObject;
                GameObject dst = new GameObject(t == root.transform ? src.name + "(Clone)" : src.name)
                {
                    tag = src.tag, layer = src.layer, _activeSelf = src._activeSelf
                };
                map[src] = dst;
                map[t] = dst.transform;
                made.Add(dst);
                if (t == root.transform)
                {
                    dst.transform.localPosition = t.position;
                    dst.transform.localRotation = t.rotation;
                }
                else
                {
                    dst.transform._SetParent((Transform)map[t.parent]);
                    dst.transform.localPosition = t.localPosition;
                    dst.transform.localRotation = t.localRotation;
                }
                dst.transform.localScale = t.localScale;
                foreach (Component c in src._components.Where(c => !(c is Transform) && !c._destroyed))
                {
                    Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                    dst._Attach(copy);
                    map[c] = copy;
                    pairs.Add(new KeyValuePair<Component, Component>(c, copy));
                }
            }
            foreach (KeyValuePair<Component, Component> p in pairs)
            {
                bool script = p.Key is MonoBehaviour;
                for (Type type = p.Key.GetType(); type != typeof(Component); type = type.BaseType)
                    foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (script && !_Serialized(f) && !(type == typeof(Behaviour))) continue;
                        object value;
                        if (_Clone(f.GetValue(p.Key), script, map, out value)) f.SetValue(p.Value, value);
                    }
            }
            foreach (GameObject g in made)
                if (g.activeInHierarchy)
                    foreach (Component c in g._components.ToList()) Engine.Activate(c);
            return (Object)map[original];
        }

        static bool _Serialized(FieldInfo f)
        {
            return !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));
        }

        /// <summary>A copy of value for the clone; false where the clone keeps its own initial value.</summary>
        static bool _Clone(object value, bool script, Dictionary<object, object> map, out object result)
        {
            result = value;
            if (value == null || value is string || value.GetType().IsValueType) return true;
            if (value is Delegate) return false;
            Object o = value as Object;
            if (o != null)
            {
                object mapped;
                if (map.TryGetValue(o, out mapped)) result = mapped;
                return true;
            }
            Type type = value.GetType();
            Array array = value as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    object e;
                    _Clone(array.GetValue(i), script, map, out e);
                    copy.SetValue(e, i);
                }
                result = copy;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    object e;
                    _Clone(item, script, map, out e);
                    copy.Add(e);
                }
                result = copy;
                return true;
            }
            if (type.IsSerializable)
            {
                object copy = Activator.CreateInstance(type, true);
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(_Serialized))
                {
                    object e;
                    if (_Clone(f.GetValue(value), script, map, out e)) f.SetValue(copy, e);
                }
                result = copy;
                return true;
            }
            return !script;
        }
    }
}
