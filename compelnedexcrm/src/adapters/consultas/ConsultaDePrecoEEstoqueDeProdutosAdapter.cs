/*
 * Builds each row of the price and stock query list from a ContainerBuscaPrecoEEstoque. The
 * ConfiguradorGeralDePedido given to the constructor decides which sections appear and what their
 * labels say. Each Exibir flag shows or hides a row, and an empty Nomenclatura text falls back to
 * a localized TZ label. The negotiation type's machinery category switches the row between brand
 * and line details and product class, and it also controls the chassis section. The chassis
 * message is stored on the row's layout so the shared click handler can read it back, and one
 * PopUpAberto flag, shared by all rows, blocks a second popup.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities.consultas;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using Drarator.Commom;

namespace com.pelnedex.crm.adapters.consultas
{
    public class ConsultaDePrecoEEstoqueDeProdutosAdapter : BaseAdapter<ContainerBuscaPrecoEEstoque>
    {
        /// <summary>
        /// Supplies the Exibir flags and custom label texts that every GetView call reads.
        /// </summary>
        private readonly ConfiguradorGeralDePedido configuradorGeralDePedido;

        private Activity context;

        private List<ContainerBuscaPrecoEEstoque> items { get; set; }
        /// <summary>
        /// The decimal-place count given to ToNumero for both the regular and the non-member unit
        /// price.
        /// </summary>
        private int NumeroDeCasasDecimais { get; set; }

        public ConsultaDePrecoEEstoqueDeProdutosAdapter(Activity context, List<ContainerBuscaPrecoEEstoque> list, int NumeroDeCasasDecimais, ConfiguradorGeralDePedido configuradorGeralDePedido)
        {
            this.context = context;
            this.items = list;
            this.NumeroDeCasasDecimais = NumeroDeCasasDecimais;
            this.configuradorGeralDePedido = configuradorGeralDePedido;

        }

        /// <summary>
        /// The indexer and Count read items directly, which holds the same list object the caller
        /// passed in.
        /// </summary>
        public override ContainerBuscaPrecoEEstoque this[int position] => items[position];

        public override int Count => items.Count;

        /// <summary>
        /// Ids are just positions, so they are not stable if items are inserted or removed.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = this[position];

            // A recycled view keeps every text and visibility set for its previous item. That is
            // why the blocks below set both the shown and the hidden state explicitly instead of
            // relying on layout defaults.
            convertView = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.item_list_consulta_preco_estoque, null);

            TextView txtInfoTabelaPreco = convertView.FindViewById<TextView>(Resource.Id.OvTXT_PVTabelaPreco);
            TextView txtNomenclaturaTabelaPreco = convertView.FindViewById<TextView>(Resource.Id.OvTXT_NomenclaturaTabelaPreco);
            LinearLayout llTabelaPreco = convertView.FindViewById<LinearLayout>(Resource.Id.OvLnLayoutTabelaPreco);
            TableRow TRowTabelaPreco = convertView.FindViewById<TableRow>(Resource.Id.OvCTReceituario);
            TableRow TRowRetornoConsultaPreco = convertView.FindViewById<TableRow>(Resource.Id.OvTRow_RetornoConsultaPreco);
            TextView txtRetornoConsultaPreco = convertView.FindViewById<TextView>(Resource.Id.OvTXT_RetornoConsultaPreco);

            TableRow TableRowClasseProduto = convertView.FindViewById<TableRow>(Resource.Id.OvTableRowClasseProdutos);
            TextView txtInfoClasseProduto = convertView.FindViewById<TextView>(Resource.Id.OvTXT_ClasseProduto);
            TextView txtNomenclaturaClasseProduto = convertView.FindViewById<TextView>(Resource.Id.OvTXT_NomenclaturaClasseProduto);
            LinearLayout llClasseProduto = convertView.FindViewById<LinearLayout>(Resource.Id.OvLnLayoutClasseDeProdutos);

            TableRow TableRowProdutoOuDescricao = convertView.FindViewById<TableRow>(Resource.Id.OvTableRowProdutoOuDescricao);
            TextView txtNomenclaturaProdutoOuDescricao = convertView.FindViewById<TextView>(Resource.Id.OvTXT_NomenclaturaProdutoOuDescricao);
            LinearLayout llProdutoDescricao = convertView.FindViewById<LinearLayout>(Resource.Id.OvLnLayoutProdutoDescricao);

            TableRow TableRowFilialConsulta = convertView.FindViewById<TableRow>(Resource.Id.OvTableRowFilial);
            TextView txtInfoFilialConsulta = convertView.FindViewById<TextView>(Resource.Id.OvTXT_NomenclaturaFilialConsulta);
            TextView txtNomenclaturaFilialConsulta = convertView.FindViewById<TextView>(Resource.Id.OvTXT_NomenclaturaFilial);
            LinearLayout llFilialConsulta = convertView.FindViewById<LinearLayout>(Resource.Id.OvLnLayoutFilial);

            TextView txtInfoValorUnitario = convertView.FindViewById<TextView>(Resource.Id.OvTxt_InfoValorUnitario);
            TextView txtNomenclaturaValorUnitario = convertView.FindViewById<TextView>(Resource.Id.OvTxt_Nomenclatura_ValorUnitario);
            LinearLayout llValorUnitario = convertView.FindViewById<LinearLayout>(Resource.Id.OvLnLayoutValorUnitario);
            LinearLayout TRowValorUnitario = convertView.FindViewById<LinearLayout>(Resource.Id.OvTRow_ValorUnitario);

            TextView txtNomenclaturaValorUnitarioNaoSocio = convertView.FindViewById<TextView>(Resource.Id.OvTable_Nomenclatura_ValorUnitarioNaoSocio);
            TextView txtInfoValorUnitarioNaoSocio = convertView.FindViewById<TextView>(Resource.Id.OvTable_InfoValorUnitarioNaoSocio);
            LinearLayout llValorUnitarioNaoSocio = convertView.FindViewById<LinearLayout>(Resource.Id.OvLnLayoutValorUnitarioNaoSocio);

            TableRow TRowChassi = convertView.FindViewById<TableRow>(Resource.Id.OvTRow_Chassi);
            TableRow TRowMarca = convertView.FindViewById<TableRow>(Resource.Id.OvTRow_Marca);
            TableRow TRowLinha = convertView.FindViewById<TableRow>(Resource.Id.OvTRow_Linha);
            convertView.FindViewById<TableRow>(Resource.Id.OvTRow_Familia);
            TextView txtInfoGrupo = convertView.FindViewById<TextView>(Resource.Id.infoGrupo);
            TextView txtInfoMarca = convertView.FindViewById<TextView>(Resource.Id.infoMarca);
            TextView txtInfoLinha = convertView.FindViewById<TextView>(Resource.Id.infoLinha);
            TextView txtInfoFamilia = convertView.FindViewById<TextView>(Resource.Id.infoFamilia);
            LinearLayout llMarca = convertView.FindViewById<LinearLayout>(Resource.Id.OvLnLayoutMarca);

            TextView descricao = convertView.FindViewById<TextView>(Resource.Id.OvTXT_Produto);
            TextView infoChassi = convertView.FindViewById<TextView>(Resource.Id.OvTXT_Chassi);
            Button btChassi = convertView.FindViewById<Button>(Resource.Id.OvBNT_InfoChassi);
            LinearLayout llChassi = convertView.FindViewById<LinearLayout>(Resource.Id.OvLnLayoutChassi);
            // The chassis message is stored on llChassi because the shared click handler only gets
            // the button as sender. The handler reads the message from the button's parent, so
            // this works only while the button sits directly inside that LinearLayout.
            llChassi.ContentDescription = item.Chassi_Mensagem;

            // The text is an icon glyph that renders as an icon only with the font typeface
            // applied on the next line.
            btChassi.Text = FAUtil.GetCheatSheet("info-circle");
            btChassi.SetTypeface(Typefaces.get(context, "fonts/fontawesome-webfont.ttf"), Android.Graphics.TypefaceStyle.Normal);
            // The handler is removed before subscribing, so a recycled row holds only one
            // handler; the PopUpAberto flag is what keeps a single tap from opening more than one
            // popup.
            btChassi.Click -= OvBNT_InfoChassi_Click;
            btChassi.Click += OvBNT_InfoChassi_Click;

            TextView txtInfoValorDataAtualizacao = convertView.FindViewById<TextView>(Resource.Id.OvTXT_ValorDataAtualizacao);
            TextView txtNomenclaturaDataAtualizacao = convertView.FindViewById<TextView>(Resource.Id.OvTXT_DataAtualizacao);
            // This label always comes from TZ and has no configurable nomenclature.
            txtNomenclaturaDataAtualizacao.Text = TZ.TXT_DATAATUALIZACAO();

            // A missing update date gives an empty string. Otherwise the date is shown in the
            // current culture's short format.
            txtInfoValorDataAtualizacao.Text = !item.DataAtualizacao.HasValue ? "" : item.DataAtualizacao.Value.ToShortDateString();

            TextView GrupoC = convertView.FindViewById<TextView>(Resource.Id.OvTXTCicloDoGrupoCapturado);
            // The stock cycle text is copied as is for every row, whatever its category.
            GrupoC.Text = item.EstoqueCiclo;

            #region Maquinário ou Classe de produtos
            // Machinery rows show group, brand, line and family and clear the product class. Other
            // rows hide brand and line and clear their texts, so a reused view shows no stale
            // values. The class row's visibility set here is set again by the class-of-products
            // block below, so the configuration flag decides its final state.
            if (item.PVTipoDeNegociacaoEntidade.CategoriaMaquinarios)
            {
                TableRowClasseProduto.Visibility = ViewStates.Gone;
                txtInfoClasseProduto.Text = null;
                TRowMarca.Visibility = ViewStates.Visible;
                TRowLinha.Visibility = ViewStates.Visible;
                txtInfoGrupo.Text = item.Grupo;
                txtInfoMarca.Text = item.Marca;
                txtInfoLinha.Text = item.Linha;
                txtInfoFamilia.Text = item.Familia;
            }
            else
            {
                TRowMarca.Visibility = ViewStates.Gone;
                txtInfoGrupo.Text = null;
                txtInfoMarca.Text = null;
                TRowLinha.Visibility = ViewStates.Gone;
                txtInfoLinha.Text = null;
                txtInfoFamilia.Text = null;
                txtInfoClasseProduto.Text = item.ClasseDeProduto;
            }
            // The product text is filled for every row, whichever category branch ran.
            descricao.Text = item.Produto;
            #endregion

            #region Mostrar/Esconder Tabela de Preço
            // Each Mostrar/Esconder block follows one pattern. The flag shows or hides both the
            // row and its inner layout. When shown, the label uses the configured nomenclature, or
            // the TZ default if that text is null or empty. This block also copies the price table
            // name from the item.
            if (configuradorGeralDePedido.ExibirTabelaDePreco_ConsultaPrecoEstoque)
            {
                TRowTabelaPreco.Visibility = ViewStates.Visible;
                llTabelaPreco.Visibility = ViewStates.Visible;
                if (configuradorGeralDePedido.NomenclaturaTabelaPreco_ConsultaPrecoEstoque.IsNullOrEmpty())
                {
                    txtNomenclaturaTabelaPreco.Text = TZ.TXT_TABELADEPRECO();
                }
                else
                {
                    txtNomenclaturaTabelaPreco.Text = configuradorGeralDePedido.NomenclaturaTabelaPreco_ConsultaPrecoEstoque;
                }
                txtInfoTabelaPreco.Text = item.PVTabelaPreco;
            }
            else
            {
                llTabelaPreco.Visibility = ViewStates.Gone;
                TRowTabelaPreco.Visibility = ViewStates.Gone;
            }
            #endregion

            #region Mostrar/Esconder Classe de produtos
            // Only the label is set here. The class value was written in the category block above
            // and is null for machinery rows.
            if (configuradorGeralDePedido.ExibirClasseDeProdutos_ConsultaPrecoEstoque)
            {
                TableRowClasseProduto.Visibility = ViewStates.Visible;
                llClasseProduto.Visibility = ViewStates.Visible;
                if (configuradorGeralDePedido.NomenclaturaClasseDeProdutos_ConsultaPrecoEstoque.IsNullOrEmpty())
                {
                    txtNomenclaturaClasseProduto.Text = TZ.TXT_PRODUTOS_CLASSES();
                }
                else
                {
                    txtNomenclaturaClasseProduto.Text = configuradorGeralDePedido.NomenclaturaClasseDeProdutos_ConsultaPrecoEstoque;
                }
            }
            else
            {
                llClasseProduto.Visibility = ViewStates.Gone;
                TableRowClasseProduto.Visibility = ViewStates.Gone;
            }
            #endregion

            #region Mostrar/Esconder Produto ou Descrição

            // Like the class block, this one sets only the label. The product text was already
            // filled after the category block.
            if (configuradorGeralDePedido.ExibirProdutoOuDescricao_ConsultaPrecoEstoque)
            {
                TableRowProdutoOuDescricao.Visibility = ViewStates.Visible;
                llProdutoDescricao.Visibility = ViewStates.Visible;
                if (configuradorGeralDePedido.NomenclaturaProdutoOuDescricao_ConsultaPrecoEstoque.IsNullOrEmpty())
                {
                    txtNomenclaturaProdutoOuDescricao.Text = TZ.TXT_DESCRICAO();
                }
                else
                {
                    txtNomenclaturaProdutoOuDescricao.Text = configuradorGeralDePedido.NomenclaturaProdutoOuDescricao_ConsultaPrecoEstoque;
                }
            }
            else
            {
                llProdutoDescricao.Visibility = ViewStates.Gone;
                TableRowProdutoOuDescricao.Visibility = ViewStates.Gone;
            }

            #endregion

            #region Mostrar/Esconder Filial
            // Besides the label, this block copies the item's branch into txtInfoFilialConsulta.
            // When the flag is off, both its row and layout are hidden.
            if (configuradorGeralDePedido.ExibirFilial_ConsultaPrecoEstoque)
            { //Mostrar
                TableRowFilialConsulta.Visibility = ViewStates.Visible;
                llFilialConsulta.Visibility = ViewStates.Visible;
                if (configuradorGeralDePedido.NomenclaturaFilial_ConsultaPrecoEstoque.IsNullOrEmpty())
                {
                    txtNomenclaturaFilialConsulta.Text = TZ.TXT_FILIAL();
                }
                else
                {
                    txtNomenclaturaFilialConsulta.Text = configuradorGeralDePedido.NomenclaturaFilial_ConsultaPrecoEstoque;
                }
                txtInfoFilialConsulta.Text = item.Filial;
            }
            else
            {
                llFilialConsulta.Visibility = ViewStates.Gone;
                TableRowFilialConsulta.Visibility = ViewStates.Gone;
            }
            #endregion

            #region Mostrar/Esconder Valor Unitário
            // The unit price goes through ToNumero with the decimal-place count given to the
            // constructor, so every row uses the same precision.
            if (configuradorGeralDePedido.ExibirValorUnitario_ConsultaPrecoEstoque)
            {//Mostrar
                llValorUnitario.Visibility = ViewStates.Visible;
                TRowValorUnitario.Visibility = ViewStates.Visible;
                if (configuradorGeralDePedido.NomenclaturaValorUnitario_ConsultaPrecoEstoque.IsNullOrEmpty())
                {
                    txtNomenclaturaValorUnitario.Text = TZ.TXT_VALORUNITARIO();
                }
                else
                {
                    txtNomenclaturaValorUnitario.Text = configuradorGeralDePedido.NomenclaturaValorUnitario_ConsultaPrecoEstoque;
                }
                txtInfoValorUnitario.Text = item.ValorUnitario.ToNumero(NumeroDeCasasDecimais);
            }
            else
            {
                llValorUnitario.Visibility = ViewStates.Gone;
                TRowValorUnitario.Visibility = ViewStates.Gone;
            }
            #endregion

            #region Mostrar/Esconder Valor Unitario Nao Socio
            // Only the inner layout toggles here. With no configured name, the label joins two TZ
            // texts with a space: the unit-price label and the non-member price label. The value
            // uses the same decimal places as the regular unit price.
            if (configuradorGeralDePedido.ExibirValorUnitarioNaoSocio)
            {//Mostrar
                llValorUnitarioNaoSocio.Visibility = ViewStates.Visible;
                txtNomenclaturaValorUnitarioNaoSocio.Text = configuradorGeralDePedido.NomenclaturaParaExibicaoDoCampo.IsNullOrEmpty() ? TZ.TXT_VALORUNITARIO() + " " + TZ.TXT_TABELAPRECO_PRECONAOSOCIO() : configuradorGeralDePedido.NomenclaturaParaExibicaoDoCampo;
                txtInfoValorUnitarioNaoSocio.Text = item.ValorUnitarioNaoSocio.ToNumero(NumeroDeCasasDecimais);
            }
            else
            {
                llValorUnitarioNaoSocio.Visibility = ViewStates.Gone;
            }
            #endregion

            TextView txtInfoQuantidadeEstoque = convertView.FindViewById<TextView>(Resource.Id.OvTXT_QuantidadeEstoque);
            TextView txtInfoSaidaPrevistaEstoque = convertView.FindViewById<TextView>(Resource.Id.OvTXT_SaidaPrevistaEstoque);
            TextView txtInfoSaldoDisponivelFisico = convertView.FindViewById<TextView>(Resource.Id.OvTXT_SaldoDisponivelFisico);
            TextView txtInfoPorcentagemDescontoMaximoTabelaPrecoItem = convertView.FindViewById<TextView>(Resource.Id.OvTXT_PorcentagemDescontoMaximoTabelaPrecoItem);

            TextView txtNomenclaturaQuantidadeEstoque = convertView.FindViewById<TextView>(Resource.Id.OvTXT_NomenclaturaQuantidadeEstoque);
            TextView txtNomenclaturaSaidaPrevistaEstoque = convertView.FindViewById<TextView>(Resource.Id.OvTXT_NomenclaturaSaidaPrevistaEstoque);
            TextView txtNomenclaturaSaldoDisponivelFisico = convertView.FindViewById<TextView>(Resource.Id.OvTXT_NomenclaturaSaldoDisponivelFisico);
            TextView txtNomenclaturaPorcentagemDescontoMaximoTabelaPrecoItem = convertView.FindViewById<TextView>(Resource.Id.OvTXT_NomenclaturaDescontoMaximo);

            LinearLayout llQuantdiadeEstoque = convertView.FindViewById<LinearLayout>(Resource.Id.OvLn_QuantidadeEstoque);
            LinearLayout llSaidaPrevistaEstoque = convertView.FindViewById<LinearLayout>(Resource.Id.OvLn_SaidaPrevistaEstoque);
            LinearLayout llSaldoDisponivelFisico = convertView.FindViewById<LinearLayout>(Resource.Id.OvLn_SaldoDisponivelFisico);
            LinearLayout llPorcentagemDescontoMaximoTabelaPrecoItem = convertView.FindViewById<LinearLayout>(Resource.Id.OvLn_PorcentagemDescontoMaximoTabelaPrecoItem);


            // All four stock and discount fields, with their labels and layouts, are hidden first
            // and then shown one by one below. Without this reset, a reused view would keep its
            // previous item's visibility. When configuradorGeralDePedido is null, they all stay
            // hidden.
            txtInfoQuantidadeEstoque.Visibility = ViewStates.Gone;
            txtInfoSaidaPrevistaEstoque.Visibility = ViewStates.Gone;
            txtInfoSaldoDisponivelFisico.Visibility = ViewStates.Gone;
            txtNomenclaturaQuantidadeEstoque.Visibility = ViewStates.Gone;
            txtNomenclaturaSaidaPrevistaEstoque.Visibility = ViewStates.Gone;
            txtNomenclaturaSaldoDisponivelFisico.Visibility = ViewStates.Gone;
            txtNomenclaturaPorcentagemDescontoMaximoTabelaPrecoItem.Visibility = ViewStates.Gone;
            txtInfoPorcentagemDescontoMaximoTabelaPrecoItem.Visibility = ViewStates.Gone;
            llQuantdiadeEstoque.Visibility = ViewStates.Gone;
            llSaidaPrevistaEstoque.Visibility = ViewStates.Gone;
            llSaldoDisponivelFisico.Visibility = ViewStates.Gone;
            llPorcentagemDescontoMaximoTabelaPrecoItem.Visibility = ViewStates.Gone;

            if (configuradorGeralDePedido != null)
            {
                if (configuradorGeralDePedido.ExibirQuantidadeEstoque_ConsultaPrecoEstoque)
                {
                    llQuantdiadeEstoque.Visibility = ViewStates.Visible;
                    txtInfoQuantidadeEstoque.Visibility = ViewStates.Visible;
                    txtNomenclaturaQuantidadeEstoque.Visibility = ViewStates.Visible;
                    // The fallback label here is a fixed Portuguese text chosen when the
                    // configured name is null or "", unlike the TZ defaults used elsewhere. The
                    // next two blocks do the same.
                    txtNomenclaturaQuantidadeEstoque.Text = configuradorGeralDePedido.NomenclaturaQuantidadeEstoque_ConsultaPrecoEstoque == null || configuradorGeralDePedido.NomenclaturaQuantidadeEstoque_ConsultaPrecoEstoque == "" ? "Quantidade Estoque" : configuradorGeralDePedido.NomenclaturaQuantidadeEstoque_ConsultaPrecoEstoque;
                }
                if (configuradorGeralDePedido.ExibirSaidaPrevistaEstoque_ConsultaPrecoEstoque)
                {
                    llSaidaPrevistaEstoque.Visibility = ViewStates.Visible;
                    txtInfoSaidaPrevistaEstoque.Visibility = ViewStates.Visible;
                    txtNomenclaturaSaidaPrevistaEstoque.Visibility = ViewStates.Visible;
                    txtNomenclaturaSaidaPrevistaEstoque.Text = configuradorGeralDePedido.NomenclaturaSaidaPrevistaEstoque_ConsultaPrecoEstoque == null || configuradorGeralDePedido.NomenclaturaSaidaPrevistaEstoque_ConsultaPrecoEstoque == "" ? "Saída Prevista Estoque" : configuradorGeralDePedido.NomenclaturaSaidaPrevistaEstoque_ConsultaPrecoEstoque;
                }
                if (configuradorGeralDePedido.ExibirSaldoDisponivelFisico_ConsultaPrecoEstoque)
                {
                    llSaldoDisponivelFisico.Visibility = ViewStates.Visible;
                    txtInfoSaldoDisponivelFisico.Visibility = ViewStates.Visible;
                    txtNomenclaturaSaldoDisponivelFisico.Visibility = ViewStates.Visible;
                    txtNomenclaturaSaldoDisponivelFisico.Text = configuradorGeralDePedido.NomenclaturaSaldoDisponivelFisico_ConsultaPrecoEstoque == null || configuradorGeralDePedido.NomenclaturaSaldoDisponivelFisico_ConsultaPrecoEstoque == "" ? "Saldo Disponível Físico" : configuradorGeralDePedido.NomenclaturaSaldoDisponivelFisico_ConsultaPrecoEstoque;
                }

                if (configuradorGeralDePedido.ExibirPorcentagemDescontoMaximo_ConsultaPrecoEstoque)
                {
                    llPorcentagemDescontoMaximoTabelaPrecoItem.Visibility = ViewStates.Visible;
                    txtNomenclaturaPorcentagemDescontoMaximoTabelaPrecoItem.Visibility = ViewStates.Visible;
                    txtInfoPorcentagemDescontoMaximoTabelaPrecoItem.Visibility = ViewStates.Visible;
                    // This label falls back to a TZ text, as the earlier sections do, not to a
                    // fixed string.
                    if (configuradorGeralDePedido.NomenclaturaPorcentagemDescontoMaximo_ConsultaPrecoEstoque.IsNullOrEmpty())
                    {
                        txtNomenclaturaPorcentagemDescontoMaximoTabelaPrecoItem.Text = TZ.TXT_CONSULTAPRECOESTOQUE_DESCONTOMAXIMO();
                    }
                    else
                    {
                        txtNomenclaturaPorcentagemDescontoMaximoTabelaPrecoItem.Text = configuradorGeralDePedido.NomenclaturaPorcentagemDescontoMaximo_ConsultaPrecoEstoque;
                    }
                }
            }



            // Values are written even when their fields are hidden, so turning a flag on needs no
            // other change here. A null quantity or physical balance shows as 0 through
            // GetValueOrDefault. The discount gets a percent sign, so 10 shows as "10%".
            txtInfoQuantidadeEstoque.Text = item.Quantidade.GetValueOrDefault().ToString();
            txtInfoSaidaPrevistaEstoque.Text = item.SaidaPrevista.ToString();
            txtInfoSaldoDisponivelFisico.Text = item.SaldoDisponivelFisico.GetValueOrDefault().ToString();
            txtInfoPorcentagemDescontoMaximoTabelaPrecoItem.Text = item.PorcentagemDescontoMaximoTabelaPrecoItem.ToString() + "%";


            #region Mostra/Esconde Mensagem de Retorno
            // The return message row appears only when RetornoConsultaPreco is non-empty and is
            // hidden otherwise, so a reused view never shows an earlier item's message.
            if (!(item.RetornoConsultaPreco.IsNullOrEmpty()))
            {
                TRowRetornoConsultaPreco.Visibility = ViewStates.Visible;
                txtRetornoConsultaPreco.Text = item.RetornoConsultaPreco;
            }
            else
            {
                TRowRetornoConsultaPreco.Visibility = ViewStates.Gone;
            }

            #endregion


            // The null-conditional chain treats a missing item or negotiation entity as
            // non-machinery, which hides both the chassis layout and its row. For machinery rows,
            // both become visible and the info button can be tapped.
            bool b = item?.PVTipoDeNegociacaoEntidade?.CategoriaMaquinarios ?? false;
            llChassi.Visibility = (b ? ViewStates.Visible : ViewStates.Gone);
            TRowChassi.Visibility = b ? ViewStates.Visible : ViewStates.Gone;


            return convertView;
        }
        /// <summary>
        /// One flag serves the whole adapter, not each row. Once a popup opens, taps on any row's
        /// chassis button do nothing until the dialog callback clears it.
        /// </summary>
        bool PopUpAberto = false;
        private void OvBNT_InfoChassi_Click(object sender, EventArgs e)
        {
            if (!PopUpAberto)
            {
                string mensagem = "";
                // The sender is the tapped button. Its parent's ContentDescription holds the
                // message that GetView stored for that row.
                mensagem = (((LinearLayout)(((Button)sender)).Parent).ContentDescription);

                // Only a non-empty message sets the flag and opens the popup. The callback passed
                // to AbrePopupString is the only place that sets the flag back to false.
                if (!(mensagem.IsNullOrEmpty()))
                {
                    PopUpAberto = true;
                    DroidUtils.AbrePopupString(TZ.TXT_CHASSI(), mensagem, (object s, DialogClickEventArgs b) =>
                    {
                        PopUpAberto = false;
                    });
                }
                else
                {
                    // With no chassis data, a plain message is shown and the flag stays false, so
                    // the next tap is handled normally.
                    DroidUtils.MostraMensagem(TZ.MSG_ITEMSEMDADOSDECHASSI());
                }
            }
        }
    }
}
