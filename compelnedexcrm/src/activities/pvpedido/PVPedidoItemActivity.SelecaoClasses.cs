/*
 * Lets the user pick an order item's product classification (Grupo, Marca, Linha, Familia, product
 * class), then its product, price table and offer campaign, and shows or hides the machinery,
 * commission, recomposition, document transfer and per-ton freight fields to match. Each click
 * handler loads candidates, opens a popup selector, and on pick or clear resets every selection it
 * depends on before calling AtribuirClasses, which reloads the product classes and picks one
 * automatically when only one comes back. The selections live in shared fields
 * (classeDeProdutoGrupo through classeDeProduto, produto, pvTabelaPreco, pvCampanhaOferta,
 * nivelMaquinario), and most rules are read from the order held in PVPedidoController.pvPedido.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using static CRM.Entidades.entidades.Maquina;
using CRM.Entidades.enums;
using CRM.Regras.regras;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.consulta;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace com.pelnedex.crm.activities.pvpedido
{
    public partial class PVPedidoItemActivity : CRMActivity
    {
        /// <summary>
        /// Only shows and fills the per-ton fields when the item has a freight price table with
        /// ExibirValorPorTonelada set. Otherwise it leaves their visibility and text unchanged, so
        /// hiding them is left to other code.
        /// </summary>
        private void ControleCampoValorPorTonelada(decimal? valorFrete)
        {
            if ((pvPedidoItem.TabelaPrecoFreteEntidade != null) && (pvPedidoItem.TabelaPrecoFreteEntidade.ExibirValorPorTonelada))
            {
                // Empty or unparseable quantity text becomes 0 through GetValueOrDefault, which
                // takes the null branch of the calculation below.
                var quantidade = ovTXT_Quantidade.Text.ToDecimal().GetValueOrDefault();
                ovLL_ValorPorTonelada.Visibility = ViewStates.Visible;
                ovTXT_ValorPorTonelada.Visibility = ViewStates.Visible;
                // Weight is divided by 1000 and multiplied by the quantity to get the total
                // tonnage, then freight is divided by it. For example, a freight of 500 with Peso
                // 25 and quantity 40 gives 25 / 1000 * 40 = 1, so 500 per ton. A null freight or
                // weight gives a null result, as does a zero quantity. A zero weight makes the
                // decimal division throw.
                decimal? valorPorTonelada = quantidade == 0 ? null : valorFrete / ((pvPedidoItem.ProdutoEntidade.Peso / 1000) * quantidade);
                // Formatted with the same casasDecimais used for the other monetary fields on this
                // screen.
                ovTXT_ValorPorTonelada.Text = valorPorTonelada.ToNumero(casasDecimais);
            }
        }

        /// <summary>
        /// Fills the delivery quantity for trade negotiations as the item total divided by the
        /// order's trade product value. For example, a total of 1200 and a trade value of 60 gives
        /// 20, formatted with the decimal places configured on the trade campaign. Every other case
        /// clears the field.
        /// </summary>
        private void CalcularQuantidadeTroca(decimal valorTotal)
        {
            if (PVPedidoController.pvPedido.PVTipoDeNegociacaoEntidade.Troca)
            {
                // The positive check keeps a missing or zero trade value from reaching the
                // division.
                if (PVPedidoController.pvPedido.ValorProdutoAgricolaTroca.GetValueOrDefault() > 0)
                {
                    ovTXT_QuantidadeParaEntregaItem.Text = ((valorTotal) / PVPedidoController.pvPedido.ValorProdutoAgricolaTroca.GetValueOrDefault()).ToNumero(PVPedidoController.pvPedido.PVCampanhaTrocaEntidade.QuantidadeCasasQTDTotalEntrega);
                    // Returning here skips the clear below, which runs for non-trade orders and
                    // for trade orders without a positive value.
                    return;
                }
            }
            ovTXT_QuantidadeParaEntregaItem.Text = string.Empty;
        }

        /// <summary>
        /// Loads the general machinery configurator and the machinery configurator of the order's
        /// general order configurator, then derives the machinery level used to drive which
        /// hierarchy rows are shown.
        /// </summary>
        private async Task<NivelMaquinario> GetNivelMaquinario() {
            ConfiguradorGeralDeMaquinarioBO configuradorGeralDeMaquinarioBO = new ConfiguradorGeralDeMaquinarioBO();
            ConfiguradorGeralDePedidoMaquinarioBO configuradorGeralDePedidoMaquinarioBO = new ConfiguradorGeralDePedidoMaquinarioBO();

            var configuradorGeralDeMaquinario = await configuradorGeralDeMaquinarioBO.GetEntidadeAsync();
            var configuradorGeralDePedidoMaquinario = await configuradorGeralDePedidoMaquinarioBO.GetEntidadeAsync(PVPedidoController.pvPedido.ConfiguradorGeralDePedido.IDConfiguradorGeralDePedido);
            // The nested conditional yields NivelMaquinaGrupo only when the first parent level is
            // Grupo and the order configurator's ModeloEspecieResumido equals EspecieEGrupo. Every
            // other combination yields null, which LiberaCamposCategoriaMaquinarios treats as no
            // level rows to show.
            return !(configuradorGeralDeMaquinario.NivelMaquinarioPai.FirstOrDefault() == NivelMaquinario.Grupo
                        && configuradorGeralDePedidoMaquinario.ModeloEspecieResumido == (int?)ModeloEspecieResumido.EspecieEGrupo) ? null :
                            (configuradorGeralDeMaquinario.NivelMaquinarioPai.FirstOrDefault() == NivelMaquinario.Grupo ?
                            (configuradorGeralDePedidoMaquinario.ModeloEspecieResumido == (int?)ModeloEspecieResumido.EspecieEGrupo) ?
                            configuradorGeralDeMaquinario.NivelMaquinaGrupo : null : null);
            }

        /// <summary>
        /// For machinery category negotiations, shows each of the Grupo, Marca, Linha and Familia
        /// rows only when the matching property of the machinery level is set. It then hides the
        /// plain product class and superior product rows and reloads classes by product alone. For
        /// other negotiation types it hides all four level rows.
        /// </summary>
        private async Task LiberaCamposCategoriaMaquinarios()
        {
            if (PVPedidoController.pvPedido.PVTipoDeNegociacaoEntidade.CategoriaMaquinarios)
            {
                // The level is fetched once and kept in the field. A null result is fetched again
                // on the next call.
                if (nivelMaquinario == null)
                {
                    nivelMaquinario = await GetNivelMaquinario();
                }
                if (nivelMaquinario?.NivelMaquinaGrupo == null)
                {
                    ovTR_Grupo.Visibility = ViewStates.Gone;
                }
                else
                {
                    ovTR_Grupo.Visibility = ViewStates.Visible;
                }

                if (nivelMaquinario?.NivelMaquinaMarca == null)
                {
                    ovTR_Marca.Visibility = ViewStates.Gone;
                }
                else
                {
                    ovTR_Marca.Visibility = ViewStates.Visible;
                }

                if (nivelMaquinario?.NivelMaquinaLinha == null)
                {
                    ovTR_Linha.Visibility = ViewStates.Gone;
                }
                else
                {
                    ovTR_Linha.Visibility = ViewStates.Visible;
                }

                if (nivelMaquinario?.NivelMaquinaFamilia == null)
                {
                    ovTR_Familia.Visibility = ViewStates.Gone;
                }
                else
                {
                    ovTR_Familia.Visibility = ViewStates.Visible;
                }

                ovTR_ClasseDeProduto.Visibility = ViewStates.Gone;
                ovTR_ProdutoSuperior.Visibility = ViewStates.Gone;

                // The class is cleared before the reload so a stale class does not survive when
                // the reloaded list has several entries and nothing is chosen automatically.
                classeDeProduto = null;

                // Passing only the product id matters for the guard in AtribuirClasses. With a
                // null class id under machinery categories it does not call back into this method,
                // so the two do not recurse.
                AtribuirClasses(null, produto?.IDProduto);
            }
            else
            {
                ovTR_Grupo.Visibility = ViewStates.Gone;
                ovTR_Marca.Visibility = ViewStates.Gone;
                ovTR_Linha.Visibility = ViewStates.Gone;
                ovTR_Familia.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Shows the commission rows whenever the negotiation configurator controls commission. It
        /// disables each input whose permission flag is false, and shows the value row only in
        /// ValorESeletor mode. This method only ever sets Enabled to false and never turns an input
        /// back on.
        /// </summary>
        private void LiberaCamposControleComissao()
        {
            if (PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.ControlaComissao != PVControlaComissao.NaoControlaComissao)
            {
                ovTR_PercentualComissao.Visibility = ViewStates.Visible;
                ovTR_Agente.Visibility = ViewStates.Visible;
                ovTR_PercentualFatorDescontoComissao.Visibility = ViewStates.Visible;

                if (!PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.InformaAgenteComissao)
                {
                    ovTXT_Agente.Enabled = false;
                }

                if (!PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.PermiteInformarComissao)
                {
                    ovTXT_ComissaoPercentual.Enabled = false;
                }

                if (!PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.InformaFatorDescontoComissao)
                {
                    ovTXT_ComissaoPercentualFatorDesconto.Enabled = false;
                }

                if (PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.ControlaComissao == PVControlaComissao.ValorESeletor)
                    ovTR_ValorComissao.Visibility = ViewStates.Visible;
                else
                    ovTR_ValorComissao.Visibility = ViewStates.Gone;
            }
            else
            {
                ovTR_PercentualComissao.Visibility = ViewStates.Gone;
                ovTR_Agente.Visibility = ViewStates.Gone;
                ovTR_PercentualFatorDescontoComissao.Visibility = ViewStates.Gone;
                ovTR_ValorComissao.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Top level of the hierarchy. The list is loaded through DroidUtils.EditText with the
        /// field as sender, and the popup receives a search delegate that re-queries groups by the
        /// typed name.
        /// </summary>
        private async void OvTXT_Grupo_Click(object sender, EventArgs e)
        {
            listClasseDeProdutoGrupo = await DroidUtils.EditText(() => ClasseDeProdutoBO.GetListGruposAsync(), sender);
            abreSeletorPopupLimitadoAsync(GetString(Resource.String.pvpedido_pvpedidoitem_grupo), listClasseDeProdutoGrupo, (View)sender, (s1, e1) =>
            {
                // Picking a group resets every lower level and the product, then reloads product
                // classes under the chosen group.
                classeDeProdutoGrupo = ObjectTypeHelper.Cast<ClasseDeProduto>(e1.Parent.GetItemAtPosition(e1.Position));
                ((Android.Widget.EditText)sender).Text = classeDeProdutoGrupo.Descricao;
                LimparCampos();
                classeDeProdutoMarca = null;
                classeDeProdutoLinha = null;
                classeDeProdutoFamilia = null;
                classeDeProduto = null;
                produto = null;
                AtribuirClasses(classeDeProdutoGrupo?.IDClasseDeProduto, null);
            },
                async (nome) =>
            {
                try
                {
                    var lista = await ClasseDeProdutoBO.GetListGruposAsync(nome);
                    listClasseDeProdutoGrupo = lista;
                }
                catch (Exception erro)
                { DroidUtils.MostraMensagem(erro.Message); }
                // On a failed search the message is shown and the previously loaded list is
                // returned, so the popup keeps its current entries.
                return listClasseDeProdutoGrupo;
            },
            null,
            (ev, ar) =>
            {
                // Clearing the group resets the whole hierarchy and reloads classes with no filter
                // at all.
                classeDeProdutoGrupo = null;
                classeDeProdutoMarca = null;
                classeDeProdutoLinha = null;
                classeDeProdutoFamilia = null;
                classeDeProduto = null;
                produto = null;
                LimparCampos();
                AtribuirClasses(null, null);
            });
        }
        /// <summary>
        /// Brands are filtered by the selected group, or unfiltered when no group is set. The list
        /// is stored in listClasseDeProdutoGrupo, the same field every level handler writes, so it
        /// always holds the last list loaded by any of them.
        /// </summary>
        private async void OvTXT_Marca_Click(object sender, EventArgs e)
        {
            listClasseDeProdutoGrupo = await DroidUtils.EditText(() => ClasseDeProdutoBO.GetListMarcasAsync(idClasseDeProdutoSuperiorEdependente: classeDeProdutoGrupo?.IDClasseDeProduto), sender);
            abreSeletorPopupLimitado(GetString(Resource.String.pvpedido_pvpedidoitem_marca), listClasseDeProdutoGrupo, (View)sender, (s1, e1) =>
            {
                // Keeps the group and resets only the levels below the brand before reloading
                // classes under the brand.
                classeDeProdutoMarca = ObjectTypeHelper.Cast<ClasseDeProduto>(e1.Parent.GetItemAtPosition(e1.Position));
                ((EditText)sender).Text = classeDeProdutoMarca.Descricao;
                LimparCampos();
                classeDeProdutoLinha = null;
                classeDeProdutoFamilia = null;
                classeDeProduto = null;
                produto = null;
                AtribuirClasses(classeDeProdutoMarca?.IDClasseDeProduto, null);
            },() => 
                ClasseDeProdutoBO.GetListMarcasAsync(idClasseDeProdutoSuperiorEdependente: classeDeProdutoGrupo?.IDClasseDeProduto),
            null,
            (ev, ar) =>
            {
                // Clearing the brand falls back to reloading classes under the group, which may be
                // null.
                classeDeProdutoMarca = null;
                classeDeProdutoLinha = null;
                classeDeProdutoFamilia = null;
                classeDeProduto = null;
                produto = null;
                LimparCampos();
                AtribuirClasses(classeDeProdutoGrupo?.IDClasseDeProduto, null);
            });
        }
        /// <summary>
        /// Lines are filtered by the selected brand, and the refresh delegate repeats the same
        /// query.
        /// </summary>
        private async void OvTXT_Linha_Click(object sender, EventArgs e)
        {
            listClasseDeProdutoGrupo = await DroidUtils.EditText(() => ClasseDeProdutoBO.GetListLinhasAsync(idClasseDeProdutoSuperiorEdependente: classeDeProdutoMarca?.IDClasseDeProduto), sender);
            abreSeletorPopupLimitado(GetString(Resource.String.pvpedido_pvpedidoitem_linha), listClasseDeProdutoGrupo, (View)sender, (s1, e1) =>
            {
                // Keeps group and brand, resets family, class and product, then reloads classes
                // under the chosen line.
                classeDeProdutoLinha = ObjectTypeHelper.Cast<ClasseDeProduto>(e1.Parent.GetItemAtPosition(e1.Position));
                ((EditText)sender).Text = classeDeProdutoLinha.Descricao;
                LimparCampos();
                classeDeProdutoFamilia = null;
                classeDeProduto = null;
                produto = null;
                AtribuirClasses(classeDeProdutoLinha?.IDClasseDeProduto, null);
            }, () =>
                ClasseDeProdutoBO.GetListLinhasAsync(idClasseDeProdutoSuperiorEdependente: classeDeProdutoMarca?.IDClasseDeProduto),
            null,
            (ev, ar) =>
            {
                classeDeProdutoMarca = null;
                classeDeProdutoLinha = null;
                classeDeProdutoFamilia = null;
                classeDeProduto = null;
                produto = null;
                LimparCampos();
                AtribuirClasses(classeDeProdutoGrupo?.IDClasseDeProduto, null);
            });
        }
        /// <summary>
        /// Families are filtered by the selected line.
        /// </summary>
        private async void OvTXT_Familia_Click(object sender, EventArgs e)
        {
            listClasseDeProdutoGrupo = await DroidUtils.EditText(() => ClasseDeProdutoBO.GetListFamiliasAsync(idClasseDeProdutoSuperiorEdependente: classeDeProdutoLinha?.IDClasseDeProduto), sender);
            abreSeletorPopupLimitado(GetString(Resource.String.pvpedido_pvpedidoitem_familia), listClasseDeProdutoGrupo, (View)sender, (s1, e1) =>
            {
                // Keeps the upper levels and reloads classes under the chosen family.
                classeDeProdutoFamilia = ObjectTypeHelper.Cast<ClasseDeProduto>(e1.Parent.GetItemAtPosition(e1.Position));
                ((EditText)sender).Text = classeDeProdutoFamilia.Descricao;
                LimparCampos();
                classeDeProduto = null;
                produto = null;
                AtribuirClasses(classeDeProdutoFamilia?.IDClasseDeProduto, null);
            }, () =>
                ClasseDeProdutoBO.GetListFamiliasAsync(idClasseDeProdutoSuperiorEdependente: classeDeProdutoLinha?.IDClasseDeProduto),
            null,
            (ev, ar) =>
            {
                classeDeProdutoMarca = null;
                classeDeProdutoLinha = null;
                classeDeProdutoFamilia = null;
                classeDeProduto = null;
                produto = null;
                LimparCampos();
                AtribuirClasses(classeDeProdutoGrupo?.IDClasseDeProduto, null);
            });
        }
        /// <summary>
        /// Lists the active product classes for the logged-in user, independent of the Grupo to
        /// Familia selections.
        /// </summary>
        private async void OvTXT_ClasseDeProduto_Click(object sender, EventArgs e)
        {
            listClasseDeProduto = await DroidUtils.EditText(() => ClasseDeProdutoBO.GetListAtivasByUsuarioAsync(CRM.DAO.Contexto.Instance.IDUsuario), sender);
            abreSeletorPopup<DBNull>(GetString(Resource.String.pvpedido_pvpedidoitem_classedeproduto), listClasseDeProduto, (View)sender, async (s1, e1) =>
            {
                // The awaited steps run in order after classeDeProduto is set, because
                // VerificaSeClasseMostraRecomposicao dereferences it. Only the group survives a
                // class pick. Marca, Linha and Familia are reset afterwards.
                classeDeProduto = ObjectTypeHelper.Cast<ClasseDeProduto>(e1.Parent.GetItemAtPosition(e1.Position));
                ((Android.Widget.EditText)sender).Text = classeDeProduto.Descricao;
                LimparCampos();
                produto = null;
                await OvTXT_Produto_SelecionaPrimeiro();
                await OvTXT_TabelaPreco_SelecionaPrimeiro();
                await VerificaSeClasseMostraRecomposicao();
                classeDeProdutoMarca = null;
                classeDeProdutoLinha = null;
                classeDeProdutoFamilia = null;
                AjustaTransferenciaDocumental();
                ovTXT_Produto_Superior_SelecionaPrimeiro();
            },
            () => DBNull.Value,
            null,
            (ev, ar) =>
            {
                // Clearing the class also drops the price table and its text, but not the group.
                classeDeProduto = null; classeDeProdutoMarca = null;
                classeDeProdutoLinha = null;
                classeDeProdutoFamilia = null;
                produto = null;
                pvTabelaPreco = null;
                ovTXT_TabelaPreco.Text = string.Empty;
                LimparCampos();
            },
            incluirBotaoAgrupamentoProdutosSelecao: true);
        }

        /// <summary>
        /// Does nothing when no class is selected. Otherwise it shows the payer and percentage
        /// fields only when the class asks for a document transfer payer, resets them to payer
        /// Valor, customer 100 and company 0 with two decimals, and locks the company percentage.
        /// </summary>
        private void AjustaTransferenciaDocumental()
        {
            if(classeDeProduto != null)
            {
                ovTXT_PagadorTransferenciaDocumental.Visibility = classeDeProduto.SolicitaPagadorTransferenciaDocumental ? ViewStates.Visible : ViewStates.Gone;
                ovTXT_PagadorTransferenciaDocumental.Text = PagadorTransferenciaDocumental.Valor.ToString();
                ovTXT_PercentualCliente.Text = 100.ToString("F2");
                ovTXT_PercentualEmpresa.Text = 0.ToString("F2");
                ovTXT_PercentualCliente.Visibility = classeDeProduto.SolicitaPagadorTransferenciaDocumental ? ViewStates.Visible : ViewStates.Gone; 
                ovTXT_PercentualEmpresa.Visibility = classeDeProduto.SolicitaPagadorTransferenciaDocumental ? ViewStates.Visible : ViewStates.Gone;
                ovTXT_PercentualEmpresa.Enabled = false;
            }
        }

        private async void OvTXT_Produto_Click(object sender, EventArgs e)
        {
            // Uses the most specific level that is set, in the order class, family, line, brand,
            // group. For example, with only group and brand chosen, the brand id is used.
            var IDClasseDeProduto = classeDeProduto?.IDClasseDeProduto ?? classeDeProdutoFamilia?.IDClasseDeProduto ?? classeDeProdutoLinha?.IDClasseDeProduto ?? classeDeProdutoMarca?.IDClasseDeProduto ?? classeDeProdutoGrupo?.IDClasseDeProduto;
            // When SKUs are required and no level is set, the search is refused with a message
            // instead of listing products.
            if (Config.CRMMobile.CRMMobile.SolicitaSKUsProdutos && IDClasseDeProduto == null)
            {
                DroidUtils.MostraMensagem("Preencha 'Classe de produto', antes de 'Produto'.", GravityFlags.CenterHorizontal);
                return;
            }
            // A missing order price table is passed as -1 and a missing payment condition as null.
            var listaProdutos = await DroidUtils.EditText(() => BuscaProduto(IDClasseDeProduto, PVPedidoController.pvPedido.PVTabelaPreco?.IDPVTabelaPreco ?? -1, null, PVPedidoController.pvPedido?.PVCondicaoPagamento?.IDPVCondicaoPagamento), sender);
            abreSeletorPopupAsync(GetString(Resource.String.pvpedido_pvpedidoitem_produto), listaProdutos, (View)sender, async (s1, e1) =>
            {
                produto = ObjectTypeHelper.Cast<Produto>(e1.Parent.GetItemAtPosition(e1.Position));
                ((CustomFormEditText)sender).Text = produto.Descricao;
                // After a product is picked, the default price table is fetched and shown, the
                // total is recalculated, and dependent fields are reset. Recomposition is hidden
                // and emptied here, and VerificaSeClasseMostraRecomposicao decides it again only
                // when a class is picked.
                pvTabelaPreco = await new PVTabelaPrecoBO().GetEntidadePadraoPorIDProdutoAsync();
                ovTXT_TabelaPreco.Text = pvTabelaPreco.DescricaoComPrazoEValorAdicional(pvCondicaoPagamento: PVPedidoController.pvPedido.PVCondicaoPagamento, casasDecimais: casasDecimais);

                DroidUtils.CalculaValorTotal(this);
                LimparCampos();
                OvTXT_Produto_SelecionarRegistrato();

                ovTR_Recomposicao.Visibility = ViewStates.Gone;
                ovTXT_ValorRecomposição.Text = string.Empty;

                // The points row is shown only when the points summary for this product, customer
                // and order date is greater than zero.
                if ((await new PVConfiguradorTipoNegociacaoBO(PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade).GetResumoPontosAsync(produto, PVPedidoController.pvPedido.IDPessoa, PVPedidoController.pvPedido.DataPedido)) > 0)
                {
                    ovTRPvPedidoItemSobrePontoProdutos.Visibility = ViewStates.Visible;
                }
                else
                {
                    ovTRPvPedidoItemSobrePontoProdutos.Visibility = ViewStates.Gone;
                }

                ovTXT_Quantidade.AddTextChangedListener(new CustomTextFormatter(ovTXT_Quantidade, 3, "n2"));

                LiberaCamposControleComissao();

                // Runs last, so the campaign search sees the order state after the product change.
                await VerificaHabilitaCampanhaOferta();
            }, incluirBotaoAgrupamentoProdutosSelecao: true);
        }

        /// <summary>
        /// Acts only when the order configurator allows recomposition by Hierarquia. It needs
        /// classeDeProduto to be set.
        /// </summary>
        private async Task VerificaSeClasseMostraRecomposicao()
        {
            if (configuradorGeralDePedido.PermitirVendaComRecomposicao == ExibirVendaReposicao.Hierarquia)
            {
                List<long> listClasseDeProdutos = new List<long>();

                // Keeps the lower classes whose id is not above the current class id, then adds
                // the current class itself. The whole id list is sent in one existence query
                // against this order configurator.
                listClasseDeProdutos = ClasseDeProdutoBO.GetListClasseDeProdutoInferior(classeDeProduto.IDClasseDeProduto, new List<ClasseDeProduto>()).Where(c => c.IDClasseDeProduto <= classeDeProduto.IDClasseDeProduto).Select(c => c.IDClasseDeProduto).ToList();
                listClasseDeProdutos.Add(classeDeProduto.IDClasseDeProduto);
                ConfiguradorGeralDePedidoVendaRecomposicaoBO configuradorGeralDePedidoVendaRecomposicaoBO = new ConfiguradorGeralDePedidoVendaRecomposicaoBO();

                var verificaSeExiste = await configuradorGeralDePedidoVendaRecomposicaoBO.GetExistsByIDClasseDeProdutoEIDConfiguradorGeralDePedidoAsync(listClasseDeProdutos, configuradorGeralDePedido.IDConfiguradorGeralDePedido);

                ovTR_Recomposicao.Visibility = verificaSeExiste ? ViewStates.Visible : ViewStates.Gone;
                // When a configuration exists, the value already typed is kept. Otherwise the row
                // is hidden and the value cleared.
                ovTXT_ValorRecomposição.Text = verificaSeExiste ? ovTXT_ValorRecomposição.Text : string.Empty;
            }
        }
        
        /// <summary>
        /// Builds the campaign search from the current order inside a new transaction and fetches
        /// the valid campaigns. The campaign row is shown and made required only when at least one
        /// of them is a CampanhaTrocaValorProduto.
        /// </summary>
        public async Task VerificaHabilitaCampanhaOferta()
        {
            using (CRM.DAO.interfaces.ITransactionDB transaction = CRM.DAO.Contexto.Util.TransactionDBNewInstance())
            {
                transaction.BeginTransaction();
                try
                {
                    // Only the container setup uses the transaction. The campaign list is fetched
                    // through a BO created without it.
                    ContainerBuscaCampanhaOfertaParam ModeloBusca = await new BuscaContainerBuscaCampanhaBO(transaction).InstanciarContainerBusca(PVPedidoController.pvPedido);
                    ContainerBuscaCampanhaOfertaParam Lista = await new BuscaContainerBuscaCampanhaBO().GetListaPVCampanhaOfertaValidandoDados(ModeloBusca);
                    Boolean PossuiCampanhaTrocaValorProduto = false;

                    if(Lista.ListCampanhas.Count > 0)
                    {
                        foreach (PVCampanhaOferta camp in Lista.ListCampanhas)
                        {
                            if (camp.TipoCampanhaOferta == PVTipoCampanhaOferta.CampanhaTrocaValorProduto)
                            {
                                PossuiCampanhaTrocaValorProduto = true;
                            }
                        }                              
                    }

                    if (PossuiCampanhaTrocaValorProduto)
                    {
                        ovTR_CampanhaOferta.Visibility = ViewStates.Visible;
                        ovTXT_CampanhaOferta.attr_isRequired = true;
                    }
                    else
                    {
                        ovTR_CampanhaOferta.Visibility = ViewStates.Gone;
                        ovTXT_CampanhaOferta.attr_isRequired = false;
                    }

                    //Preencher dados de campanha caso exista 1 (ja pré-carregado), a partir da caixa de busca no pedido
                    if (Lista.ListCampanhas.Count == 1 && PVPedidoItemActivity.pvPedidoItem.IDPVPedidoItem == -1)
                    {
                        ovTXT_CampanhaOferta.Text = Lista.ListCampanhas[0].Descricao;
                        pvCampanhaOferta = Lista.ListCampanhas[0];
                    }
                    // Commit is reached only when every step succeeds. Any exception rolls back
                    // and shows its message instead of propagating.
                    transaction.Commit();
                }
                catch(Exception e)
                {
                    transaction.Rollback();
                    DCUtils.MostraMensagem(e.Message, DCMessagePosition.Center);
                }
            }
        }

        /// <summary>
        /// Shared static product search. Products whose CodigoERP equals "9000" are removed and the
        /// rest are sorted by Descricao. A failure shows the message and returns null, which
        /// callers pass on to their selectors.
        /// </summary>
        public static async Task<List<Produto>> BuscaProduto(long? IDClasseDeProdutoMaisEspecifica = null, long IDPVTabelaPreco = -1, string ChaveBusca = null, long? IDPVCondicaoPagamento = null, long? IDProdutoSuperior = null, bool SomenteComProdutoSuperior = false)
        {
            try
            {
                var lista = await new ProdutoBO().BuscaListaProdutoComRegraComDiasAdicionaisAsync(IDClasseDeProdutoMaisEspecifica, IDPVTabelaPreco, ChaveBusca, IDPVCondicaoPagamento, true, IDProdutoSuperior, SomenteComProdutoSuperior);
                return lista.Where(i => i.CodigoERP != "9000").OrderBy(x => x.Descricao).ToList();
            }
            catch (Exception e)
            {
                DroidUtils.MostraMensagem(e.Message);
                return null;
            }
        }

        /// <summary>
        /// Lists chassis for a product sorted by Chassi. As in BuscaProduto, a failure shows the
        /// message and returns null.
        /// </summary>
        public static async Task<List<ProdutoChassi>> BuscaChassiProduto(long IDPRoduto = -1, bool UsaTabela = false, string ChaveBusca = null)
        {
            try
            {
                var lista = (await new ProdutoChassiBO().GetListByIDProdutoSeletorAsync(IDPRoduto, UsaTabela, ChaveBusca))
                    .Select(i => i)
                    .OrderBy(x => x.Chassi)
                    .ToList();
                return lista;
            }
            catch (Exception e)
            {
                DroidUtils.MostraMensagem(e.Message);
                return null;
            }
        }

        /// <summary>
        /// Declared async void, so callers continue without waiting, and an await on the load lets
        /// their next statements run before the list arrives.
        /// </summary>
        private async void AtribuirClasses(long? IDClasseDeProduto, long? IDProduto)
        {
            var lista = await DroidUtils.EditText(() => ClasseDeProdutoBO.GetListClasseDeProdutoVendaAsync(IDClasseDeProduto, IDProduto));
            // A null list leaves listClasseDeProduto and the current class untouched.
            if (null != lista)
            {
                listClasseDeProduto = lista;
                // A single result is chosen automatically and the machinery level fields are
                // re-evaluated, except when the list was loaded by product alone under machinery
                // categories. With several results, the user picks one.
                if (lista.Count == 1)
                {
                    classeDeProduto = lista[0];
                    ovTXT_ClasseDeProduto.Text = lista[0].Descricao;
                    // This guard breaks the cycle with LiberaCamposCategoriaMaquinarios, which
                    // calls back here with a null class id under machinery categories. That call
                    // is not awaited.
                    if (IDClasseDeProduto != null || !PVPedidoController.pvPedido.PVTipoDeNegociacaoEntidade.CategoriaMaquinarios)
                        LiberaCamposCategoriaMaquinarios();
                }
            }
        }

        /// <summary>
        /// Does nothing unless the controller reports that price tables are used. It picks a table
        /// automatically only when exactly one candidate comes back, otherwise pvTabelaPreco and
        /// its text are left as they were.
        /// </summary>
        private async Task OvTXT_TabelaPreco_SelecionaPrimeiro()
        {

            if (pvPedidoController.RetornaUsaTabela())
            {
                // Under the Produto rule with a class chosen, the candidates are the default
                // suggested tables for that class. In every other case they are all active tables.
                if ((classeDeProduto?.IDClasseDeProduto != null) && (Config.CRMMobile.CRMMobile.RegraPVTabelaPreco == TiposPVRegraTabelaPreco.Produto))
                {
                    List<PVTabelaPreco> listaPVPrecoPadrao = await new PVTabelaPrecoBO().GetListPadraoSugestaoPorIDClasseDeProdutoComPrazoAsync(classeDeProduto?.IDClasseDeProduto);
                    if (listaPVPrecoPadrao.Count() == 1)
                    {
                        pvTabelaPreco = listaPVPrecoPadrao.FirstOrDefault();
                        ovTXT_TabelaPreco.Text = pvTabelaPreco.DescricaoComPrazoEValorAdicional(pvCondicaoPagamento: PVPedidoController.pvPedido.PVCondicaoPagamento, casasDecimais: casasDecimais);
                    }
                }
                else
                {
                    List<PVTabelaPreco> lista = await DroidUtils.EditText(() => new PVTabelaPrecoBO().GetPVTabelaPrecoAtivasAsync());
                    if (null != lista)
                    {
                        if (lista.Count == 1)
                        {
                            pvTabelaPreco = lista[0];
                            ovTXT_TabelaPreco.Text = pvTabelaPreco.DescricaoComPrazoEValorAdicional(pvCondicaoPagamento: PVPedidoController.pvPedido.PVCondicaoPagamento, casasDecimais: casasDecimais);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs the same campaign search as VerificaHabilitaCampanhaOferta, but without a
        /// transaction and without its error handling.
        /// </summary>
        private async void OvTXT_CampanhaOferta_Click(object sender, EventArgs e)
        {
            ContainerBuscaCampanhaOfertaParam ModeloBusca = await new BuscaContainerBuscaCampanhaBO().InstanciarContainerBusca(PVPedidoController.pvPedido);
            ContainerBuscaCampanhaOfertaParam Lista = await new BuscaContainerBuscaCampanhaBO().GetListaPVCampanhaOfertaValidandoDados(ModeloBusca);

            abreSeletorPopup<DBNull>(GetString(Resource.String.pvpedido_pvpedidoitem_campanhaoferta), Lista.ListCampanhas, (View)sender, async (s1, e1) =>
            {
                var retorno = ObjectTypeHelper.Cast<PVCampanhaOferta>(e1.Parent.GetItemAtPosition(e1.Position));
                ((EditText)sender).Text = retorno.Descricao;
                pvCampanhaOferta = retorno;
            },
            () => DBNull.Value,
            null,
            (ev, ar) =>
            {
                // Clearing only drops the chosen campaign object.
                pvCampanhaOferta = null;
            });
        }

        /// <summary>
        /// Offers the price tables for the order's payment condition and the logged-in user.
        /// </summary>
        private async void OvTXT_TabelaPreco_Click(object sender, EventArgs e)
        {

            List<PVTabelaPreco> lista = await DroidUtils.EditText(() => new PVTabelaPrecoBO().GetListByIDPVCondicaoPagamentoEUsuarioLogadoAsyncLint(PVPedidoController.pvPedido?.PVCondicaoPagamento?.IDPVCondicaoPagamento), sender);
            abreSeletorPopup<DBNull>(GetString(Resource.String.pvpedido_pvpedidoitem_tabelapreco), lista, (View)sender, async (s1, e1) =>
            {
                // Picking a table recalculates the total before refreshing the product data.
                // Clearing also refreshes the product data so it does not keep the old table.
                pvTabelaPreco = ObjectTypeHelper.Cast<PVTabelaPreco>(e1.Parent.GetItemAtPosition(e1.Position));
                ((CustomFormEditText)sender).Text = pvTabelaPreco.DescricaoComPrazoEValorAdicional(pvCondicaoPagamento: PVPedidoController.pvPedido.PVCondicaoPagamento, casasDecimais: casasDecimais);

                DroidUtils.CalculaValorTotal(this);
                OvTXT_Produto_SelecionarRegistrato();

            },
            () => DBNull.Value,
            null, (ev, ar) =>
            {
                pvTabelaPreco = null;
                ovTXT_TabelaPreco.Text = string.Empty;
                OvTXT_Produto_SelecionarRegistrato();
            },
            incluirBotaoAgrupamentoProdutosSelecao: false);
        }
    }
}
