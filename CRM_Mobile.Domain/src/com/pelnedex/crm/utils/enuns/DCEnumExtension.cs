using System;
using System.Text;

namespace com.pelnedex.crm.utils.enuns
{
    public static class DCEnumExtension
    {
        /// <summary>
        /// Readable text of an enum member: its name split at each capital letter, e.g.
        /// FretePorDistanciaATonelada gives "Frete Por Distancia A Tonelada". A value that is not a
        /// declared member gives its number.
        /// </summary>
        public static string ToDescription(this Enum value)
        {
            string name = value.ToString();
            var sb = new StringBuilder();
            for (int i = 0; i < name.Length; i++)
            {
                if (i > 0 && char.IsUpper(name[i]) && name[i - 1] != '-')
                    sb.Append(' ');
                sb.Append(name[i]);
            }
            return sb.ToString();
        }
    }
}
