using System;
using System.Linq;
using System.Reflection;

namespace CRM.Regras.utils
{
    /// <summary>
    /// Texts that arrive as a text key (the name of one of Drarator.Commom.TZ's texts, such as
    /// "TXT_OPORTUNIDADE_PERDIDA", as titles synced from the server may be) shown in the user's
    /// language.
    /// </summary>
    public static class TZUtils
    {
        /// <summary>
        /// The text of the key the whole text names (surrounding blanks ignored); any other text,
        /// or a key whose text takes values, comes back as it is.
        /// </summary>
        public static string TraduzTexto(string texto)
        {
            if (string.IsNullOrWhiteSpace(texto))
                return texto;
            var metodo = typeof(Drarator.Commom.TZ).GetMethod(texto.Trim(), BindingFlags.Public | BindingFlags.Static, null, Type.EmptyTypes, null);
            if (metodo == null || metodo.ReturnType != typeof(string))
                return texto;
            return (string)metodo.Invoke(null, null);
        }
    }
}
