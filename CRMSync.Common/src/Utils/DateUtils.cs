using System;
using System.Globalization;

namespace CRMSync.Common.Utils
{
    /// <summary>
    /// Date formats and comparisons used by the sync. Server dates travel as ISO 8601 text.
    /// </summary>
    public static class DateUtils
    {
        /// <summary>
        /// ISO 8601 with milliseconds and the local offset, e.g. 2020-03-01T10:15:30.250-03:00.
        /// </summary>
        public static string ToIsoOffSetReadableWithMilis(this DateTime date)
        {
            return date.ToString("yyyy-MM-dd'T'HH:mm:ss.fffzzz", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Date and time with milliseconds as SQLite stores it, e.g. 2020-03-01 10:15:30.250.
        /// </summary>
        public static string ToIsoReadableWithMilis(this DateTime date)
        {
            return date.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
        }

        public static string ToFormatedTime(this DateTime date)
        {
            return date.ToString("dd/MM/yyyy HH:mm:ss.fff", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Reads an ISO 8601 date; one with an offset or in UTC is turned into local time.
        /// </summary>
        public static DateTime Parse(string value)
        {
            var date = DateTime.Parse(value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            return date.Kind == DateTimeKind.Utc ? date.ToLocalTime() : date;
        }

        /// <summary>
        /// Compares two dates (DateTime or DateTimeOffset values) on the same time line.
        /// </summary>
        public static int CompareWithTimeZoneObject(object valueA, object valueB)
        {
            if (valueA == null || valueB == null)
                return valueA == null && valueB == null ? 0 : (valueA == null ? -1 : 1);

            return ToUniversal(valueA).CompareTo(ToUniversal(valueB));
        }

        public static bool IsEquals(DateTime? date, DateTime other)
        {
            return date.HasValue && date.Value.Equals(other);
        }

        public static bool IsGreatThan(DateTime date, DateTime other)
        {
            return date > other;
        }

        /// <summary>
        /// False when date is null.
        /// </summary>
        public static bool IsGreatOrEqualThan(DateTime? date, DateTime other)
        {
            return date.HasValue && date.Value >= other;
        }

        private static DateTime ToUniversal(object value)
        {
            if (value is DateTimeOffset offset)
                return offset.UtcDateTime;
            var date = (DateTime)value;
            return date.Kind == DateTimeKind.Unspecified ? date : date.ToUniversalTime();
        }
    }
}
