using System;
using com.pelnedex.crm.arquitetura.cm.geral;

namespace com.pelnedex.crm.utils
{
    /// <summary>The app's error log.</summary>
    public static class Utils
    {
        /// <summary>Name of the error log file in the app's personal folder.</summary>
        public const string ARQUIVO_LOG_ERROS = "erros.log";

        /// <summary>
        /// Writes the error with where it happened (origem) to the app's error log file and sends
        /// it to the error log (Insights).
        /// </summary>
        public static void SalvaLogErro(string origem, Exception ex)
        {
            DroidUtils.CriarRegistro(ARQUIVO_LOG_ERROS, string.Format("[{0:yyyy-MM-dd HH:mm:ss}] {1}: {2}{3}", DateTime.Now, origem, ex, Environment.NewLine), false);
            DCUtils.EnviaInsights(ex, origem);
        }
    }
}
