/*
 * Handles the selector fields and the action menu of the order item screen. Each selector click
 * loads its list asynchronously through EditTextTask and stores it in a field. It then opens a
 * popup whose item-click callback keeps the chosen object and triggers recalculation of dependent
 * values such as net unit price, bonus and unit freight. Choosing a price table first clears every
 * pricing field on screen and in itemPedido, so nothing from the previous table survives. The menu
 * part shows or hides save and delete from RegraPedido state, and both actions close the activity
 * when they succeed.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.pedido;
using com.pelnedex.crm.arquitetura.repository.cultura;
using com.pelnedex.crm.arquitetura.repository.pedido;
using com.pelnedex.crm.arquitetura.repository.tabelapreco;
using com.pelnedex.crm.arquitetura.seletores;
using com.pelnedex.crm.domain.agente;
using com.pelnedex.crm.domain.consulta;
using com.pelnedex.crm.domain.cultura;
using com.pelnedex.crm.domain.empresa;
using com.pelnedex.crm.domain.itemtabelapreco;
using com.pelnedex.crm.domain.pedido;
using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.domain.safra;
using com.pelnedex.crm.domain.usuariofilial;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using static com.pelnedex.crm.utils.DroidUtils;
using Double = System.Double;
using Int64 = System.Int64;

namespace com.pelnedex.crm.activities.pedido
{
    public partial class PedidoItensActivity : CRMActivity
    {
        /// <summary>
        /// Opens the price table selector. A product must already be chosen, because the query is
        /// keyed by its id.
        /// </summary>
        private async void OvTXT_TabelaDePrecos_Click(object sender, EventArgs e)
        {
            // Without a product the handler stops after a message, so no list is loaded and no
            // popup opens.
            if (this.produto == null)
            {
                DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.msg_produto_deve_ser_preenchido_para_tabela_de_preco, GetString(Resource.String.produto)));
                return;
            }

            // The list is filtered by the selected product's id and by the payment condition of
            // the order held in RegraPedido.pedido.
            this.listSeletorTabelasDePrecos = await EditTextTask<ItemTabelaPreco>(async () => { return await tabelaPrecoDAO.findTabelaPrecoPorVendedorProdutoCondicaoDePagamentoPedidoAsync(this.produto.idProduto, RegraPedido.pedido.idCondicaoPagamento); }, (EditText)sender);

            // For an associated partner, each loaded item's preco is overwritten with
            // precoCooperado. Whichever item is picked then carries the cooperative price in
            // preco. A null list skips this step.
            if (this.listSeletorTabelasDePrecos != null && isParceiroAssociado)
                foreach (ItemTabelaPreco item in this.listSeletorTabelasDePrecos)
                    item.preco = item.precoCooperado;

            // A cancel button is passed only when the field is not required. Pressing it clears
            // the selected table and recalculates.
            this.abreSeletorPopup<DBNull>(
                Resource.String.tabela_de_precos,
                this.listSeletorTabelasDePrecos
                , (View)sender
                , new EventHandler<AdapterView.ItemClickEventArgs>((object s1, AdapterView.ItemClickEventArgs e1) => this.OvTXT_TabelaDePrecos_Selected(e1, (View)sender))
                , () => DBNull.Value
                , null
                , !ovTXT_TabelaDePrecos.attr_isRequired ? new EventHandler<DialogClickEventArgs>((object s, DialogClickEventArgs args) => this.OvTXT_TabelaDePrecos_Cancel()) : null
                );
        }

        /// <summary>
        /// Applies a picked price table. Every value derived from the previous table is reset
        /// before the new table is read, and the recalculations run afterwards.
        /// </summary>
        private void OvTXT_TabelaDePrecos_Selected(AdapterView.ItemClickEventArgs e1, View sender)
        {
            // These on-screen fields all depend on the table, so they are emptied rather than left
            // showing stale numbers.
            this.ovTXT_PercentualPremiacao.Text = null;
            this.ovTXT_ValorPremiacao.Text = null;
            this.ovTXT_ValorTabela.Text = null;
            // The quantity label is rebuilt with the product's unit abbreviation, for example
            // "Quantity (KG)" when um_sigla is "KG".
            this.ovTV_Quantidade.Text = $"{GetString(Resource.String.quantidade_produto)} ({produto.um_sigla})";
            this.ovTXT_ValorLiquidoUnitario.Text = null;
            this.ovTXT_ValorComissao.Text = null;
            this.ovTXT_PercentualComissao.Text = null;
            this.ovTXT_SubTotal.Text = null;
            this.ovTXT_PercentualDesconto.Text = null;
            this.ovTXT_ValorDesconto.Text = null;
            this.ovTXT_Total.Text = null;
            this.ovTXT_ValorFreteUnitario.Text = null;

            // The item's stored amounts are zeroed to match the emptied fields.
            this.itemPedido.valorPostergacaoAntecipacao = 0;
            // The postponement/anticipation rate is reset to the order rule's rate, or to 0 when
            // RegraPedido.taxa is null.
            this.itemPedido.taxaPostergacaoAntecipacao = RegraPedido.taxa ?? 0;
            this.itemPedido.valorDesconto = 0;
            this.itemPedido.valorDescontoUnitario = 0;
            this.itemPedido.valorLiquidoUnitarioVendedor = 0;
            this.itemPedido.valorLiquidoUnitario = 0;
            this.itemPedido.percentualDesconto = 0;
            this.itemPedido.percentualDescontoFornecedor = 0;
            this.itemPedido.percentualDescontoAdicional = 0;
            this.itemPedido.totalSemDesconto = 0;
            this.itemPedido.total = 0;
            // The clicked row is read from the adapter at the clicked position and kept as the
            // current table item.
            this.itemTabelaPreco = ObjectTypeHelper.Cast<ItemTabelaPreco>(e1.Parent.GetItemAtPosition(e1.Position));
            ((EditText)sender).Text = itemTabelaPreco.descricao;
            // These recalculations take no table argument, so they must run after itemTabelaPreco
            // is assigned. The freight field is set up before its value is recovered.
            this.recuperaValorLiquidoUnitario();
            this.RecuperaPremiacao();
            controlaCampoValorFreteUnitario();
            this.recuperaValorFreteUnitario(true);
        }

        /// <summary>
        /// Clears the chosen table and recalculates net unit value and bonus. The freight value is
        /// not recalculated here.
        /// </summary>
        private void OvTXT_TabelaDePrecos_Cancel()
        {
            this.itemTabelaPreco = null;
            recuperaValorLiquidoUnitario();
            this.RecuperaPremiacao();
        }

        /// <summary>
        /// Loads the crops and opens their selector. Picking one stores it, shows its description
        /// and recalculates unit freight.
        /// </summary>
        private async void OvTXT_Safra_Click(object sender, EventArgs e)
        {
            List<Safra> task = await EditTextTask<Safra>(async () => { return await SeletorRepository.SafrasAsync(); }, (EditText)sender);

            this.listSeletorSafras = task;

            this.abreSeletorPopup<DBNull>(Resource.String.safra, this.listSeletorSafras, (View)sender, new EventHandler<AdapterView.ItemClickEventArgs>((object s1, AdapterView.ItemClickEventArgs e1) =>
            {
                this.safra = ObjectTypeHelper.Cast<Safra>(e1.Parent.GetItemAtPosition(e1.Position));
                ((EditText)sender).Text = safra.descricao;

                // Unit freight is recovered again whenever the crop changes.
                recuperaValorFreteUnitario(true);
            }), () => DBNull.Value);
        }

        /// <summary>
        /// Loads the agents for selection. The fourth callback, the cancel button, sets agente back
        /// to null.
        /// </summary>
        private async void OvTXT_Agente_Click(object sender, EventArgs e)
        {
            List<Agente> task = await EditTextTask<Agente>(async () => { return await SeletorRepository.AgentesAsync(); }, (EditText)sender);

            this.listSeletorAgentes = task;

            this.abreSeletorPopup<DBNull>(Resource.String.agente, this.listSeletorAgentes, (View)sender, new EventHandler<AdapterView.ItemClickEventArgs>((object s1, AdapterView.ItemClickEventArgs e1) =>
            {
                this.agente = ObjectTypeHelper.Cast<Agente>(e1.Parent.GetItemAtPosition(e1.Position));
                ((EditText)sender).Text = agente.nome;
            }), () => DBNull.Value, null, (EventHandler<DialogClickEventArgs>)((object s1, DialogClickEventArgs e1) => this.agente = null));
            
        }

        /// <summary>
        /// Loads the user's branches and lets one be chosen as the delivery branch. The choice
        /// changes how the freight field is set up and what freight value is recovered.
        /// </summary>
        private async void OvTXT_FilialDeEntrega_Click(object sender, EventArgs e)
        {
            List<UsuarioFilial> task = await EditTextTask<UsuarioFilial>(async () => { return await SeletorRepository.FiliaisDoUsuarioAsync(); }, (EditText)sender);
            this.listSeletorFiliaisDeEntrega = task;

            // The popup title is formatted with the branch nomenclature that MobileContext returns
            // for the "filial" string.
            this.abreSeletorPopup<DBNull>(string.Format(GetString(Resource.String.filial_de_entrega), MobileContext.Instance.getNomenclaturaFilial(GetString(Resource.String.filial))), this.listSeletorFiliaisDeEntrega, (View)sender, new EventHandler<AdapterView.ItemClickEventArgs>((object s1, AdapterView.ItemClickEventArgs e1) =>
            {
                this.filialDeEntrega = ObjectTypeHelper.Cast<UsuarioFilial>(e1.Parent.GetItemAtPosition(e1.Position));

                controlaCampoValorFreteUnitario();
                recuperaValorFreteUnitario(true);
            }), () => DBNull.Value);
        }

        /// <summary>
        /// Builds the item menu and sets the visibility of save and delete from the order rules.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // Returning false while the activity is closing means no menu is shown.
            if (FechandoActivity())
                return false;

            this.MenuInflater.Inflate(Resource.Menu.action_item_pedido_itens, menu);
            
            var itemSalvar = menu.FindItem(Resource.Id.action_salvar_item_pedido);
            // Save is visible only when the order can be edited and retroactive editing is
            // allowed.
            itemSalvar.SetVisible(RegraPedido.PedidoPodeSerEditado() && this.permiteEditarAtendimentoRetroativo);

            // With freight valued on industrialised products under FOB, meaning the order is not
            // CIF, a read-only item also hides save.
            if (RegraPedido.VALOR_FRETE_NO_PRODUTO_INDUSTRIALIZADO_FRETE_FOB && !RegraPedido.pedido.freteCif)
            {
                if (itemPedido.somenteLeitura.Equals(1))
                {
                    itemSalvar.SetVisible(false);
                }
            }

            // Delete additionally requires the item to be already stored, not new.
            menu.FindItem(Resource.Id.action_excluir_item_pedido).SetVisible(RegraPedido.PedidoPodeSerEditado() && !itemPedido.novo && this.permiteEditarAtendimentoRetroativo);
          
            return base.OnCreateOptionsMenu(menu);
        }

        /// <summary>
        /// Routes the save and delete actions. Both checks are independent ifs, and the base
        /// handler is called in every case.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.action_salvar_item_pedido)
            {
                // Read-only items are never saved from the menu.
                if (!itemPedido.somenteLeitura.Equals(1))
                {
                    RunOnUiThread(async () =>
                    {
                        // Salvar(true) runs on the UI thread inside ExecuteTask. The screen closes
                        // only when it returns true.
                        await ExecuteTask(() => RunOnUiThread(() =>
                        {
                            if ((Salvar(true) == true))
                                Finish();
                        }));
                    });
                }
            }
            // Delete asks for confirmation before anything is removed.
            if (item.ItemId == Resource.Id.action_excluir_item_pedido)
            {
                this.excluirItemPedido(this.itemPedido);
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Shows a confirmation dialog. Only the positive callback deletes the item.
        /// </summary>
        private void excluirItemPedido(ItemPedido itemPedido)
        {
            abreConfirmacao(Resource.String.app_name, Resource.String.msg_excluir_item_pedido,

                (object s2, DialogClickEventArgs e2) =>
                {
                    //  Apaga o item do pedido.
                    if (RegraItemPedido.ExcluirItemPedido(itemPedido.idItemPedido))
                    {
                        // When the order is left with no items, novo is set to false. A null list
                        // gives a null Count, which is not 0, so the flag is left unchanged.
                        if (RegraPedido.pedido.listItemPedido?.Count == 0)
                            RegraPedido.pedido.novo = false;

                        //Da refresh no cache da tela de venda para mostrar os novos produtos que ficaram disponíveis apos a exclusão
                        global::com.pelnedex.crm.arquitetura.repository.produto.ProdutoRepository
                            .cacheProdutosQueEuPossoVenderMulti?.Clear();

                        // The screen closes only after a successful delete. A failed delete keeps
                        // it open.
                        Finish();
                    }
                },
                (object s2, DialogClickEventArgs e2) =>
                {
                    return; //  Cancela o botão de apagar o pedido
                }
            );
        }
    }
}
