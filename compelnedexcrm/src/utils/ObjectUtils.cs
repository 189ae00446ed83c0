using System.Linq;
using System.Reflection;

namespace com.pelnedex.crm.utils
{
    /// <summary>Copies of object state the screens use to refresh a list item in place.</summary>
    public static class ObjectUtils
    {
        /// <summary>
        /// Gives destino the values of origem's public properties that destino can take (same name,
        /// readable on origem, writable on destino, assignable type). A null origem changes nothing.
        /// </summary>
        public static void updateProperties(ref object destino, object origem)
        {
            if (destino == null || origem == null)
                return;
            var alvo = destino.GetType();
            foreach (var propriedade in origem.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanRead && p.GetIndexParameters().Length == 0))
            {
                var destinoPropriedade = alvo.GetProperty(propriedade.Name, BindingFlags.Public | BindingFlags.Instance);
                if (destinoPropriedade == null || !destinoPropriedade.CanWrite || !destinoPropriedade.PropertyType.IsAssignableFrom(propriedade.PropertyType))
                    continue;
                destinoPropriedade.SetValue(destino, propriedade.GetValue(origem));
            }
        }
    }
}
