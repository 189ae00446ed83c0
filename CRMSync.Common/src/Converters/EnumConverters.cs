using System;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

namespace CRMSync.Common.Converters
{
    /// <summary>
    /// Stores an enum as its integer value. Converting to the provider also accepts the enum's
    /// name or number as JSON gives them ("Saldo", 3).
    /// </summary>
    public class EnumToIntValueConverter<TEnum> : ValueConverter<TEnum, int> where TEnum : struct, Enum
    {
        public EnumToIntValueConverter(ConverterMappingHints mappingHints = null)
            : base(v => Convert.ToInt32(v), v => (TEnum)Enum.ToObject(typeof(TEnum), v), mappingHints)
        {
        }

        public override Func<object, object> ConvertToProvider => value => ToInt(value);

        private static object ToInt(object value)
        {
            if (value is Newtonsoft.Json.Linq.JValue token)
                value = token.Value;
            if (value == null)
                return null;
            if (value is string name)
                return Convert.ToInt32(Enum.Parse(typeof(TEnum), name, true));
            return Convert.ToInt32(value);
        }
    }

    /// <summary>
    /// Stores an enum as its name. Converting from the provider also accepts the enum value or its
    /// number, and always gives the enum.
    /// </summary>
    public class EnumToStringValueConverter<TEnum> : ValueConverter<TEnum, string> where TEnum : struct, Enum
    {
        public EnumToStringValueConverter(ConverterMappingHints mappingHints = null)
            : base(v => v.ToString(), v => Enum.Parse<TEnum>(v, true), mappingHints)
        {
        }

        public override Func<object, object> ConvertFromProvider => value => ToEnum(value);

        private static object ToEnum(object value)
        {
            if (value is Newtonsoft.Json.Linq.JValue token)
                value = token.Value;
            if (value == null)
                return null;
            if (value is string name)
                return Enum.Parse(typeof(TEnum), name, true);
            return Enum.ToObject(typeof(TEnum), value);
        }
    }
}
