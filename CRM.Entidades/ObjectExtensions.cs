using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using CRM.Entidades.EnumDescription;

namespace CRM
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// The member's EnumDescription text, else its Description text, else its name.
        /// </summary>
        public static string GetEnumDescription(this Enum value)
        {
            if (value == null)
                return null;

            FieldInfo field = value.GetType().GetField(value.ToString());
            if (field == null)
                return value.ToString();

            return field.GetCustomAttribute<EnumDescriptionAttribute>()?.Description
                ?? field.GetCustomAttribute<DescriptionAttribute>()?.Description
                ?? value.ToString();
        }

        /// <summary>
        /// True when the sequence is there and holds at least one element.
        /// </summary>
        public static bool IsNotEmpty<T>(IEnumerable<T> source)
        {
            return source != null && source.Any();
        }

        /// <summary>
        /// The members of enum type T in declaration order, as picker items.
        /// </summary>
        public static List<EnumValues> ToList<T>(this Type type)
        {
            return Enum.GetValues(type).Cast<Enum>()
                .Select(x => new EnumValues { ID = Convert.ToInt32(x), Descricao = x.GetEnumDescription() })
                .ToList();
        }
    }
}

namespace System
{
    /// <summary>
    /// GetDescription on any enum member, as the order screens call it: the member's description
    /// text (see CRM.ObjectExtensions.GetEnumDescription).
    /// </summary>
    public static class EnumDescricaoExtensions
    {
        public static string GetDescription(this Enum value)
        {
            return CRM.ObjectExtensions.GetEnumDescription(value);
        }
    }
}

namespace System.Collections.Generic
{
    /// <summary>
    /// Chunck on a list, as the property screen calls it: the list cut into consecutive groups of
    /// at most tamanho items, in order (the last group may be shorter).
    /// </summary>
    public static class ListChunckExtensions
    {
        public static List<List<T>> Chunck<T>(this List<T> lista, int tamanho)
        {
            var grupos = new List<List<T>>();
            for (int i = 0; i < lista.Count; i += tamanho)
                grupos.Add(lista.GetRange(i, Math.Min(tamanho, lista.Count - i)));
            return grupos;
        }
    }
}
