using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Widget;
using com.pelnedex.crm.activities.pvpedido;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM.Entidades.entidades;
using CRM.Regras.regras;

namespace com.pelnedex.crm.fragments.pvpedido
{
    /// <summary>
    /// The closing tab's small helpers its pieces call: loading with a progress dialog, the
    /// information dialog, the billing documents of the negotiation type and the payment
    /// condition picker's select and clear handlers.
    /// </summary>
    public partial class PVPedidoFechamentoFragment
    {
        /// <summary>The fields can be edited unless the order is only being viewed.</summary>
        bool Enabled => !PVPedidoController.ModoVisualizacao;

        /// <summary>Runs a load with the progress dialog shown; the dialog closes even when the load fails.</summary>
        private async Task CarregaCom(Func<Task> carga)
        {
            TransparentProgressDialog tpd = new TransparentProgressDialog(activity);
            tpd.Show();
            try
            {
                await carga();
            }
            finally
            {
                tpd.Dismiss();
            }
        }

        /// <summary>Shows a message in a dialog with an OK button.</summary>
        private void ExibirDialogInformacao(string mensagem)
        {
            new AlertDialog.Builder(activity)
                .SetTitle(Resource.String.app_name)
                .SetMessage(mensagem)
                .SetPositiveButton(Android.Resource.String.Ok, (s, e) => { })
                .Show();
        }

        private void ShowDialogInformacao(string mensagem) => ExibirDialogInformacao(mensagem);

        private Task ShowDialogInformacaoAsync(string mensagem)
        {
            ExibirDialogInformacao(mensagem);
            return Task.CompletedTask;
        }

        /// <summary>The billing documents the order's negotiation type and business area allow.</summary>
        private Task<List<PVTipoDocumentoCobranca>> GetDocumentosAsync()
        {
            return new PVTipoDocumentoCobrancaBO().GetTiposDocumentosCobrancaAsync(pvPedido.IDPVConfiguradorTipoNegociacao, pvPedido.IDAreadenegocio);
        }

        /// <summary>A payment condition picked in the selector becomes the order's.</summary>
        private void ComboCondicaoPagamento_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            pvCondicaoPagamento = ObjectTypeHelper.Cast<PVCondicaoPagamento>(e.Parent.GetItemAtPosition(e.Position));
            pvPedido.PVCondicaoPagamentoEntidade = pvCondicaoPagamento;
            pvPedido.IDPVCondicaoPagamento = pvCondicaoPagamento?.IDPVCondicaoPagamento;
            ovTXT_CondicaoPagamento.Text = pvCondicaoPagamento?.Descricao ?? string.Empty;
        }

        /// <summary>The selector's clear button leaves the order without a payment condition.</summary>
        private void CondicaoPagamentoAtualizaValoresClique(object sender, DialogClickEventArgs e)
        {
            pvCondicaoPagamento = null;
            pvPedido.PVCondicaoPagamentoEntidade = null;
            pvPedido.IDPVCondicaoPagamento = null;
            ovTXT_CondicaoPagamento.Text = string.Empty;
        }
    }
}
