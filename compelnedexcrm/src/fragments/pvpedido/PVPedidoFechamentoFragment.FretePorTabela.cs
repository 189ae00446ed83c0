using Android.OS;
using Android.Views;
using CRM;
using CRM.DAO;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras.regras;
using com.pelnedex.crm.fragments;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using com.pelnedex.crm.activities.pvpedido;
using CommunityToolkit.Mvvm.Messaging;
using CRM.Entidades.utils;
using Drarator.Commom;

namespace com.pelnedex.crm.fragments.pvpedido
{
    public partial class PVPedidoFechamentoFragment : CRMFragment
    {
        /// <summary>
        /// Recomputes the order's freight from the selected freight price table: validates item
        /// weights and freight types, resolves the distance, sums the per-item freight, fills the
        /// per-ton and total fields, saves, then re-splits the instalments. On the first failure it
        /// retries once with the first listed vehicle type.
        /// </summary>
        private async Task MontaDescricao()
        {
            if (tabelaPrecoFrete == null)
                return;
            int? distanciaKm = this.ovTXT_DistanciaKM.Text.ToInt();

            TransparentProgressDialog progressModal = null;
            // Copy kept before any step can clear the table, so the catch block can put the same
            // table back for the retry.
            TabelaPrecoFrete temp = tabelaPrecoFrete.Clone() as TabelaPrecoFrete;
            try
            {
                progressModal = new TransparentProgressDialog(activity, Resource.Drawable.customprogress);
                progressModal.Show ();

                // Items whose product freight type is -1 take no part in the weight and
                // freight-type checks.
                var itensComTipoFrete = PVPedidoController.pvPedido.Itens.Where(s => s.ProdutoEntidade.TipoFrete != (TabelaPrecoTipoFrete)(-1));

                // Every item that has a freight type needs a positive weight. Otherwise all
                // offending products are listed in one message and the table selection is cleared.
                if (itensComTipoFrete.Where(s => s.ProdutoEntidade.Peso <= 0).Count() > 0)
                {
                    DroidUtils.MostraMensagem(TZ.MSG_PVPEDIDO_PESONAODISPONIVELPARAITEM(string.Join(System.Environment.NewLine, itensComTipoFrete.Where(s => s.ProdutoEntidade.Peso <= 0).Select(s => s.ProdutoEntidade.ToString()))));
                    this.tabelaPrecoFrete = null;
                    this.ovTXT_TabelaFrete.Text = null;
                    return;
                }

                if (this.configuradorGeral.UtilizarTipoFretePor == ConfiguradorGeralDePedidoTipoFreteEnum.Produto)
                {
                    // When the freight type comes from the product, the order may hold only one
                    // freight type. For example, two items of type A and one of type B give two
                    // groups and the table is rejected.
                    int countT2 = itensComTipoFrete.GroupBy(s => s.ProdutoEntidade.TipoFrete).Count();

                    if (countT2 > 1)
                    {
                        DroidUtils.MostraMensagem(TZ.MSG_PVPEDIDO_PRODIFERENTESTIPOSDEFRETE());
                        this.tabelaPrecoFrete = null;
                        this.ovTXT_TabelaFrete.Text = null;
                        return;
                    }
                }

                // The type is read from the table when the configuration is not per product, and
                // -1 is used if there is no table. Per product it is read from the first item,
                // which the check above keeps consistent only for items that have a freight type.
                this.pvPedidoTipoFrete = (TabelaPrecoTipoFrete)(this.configuradorGeral.UtilizarTipoFretePor != ConfiguradorGeralDePedidoTipoFreteEnum.Produto ? this.tabelaPrecoFrete?.TipoFrete ?? -1 : (int)PVPedidoController.pvPedido.Itens[0].ProdutoEntidade.TipoFrete);

                PVPedidoController.pvPedido.IDTabelaPrecoFrete = this.tabelaPrecoFrete?.IDTabelaPrecoFrete;
                PVPedidoController.pvPedido.TabelaPrecoFreteEntidade = this.tabelaPrecoFrete;

                if (this.pvPedidoTipoFrete != TabelaPrecoTipoFrete.FreteAutonomo)
                {
                    // The typed distance is written first and then replaced by the computed one
                    // when that exists, so the typed value stays only as a fallback.
                    PVPedidoController.pvPedido.FreteDistanciaKm = (decimal?)distanciaKm;
                    var distanciaKmCalculado = await this.GetDistanciaLocalFilialAsync();
                    PVPedidoController.pvPedido.FreteDistanciaKm = (decimal?)((distanciaKmCalculado.HasValue && distanciaKmCalculado != 0) ? distanciaKmCalculado : distanciaKm);

                    // A computed distance of zero counts as unavailable, so the field is left
                    // editable for a manual value.
                    if (!distanciaKmCalculado.HasValue || distanciaKmCalculado == 0)
                    {
                        this.ovTXT_DistanciaKM.Enabled = true;
                        this.ovTV_DistanciaKM.Text = TZ.TXT_PVPEDIDO_DISTANCIAKMMANUAL() ?? "";
                    }
                    else
                    {
                        this.ovTXT_DistanciaKM.Enabled = false;
                        this.ovTV_DistanciaKM.Text = TZ.TXT_PVPEDIDO_DISTANCIAKMCALCULADO() ?? "";
                    }

                    // Provider freight may go on without a distance. Every other non-autonomous
                    // type stops here and sends focus back to the distance field.
                    if (!PVPedidoController.pvPedido.FreteDistanciaKm.HasValue && this.pvPedidoTipoFrete != TabelaPrecoTipoFrete.Provedor)
                    {
                        DroidUtils.MostraMensagem(TZ.MSG_PVPEDIDO_DISTANCIANAODISPONIVELCALCULOFRETE());
                        this.tabelaPrecoFrete = null;
                        this.ovTXT_TabelaFrete.Text = null;
                        this.ovTXT_DistanciaKM.RequestFocus();
                        return;
                    }

                    // Only aggregated types take the vehicle here, while autonomous freight always
                    // does. this.tipoVeiculo must not be null on these paths, or the catch path
                    // starts the retry.
                    if (this.pvPedidoTipoFrete == TabelaPrecoTipoFrete.Agregado || this.pvPedidoTipoFrete == TabelaPrecoTipoFrete.EmbarcadorAgregado)
                        PVPedidoController.pvPedido.IDTipoVeiculo = this.tipoVeiculo.IDTipoVeiculo;
                }
                else
                {
                    PVPedidoController.pvPedido.IDTipoVeiculo = this.tipoVeiculo.IDTipoVeiculo;
                }

                this.ovTXT_DistanciaKM.Text = PVPedidoController.pvPedido.FreteDistanciaKm?.ToString();

                var containerCalculaFreteItensLista = await new PVPedidoItemBO().GetListContainerFreteCalculadoPorPedidoAsync( PVPedidoController.pvPedido);

                this.ovLL_DistanciaCobrar.Visibility = ViewStates.Gone;
                this.ovTXT_DistanciaCobrar.Visibility = ViewStates.Gone;

                if (containerCalculaFreteItensLista != null && containerCalculaFreteItensLista.Count > 0)
                {
                    // For delegated freight on an aggregated type, the first item's value is taken
                    // as the order's freight instead of the sum over all items.
                    if (PVPedidoController.pvPedido.PVFreteModalidade == PVFreteModalidade.Delegado1 &&
                        (containerCalculaFreteItensLista[0].TipoFreteItem == TabelaPrecoTipoFrete.Agregado ||
                        containerCalculaFreteItensLista[0].TipoFreteItem == TabelaPrecoTipoFrete.EmbarcadorAgregado))
                    {
                        PVPedidoController.pvPedido.FreteValorCalculado = containerCalculaFreteItensLista[0].ValorFreteItemCalculado;
                    } else
                    {
                        PVPedidoController.pvPedido.FreteValorCalculado = 0;

                        foreach (var containerfreitens in containerCalculaFreteItensLista)
                        {
                            PVPedidoController.pvPedido.FreteValorCalculado += containerfreitens.ValorFreteItemCalculado;
                        }
                    }

                    this.ovTXT_ValorFreteCalculado.Text = PVPedidoController.pvPedido.FreteValorCalculado.ToNumero(2);

                    if (this.tabelaPrecoFrete != null && this.tabelaPrecoFrete.ExibirDistanciaCobrar && PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.UtilizaFreteTipo != PVUtilizaFreteTipo.Embutir)
                    {
                        this.ovLL_DistanciaCobrar.Visibility = ViewStates.Visible;
                        this.ovTXT_DistanciaCobrar.Visibility = ViewStates.Visible;

                        new TabelaPrecoFreteBO().CarregarDependencias(this.tabelaPrecoFrete);

                        // The distance charged is the order distance minus the first item's band
                        // bonus km. For example, 120 km with a 20 km bonus shows 100.
                        var bonificacaoKmFaixa = (containerCalculaFreteItensLista[0].FaixaPrecoFreteEntidade?.BonificacaoKM ?? 0);

                        var distanciaCobrar = PVPedidoController.pvPedido.FreteDistanciaKm - bonificacaoKmFaixa;

                        this.ovTXT_DistanciaCobrar.Text = distanciaCobrar.ToString();
                    }
                }
                
                if ( this.tabelaPrecoFrete != null &&  this.tabelaPrecoFrete.TipoFrete == (int)TabelaPrecoTipoFrete.FreteAutonomo)
                {
                    // These lines read index 0 without a count check. An empty result list throws
                    // here, and that leads to the vehicle retry.
                    this.ovTXT_ValorBaseTonelada.Text = containerCalculaFreteItensLista[0]?.ValorBaseTonelada.ToNumero(2);
                    this.ovTXT_ValorDescargaTonelada.Text = containerCalculaFreteItensLista[0]?.ValorDescargaTonelada.ToNumero(2);
                    this.ovTXT_ValorAdicionalEntregaTonelada.Text = containerCalculaFreteItensLista[0]?.ValorAdicionalEntregaTonelada.ToNumero(2);

                    PVPedidoController.pvPedido.ValorBaseTonelada = containerCalculaFreteItensLista[0]?.ValorBaseTonelada;
                    PVPedidoController.pvPedido.ValorDescargaTonelada = containerCalculaFreteItensLista[0]?.ValorDescargaTonelada;
                    PVPedidoController.pvPedido.ValorAdicionalEntregaTonelada = containerCalculaFreteItensLista[0]?.ValorAdicionalEntregaTonelada;
                }

                this.ControlaCampoValorPorTonelada();
                // recalculoPrecos is true but recalcular is false, so the total is refreshed for
                // display without rerunning the full recalculation.
                this.ovTXT_ValorTotal.Text = (this.GetRecalcularValorTotalLiquido(false, true)).ToNumero(2, false, false, true);

                // The vehicle chosen by the calculation replaces the current one. A later retry or
                // recalculation starts from it.
                this.tipoVeiculo = containerCalculaFreteItensLista[0]?.TipoVeiculoEntidade;
                this.ovTXT_TipoVeiculo.Text = this.tipoVeiculo?.DescricaoComCapacidade;

                if (PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.UtilizaFreteTipo == PVUtilizaFreteTipo.AdicionarAoValorTotalDaNota)
                {
                    // A negotiated freight typed in the field takes priority over the calculated
                    // freight of the order.
                    this.ovTXT_ValorTotalComFrete.Text = (
                        this.ovTXT_ValorTotal.Text.ToDecimal() + (!String.IsNullOrEmpty(this.ovTXT_ValorFreteNegociado.Text) ? this.ovTXT_ValorFreteNegociado.Text.ToDecimal() : (PVPedidoController.pvPedido.FreteValorCalculado))
                    ).ToNumero(2);

                    PVPedidoController.pvPedido.ValorTotalComFrete = this.ovTXT_ValorTotalComFrete.Text.ToDecimal();

                    // The order is saved only in the "add to invoice total" mode, where the total
                    // with freight has just changed.
                    await new PVPedidoBO().Salvar(PVPedidoController.pvPedido, PVPedidoController.pvPedido.TabelaDeCambioItemEntidade, false);
                }

                if (containerCalculaFreteItensLista != null && containerCalculaFreteItensLista[0].ValorMinimoFrete != null)
                {
                    DroidUtils.MostraMensagem(TZ.MSG_PVPEDIDO_FRETEINFERIOR_TABELAFRETE(PVPedidoController.pvPedido.PVMoedaEntidade.Simbolo, containerCalculaFreteItensLista[0].ValorMinimoFrete.ToNumero(2)));
                }



                //Atualiza parcelas de acordo com o valor de frete
                var valorTotalParcela = PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade?.UtilizaFreteTipo == PVUtilizaFreteTipo.AdicionarAoValorTotalDaNota ?
                PVPedidoController.pvPedido.ValorTotalComFrete : PVPedidoController.pvPedido.ValorTotalLiquidoCalculado;

                // Instalment values are recalculated only for machinery-category negotiation types
                // with RecalculaParcela set.
                var recalculaParcela = PVPedidoController.pvPedido.PVTipoDeNegociacaoEntidade != null && PVPedidoController.pvPedido.PVTipoDeNegociacaoEntidade.CategoriaMaquinarios && PVPedidoController.pvPedido.PVTipoDeNegociacaoEntidade.RecalculaParcela;

                var novasParcelas = new BuscaParcelaBO().RecalculaValorParcelas(valorTotalParcela ?? 0, PVPedidoController.pvPedido.Parcelas, recalculaParcela);
                PVPedidoController.pvPedido.Parcelas = novasParcelas;


                // Clearing the flag after a success lets the next failure use its one retry again.
                this.recalculandovalorfrete = false;
            }
            catch (Exception ex)
            {
                // The flag allows a single retry. A second consecutive failure resets it and shows
                // the error instead of looping.
                if (this.recalculandovalorfrete == false)
                {
                    this.recalculandovalorfrete = true;
                    this.ovTXT_TabelaFrete.Text = temp?.Descricao;
                    this.tabelaPrecoFrete = temp;
                    var lista = await this.ListarTipoVeiculo("");
                    this.tipoVeiculo = lista.FirstOrDefault();
                    PVPedidoController.pvPedido.IDTipoVeiculo = this.tipoVeiculo?.IDTipoVeiculo;
                    this.ovTXT_TipoVeiculo.Text = this.tipoVeiculo?.DescricaoComCapacidade;
                    // The calculation runs again with the restored table and the first vehicle
                    // type.
                    await this.MontaDescricao();
                }
                else
                {
                    this.recalculandovalorfrete = false;
                    DroidUtils.MostraMensagem(ex.Message);
                }
            }
            finally
            {
                if( progressModal != null )
                    progressModal.Dismiss();
            }
        }

        // CalculaValorFreteAsync stands twice; the copy in PVPedidoFechamentoFragment.PreenchimentoEFrete.cs (which computes the
        // freight from the screen) is built; the copy below belongs to a navigation-based version.
#if PVPEDIDOFECHAMENTO_FRETE_OUTRA_VERSAO
        /// <summary>
        /// Resolves a freight table only when none is selected: it first takes arguments from the
        /// current back stack entry, then opens the freight selection screen.
        /// </summary>
        private async Task CalculaValorFreteAsync()
        {
            // An existing table ends the method here, so the navigation arguments below are read
            // only when no table is selected.
            if (this.tabelaPrecoFrete != null)
                return;
           
            if (this.configuradorGeral == null)
                this.configuradorGeral = await new ConfiguradorGeralDePedidoBO().ObterPorTipoTransacaoAsync(PVPedidoController.pvPedido.PVTipoTransacao.IDPVTipoTransacao);
           

            NavBackStackEntry currentBackStackEntry = null;

            if (this.mNavController.CurrentBackStackEntry != null)
                currentBackStackEntry = this.mNavController.CurrentBackStackEntry;
       
            if (currentBackStackEntry != null)
            {
                // The table id comes back through the navigation arguments after the selection
                // screen, and the table is loaded from the local repository.
                if (currentBackStackEntry.Arguments.ContainsKey("idTabelaPrecoFrete"))
                     this.tabelaPrecoFrete = new TabelaPrecoFreteRepositorio().SelectPorChavePrimaria(currentBackStackEntry.Arguments.GetInt("idTabelaPrecoFrete"), true);

                if (currentBackStackEntry.Arguments.ContainsKey("descricaoMensagemErro"))
                    DroidUtils.MostraMensagem(currentBackStackEntry.Arguments.GetString("descricaoMensagemErro"));
                
                //para impedir de abrir outra janela de calcular frete
                if (currentBackStackEntry.Arguments.ContainsKey("naoRecalcular"))
                    this.naoRecalcularFrete = true;
        
            }

            if (this.tabelaPrecoFrete == null )
            {
                // Once "naoRecalcular" has been seen, the flag stays set on the fragment. Later
                // calls without a table never navigate again.
                if (this.naoRecalcularFrete)
                    return;

                var bundle = new Bundle();
                // "acaoOrigem" marks the selection screen as opened from this flow.
                bundle.PutBoolean("acaoOrigem", true);

                    await mNavController.NavigateWithAnimationAsync(Resource.Id.PVPedidoSelecionaFreteFragment, bundle);
            }
        }
#endif
    }
}
