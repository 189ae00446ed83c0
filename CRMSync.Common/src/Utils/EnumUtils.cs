using System;

namespace CRMSync.Common.Utils
{
    public static class EnumUtils
    {
        public static int ToInt(object value)
        {
            return Convert.ToInt32(value);
        }

        public static object ToEnum(int value, Type enumType)
        {
            return Enum.ToObject(enumType, value);
        }
    }
}
