// Stand-in for Unity's serialization as the inspector and Instantiate see it: default values for serialized
// fields, and the field copy that Instantiate makes (references inside the copy point into the copy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Serialization
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly engine = typeof(Object).Assembly;

        static IEnumerable<FieldInfo> AllFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                    yield return f;
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized || f.IsDefined(typeof(EngineStateAttribute), false)) return false;
            if (f.DeclaringType.Assembly == engine) return true;
            return (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializableType(f.FieldType, 0);
        }

        static bool IsSerializableType(Type t, int depth)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsValueType && t.Assembly == engine) return true;
            if (depth == 0 && t.IsArray) return IsSerializableType(t.GetElementType(), 1);
            if (depth == 0 && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0], 1);
            return IsCustomSerializable(t);
        }

        static bool IsCustomSerializable(Type t)
        {
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsArray && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t)
                && (t.Namespace == null || !t.Namespace.StartsWith("System"));
        }

        static object NewInstance(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); }
        }

        /// <summary>What the inspector leaves in a new component's serialized fields: "" strings, empty lists and arrays, new [Serializable] objects.</summary>
        internal static void ApplyDefaults(object target) { ApplyDefaults(target, 0); }

        static void ApplyDefaults(object target, int depth)
        {
            // Nesting stops here after seven levels of [Serializable] objects, while Unity's
            // serializer goes down to a depth limit of 10.
            if (depth > 6) return;
            foreach (FieldInfo f in AllFields(target.GetType()))
            {
                if (f.DeclaringType.Assembly == engine || !IsSerialized(f)) continue;
                object value = f.GetValue(target);
                Type t = f.FieldType;
                if (value == null)
                {
                    if (t == typeof(string)) value = "";
                    else if (t.IsArray) value = Array.CreateInstance(t.GetElementType(), 0);
                    else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) value = Activator.CreateInstance(t);
                    else if (IsCustomSerializable(t) && !t.IsValueType && !typeof(Object).IsAssignableFrom(t)) value = NewInstance(t);
                    else continue;
                    f.SetValue(target, value);
                }
                if (IsCustomSerializable(t) && !t.IsValueType && !typeof(Object).IsAssignableFrom(t)) ApplyDefaults(value, depth + 1);
            }
        }

        internal static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in AllFields(source.GetType()))
                if (IsSerialized(f)) f.SetValue(target, CopyValue(f.GetValue(source), map, 0));
        }

        static object CopyValue(object value, Dictionary<object, object> map, int depth)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string || value is Delegate) return value;
            // Past this depth the object is handed back as is, so the source and the copy share
            // it; Unity's Instantiate gives the copy its own instances of serialized
            // [Serializable] objects.
            if (depth > 7) return value;
            if (value is Array arr)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (value is IList list && t.IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in list) copy.Add(CopyValue(item, map, depth + 1));
                return copy;
            }
            // Dictionaries are copied entry by entry, with keys kept as they are, though Unity's
            // serializer does not serialize Dictionary fields.
            if (value is IDictionary dict && t.IsGenericType)
            {
                IDictionary copy = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in dict) copy[e.Key] = CopyValue(e.Value, map, depth + 1);
                return copy;
            }
            if (t.Assembly == engine && t.IsValueType) return value;
            if (IsCustomSerializable(t) || (t.Assembly == engine && !t.IsValueType && t.IsDefined(typeof(SerializableAttribute), false)))
            {
                object copy = t.IsValueType ? value : NewInstance(t);
                foreach (FieldInfo f in AllFields(t))
                    if (!f.IsStatic && !f.IsNotSerialized && !f.IsLiteral && (t.Assembly == engine || f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                        f.SetValue(copy, CopyValue(f.GetValue(value), map, depth + 1));
                return copy;
            }
            return value;
        }
    }
}
