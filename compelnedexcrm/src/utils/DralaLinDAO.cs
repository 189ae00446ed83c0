using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Drarator.Commom;

namespace com.pelnedex.crm.utils
{
    /// <summary>
    /// The full dictionary of the app's texts as the "{{TZ_NAME}}" keys name them: each text of
    /// Drarator.Commom.TZ under "TZ_" and its name (TZ.MSG_X() is "TZ_MSG_X").
    /// </summary>
    public static class DralaLinDAO
    {
        private static Dictionary<string, string> dicionario;

        public static Dictionary<string, string> RetornaDicionarioCompleto()
        {
            if (dicionario == null)
            {
                dicionario = typeof(TZ).GetMethods(BindingFlags.Public | BindingFlags.Static)
                    .Where(m => m.ReturnType == typeof(string) && m.GetParameters().Length == 0)
                    .GroupBy(m => m.Name)
                    .ToDictionary(g => "TZ_" + g.Key, g => (string)g.First().Invoke(null, null));
            }
            return dicionario;
        }
    }
}
