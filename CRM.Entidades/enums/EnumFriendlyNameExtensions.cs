using System;

namespace CRM.Entidades.enums
{
    public static class EnumFriendlyNameExtensions
    {
        /// <summary>
        /// The text a setting stores for an enum member (ConfiguradorGeralDePedido's required
        /// reason kind): its description, else its name.
        /// </summary>
        public static string FriendlyName(this Enum value)
        {
            return CRM.ObjectExtensions.GetEnumDescription(value);
        }
    }
}
