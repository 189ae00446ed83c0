/*
 * Shows the items of one exchange simulation as a list of order items, with their summed total. On
 * create, the price-table and simulation IDs are read from string extras of the intent and the
 * simulation is loaded. Then the layout is set, the list is filled and the total label gets the
 * simulation's commercial unit. Items come from the repository filtered by both IDs and are mapped
 * to ItemPedido objects for the adapter. The list is rebuilt whenever another activity returns a
 * result. The IDs and simulation live in static properties, so every instance of the screen shares
 * them.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Android.App;
using Android.OS;
using Android.Content;

using com.pelnedex.crm.domain.simulacaotroca;
using com.pelnedex.crm.domain.pedido;
using com.pelnedex.crm.arquitetura.repository.simulacaotroca;
using com.pelnedex.crm.adapters.simulacaotroca;
using com.pelnedex.crm.arquitetura.repository;

namespace com.pelnedex.crm.activities.simulacaotroca
{
    /// <summary>
    /// Rotation, screen-size and keyboard changes are declared as handled, so they do not recreate
    /// the activity or rerun OnCreate.
    /// </summary>
    [Activity(Label = "ConsultaItensPedidoSimualcaoTroca", ConfigurationChanges = Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Orientation)]
    public class ConsultaItensPedidoSimualcaoTroca : CRMActivity
    {
        #region referenciar objetos da interface
        /// <summary>
        /// Each view property calls FindViewById on every access, so it can be used only after
        /// SetContentView has run.
        /// </summary>
        private Android.Widget.TextView ovLBL_TotalItens { get { return FindViewById<Android.Widget.TextView>(Resource.Id.lblTotalItens); } }
        private Android.Widget.ListView ovLV_Itens { get { return FindViewById<Android.Widget.ListView>(Resource.Id.lstItensPedido); } }
        private Android.Widget.LinearLayout ovEmpty { get { return FindViewById<Android.Widget.LinearLayout>(Resource.Id.empty); } }
        private Android.Widget.EditText ovTXT_TotalItens { get { return FindViewById<Android.Widget.EditText>(Resource.Id.txtTotalItens); } }
        /// <summary>
        /// Static: when an extra is missing, the value from an earlier launch stays (or the default
        /// null or 0 on the first one).
        /// </summary>
        private static SimulacaoTroca Simulacao { get; set; }
        private static Int64 IDSimulacaoTroca { get; set; }
        private static Int64 IDTabelaDePreco { get; set; }
        #endregion
        public ConsultaItensPedidoSimualcaoTroca() : base(Resource.String.itens_simulacao_troca, string.Empty, false, false)
        {

        }
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetarParametros();
            SetContentView(Resource.Layout.activity_itens_pedido_simulacao_troca);
            PreencheListItens();
            ovLBL_TotalItens.Text = Application.Context.Resources.GetString(Resource.String.total_simulacao) + (" (" + Simulacao.Sigla_Comercial + ")");
        }
        private void PreencheListItens()
        {
            var Produtos = MontaItens();
            // Formats the sum with two decimals and culture group separators, e.g. 12.5 + 3 gives
            // "15.50".
            ovTXT_TotalItens.Text = Produtos.Sum(o => o.total).ToString("n2");
            // With no items an empty adapter replaces any previous one, and the empty panel shows.
            if (Produtos.Count() > 0)
            {
                ovEmpty.Visibility = Android.Views.ViewStates.Gone;
                ovLV_Itens.Adapter = new ItemPedidoSimulacaoTrocaAdapter(this, Produtos);
            }
            else
            {
                ovEmpty.Visibility = Android.Views.ViewStates.Visible;
                ovLV_Itens.Adapter = new ItemPedidoSimulacaoTrocaAdapter(this, Produtos);
            }
        }
        /// <summary>
        /// Each item gets idItemPedido -1. A null TotalComercial becomes 0, so it adds nothing to
        /// the total.
        /// </summary>
        private List<ItemPedido> MontaItens()
        {
            var itens = new List<ItemPedido>();

            foreach (ItemSimulacaoTroca item in ItemSimulacaoTrocaRepository.Instance.GetItensPorSimulacaoTrocaComVinculoTabelaDePreco(IDTabelaDePreco, IDSimulacaoTroca))
            {
                itens.Add(new ItemPedido
                {
                    idItemPedido = -1,
                    produto = item.Produto_Descricao,
                    quantidade = item.Quantidade.Value,
                    sigla = item.Sigla_Venda,
                    total = item.TotalComercial == null ? 0 : (decimal)item.TotalComercial,
                    Sigla_Comercial_SimulacaoTroca = Simulacao.Sigla_Comercial,
                    idCampanhaTroca = Simulacao.IDCampanhaTroca
                });
            }

            return itens;
        }
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Refreshes for any returned activity, whatever the request or result code.
            PreencheListItens();
        }
        private void SetarParametros()
        {
            if (!string.IsNullOrEmpty(this.Intent.GetStringExtra("IDSimulacaoTroca")))
            {
                // The extra holds the number as text. Only a non-empty value replaces the stored
                // ID.
                IDSimulacaoTroca = Convert.ToInt64(this.Intent.GetStringExtra("IDSimulacaoTroca"));
                Simulacao = SimulacaoTrocaRepository.Instance.GetPorID(IDSimulacaoTroca);
            }
            if (!string.IsNullOrEmpty(this.Intent.GetStringExtra("IDTabelaDePreco")))
            {
                IDTabelaDePreco = Convert.ToInt64(this.Intent.GetStringExtra("IDTabelaDePreco"));
            }
        }
    }
}
