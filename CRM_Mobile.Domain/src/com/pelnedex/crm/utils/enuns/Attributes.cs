using System;
using System.Linq;
using System.Reflection;

namespace com.pelnedex.crm.utils.enuns
{
    /// <summary>
    /// Holder of the attributes hung on the enums of this namespace.
    /// </summary>
    public static class Attributes
    {
        /// <summary>
        /// A key/value pair hung on an enum member; a member may carry several, one per key
        /// ("Descricao", "FILTRO", "CORPO_SP", ...).
        /// </summary>
        [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
        public class KeyValueAttribute : Attribute
        {
            public string Key { get; private set; }
            public object Value { get; private set; }

            public KeyValueAttribute(string key, object value)
            {
                this.Key = key;
                this.Value = value;
            }

            public T GetValue<T>()
            {
                return (T)Value;
            }

            /// <summary>
            /// First attribute with the given key on the enum member; null when the member has none.
            /// </summary>
            public static KeyValueAttribute GetFirst(string key, Enum value)
            {
                FieldInfo field = value.GetType().GetField(value.ToString());
                if (field == null)
                    return null;

                return field.GetCustomAttributes<KeyValueAttribute>(false).FirstOrDefault(a => a.Key == key);
            }
        }
    }

    public static class KeyValueAttributeExtension
    {
        public static Attributes.KeyValueAttribute GetFirst(this Enum value, string key)
        {
            return Attributes.KeyValueAttribute.GetFirst(key, value);
        }
    }
}
