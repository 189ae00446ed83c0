using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using com.pelnedex.crm.utils;
using CRM.Entidades.entidades;
using CRM.Regras.regras;

namespace com.pelnedex.crm.activities.pvpedido
{
    /// <summary>
    /// The trade-in negotiation of the order being closed: for the value typed for the campaign's
    /// agricultural product, the quantity of product that pays each instalment and in total.
    /// Confirming keeps the total on the order (QuantidadeProdutoAgricolaTroca) and returns OK.
    /// </summary>
    [Activity(Label = "PVPedidoTrocaActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
    public class PVPedidoTrocaActivity : CRMActivity
    {
        private TextView ovTXT_CampanhaTroca => FindViewById<TextView>(Resource.Id.ovTXT_CampanhaTroca);
        private EditText ovTXT_ValorProdutoAgricolaTroca => FindViewById<EditText>(Resource.Id.ovTXT_ValorProdutoAgricolaTroca);
        private ListView ovLV_ParcelasTroca => FindViewById<ListView>(Resource.Id.ovLV_ParcelasTroca);
        private TextView ovTXT_QuantidadeProdutoAgricolaTroca => FindViewById<TextView>(Resource.Id.ovTXT_QuantidadeProdutoAgricolaTroca);
        private Button ovBTN_ConfirmarTroca => FindViewById<Button>(Resource.Id.ovBTN_ConfirmarTroca);

        private readonly PVPedidoParcelaBO PVPedidoParcelaBO = new PVPedidoParcelaBO();
        private decimal QuantidadeTotal;

        public PVPedidoTrocaActivity() : base(Resource.String.pvpedido_negociacao_troca, "", true, false)
        {
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.layout_pv_pedido_troca);

            ovTXT_CampanhaTroca.Text = PVPedidoController.pvPedido.PVCampanhaTrocaEntidade?.Nome ?? string.Empty;
            ovTXT_ValorProdutoAgricolaTroca.FocusChange += (s, e) =>
            {
                if (!e.HasFocus)
                    Calcula();
            };
            ovBTN_ConfirmarTroca.Click += (s, e) =>
            {
                Calcula();
                PVPedidoController.pvPedido.QuantidadeProdutoAgricolaTroca = QuantidadeTotal;
                SetResult(Result.Ok);
                Finish();
            };

            Calcula();
        }

        /// <summary>Lists each instalment with the quantity of product that pays it, and the total.</summary>
        private void Calcula()
        {
            var valorProduto = ovTXT_ValorProdutoAgricolaTroca.Text.ToDecimal();
            var parcelas = PVPedidoController.pvPedido.Parcelas ?? new List<PVPedidoParcela>();

            var linhas = parcelas.Select(p => new
            {
                p.Numero,
                p.Vencimento,
                p.Valor,
                Quantidade = PVPedidoParcelaBO.GetCalculoValorProdutoAgricolaTroca(p, valorProduto)
            }).ToList();
            QuantidadeTotal = linhas.Sum(l => l.Quantidade);

            ovLV_ParcelasTroca.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleListItem1,
                linhas.Select(l => $"{l.Numero} - {l.Vencimento.ToShortDateString()} - {l.Valor.ToNumero(2)}: {l.Quantidade.ToNumero(2)}").ToList());
            ovTXT_QuantidadeProdutoAgricolaTroca.Text = QuantidadeTotal.ToNumero(2);
        }
    }
}
