using System;
using System.Linq;
using System.Reflection;

namespace CRM.DAO.utils.Attributes
{
    /// <summary>
    /// A key and a text value on an enum member, e.g. [KeyValueAttribute("Descricao", "...")].
    /// A member may carry several, one per key ("Descricao", "FILTRO", "CORPO_SP").
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class KeyValueAttribute : Attribute
    {
        /// <summary>
        /// The key most members carry, for callers that name it with nameof.
        /// </summary>
        public const string Descricao = "Descricao";

        public string Key { get; private set; }
        public string Value { get; private set; }

        public KeyValueAttribute(string Key, string Value)
        {
            this.Key = Key;
            this.Value = Value;
        }

        /// <summary>
        /// The first attribute with this key on the enum member, or null when it has none.
        /// </summary>
        public static KeyValueAttribute GetFirst(string Key, Enum Valor)
        {
            FieldInfo campo = Valor.GetType().GetField(Valor.ToString());
            return campo?.GetCustomAttributes<KeyValueAttribute>().FirstOrDefault(x => x.Key == Key);
        }

        public T GetValue<T>()
        {
            return (T)Convert.ChangeType(Value, typeof(T));
        }
    }
}
