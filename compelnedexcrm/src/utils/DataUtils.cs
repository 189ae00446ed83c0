/*
 * Reads configuration parameters through DCParametro and turns any exception into a null result.
 * When the caller asks, it also shows a localized message through the current activity. The two
 * boolean helpers read flags for the branch in Contexto.Instance.IDFilial and treat only the exact
 * string "1" as true, so a missing or unreadable parameter counts as false.
 */
using System;
using Android.Views;
using AlertDialog = Android.App.AlertDialog;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.activities;
using CRM.DAO;
using Xamarin.Essentials;
using Resource = com.pelnedex.crm.Resource;

namespace com.pelnedex.crm.utils
{
    public class DataUtils
    {
        /// <summary>
        /// Returns null instead of throwing when the parameter cannot be read. It may also show a
        /// toast about the missing parameter.
        /// </summary>
        /// <summary>The parameter's value for the current branch (GetParameterValue with no branch).</summary>
        public static string GetParameterValue(string pParamName, bool mostrarMensagem)
        {
            // Passes a null branch id, which is forwarded unchanged to
            // DCParametro.getParameterValue.
            return GetParameterValue(pParamName, null, mostrarMensagem);
        }

        public static string GetParameterValue(string pParamName, long? pIDFilial = default(long?), bool mostrarMensagem = true)
        {
            try
            {
                return DCParametro.getParameterValue(pParamName, pIDFilial);
            }
            catch
            {
                // Logged on every failure, even when mostrarMensagem is false and no message is
                // shown.
                DroidUtils.Loga("Erro ao acessar o valor do parâmetro: "+pParamName);
                if (!mostrarMensagem)
                    return null;

                // Building and showing the message is itself guarded, so a failure there (for
                // example, no current activity) still ends in null instead of an exception.
                try
                {
                    DroidUtils.MostraMensagem(Start.currentActivity.GetString(Resource.String.valor_parametro_nao_encontrado) + " " + pParamName, GravityFlags.Center);
                }
                catch{}
                return null;
            }

        }

        public static string GetParameterDescricao(string pParamName, long pIDFilial, bool mostrarMensagem = true)
        {
            try
            {
                // Unlike GetParameterValue, this forwards mostrarMensagem to DCParametro, and a
                // failure here is not logged.
                return DCParametro.getParameterDescricao(pParamName,pIDFilial, mostrarMensagem);
            }
            catch
            {
                if (!mostrarMensagem)
                    return null;

                try
                {
                    DroidUtils.MostraMensagem(Start.currentActivity.GetString(Resource.String.valor_parametro_nao_encontrado) + " " + pParamName, GravityFlags.Center);
                } catch { }
                return null;
            }

        }

        public DataUtils()
        {
        }

        public static bool ExibirUmVenda()
        {
            try
            {
                // mostrarMensagem keeps its default of true here, so a missing parameter shows a
                // message; NaoArredondarNumeroUnidades passes false and stays silent.
                var parametroFilial = GetParameterValue("EXIBIR_UMVENDA_PLANOINSUMO", Contexto.Instance.IDFilial);
                // "1".Equals(null) is false, so a null result means false; values such as "01" or
                // " 1" are also false.
                return ("1").Equals(parametroFilial);
            }
            catch
            {
                // Also covers errors outside GetParameterValue's own handling, such as reading
                // Contexto.Instance.IDFilial.
                return false;
            }
        }

        public static bool NaoArredondarNumeroUnidades()
        {
            try
            {
                var paramFilial = GetParameterValue("NAOARREDONDAR_NUMEROUNIDADES_PLANOINSUMO", Contexto.Instance.IDFilial, false);
                return ("1").Equals(paramFilial);
            }
            catch
            {
                return false;
            }
        }
    }
}
