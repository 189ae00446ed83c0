/*
 * Deep-copies an object graph by reflection. A target is created or passed in, then
 * InternalCloneObject copies each writable property, cloning reference-typed values, arrays and
 * the items of lists and dictionaries recursively. A visited map keyed by reference identity ties
 * each source object to its copy, so shared references and cycles are copied once. An optional
 * filter receives the property value, a "TypeName#key" id for entity targets and the PropertyInfo,
 * and skips the property when it returns false. Delegates become null, and types
 * TypeUtils.IsValueType accepts are shared as is.
 */
using CRMSync.Common.Reflections;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace CRMSync.Common.Extensions
{
    public static class ObjectExtension
    {
        public static T CloneObject<T>(this T objSource, Func<object, string, PropertyInfo, bool> filter = null)
        {
            // The target is created from the static type T with its parameterless constructor, not
            // from the runtime type of objSource.
            T objTarget = (T)Activator.CreateInstance(typeof(T));
            return CloneObject(objSource, objTarget, filter);
        }
        public static T CloneObject<T>(this T objSource, T objTarget, Func<object, string, PropertyInfo, bool> filter = null)
        {
            // Each top-level call gets a fresh visited map, so copies are never shared between
            // separate clone calls.
            return (T)InternalCloneObject(objSource, objTarget, new Dictionary<object, object>(new ReferenceEqualityComparer()), filter);
        }
        /// <summary>
        /// Creates the copy from the runtime type of objSource, so nested objects keep their
        /// concrete type. A type without a usable parameterless constructor is reported with its
        /// name.
        /// </summary>
        static object InternalCloneObject(object objSource, IDictionary<object, object> visited, Func<object, string, PropertyInfo, bool> filter = null)
        {
            if (objSource == null)
                return null;

            object objTarget = null;

            try
            {
                objTarget = Activator.CreateInstance(objSource.GetType());
            }
            catch (Exception e)
            {
                throw new Exception("Erro ao instanciar classe $" + objSource.GetType().Name, e);
            }

            return InternalCloneObject(objSource, objTarget, visited, filter);
        }
        static object InternalCloneObject(object objSource, object objTarget, IDictionary<object, object> visited, Func<object, string, PropertyInfo, bool> filter = null)
        {
            if (objSource == null)
                return null;

            // Returns the copy already made for this exact instance. For a cycle A→B→A, the clone
            // A' gets B' whose back reference points to A', not to a third copy.
            if (visited.ContainsKey(objSource))
                return visited[objSource];

            Type typeSource = objSource.GetType();

            if (typeof(Delegate).IsAssignableFrom(typeSource))
                return null;

            if (TypeUtils.IsValueType(typeSource))
                return objSource;

            // Registered before any property is copied, so a back reference met during the
            // recursion finds this target instead of recursing without end.
            visited.Add(objSource, objTarget);

            CopyFields(objSource, objTarget, typeSource, visited, filter);

            // The items of a list or dictionary are not properties, so they are copied here.
            if (objSource is IDictionary dictionary)
                foreach (DictionaryEntry entry in dictionary)
                    ((IDictionary)objTarget).Add(CloneItem(entry.Key, visited, filter), CloneItem(entry.Value, visited, filter));
            else if (objSource is IList list)
                foreach (var item in list)
                    ((IList)objTarget).Add(CloneItem(item, visited, filter));

            return objTarget;
        }
        static object CloneItem(object item, IDictionary<object, object> visited, Func<object, string, PropertyInfo, bool> filter)
        {
            // Items are recursed through InternalCloneObject, which returns null for a null item.
            return TypeUtils.IsValueType(item?.GetType()) ? item : InternalCloneObject(item, visited, filter);
        }
        static void CopyFields(object objSource, object objTarget, Type typeSource, IDictionary<object, object> visited, Func<object, string, PropertyInfo, bool> filter = null)
        {
            // Non-public instance properties are included, so private and protected setters are
            // copied as well.
            var properties = typeSource.GetProperties(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
            try
            {
                // The id is computed once, from objTarget, before any property is copied onto it.
                // Non-entity targets give an empty id.
                string id = EntityUtils.IsEntity(objTarget) ?
                    string.Format("{0}#{1}", objTarget.GetType().Name, EntityUtils.GetPrimaryKeyValue(objTarget)) : string.Empty;

                foreach (PropertyInfo propInfo in properties)
                {
                    // Properties without a setter cannot be assigned, and indexers would need
                    // index arguments for GetValue, so both are skipped.
                    if (!propInfo.CanWrite || propInfo.GetIndexParameters().Length > 0)
                        continue;

                    var propertyValue = propInfo.GetValue(objSource, null);

                    // Valida a regra para ignorar ou copiar o valor da property
                    if (filter != null && !filter(propertyValue, id, propInfo))
                        continue;

                    // Arrays get a new array with cloned elements. Other reference values go
                    // through InternalCloneObject, so the target never shares a mutable object
                    // with the source unless the visited map maps it.
                    if (!TypeUtils.IsValueType(propInfo.PropertyType))
                    {
                        if (propInfo.PropertyType.IsArray)
                            propertyValue = CloneArray(propertyValue, propInfo.PropertyType, visited, filter);
                        else if (propertyValue != null)
                            propertyValue = InternalCloneObject(propertyValue, visited, filter);
                    }
                    propInfo.SetValue(objTarget, propertyValue, null);
                }
            }
            catch (Exception e)
            {
                // Any failure while copying, including from the filter or a nested clone, is
                // wrapped with the source type name.
                throw new Exception("Erro ao copiar dados para entidade $" + typeSource.Name, e);
            }
        }

        /// <summary>
        /// MemberwiseClone on an array yields a new array of the same element type and length,
        /// holding the same element references.
        /// </summary>
        static readonly MethodInfo CloneMethod = typeof(object).GetMethod("MemberwiseClone", BindingFlags.NonPublic | BindingFlags.Instance);

        static object CloneArray(object objPropertyValue, Type typeSource, IDictionary<object, object> visited, Func<object, string, PropertyInfo, bool> filter = null)
        {
            if (objPropertyValue == null)
                return null;

            object returnValue = CloneMethod.Invoke(objPropertyValue, null);

            // Elements of value types stay as copied by MemberwiseClone. Other elements are
            // replaced in place by their clones.
            if (!TypeUtils.IsValueType(typeSource.GetElementType()))
            {
                Array objArray = (Array)returnValue;
                for (int i = 0; i < objArray.Length; i++)
                {
                    var arrayValue = InternalCloneObject(objArray.GetValue(i), visited, filter);
                    objArray.SetValue(arrayValue, i);
                }
            }
            return returnValue;
        }
    }
    /// <summary>
    /// Equals compares references because == on two object operands is reference equality. This
    /// keeps the visited map from merging distinct objects whose Equals says they are equal.
    /// </summary>
    public class ReferenceEqualityComparer : EqualityComparer<object>
    {
        public override bool Equals(object x, object y)
        {
            return x == y;
        }
        public override int GetHashCode(object obj)
        {
            if (obj == null)
                return 0;
            return obj.GetHashCode();
        }
    }
}
