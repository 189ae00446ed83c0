/*
 * Compares two objects deeply through reflection, property by property. Nested class-typed
 * properties are compared recursively, and enumerable properties are compared item by item by
 * position. When either object is null, object.Equals decides. Properties that cannot be read, or
 * that match skipPropertyCondition, are ignored, and the same condition is passed down through
 * every level of recursion. Comparable and value types are compared with CompareTo, except
 * DateTime values, which go through DateUtils.CompareWithTimeZoneObject.
 */
namespace CRMSync.Common.Utils
{
    using CRMSync.Common.Reflections;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    public class PropertyComparer
    {
        public static bool AreObjectsEqual(object objectA, object objectB, Func<PropertyInfo, bool> skipPropertyCondition = null)
        {
            var result = false;

            if (objectA != null && objectB != null)
            {
                // Properties come from objectA's runtime type only, and objectB is read through
                // the same PropertyInfo objects, so objectB must be an instance of the type that
                // declares each property.
                Type objectType = objectA.GetType();
                // The loop never stops early, so every property is still visited after a mismatch,
                // and once result is false it stays false.
                result = true; // assume by default they are equal
                IEnumerable<PropertyInfo> sourceProperties = TypeUtils.GetProperties(objectType);

                foreach (var sourceProperty in sourceProperties)
                {
                    if (skipProperty(skipPropertyCondition, sourceProperty))
                    {
                        continue;
                    }

                    object valueA = sourceProperty.GetValue(objectA, null);
                    object valueB = sourceProperty.GetValue(objectB, null);

                    // This check runs before the IEnumerable check, so strings, which are both
                    // comparable and enumerable, are compared as whole values and not character by
                    // character.
                    if (CanDirectlyCompare(sourceProperty.PropertyType))
                    {
                        if (!AreValuesEqual(valueA, valueB))
                        {
                            result = false;
                        }
                    }
                    else if (typeof(IEnumerable).IsAssignableFrom(sourceProperty.PropertyType))
                    {
                        // A collection that is null on only one side counts as unequal, and
                        // collections that are null on both sides count as equal.
                        if ((valueA == null && valueB != null) || (valueA != null && valueB == null))
                        {
                            result = false;
                        }
                        else if (valueA != null && valueB != null)
                        {
                            IEnumerable<object> collectionItems1 = ((IEnumerable)valueA).Cast<object>();
                            IEnumerable<object> collectionItems2 = ((IEnumerable)valueB).Cast<object>();

                            if (!AreEnumerableEqual(collectionItems1, collectionItems2, skipPropertyCondition))
                            {
                                result = false;
                            }
                        }
                    }
                    else if (sourceProperty.PropertyType.IsClass)
                    {
                        if (!AreObjectsEqual(sourceProperty.GetValue(objectA, null), sourceProperty.GetValue(objectB, null), skipPropertyCondition))
                        {
                            result = false;
                        }
                    }
                    else
                    {
                        // Only types that are neither value types, classes, comparable nor
                        // enumerable reach this branch, such as other interface-typed properties,
                        // and they always mark the objects as unequal.
                        result = false;
                    }
                }
            }
            else
            {
                result = object.Equals(objectA, objectB);
            }

            return result;
        }

        private static bool skipProperty(Func<PropertyInfo, bool> skipPropertyCondition, PropertyInfo sourceProperty)
        {
            // A write-only property is skipped before the caller's condition runs, so the
            // condition only ever sees readable properties.
            return !sourceProperty.CanRead || (skipPropertyCondition != null && skipPropertyCondition(sourceProperty));
        }

        /// <summary>
        /// Comparison depends on order. For example, [1, 2] against [2, 1] passes the count check,
        /// since both counts are 2, but fails at index 0, because 1 differs from 2.
        /// </summary>
        private static bool AreEnumerableEqual(
          IEnumerable<object> collectionItems1,
          IEnumerable<object> collectionItems2,
          Func<PropertyInfo, bool> skipPropertyCondition)
        {
            var result = true;
            int numberOfItemsInCollection1 = collectionItems1.Count();
            int numberOfItemsInCollection2 = collectionItems2.Count();

            if (numberOfItemsInCollection1 != numberOfItemsInCollection2)
            {
                result = false;
            }
            else
            {
                for (int i = 0; i < numberOfItemsInCollection1; i++)
                {
                    object valueItem1 = collectionItems1.ElementAt(i);
                    object valueItem2 = collectionItems2.ElementAt(i);

                    // Whether an item can be compared directly is decided from item 1's runtime
                    // type alone. A null item 1 goes to AreObjectsEqual, which returns true only
                    // when item 2 is also null.
                    if (valueItem1 != null && CanDirectlyCompare(valueItem1.GetType()))
                    {
                        if (!AreValuesEqual(valueItem1, valueItem2))
                        {
                            result = false;
                        }
                    }
                    else if (!AreObjectsEqual(valueItem1, valueItem2, skipPropertyCondition))
                    {
                        result = false;
                    }
                }
            }

            return result;
        }

        private static bool CanDirectlyCompare(Type type)
        {
            // IsPrimitive adds nothing beyond IsValueType, so every struct counts as directly
            // comparable, and a struct that does not implement IComparable ends up compared with
            // object.Equals.
            return typeof(IComparable).IsAssignableFrom(type) || type.IsPrimitive || type.IsValueType;
        }

        private static bool AreValuesEqual(object valueA, object valueB)
        {
            var result = false;

            var selfValueComparer = valueA as IComparable;

            if ((valueA == null && valueB != null)
              || (valueA != null && valueB == null))
            {
                result = false;
            }
            else if (valueA != null && valueA.GetType().IsDateTime())
            {
                // The DateTime branch comes before the IComparable branch, because DateTime is
                // also IComparable. A comparison result of 0 means the two values are equal.
                result = DateUtils.CompareWithTimeZoneObject(valueA, valueB) == 0;
            }
            else if (selfValueComparer != null)
            {
                // For built-in comparables, valueB must have the same runtime type as valueA. For
                // example, an int 5 compared with a long 5 makes CompareTo throw an
                // ArgumentException.
                result = selfValueComparer.CompareTo(valueB) == 0;
            }
            else
            {
                result = object.Equals(valueA, valueB);
            }

            return result;
        }
    }
}
