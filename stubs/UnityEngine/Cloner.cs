// Stand-in for Unity's Instantiate (UnityEngine internals): a serialization-like deep copy of a hierarchy
// in which references to objects inside the copied hierarchy are re-pointed to their copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal sealed class Cloner
    {
        private readonly Dictionary<Object, Object> _map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
        private readonly List<KeyValuePair<Component, Component>> _pairs = new List<KeyValuePair<Component, Component>>();
        private int _depth;

        internal static Object Instantiate(Object original, bool place = false,
            Vector3 position = default(Vector3), Quaternion rotation = default(Quaternion))
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var cloner = new Cloner();
            var source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                var copy = original.CloneAsset(cloner);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject root;
            Runtime.BuildDepth++;
            try
            {
                root = cloner.CloneTree(source);
                foreach (var p in cloner._pairs) p.Key.CopyTo(p.Value, cloner);
                root.name = source.name + "(Clone)";
                var t = root.transform;
                if (place)
                {
                    t.localPosition = position;
                    t.localRotation = rotation;
                }
                else
                {
                    t.localPosition = source.transform.position;
                    t.localRotation = source.transform.rotation;
                }
            }
            finally
            {
                Runtime.BuildDepth--;
            }
            Runtime.Activate(root);
            return original is Component ? cloner._map[original] : root;
        }

        private GameObject CloneTree(GameObject source)
        {
            var go = new GameObject(source.name, true);
            _map[source] = go;
            go.layer = source.layer;
            go.tag = source.tag;
            go._activeSelf = source._activeSelf;
            foreach (var c in source._components)
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                if (copy is Transform t)
                {
                    go.SetTransform(t);
                }
                else
                {
                    copy.gameObject = go;
                    go._components.Add(copy);
                }
                _map[c] = copy;
                _pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (var child in source.transform._children)
            {
                var cg = CloneTree(child.gameObject);
                cg.transform._parent = go.transform;
                go.transform._children.Add(cg.transform);
            }
            return go;
        }

        // A copy of a non-scene object (e.g. a StateMachineBehaviour) with this clone's re-pointing.
        internal Object CloneAsset(Object asset)
        {
            if (asset == null) return null;
            if (_map.TryGetValue(asset, out var done)) return done;
            var copy = asset.CloneAsset(this);
            _map[asset] = copy;
            return copy;
        }

        // Copies fields from src to dst: all fields (built-in components) or only what Unity serializes
        // (public or [SerializeField], not [NonSerialized], not static, of a serializable type).
        internal void CopyFields(object src, object dst, bool all)
        {
            for (var t = src.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (!all && (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true)) || !Serializable(f.FieldType))) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), all));
                }
            }
        }

        private static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            // Arrays or lists whose elements are themselves arrays or lists pass this check,
            // though Unity's serializer does not support nesting them.
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            // Every struct passes here; Unity serializes a custom struct only when it is marked
            // [Serializable].
            if (t.IsValueType) return true;
            return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t)
                && !(t.Namespace ?? "").StartsWith("System");
        }

        private object CopyValue(object value, bool all)
        {
            // A null stays null here, whereas Unity's serializer gives a null field of a
            // [Serializable] class type a fresh instance.
            if (value == null) return null;
            if (value is Object o) return _map.TryGetValue(o, out var mapped) ? mapped : o;
            var type = value.GetType();
            if (type.IsValueType || value is string || value is Delegate) return value;
            if (_depth > 10) return null;
            _depth++;
            try
            {
                if (value is Array a)
                {
                    var na = Array.CreateInstance(type.GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), all), i);
                    return na;
                }
                if (value is IList list && type.IsGenericType)
                {
                    var nl = (IList)Activator.CreateInstance(type);
                    foreach (var item in list) nl.Add(CopyValue(item, all));
                    return nl;
                }
                if (value is IDictionary dict && type.IsGenericType)
                {
                    var nd = (IDictionary)Activator.CreateInstance(type);
                    foreach (DictionaryEntry e in dict) nd[CopyValue(e.Key, all)] = CopyValue(e.Value, all);
                    return nd;
                }
                // The copy takes the value's runtime type; Unity's serializer, without
                // SerializeReference, uses the field's declared type, so a derived instance comes
                // back as the base type.
                if (type.IsDefined(typeof(SerializableAttribute), false) && !(type.Namespace ?? "").StartsWith("System"))
                {
                    var copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                        ? Activator.CreateInstance(type, true)
                        : RuntimeHelpers.GetUninitializedObject(type);
                    CopyFields(value, copy, all);
                    return copy;
                }
                return value;
            }
            finally
            {
                _depth--;
            }
        }
    }
}
