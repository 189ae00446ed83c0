using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.activities.pvpedido;
using CRM.Entidades.entidades;
using CRM.Regras.regras;

namespace com.pelnedex.crm.fragments.pvpedido
{
    /// <summary>
    /// The closing tab's loaders of the billing document and payment condition, the hiding of the
    /// monetary totals and the per-ton distance charge of palletized freight.
    /// </summary>
    public partial class PVPedidoFechamentoFragment
    {
        /// <summary>
        /// Loads the active billing documents of the negotiation type and shows the order's one
        /// (kept when already chosen on the screen).
        /// </summary>
        private async Task LoadTipoDocumentoCobranca()
        {
            listaDocumentoCobranca = (await GetDocumentosAsync())?.FindAll(x => x.Ativo);

            if (pvTipoDocumentoCobranca == null && pvPedido.IDPVTipoDocumentoCobranca != null)
            {
                pvTipoDocumentoCobranca = pvPedido.PVTipoDocumentoCobrancaEntidade ??
                                          listaDocumentoCobranca?.FirstOrDefault(x => x.IDPVTipoDocumentoCobranca == pvPedido.IDPVTipoDocumentoCobranca);
            }

            ovTXT_TipoDocumentoCobranca.Text = pvTipoDocumentoCobranca?.Descricao ?? "";
        }

        /// <summary>Loads the order's payment condition onto the screen and shows the guarantor section it asks for.</summary>
        private async Task LoadCondicaoPagamento()
        {
            if (pvPedido.IDPVCondicaoPagamento.HasValue)
            {
                pvCondicaoPagamento = pvPedido.PVCondicaoPagamentoEntidade ??
                                      await new PVCondicaoPagamentoBO(null).GetAsync(pvPedido.IDPVCondicaoPagamento);
            }

            ovTXT_CondicaoPagamento.Text = pvCondicaoPagamento?.Descricao ?? "";
            SolicitaAvalistaNaCondicao(pvCondicaoPagamento);
        }

        /// <summary>
        /// With the negotiation type hiding monetary values, the totals are not shown on the
        /// closing tab.
        /// </summary>
        private void VerificaValorTotal()
        {
            if (pvPedido.PVConfiguradorTipoNegociacaoEntidade?.OcultarValoresMonetarios != true)
                return;

            ovTXT_ValorTotal.Visibility = ViewStates.Gone;
            ovTXT_ValorTotalLiquido.Visibility = ViewStates.Gone;
            ovTXT_ValorTotalLiquidoCambio.Visibility = ViewStates.Gone;
            ovTXT_ValorTotalComFrete.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// The per-ton charge for the distance of a palletized load: the additional delivery value
        /// per km times the km, or, when that value is a percentage, that percentage of the base
        /// value per km. Example: 300 km at 0.15 per km gives 45; 300 km at 0.1 % of a base of 100
        /// gives 30.
        /// </summary>
        private float GetDistanciaCobrar(float pesoTotal, int distanciaKm, string valorBaseTonelada, string valorDescargaTonelada, string valorAdicionalEntregaTonelada, bool porcentagem)
        {
            decimal numero(string texto) => decimal.TryParse(texto, NumberStyles.Number, CultureInfo.CurrentCulture, out decimal valor) ? valor : 0m;

            var adicional = numero(valorAdicionalEntregaTonelada);
            var porKm = porcentagem ? numero(valorBaseTonelada) * adicional / 100m : adicional;

            return (float)Math.Round(porKm * distanciaKm, 2);
        }
    }

    internal static class PVPedidoFechamentoFreteExtensoes
    {
        /// <summary>A yes/no value as the closing tab shows it ("Sim"/"Não"), or "True"/"False" when not simNao.</summary>
        public static string ToString(this bool valor, bool simNao)
        {
            return simNao ? (valor ? "Sim" : "Não") : valor.ToString();
        }

        /// <summary>The date as the date fields show it (short date).</summary>
        public static string DataString(this DateTime data)
        {
            return data.ToShortDateString();
        }

        /// <summary>The digits of the text only. Example: "1.250 km" gives "1250".</summary>
        public static string OnlyNumbers(this string texto)
        {
            return new string(texto.Where(char.IsDigit).ToArray());
        }
    }

    /// <summary>A message to show in a dialog.</summary>
    public class SimpleView
    {
        public string Text { get; set; }
    }

    /// <summary>
    /// A confirmation dialog of the app's own layout over the screen in front: the message, a
    /// confirm and a back button.
    /// </summary>
    public class DialogHelperCrm
    {
        private readonly SimpleView mensagem;
        private readonly int layout;
        private readonly string textoPositivo;
        private readonly string textoNegativo;
        private readonly EventHandler<DialogClickEventArgs> positivo;
        private readonly EventHandler<DialogClickEventArgs> negativo;

        public DialogHelperCrm(SimpleView mensagem, int layout, string textoPositivo, string textoNegativo,
            EventHandler<DialogClickEventArgs> positivo, EventHandler<DialogClickEventArgs> negativo)
        {
            this.mensagem = mensagem;
            this.layout = layout;
            this.textoPositivo = textoPositivo;
            this.textoNegativo = textoNegativo;
            this.positivo = positivo;
            this.negativo = negativo;
        }

        public void Abre()
        {
            Activity activity = Start.currentActivity;
            var conteudo = LayoutInflater.From(activity).Inflate(layout, null) as ViewGroup;
            conteudo?.AddView(new TextView(activity) { Text = mensagem?.Text });

            new AlertDialog.Builder(activity)
                .SetView(conteudo)
                .SetCancelable(false)
                .SetPositiveButton(textoPositivo, positivo)
                .SetNegativeButton(textoNegativo, negativo)
                .Show();
        }
    }
}
