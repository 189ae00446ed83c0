/*
 * Translates values between entity properties and SQLite columns in both directions. GetSQLValue
 * converts outgoing values before they are bound as command parameters: enum values become
 * integers and Guids become strings. GetValue reads one named column of a data record back into
 * the requested property type. The two directions match, so an enum written as an int is read back
 * with GetInt32, and a Guid written as text is read back with GetString.
 */
using CRMSync.Common.Utils;
using System;
using System.Data;

namespace CRMSync.Data.Native
{
    public class SQLValueConverter
    {
        /// <summary>
        /// Converte Converte de um dominio Netcore para tipos compativeis com SQLLite
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public static object GetSQLValue(object o)
        {
            // A null value has no runtime type to dispatch on, so it is returned unchanged.
            if (o != null)
                return GetSQLValue(o, o.GetType());
            else
                return o;
        }

        public static object GetSQLValue(object o, Type propertyType)
        {
            // The declared type alone picks the conversion, and values of any other type, such as
            // strings or DateTime, pass through untouched.
            if (propertyType.IsEnum)
            {
                return EnumUtils.ToInt(o);
            }
            else if (propertyType == typeof(Guid) || propertyType == typeof(Guid?))
            {
                return GuidUtis.ToString((Guid)o);
            }
            else
            {
                return o;
            }
        }

        /// <summary>
        /// Get sql value
        /// </summary>
        /// <param name="row"></param>
        /// <param name="fieldName"></param>
        /// <param name="propertyType"></param>
        /// <returns></returns>
        public static object GetValue(IDataRecord row, string fieldName, Type propertyType)
        {
            var ordinal = row.GetOrdinal(fieldName);
            // A database NULL short-circuits every branch, so the property receives null whatever
            // its type.
            if (row.IsDBNull(ordinal))
                return null;

            if (propertyType == typeof(Guid) || propertyType == typeof(Guid?))
            {
                return GuidUtis.ToGuid(row.GetString(ordinal));
            }
            else if (propertyType.IsEnum)
            {
                int value = row.GetInt32(ordinal);
                return EnumUtils.ToEnum(value, propertyType);
            }
            else if (propertyType == typeof(Int32))
            {
                return row.GetInt32(ordinal);
            }
            else if (propertyType == typeof(decimal))
            {
                return row.GetDecimal(ordinal);
            }
            else if (propertyType == typeof(long))
            {
                return row.GetInt64(ordinal);
            }
            else if (propertyType == typeof(bool) || propertyType == typeof(bool?))
            {
                return row.GetBoolean(ordinal);
            }
            else if (propertyType == typeof(DateTime) || propertyType == typeof(DateTime?))
            {
                return row.GetDateTime(ordinal);
            }
            else if (propertyType == typeof(TimeSpan) || propertyType == typeof(TimeSpan?))
            {
                // The column is read as a date and time and only the time of day is kept; for
                // example, a stored 1900-01-01 08:30 yields 08:30:00.
                return row.GetDateTime(ordinal).TimeOfDay;
            }
            else if (propertyType == typeof(Char))
            {
                return row.GetChar(ordinal);
            }
            else if (propertyType == typeof(Byte[]))
            {
                // Calling with a null buffer returns the field length, for example 10 for a
                // 10-byte blob, and that length sizes the array the second call fills.
                var count = (int)row.GetBytes(ordinal, 0, null, 0, int.MaxValue);
                var buffer = new byte[count];
                row.GetBytes(ordinal, 0, buffer, 0, int.MaxValue);
                return buffer;
            }

            // Nullable int, decimal and long, nullable enums and every unlisted type fall through
            // here and get the provider's own value.
            return row.GetValue(ordinal);
        }
    }
}
