using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace CRM.DAO
{
    /// <summary>
    /// Deep copy of cached results, so a caller that changes the list or its entities leaves the
    /// cached copy untouched. Strings and value types are shared as they are immutable or copied
    /// anyway; arrays, lists and objects are cloned field by field, keeping shared references
    /// shared and cycles intact.
    /// </summary>
    public static class DeepCopyByExpressionTrees
    {
        public static object CloneEntity(object original)
        {
            return Clone(original, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
        }

        private static object Clone(object original, Dictionary<object, object> copies)
        {
            if (original == null)
                return null;

            Type type = original.GetType();
            if (type.IsValueType || type == typeof(string) || original is Type || original is Delegate)
                return original;

            if (copies.TryGetValue(original, out object existing))
                return existing;

            if (original is Array array)
            {
                Array arrayCopy = (Array)array.Clone();
                copies[original] = arrayCopy;
                if (!type.GetElementType().IsValueType)
                {
                    for (int i = 0; i < array.Length; i++)
                        arrayCopy.SetValue(Clone(array.GetValue(i), copies), i);
                }
                return arrayCopy;
            }

            object copy = RuntimeHelpers.GetUninitializedObject(type);
            copies[original] = copy;
            for (Type t = type; t != null; t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    field.SetValue(copy, Clone(field.GetValue(original), copies));
                }
            }
            return copy;
        }
    }
}
