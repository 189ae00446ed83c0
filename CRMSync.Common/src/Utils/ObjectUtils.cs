using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace CRMSync.Common.Utils
{
    public static class ObjectUtils
    {
        public static object GetPropertyValue(object source, string propertyName)
        {
            return source.GetType().GetProperty(propertyName).GetValue(source, null);
        }

        public static void SetPropertyValue(object source, string propertyName, object value)
        {
            source.GetType().GetProperty(propertyName).SetValue(source, value, null);
        }

        public static bool IsNullOrEmpty(this string value)
        {
            return string.IsNullOrEmpty(value);
        }

        public static bool IsNullOrEmpty<T>(this IEnumerable<T> source)
        {
            return source == null || !source.Any();
        }

        public static bool IsNull(object value)
        {
            return value == null;
        }

        /// <summary>
        /// Null, an empty string or an empty collection.
        /// </summary>
        public static bool IsNullOrEmpty(object value)
        {
            if (value == null)
                return true;
            if (value is string text)
                return text.Length == 0;
            if (value is IEnumerable enumerable)
                return !enumerable.GetEnumerator().MoveNext();
            return false;
        }
    }
}
