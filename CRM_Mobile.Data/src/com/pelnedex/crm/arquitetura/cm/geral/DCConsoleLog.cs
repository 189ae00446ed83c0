using System.Diagnostics;

namespace com.pelnedex.crm.arquitetura.cm.geral
{
    public static class DCConsoleLog
    {
        /// <summary>
        /// Trace line for the developer console (debug output only).
        /// </summary>
        public static void Log(string mensagem)
        {
            Debug.WriteLine(mensagem);
        }
    }
}
