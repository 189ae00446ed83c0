using System;

namespace CRMSync.Common.Utils
{
    /// <summary>
    /// Guids as text (as SQLite stores synchronization keys): "D" format, lower case.
    /// </summary>
    public static class GuidUtis
    {
        public static string ToString(Guid value)
        {
            return value.ToString("D");
        }

        public static Guid ToGuid(string value)
        {
            return Guid.Parse(value);
        }
    }
}
