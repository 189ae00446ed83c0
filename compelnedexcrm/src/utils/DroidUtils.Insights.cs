using System;
using System.Threading.Tasks;
using Android.App;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;

namespace com.pelnedex.crm.utils
{
    public static partial class DroidUtils
    {
        private static bool insightsIniciado;

        /// <summary>Starts the error and usage reporting once per process.</summary>
        public static Task InicializaInsights()
        {
            return Task.Run(() =>
            {
                if (insightsIniciado) return;
                AppCenter.Start(typeof(Analytics), typeof(Crashes));
                insightsIniciado = true;
            });
        }

        /// <summary>
        /// The text of a message given as a string resource id or as a text, with the arguments
        /// put in.
        /// </summary>
        public static string Traduz(object mensagem, params object[] argumentos)
        {
            string texto = mensagem is int id ? Application.Context.GetString(id) : mensagem?.ToString() ?? string.Empty;
            return argumentos != null && argumentos.Length > 0 ? string.Format(texto, argumentos) : texto;
        }

        /// <summary>True when the settings ask for the temporary table of the user's current products.</summary>
        public static bool PermiteUsarTabelaTempProduto()
        {
            return ConfiguracaoRepository.Instance.GetConfiguracaoBool(DCConfiguracao.CRIAR_TABELA_TEMP_PRODUTOSVIGENTESPORUSUARIO);
        }
    }
}
