/*
 * Drives the product pickers of the order item screen: a superior product, then brand, line and
 * family down to a product, plus saving the item and the order. Picking a level fills its parents
 * by following IDClasseDeProdutoSuperior upward through ClasseDeProdutoBO.Get. It then clears the
 * narrower levels and the product and hands the result to AtribuirClasses. The three search
 * methods store what they fetch in a list field and return that field. Picking a superior product
 * loads its child products and, when exactly one is found, checks it for repeats, loads its
 * related entities and recalculates the item. The order lives in PVPedidoController.pvPedido and
 * the item being edited in pvPedidoItem.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Android.Content;
using Android.Views;
using Android.Widget;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using com.pelnedex.crm.utils;
using CRM.Regras.regras;

namespace com.pelnedex.crm.activities.pvpedido
{
    public partial class PVPedidoItemActivity : CRMActivity
    {
        /// <summary>
        /// A product is filled only when the chosen superior product yields exactly one child
        /// product. With zero or several results, the product, the price table and the item's
        /// delivery data are cleared instead.
        /// </summary>
        private async void SelecionarProdutoSuperior(object sender, AdapterView.ItemClickEventArgs e1)
        {
            this.produtoSuperior = ObjectTypeHelper.Cast<Produto>(e1.Parent.GetItemAtPosition(e1.Position));
            ((EditText)sender).Text = this.produtoSuperior.Descricao;

            // Searches products under the chosen superior product, with the other filters left as
            // null or -1. The sender edit text is passed to DroidUtils.EditText along with the
            // search, and the result replaces listProduto.
            this.listProduto = await DroidUtils.EditText(() => BuscaProduto(null, -1, null, null, this.produtoSuperior.IDProduto, false), sender, true);

            if (this.listProduto.Count() == 1)
            {
                // Takes the single result whose IDProdutoSuperior matches the chosen superior
                // product.
                this.produto = this.listProduto.Where(x => x.IDProdutoSuperior == this.produtoSuperior.IDProduto).FirstOrDefault();

                // When the negotiation type forbids repeated items, the new product id is appended
                // to the ids already on the order. A repeat makes the distinct count smaller than
                // the total. Example: existing ids [5, 8] plus 8 give 3 ids but 2 distinct, so the
                // message is shown, the product and its fields are cleared and the method returns.
                if (!PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.PermitirPVPedidoItemRepetido)
                {
                    var idsProdutos = PVPedidoController.pvPedido.Itens.Select(x => x.ProdutoEntidade.IDProduto).ToList();
                    idsProdutos.Add(this.produto.IDProduto);

                    if (idsProdutos.Distinct().Count() != idsProdutos.Count())
                    {
                        DroidUtils.MostraMensagem(string.Format(this.GetString(Resource.String.produto_ja_adicionado_ao_pedido), this.produto.Descricao), GravityFlags.Center);
                        this.produto = null;
                        this.ovTXT_Produto.Text = string.Empty;
                        this.LimparValoresCampos();
                        return;
                    }
                }

                // Keeps the chosen id for the rest of the screen and shows the product's
                // description.
                this.IDProdutoSelecionado = this.produto.IDProduto;
                this.ovTXT_Produto.Text = this.produto.Descricao;

                // Classes, sales unit and registrant are loaded only when they are not already on
                // the entity. Unit and registrant are also loaded only when the product carries
                // their id.
                if (this.produto.ProdutoClasse == null)
                    this.produto.ProdutoClasse = await ProdutoClasseBO.GetListPorIDProdutoAsync(this.produto.IDProduto, true);

                if (this.produto.UnidadeDeMedidaVendaEntidade == null && this.produto.IDUnidadeDeMedidaVenda.HasValue)
                    this.produto.UnidadeDeMedidaVendaEntidade = await UnidadeDeMedidaBO.GetAsync(this.produto.IDUnidadeDeMedidaVenda.Value);

                if (this.produto.RegistranteEntidade == null && this.produto.IDRegistrante.HasValue)
                    this.produto.RegistranteEntidade = await RegistranteBO.GetAsync(this.produto.IDRegistrante.Value);

                // With the class row visible, the product's first class is shown and the
                // recomposition check runs. Otherwise AtribuirClasses gets the product's class id
                // and product id.
                if (this.ovTR_ClasseDeProduto.Visibility == ViewStates.Visible)
                {
                    this.classeDeProduto = this.produto.ProdutoClasse.Select(s => s.ClasseDeProdutoEntidade).FirstOrDefault();
                    this.ovTXT_ClasseDeProduto.Text = this.classeDeProduto?.Descricao ?? string.Empty;
                    await this.VerificaSeClasseMostraRecomposicao();
                }
                else
                {
                    this.AtribuirClasses(this.produto.IDClasseDeProduto, this.produto?.IDProduto);
                }

                // Resets item values and delivery info, then copies the order's freight modality
                // and freight type back onto the item so it starts from the order's settings. The
                // price table is cleared so that a first table can be chosen again below.
                this.LimparValoresCampos();
                PVPedidoItemBO.LimparInformacoesEntrega(pvPedidoItem);
                pvPedidoItem.FreteModalidadeCobranca = PVPedidoController.pvPedido.PVFreteModalidade;
                pvPedidoItem.FreteTipo = PVPedidoController.pvPedido.PVFreteTipo;
                this.pvTabelaPreco = null;
                this.ovTXT_TabelaPreco.Text = string.Empty;

                // The order of these steps matters. Product data is filled before the unit value
                // and total are computed, and the first price table is picked after that.
                // Commission is then recalculated, and the branch stock balance is shown last.
                await this.PreencheDadosProduto(this.produto.IDProduto);
                await this.CalculaValorUnitarioETotal(false, false, false, false, true, true, false, false, 0m, false, false, null, true);
                await this.OvTXT_TabelaPreco_SelecionaPrimeiro();
                await this.CalculaComissao();
                await this.MostraSaldoDisponivelFilial(this.produto.IDProduto);
            }
            else
            {
                this.ovTXT_Produto.Text = string.Empty;
                this.LimparValoresCampos();
                PVPedidoItemBO.LimparInformacoesEntrega(pvPedidoItem);
                pvPedidoItem.FreteModalidadeCobranca = PVPedidoController.pvPedido.PVFreteModalidade;
                pvPedidoItem.FreteTipo = PVPedidoController.pvPedido.PVFreteTipo;
                this.produto = null;
                this.pvTabelaPreco = null;
                this.ovTXT_TabelaPreco.Text = string.Empty;
            }
        }

        /// <summary>
        /// Clears only the superior product and its text box. The product already chosen and its
        /// values stay as they are.
        /// </summary>
        private async void OvBTN_ProdutoSuperior_Limpar_Click(object sender, EventArgs e)
        {
            this.produtoSuperior = null;
            this.ovTXT_Produto_Superior.Text = string.Empty;
        }

        private async Task SalvarItemAsync(ITransactionDB transactionDB)
        {
            // Saves the current item inside the given transaction, using the order's exchange
            // table. The fifth argument is true only when the negotiation type shows billing data
            // by due date (Vencimento).
            await new PVPedidoItemBO(transactionDB, null).Salvar(pvPedidoItem, PVPedidoController.pvPedido.TabelaDeCambioItemEntidade, false, false,
                PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.ExibirDadosCobrancaVctoFechamento == PVDadosCobrancaVencimentoFechamentoEnum.Vencimento, false, false);
        }

        private async Task SalvarPedidoAsync(PVPedidoBO pvPedidoBO)
        {
            // Saves the whole order held by the controller, using its exchange table.
            await pvPedidoBO.Salvar(PVPedidoController.pvPedido, PVPedidoController.pvPedido.TabelaDeCambioItemEntidade, false);
        }

        private bool PertenceACampanhaDoItem(PVCampanhaOferta x, PVPedidoItem item)
        {
            // An item with no campaign offer id compares as 0, so it matches only an offer whose
            // id is 0.
            return x.IDPVCampanhaOferta == item.IDPVCampanhaOferta.GetValueOrDefault();
        }

        /// <summary>
        /// A null name lists every brand under the given class.
        /// </summary>
        private Task<List<ClasseDeProduto>> ListarMarcas(long? IDClasseProduto)
        {
            return ClasseDeProdutoBO.GetListMarcasAsync(IDClasseProduto, null);
        }

        private void SelecionarMarca(object sender, AdapterView.ItemClickEventArgs e1)
        {
            this.classeDeProdutoMarca = ObjectTypeHelper.Cast<ClasseDeProduto>(e1.Parent.GetItemAtPosition(e1.Position));
            ((EditText)sender).Text = this.classeDeProdutoMarca.Descricao;
            // Picking a brand fills its parent group and clears line, family, class and product, so the
            // narrower choices never point outside the new brand; a brand with no parent is looked
            // up with id -1.
            this.classeDeProdutoGrupo = ClasseDeProdutoBO.Get(this.classeDeProdutoMarca.IDClasseDeProdutoSuperior ?? -1);
            this.ovTXT_Grupo.Text = this.classeDeProdutoGrupo.Descricao;
            this.classeDeProdutoLinha = null;
            this.classeDeProdutoFamilia = null;
            this.classeDeProduto = null;
            this.produto = null;
            this.LimparCampos();
            this.AtribuirClasses(this.classeDeProdutoMarca?.IDClasseDeProduto, null);
        }

        /// <summary>
        /// The field is returned rather than a local. When the lookup throws, the message is shown
        /// and the brands from the last successful search are returned, or null if none has
        /// succeeded.
        /// </summary>
        private async Task<IList> PesquisarMarcas(long? IDClasseProduto, string nome)
        {
            try
            {
                this.listClasseDeProdutoMarca = await ClasseDeProdutoBO.GetListMarcasAsync(IDClasseProduto, nome);
            }
            catch (Exception ex)
            {
                DroidUtils.MostraMensagem(ex.Message, GravityFlags.Center);
            }
            return this.listClasseDeProdutoMarca;
        }

        /// <summary>
        /// Dialog handler that clears the brand and every narrower level and the product, while the
        /// group stays. AtribuirClasses then receives nulls.
        /// </summary>
        private void LimparMarca(object ev, DialogClickEventArgs ar)
        {
            this.classeDeProdutoMarca = null;
            this.classeDeProdutoLinha = null;
            this.classeDeProdutoFamilia = null;
            this.classeDeProduto = null;
            this.produto = null;
            this.LimparCampos();
            this.AtribuirClasses(null, null);
        }

        private Task<List<ClasseDeProduto>> ListarLinhas(long? IDClasseProduto)
        {
            return ClasseDeProdutoBO.GetListLinhasAsync(IDClasseProduto, null);
        }

        private void SelecionarLinha(object sender, AdapterView.ItemClickEventArgs e1)
        {
            this.classeDeProdutoLinha = ObjectTypeHelper.Cast<ClasseDeProduto>(e1.Parent.GetItemAtPosition(e1.Position));
            ((EditText)sender).Text = this.classeDeProdutoLinha.Descricao;
            // Walks two levels up: the line's parent becomes the brand and the brand's parent
            // becomes the group, with a missing parent id looked up as -1. Family, class and
            // product are then cleared.
            this.classeDeProdutoMarca = ClasseDeProdutoBO.Get(this.classeDeProdutoLinha.IDClasseDeProdutoSuperior ?? -1);
            this.ovTXT_Marca.Text = this.classeDeProdutoMarca.Descricao;
            this.classeDeProdutoGrupo = ClasseDeProdutoBO.Get(this.classeDeProdutoMarca.IDClasseDeProdutoSuperior ?? -1);
            this.ovTXT_Grupo.Text = this.classeDeProdutoGrupo.Descricao;
            this.classeDeProdutoFamilia = null;
            this.classeDeProduto = null;
            this.produto = null;
            this.LimparCampos();
            this.AtribuirClasses(this.classeDeProdutoLinha?.IDClasseDeProduto, null);
        }

        /// <summary>
        /// Same error handling as the brand search: on failure the previous line list is returned.
        /// </summary>
        private async Task<IList> PesquisarLinhas(long? IDClasseProduto, string nome)
        {
            try
            {
                this.listClasseDeProdutoLinha = await ClasseDeProdutoBO.GetListLinhasAsync(IDClasseProduto, nome);
            }
            catch (Exception ex)
            {
                DroidUtils.MostraMensagem(ex.Message, GravityFlags.Center);
            }
            return this.listClasseDeProdutoLinha;
        }

        /// <summary>
        /// Clears the line, every narrower level and the price table, while brand and group stay.
        /// AtribuirClasses receives nulls rather than the brand id.
        /// </summary>
        private void LimparLinha(object ev, DialogClickEventArgs ar)
        {
            this.classeDeProdutoLinha = null;
            this.classeDeProdutoFamilia = null;
            this.classeDeProduto = null;
            this.produto = null;
            this.pvTabelaPreco = null;
            this.ovTXT_TabelaPreco.Text = string.Empty;
            this.LimparCampos();
            this.AtribuirClasses(null, null);
        }

        private Task<List<ClasseDeProduto>> ListarFamilias(long? IDClasseProduto)
        {
            return ClasseDeProdutoBO.GetListFamiliasAsync(IDClasseProduto, null);
        }

        private void SelecionarFamilia(object sender, AdapterView.ItemClickEventArgs e1)
        {
            this.classeDeProdutoFamilia = ObjectTypeHelper.Cast<ClasseDeProduto>(e1.Parent.GetItemAtPosition(e1.Position));
            ((EditText)sender).Text = this.classeDeProdutoFamilia.Descricao;
            // Walks three levels up, from family to line, line to brand and brand to group. Each
            // missing parent id becomes -1, and only class and product are cleared below.
            this.classeDeProdutoLinha = ClasseDeProdutoBO.Get(this.classeDeProdutoFamilia.IDClasseDeProdutoSuperior ?? -1);
            this.ovTXT_Linha.Text = this.classeDeProdutoLinha.Descricao;
            this.classeDeProdutoMarca = ClasseDeProdutoBO.Get(this.classeDeProdutoLinha.IDClasseDeProdutoSuperior ?? -1);
            this.ovTXT_Marca.Text = this.classeDeProdutoMarca.Descricao;
            this.classeDeProdutoGrupo = ClasseDeProdutoBO.Get(this.classeDeProdutoMarca.IDClasseDeProdutoSuperior ?? -1);
            this.ovTXT_Grupo.Text = this.classeDeProdutoGrupo.Descricao;
            this.classeDeProduto = null;
            this.produto = null;
            this.LimparCampos();
            this.AtribuirClasses(this.classeDeProdutoFamilia.IDClasseDeProduto, null);
        }

        /// <summary>
        /// Same error handling as the other searches: on failure the previous family list is
        /// returned.
        /// </summary>
        private async Task<IList> PesquisarFamilias(long? IDClasseProduto, string nome)
        {
            try
            {
                this.listClasseDeProdutoFamilia = await ClasseDeProdutoBO.GetListFamiliasAsync(IDClasseProduto, nome);
            }
            catch (Exception ex)
            {
                DroidUtils.MostraMensagem(ex.Message, GravityFlags.Center);
            }
            return this.listClasseDeProdutoFamilia;
        }

        /// <summary>
        /// Clears the family, class, product and price table, keeping line, brand and group.
        /// AtribuirClasses again receives nulls.
        /// </summary>
        private void LimparFamilia(object ev, DialogClickEventArgs ar)
        {
            this.classeDeProduto = null;
            this.produto = null;
            this.classeDeProdutoFamilia = null;
            this.pvTabelaPreco = null;
            this.ovTXT_TabelaPreco.Text = string.Empty;
            this.LimparCampos();
            this.AtribuirClasses(null, null);
        }

        /// <summary>
        /// Same product search as the superior-product path, but filtered by the most specific
        /// class chosen and, optionally, by a superior product.
        /// </summary>
        private Task<List<Produto>> BuscarProdutosDaClasse(long? IDClasseDeProdutoMaisEspecifica, long? IDProdutoSuperior)
        {
            return BuscaProduto(IDClasseDeProdutoMaisEspecifica, -1, null, null, IDProdutoSuperior, false);
        }
    }
}
