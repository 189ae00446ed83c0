using System.Collections.Generic;
using System.Linq;

namespace System
{
    /// <summary>
    /// Extensions the DAOs and the app call on plain values: membership test, "N/D" for missing
    /// text, a first-occurrence replace and empty checks on sequences.
    /// </summary>
    public static class DCExtensionDAO
    {
        /// <summary>
        /// True when value equals one of the given values, e.g. 2.In(1, 2, 3).
        /// </summary>
        public static bool In<T>(this T value, params T[] values)
        {
            return values != null && values.Contains(value);
        }

        /// <summary>
        /// Missing text (null, empty or blanks) is shown as "N/D".
        /// </summary>
        public static string ColocarND(this string value)
        {
            return string.IsNullOrWhiteSpace(value) ? "N/D" : value;
        }

        /// <summary>
        /// Replaces the first occurrence of find, ignoring case unless another comparison is
        /// given; a null or empty input comes back unchanged. (The fourth parameter is not a bool
        /// so that the app's four-argument calls bind to CRM_Mobile.Data's ReplaceDC(..., matchWholeWord).)
        /// </summary>
        public static string ReplaceDC(this string input, string find, string replace, StringComparison comparacao = StringComparison.OrdinalIgnoreCase)
        {
            if (string.IsNullOrEmpty(input) || string.IsNullOrEmpty(find))
                return input;

            int index = input.IndexOf(find, comparacao);
            if (index < 0)
                return input;

            return input.Substring(0, index) + (replace ?? string.Empty) + input.Substring(index + find.Length);
        }

        /// <summary>
        /// A null sequence counts as empty.
        /// </summary>
        public static bool IsEmpty<T>(this IEnumerable<T> source)
        {
            return source == null || !source.Any();
        }

        public static bool IsNotEmpty<T>(this IEnumerable<T> source)
        {
            return !source.IsEmpty();
        }
    }
}
