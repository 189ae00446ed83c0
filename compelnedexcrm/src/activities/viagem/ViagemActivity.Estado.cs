/*
 * Holds static flags for the trip screen and a helper that removes dots, slashes and backslashes
 * from the current trip's departure and arrival times, writing the result back onto the shared
 * trip object.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.despesaviagem;
using com.pelnedex.crm.arquitetura.regras.viagem;
using com.pelnedex.crm.domain.despesaviagem;
using com.pelnedex.crm.domain.viagem;
using com.pelnedex.crm.domain.despesaanexo;
using com.pelnedex.crm.domain.tipoviagem;
using Android.Graphics.Drawables;
using Drarator.Commom;
using Xamarin.Essentials;
using Plugin.Clipboard;
using com.pelnedex.crm.domain.tipopavimentacao;
using System.Data.SqlTypes;

namespace com.pelnedex.crm.activities.viagem
{
    public partial class ViagemActivity : CRMActivity
    {
        /// <summary>
        /// Being static, this value is shared by every instance of the activity for the life of the
        /// process.
        /// </summary>
        public static bool permitirAlteracaoViagem = true;
        static bool novo = false;
        
        enum Activities
        {
            OCUPANTE = 50
        }

        private static bool DesabilitarCampos = false;
        private void AjustaHora()
        {
            // The null-conditional check skips both a missing trip and an empty time.
            if (!string.IsNullOrEmpty(RegraViagem.viagem?.horaSaida))
            {
                // For example "12.30" or "12/30" becomes "1230"; colons are kept, so "12:30" stays
                // as it is.
                RegraViagem.viagem.horaSaida = RegraViagem.viagem.horaSaida.Replace(".", "").Replace("/", "").Replace("\\", "");
            }

            if (!string.IsNullOrEmpty(RegraViagem.viagem?.horaChegada))
            {
                RegraViagem.viagem.horaChegada = RegraViagem.viagem.horaChegada.Replace(".", "").Replace("/", "").Replace("\\", "");
            }
        }
    }
}
