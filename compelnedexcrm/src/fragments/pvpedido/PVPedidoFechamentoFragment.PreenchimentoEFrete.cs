using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Content;
using Android.Views;
using Android.Widget;
using CRM;
using CRM.DAO;
using CRM.Entidades;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras.regras;
using Java.Util;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlertDialog = Android.App.AlertDialog;
using static Android.Content.PM.PackageManager;
using static Android.Views.ViewGroup;
using static com.pelnedex.crm.activities.pvpedido.PVPedidoController;
using Calendar = Java.Util.Calendar;
using Constants = CRM_Mobile.Domain.utils.Constants;
using Double = System.Double;
using Environment = Android.OS.Environment;
using Manifest = Android.Manifest;
using Math = System.Math;
using Uri = Android.Net.Uri;
using View = Android.Views.View;

namespace com.pelnedex.crm.fragments.pvpedido
{
    public partial class PVPedidoFechamentoFragment : CRMFragment
    {

        /// <summary>
        /// Loads the billing location, document, due date and payment condition by the billing
        /// display setting, then the freight table when freight is used. It is called both when the
        /// screen is filled and before saving.
        /// </summary>
        private async Task ControlaComponentes()
        {
            if (pvPedido.PVConfiguradorTipoNegociacaoEntidade.ExibirDadosCobrancaVctoFechamento != PVDadosCobrancaVencimentoFechamentoEnum.NaoExibir)
            {
                await CarregaCom(async () =>
                {
                    // The billing location already on the order wins. Otherwise the first billing
                    // location for the payment condition is used, and null when there is none.
                    localCobranca = pvPedido.LocalCobrancaEntidade ??
                                    (await new LocalBO(null).GetCobrancaAsync(pvPedido.IDPVCondicaoPagamento))
                                    .FirstOrDefault();

                    ovTXT_LocalCobranca.Text = localCobranca?.RazaoSocial ?? localCobranca?.Descricao;
                });
            }

            if (pvPedido.PVConfiguradorTipoNegociacaoEntidade.ExibirDadosCobrancaVctoFechamento == PVDadosCobrancaVencimentoFechamentoEnum.Exibir)
            {
                // The document and payment condition are loaded only when installments are
                // generated. When they are not generated and there is no payment condition, the
                // due date and description are hidden.
                if (pvPedido.PeloMenosUmItemUsaTabelaPreco ||
                    VerificaSeGeraParcelaEBloqueiaCampoParcelas())
                {
                    await new PVTipoDocumentoCobrancaBO(null).ConfereDocumentoCobranca(pvPedido);
                    pvTipoDocumentoCobranca = pvPedido.PVTipoDocumentoCobrancaEntidade;

                    ovTXT_TipoDocumentoCobranca.Text = pvTipoDocumentoCobranca?.Descricao ?? "";

                    if (pvPedido.PVConfiguradorTipoNegociacaoEntidade.ExibirDadosCobrancaVctoFechamento == PVDadosCobrancaVencimentoFechamentoEnum.Exibir)
                    {
                        // The first due date comes from the first installment, then the order due
                        // date, then 30 days from now.
                        ovTXT_DataPrimeiroVencimento.Date = pvPedido.DataPrimeiraParcela ??
                                                            pvPedido.DataVencimento ??
                                                            DateTime.Now.AddDays(30);

                        pvCondicaoPagamento = await new PVCondicaoPagamentoBO(null)
                                               .GetAsync(pvPedido.IDPVCondicaoPagamento);

                        ovTXT_DescricaoCondicaoPagamento.Text = pvPedido.DescricaoCondicaoPagamento ??
                                                                pvCondicaoPagamento?.Descricao;
                    }
                    else
                    {
                        ovTXT_DataPrimeiroVencimento.Visibility = ViewStates.Gone;
                        ovTXT_DescricaoCondicaoPagamento.Visibility = ViewStates.Gone;
                    }
                }
                else if (!pvPedido.IDPVCondicaoPagamento.HasValue)
                {
                    ovTXT_DataPrimeiroVencimento.Visibility = ViewStates.Gone;
                    ovTXT_DescricaoCondicaoPagamento.Visibility = ViewStates.Gone;
                }
            }

            if (pvPedido.PVConfiguradorTipoNegociacaoEntidade.ExibirDadosCobrancaVctoFechamento != PVDadosCobrancaVencimentoFechamentoEnum.NaoExibir)
            {
                await LoadTipoDocumentoCobranca();
            }

            if (pvPedido.PVConfiguradorTipoNegociacaoEntidade.UtilizaFreteTipo != PVUtilizaFreteTipo.NaoExibir)
            {
                await PreencheTabalaPrecoFrete();
            }
        }

        private bool VerificaSeGeraParcelaEBloqueiaCampoParcelas()
        {
            // && binds tighter than ||, so the second group is true when a payment condition is
            // set, or when a due date is set without a payment condition. The first group needs an
            // item on a price table, or billing data shown on the closing screen.
            return (pvPedido.PeloMenosUmItemUsaTabelaPreco ||
                    pvPedido.PVConfiguradorTipoNegociacaoEntidade.ExibirDadosCobrancaVctoFechamento != PVDadosCobrancaVencimentoFechamentoEnum.NaoExibir) &&
                    (pvPedido.IDPVCondicaoPagamento != null &&
                     pvPedido.IDPVCondicaoPagamento.HasValue ||
                     pvPedido.DataVencimento != null &&
                     pvPedido.DataVencimento.HasValue &&
                     !pvPedido.IDPVCondicaoPagamento.HasValue);
        }

        /// <summary>
        /// Returns the distance in km from the current position to the last accessed entity, the
        /// configured city or the map base. It returns null after a message when no usable entity
        /// is found.
        /// </summary>
        private async Task<int?> GetDistanciaLocalFilialAsync()
        {
            var entidadesEsperadas = new Type[] { typeof(Local), typeof(Filial), typeof(Empresa) };

            var configuracao = pvPedido.PVConfiguradorTipoNegociacaoEntidade as PVConfiguradorTipoNegociacao;

            var noStringFirstWord = configuracao?.UltimaAcessadaEntidadeExterna?.Replace(" ", null)
                                    ?.ToLower();

            // The last accessed external entity is matched by substring against the type names
            // Local, Filial and Empresa, with spaces removed and lowercased. An empty value also
            // enters this block.
            if (noStringFirstWord != null && (string.IsNullOrWhiteSpace(noStringFirstWord) ||
                entidadesEsperadas.Any(q => noStringFirstWord
                        .Contains(q.Name.ToLower()))))
            {
                var siglaEntidadeUltimoAcesso = entidadesEsperadas.FirstOrDefault(h => noStringFirstWord
                                           .Contains(h.Name.ToLower()));

                var  pelnedex = EnumUtilServico.GetConfiguracaoApp();

                // With no matching entity, only representatives continue. They get the distance
                // from the current point with no destination. Other profiles see a message and get
                // null.
                if (siglaEntidadeUltimoAcesso == null &&
                    pelnedex.ClienteFuncionarioColaboradorEnum != PVOrcamentoRepresentanteEnum.Representante)
                {
                    ShowDialogInformacaoAsync(activity.GetString(Resource.String.EntidadeUltimoAcessoNaoDefinido));
                    return null;
                }
                else if(siglaEntidadeUltimoAcesso == null &&
                    pelnedex.ClienteFuncionarioColaboradorEnum == PVOrcamentoRepresentanteEnum.Representante)
                {
                    return (await ApiService.GetDistanciaAsync(activity.PontoAtualEntidade, null));
                }

            }

            var siglaEntidadeUltimoAcesso1 = entidadesEsperadas.FirstOrDefault(h => noStringFirstWord != null && noStringFirstWord
                                           .Contains(h.Name.ToLower()));

            if (siglaEntidadeUltimoAcesso1 != null)
            {
                // Loads the entity of the matched type for the order's company and branch,
                // validated by the logged-in user. Only types that carry a location tag are used
                // as the destination.
                var entidade = await new DBSqliteProvider(activity).SelectAsync(siglaEntidadeUltimoAcesso1,
                    entidade => entidade
                        .IDEmpresa == pvPedido.IDEmpresa &&
                        entidade
                        .IDFilial == pvPedido.IDFilial &&
                        entidade
                        .IDUsuarioValidacao ==
                            EnumUtilServico.GetUsuarioLogado().IDUsuario);

                var entidadeTagLocalizacao1 = default(ITagLocalizacaoEntidade);

                if (entidade is Local local)
                {
                    entidadeTagLocalizacao1 = local;
                }
                else if (entidade is Filial filial)
                {
                    entidadeTagLocalizacao1 = filial;
                }
                else if (entidade is Empresa empresa)
                {
                    entidadeTagLocalizacao1 = empresa;
                }

                if (entidadeTagLocalizacao1 == null)
                {
                    ShowDialogInformacaoAsync(activity.GetString(Resource.String.EntidadeUltimoAcessoNaoEncontrada));
                    return null;
                }

                return (await ApiService.GetDistanciaAsync(activity.PontoAtualEntidade, entidadeTagLocalizacao1.PontoLocalizacao));
            }

            // A null last accessed entity is treated like "cidade". The map base configuration
            // then chooses between the configured city's postal code and the municipality with the
            // configured IBGE code.
            if ((configuracao.UltimaAcessadaEntidadeExterna?.Replace(" ", null)
                      .ToLower().Contains("cidade") ?? true))
            {
                var  pelnedex = EnumUtilServico.GetConfiguracaoApp();

                if (pelnedex.PesquisaMapaBase == EnumPesquisaMapaBase.Local)
                {
                    return (await NominatimLocation.Geouserlocacidade
                           (await NominatimLocation.GetLocationFromziPcode(pelnedex.CidadePesquisaMapaBase),
                            activity.AvaliablePoint.Latitude,
                            activity.AvaliablePoint.Longitude));
                }
                else
                {
                    var local = await new MunicipioBO(null, activity).GetMunicipioByIbgeCodigo(EnumUtilServico
                                                                                               .GetConfiguracaoApp().IBGECidadeMapaBase);

                    return (await ApiService.GetDistanciaAsync
                           (new PontoLocalizacao()
                            {
                                Latitude = activity.AvaliablePoint.Latitude,
                                Longitude = activity.AvaliablePoint.Longitude

                            }, local.PontoLocalizacao));
                }
            }
            else
            {
                // Here the map base is read again from the stored configuration. External or Each
                // asks the API with no destination. Any other value asks the sync server for the
                // kilometres from the company and branch.
                var configPesquisaMapa = (await new ConfiguracaoAppBO(null).GetAsync()).PesquisaMapaBase;

                if (configPesquisaMapa == EnumPesquisaMapaBase.External || configPesquisaMapa == EnumPesquisaMapaBase.Each)
                {
                    return (await ApiService.GetDistanciaAsync
                                (new PontoLocalizacao()
                                {
                                    Latitude = activity.AvaliablePoint.Latitude,
                                    Longitude = activity.AvaliablePoint.Longitude
                                }, null));
                }
                else
                {
                    return (await new CrmSyncService().ServerPesquisaMapaBaseAsync
                           (new ParamsLocationCompany(pvPedido.IDEmpresa, pvPedido.IDFilial,
                                            activity.AvaliablePoint.Latitude,
                                            activity.AvaliablePoint.Longitude, null, null), string.Empty)).Kilometers;

                }
            }
        }

        /// <summary>
        /// Fills the closing screen from the order. Components are loaded first, because the
        /// payment section below depends on the document loaded there.
        /// </summary>
        public async Task PreencheTela()
        {
            #region RESET DE CAMPOS

            // Clears the fields before reloading, so values from a previous order do not stay on
            // screen when the data has none.
            ovTXT_DataPrimeiroVencimento.Date = DateTime.Now.AddDays(30);
            ovTXT_CondicaoPagamento.Text = "";
            ovTXT_LocalCobranca.Text = "";
            ovTXT_DescricaoCondicaoPagamento.Text = "";
            ovTXT_TipoDocumentoCobranca.Text = "";

            #endregion

            await ControlaComponentes();

            // Keeps the order's billing location when it has one. Otherwise the one found while
            // loading the components is used.
            localCobranca = pvPedido.LocalCobrancaEntidade ?? localCobranca;
            ovTXT_LocalCobranca.Text = localCobranca?.RazaoSocial ??
                                        localCobranca?.Descricao;

            var tipoNegociacao = await new PVConfiguradorTipoNegociacaoBO((CRM.DAO.interfaces.ITransactionDB)null)
                .GetAsync(pvPedido.IDPVConfiguradorTipoNegociacao);

            #region ADICIONAL E SINAL

            if (pvPedido.PVConfiguradorTipoNegociacaoEntidade.PermiteAlterarPVPedidoValorRecursoProprio && pvPedido.PVConfiguradorTipoNegociacaoEntidade.ExibirValores)
            {
                ovTXT_ValorRecursoProprio.Text = pvPedido.ValorRecursoProprio?.ToString();
            }
            else
            {
                ovCL_RecursoProprio.Visibility = ViewStates.Gone;
            }

            if (pvPedido.PVConfiguradorTipoNegociacaoEntidade.PermiteAlterarPVPedidoValorEmpenho && pvPedido.PVConfiguradorTipoNegociacaoEntidade.ExibirValores)
            {
                ovTXT_ValorEmpenho.Text = pvPedido.ValorEmpenho?.ToString();
            }
            else
            {
                ovCL_Empenho.Visibility = ViewStates.Gone;
            }

            if (pvPedido.PVConfiguradorTipoNegociacaoEntidade.PermiteAlterarPVPedidoValorSinal && pvPedido.PVConfiguradorTipoNegociacaoEntidade.ExibirValores)
            {
                ovTXT_ValorSinal.Text = pvPedido.ValorSinal?.ToString();
                ovTXT_DataSinal.Date = pvPedido.DataValorSinal;
            }
            else
            {
                ovCL_Sinal.Visibility = ViewStates.Gone;
                ovCL_DataSinal.Visibility = ViewStates.Gone;
            }

            #endregion

            #region FRETE

            if (tipoNegociacao.UtilizaFreteTipo == PVUtilizaFreteTipo.NaoExibir)
            {
                ovCL_Frete.Visibility = ViewStates.Gone;
                ovCL_DistanciaKM.Visibility = ViewStates.Gone;
            }
            else
            {
                ovTXT_TabelaFrete.Visibility = tipoNegociacao.UtilizaFreteTipo == PVUtilizaFreteTipo.NaoExibir ? ViewStates.Gone : ViewStates.Visible;
                ovTXT_ObservacaoFrete.Visibility = ovTXT_ValorFreteCalculado.Visibility = ovTXT_ValorFreteNegociado.Visibility = tipoNegociacao.ExibirValorFrete ? ViewStates.Visible : ViewStates.Gone;
                ovTXT_TipoVeiculo.Visibility = tipoNegociacao.UtilizaFreteTipo == PVUtilizaFreteTipo.Automatico ? ViewStates.Gone : ViewStates.Visible;
                ovTXT_ValorFreteNegociado.Enabled = Enabled;

                if (pvPedido.IDTipoVeiculo != null && pvPedido.IDTipoVeiculo.HasValue)
                {
                    tipoVeiculo = pvPedido.TipoVeiculoEntidade ?? await new TipoVeiculoBO(null).GetAsync((long)pvPedido.IDTipoVeiculo);
                    ovTXT_TipoVeiculo.Text = tipoVeiculo.Descricao;
                }

                // Only the digits of the stored distance are kept, so the field parses as a whole
                // number of kilometres.
                ovTXT_DistanciaKM.Text = (pvPedido.FreteDistanciaKm?.ToString()?
                    .OnlyNumbers() ?? string.Empty);

                int? distanciaLocal = ovTXT_DistanciaKM.Text.ToInt();

                // With a saved freight table the table is loaded. Without one and with an empty
                // distance, the distance is looked up only when delivery classification is active.
                if (pvPedido.IDTabelaPrecoFrete != null)
                {
                    await PreencheTabalaPrecoFrete();
                }
                else if (distanciaLocal == null && (EnumUtilServico.GetConfiguracaoGeralAppEntidade(pvPedido).FlagTokenPrestarClassificarEntregas == FlagStatusPresenca.Ativo))
                {
                    distanciaLocal = await GetDistanciaLocalFilialAsync();
                    ovTXT_DistanciaKM.Text = (distanciaLocal?.ToString() ?? string.Empty);

                }

                var tipoDeCalculo = pvPedido.PVConfiguradorTipoNegociacaoEntidade.UtilizaFreteTipo;

                // A note with no freight values means an earlier calculation failed, so the
                // failure message is shown.
                if (pvPedido.FreteValorCalculado == null && pvPedido.FreteValorNegociado == null && !string.IsNullOrEmpty(pvPedido.ObservacaoFrete))
                {
                    ovTXT_ValorFreteCalculado.Text = activity.GetString(Resource.String.MensagemFreteNaoCalculadoPVPedido);
                }
                else if (pvPedido.PVConfiguradorTipoNegociacaoEntidade.EditarValorCalculado == PVEditarValorCalculadoEnum.NaoEditavel || tipoDeCalculo == PVUtilizaFreteTipo.Automatico)
                {
                    ovTXT_ValorFreteCalculado.Enabled = tipoDeCalculo == PVUtilizaFreteTipo.Automatico ? false : true;
                    ovTXT_ValorFreteNegociado.Enabled = pvPedido.PVConfiguradorTipoNegociacaoEntidade.EditarValorCalculado == PVEditarValorCalculadoEnum.NaoEditavel || tipoDeCalculo == PVUtilizaFreteTipo.Automatico ? false : true;
                }
                else if (pvPedido.PVConfiguradorTipoNegociacaoEntidade.EditarValorCalculado == PVEditarValorCalculadoEnum.Editar)
                {
                    ovTXT_ValorFreteCalculado.Enabled = pvPedido.PVConfiguradorTipoNegociacaoEntidade.PermiteAdicionarObservacaoFreteValor;
                    ovTXT_ValorFreteNegociado.Enabled = true;
                }

                ovTXT_ValorFreteCalculado.Text = pvPedido.FreteValorCalculado?.ToNumero();
                ovTXT_ValorFreteNegociado.Text = pvPedido.FreteValorNegociado?.ToNumero();
                ovTXT_ObservacaoFrete.Text = pvPedido.ObservacaoFrete?.ToString() ?? null;

                ovCL_Frete.Enabled = ovTXT_TabelaFrete.Enabled = ovTXT_DistanciaKM.Enabled = ovTXT_TipoVeiculo.Enabled = ovTXT_ObservacaoFrete.Enabled = true;

                #region TEXTO E CHECKBOX CARGA PALETIZADA

                // Everything for palletized loads is hidden first and shown again only for an
                // automatic palletized load.
                ovCL_Pesados.Visibility = cl_PesadosCheckBox.Visibility = cl_PesadosCheckBox.Visibility = ovTXT_Hipoteca.Visibility = ovCL_Hipoteca.Visibility
                    = ovCL_ValorBaseTonelada.Visibility = ovCL_ValorDescargaTonelada.Visibility = ovCL_ValorAdicionalEntregaTonelada.Visibility = ovCL_ValorPorTonelada.Visibility
                    = ovCL_DistanciaCobrar.Visibility = ViewStates.Gone;

                if (tipoNegociacao.UtilizaFreteTipo == PVUtilizaFreteTipo.Automatico && EnumUtilServico
                    .GetConfiguracaoGeralAppEntidade(pvPedido).FlagTokenPrestarClassificarEntregas == FlagStatusPresenca.Ativo)
                {
                    // Palletized is decided only by distance here: more than 300 km is true. A
                    // null distance compares as false, so an empty distance field leaves the load
                    // unpalletized and keeps the tonnage fields hidden.
                    cl_PesadosCheckBox.Checked = (bool)(pvPedido.CargaPaletizada = distanciaLocal > 300 ? true : false);

                    if (cl_PesadosCheckBox.Checked)
                    {
                        List<PVPedidoCargaPaletizadaEnum> simNaos = new() { PVPedidoCargaPaletizadaEnum.Nao, PVPedidoCargaPaletizadaEnum.Sim };

                        ovTXT_Pesados.Text = simNaos.FirstOrDefault(q => Convert.ToInt16(q) == Convert.ToInt16(pvPedido.CargaPaletizada)).GetDescription();

                        ovCL_Pesados.Visibility = cl_PesadosCheckBox.Visibility = ovCL_Hipoteca.Visibility = ovCL_ValorBaseTonelada.Visibility
                            = ovCL_ValorDescargaTonelada.Visibility= ovCL_ValorAdicionalEntregaTonelada.Visibility = ovCL_ValorPorTonelada.Visibility
                            = ovCL_DistanciaCobrar.Visibility = ViewStates.Visible;                       

                        ovTXT_Hipoteca.Text = pvPedido.Hipoteca?.ToString();
                        ovTXT_ValorBaseTonelada.Text = pvPedido.ValorBaseTonelada?.ToNumero(2);
                        ovTXT_ValorDescargaTonelada.Text = pvPedido.ValorDescargaTonelada?.ToNumero(2);
                        ovTXT_ValorAdicionalEntregaTonelada.Text = pvPedido.ValorAdicionalEntregaTonelada?.ToNumero(2);
                        ovTXT_ValorPorTonelada.Text = pvPedido.ValorPorTonelada?.ToNumero(2);
                        ovTXT_DistanciaCobrar.Text = pvPedido.DistanciaCobrar?.ToNumero(2);

                        
                        ovTXT_DistanciaCobrar.Enabled = false;
                    }
                    
                }

                #endregion
            }

            #endregion

            #region DADOS VALORES DESCONTO

            decimal valor = GetRecalcularValorTotalLiquido();

            ovTXT_ValorTotalLiquido.Text = valor.ToNumero(2, withSymbol:true);

            // A missing exchange table counts as a quote of 1, so the exchange total equals the
            // net total.
            ovTXT_ValorTotalLiquidoCambio.Text = (valor * (pvPedido.TabelaDeCambioItemEntidade?.Cotacao ?? 1)).ToNumero(2, withSymbol: true);

            ValidaTipoNegociacaoMaquinario(valor);

            if (pvPedido.PVConfiguradorTipoNegociacaoEntidade?.OcultarValoresMonetarios == true)
            {
                VerificaValorTotal();
            }

            #endregion

            #region OBSERVACAO DO FECHAMENTO

            ovTXT_ObservacaoDoFechamento.Text = pvPedido.ObservacaoFechamento ?? null;

            #endregion

            #region DOCUMENTO COBRANCA

            if (pvPedido.PVConfiguradorTipoNegociacaoEntidade != null)
            {
                RegrasTipoAplicacaoDocCobraca();

                // Only active billing documents are kept for selection.
                listaDocumentoCobranca = await GetDocumentosAsync();
                listaDocumentoCobranca = listaDocumentoCobranca?.FindAll(x => x.Ativo);
            }

            #endregion

            #region DADOS PAGAMENTO

            if (pvPedido.PVConfiguradorTipoNegociacaoEntidade.ExibirDadosCobrancaVctoFechamento != PVDadosCobrancaVencimentoFechamentoEnum.NaoExibir)
            {
                if (pvPedido.PVConfiguradorTipoNegociacaoEntidade.ExibirDadosCobrancaVctoFechamento == PVDadosCobrancaVencimentoFechamentoEnum.Exibir)
                {
                    pvTipoDocumentoCobranca = pvPedido.PVTipoDocumentoCobrancaEntidade;

                    ovTXT_TipoDocumentoCobranca.Text = pvTipoDocumentoCobranca?.Descricao ?? "";

                    await LoadCondicaoPagamento();
                }
                else 
                {
                    ovTXT_DataPrimeiroVencimento.Visibility = ViewStates.Invisible;
                    ovTXT_DescricaoCondicaoPagamento.Visibility = ViewStates.Invisible;
                }

                await LoadTipoDocumentoCobranca();
            }

            #endregion

            ovTXT_Hipotecas.Text = pvPedido.Observacoes?.ToString();
        }

        

        private async Task PreencheTabalaPrecoFrete()
        {
            // Picks a freight table automatically only when none is chosen, the field is visible
            // and exactly one table is available. The freight is then calculated with it.
            if (tabelaPrecoFrete == null && ovTXT_TabelaFrete.Visibility == ViewStates.Visible)
            {
                List<TabelaPrecoFrete> listaTabalaPrecoFrete = await BuscaTabelaFrete();

                if (listaTabalaPrecoFrete != null && listaTabalaPrecoFrete.Count == 1)
                {
                    tabelaPrecoFrete = listaTabalaPrecoFrete.FirstOrDefault();
                    ovTXT_TabelaFrete.Text = tabelaPrecoFrete.Descricao;
                    await CalculaValorFreteAsync();
                }
            }
        }

        private void RegrasTipoAplicacaoDocCobraca()
        {
            // This branch applies only when billing data is shown or optional and the order
            // already has a document application other than the default start. Otherwise the
            // fallback below applies only the two locking rules.
            if((pvPedido.PVConfiguradorTipoNegociacaoEntidade.ExibirDadosCobrancaVctoFechamento == PVDadosCobrancaVencimentoFechamentoEnum.Exibir ||
               pvPedido.PVConfiguradorTipoNegociacaoEntidade.ExibirDadosCobrancaVctoFechamento == PVDadosCobrancaVencimentoFechamentoEnum.Opcional) &&
                pvPedido.TipoAplicacaoDocCobranca != null && pvPedido.TipoAplicacaoDocCobranca.HasValue &&
                pvPedido.TipoAplicacaoDocCobrancaEnum != PVTipoAplicacaoDocCobranca.IniciarUtilizandoDocCobrancaPadrao)
            {
                PVTipoAplicacaoDocCobranca tipoAplicacaoDocCobranca =  PVTipoAplicacaoDocCobranca.IniciarUtilizandoDocCobrancaPadrao;

                switch (pvPedido.PVConfiguradorTipoNegociacaoEntidade.TipoAplicacaoDocumentoCobranca)
                {
                    case PVTipoAplicacaoDocumentoCobrancaEmun.NaoUtilizarCobrancaETravarCampoUtilizaCobranca:
                    {
                        tipoAplicacaoDocCobranca = PVTipoAplicacaoDocCobranca.IniciarUtilizandoDocCobrancaPadrao;
                        ovTXT_AplicarDocumentoCobranca.Enabled = false;
                        break;
                    }
                    case PVTipoAplicacaoDocumentoCobrancaEmun.GerarCobrancaETravarCampoUtilizaCobranca: 
                    {
                        tipoAplicacaoDocCobranca = PVTipoAplicacaoDocCobranca.UtilizarDocCobrancaPadrao;
                        break;
                    }
                    case PVTipoAplicacaoDocumentoCobrancaEmun.GerarCobrancaETravarCampoUtilizaCobrancaQuandoExibirUtilizaCobranca: 
                    {
                        tipoAplicacaoDocCobranca = PVTipoAplicacaoDocCobranca.UtilizarDocCobrancaPadrao;
                        ovTXT_AplicarDocumentoCobranca.Enabled = false;
                        break;
                    }
                    case PVTipoAplicacaoDocumentoCobrancaEmun.NaoTravarCampoUtilizaCobranca:
                    default:
                    {
                        tipoAplicacaoDocCobranca = PVTipoAplicacaoDocCobranca.IniciarUtilizandoDocCobrancaPadrao;
                        break;
                    }
                }

                // The defaults from the negotiation type are applied only on the first visit.
                // After AssociaValoresCampos has run once, the user's choice is kept.
                if (!JaAcessouFechamento)
                {
                    pvTipoAplicacaoDocCobranca = tipoAplicacaoDocCobranca;
                    pvPedido.TipoAplicacaoDocCobrancaEnum = tipoAplicacaoDocCobranca;
                    ovTXT_AplicarDocumentoCobranca.Text = pvTipoAplicacaoDocCobranca.GetEnumDescription();
                }

                // Reached on a later visit when no choice was ever stored. The document field is
                // then left as it is.
                if (pvTipoAplicacaoDocCobranca == null)
                {
                    return;
                }

                // Starting with the default document keeps the billing document editable and
                // required. Any other choice disables it and clears the selected document so it is
                // not saved.
                if (pvTipoAplicacaoDocCobranca == PVTipoAplicacaoDocCobranca.IniciarUtilizandoDocCobrancaPadrao)
                {
                    ovTXT_TipoDocumentoCobranca.Enabled = true;
                    ovTXT_TipoDocumentoCobranca.attr_isRequired = true;
                }
                else 
                {
                    ovTXT_TipoDocumentoCobranca.Enabled = false;
                    ovTXT_TipoDocumentoCobranca.attr_isRequired = false;
                    pvTipoDocumentoCobranca = null;
                    ovTXT_TipoDocumentoCobranca.Text = "";
                }

                return;
            }

            if (pvPedido.PVConfiguradorTipoNegociacaoEntidade != null)
            {
                PVTipoAplicacaoDocCobranca aplicacaoDocCobranca = PVTipoAplicacaoDocCobranca.IniciarUtilizandoDocCobrancaPadrao;

                if (pvPedido.PVConfiguradorTipoNegociacaoEntidade.TipoAplicacaoDocumentoCobranca == PVTipoAplicacaoDocumentoCobrancaEmun.NaoUtilizarCobrancaETravarCampoUtilizaCobranca)
                {
                    aplicacaoDocCobranca = PVTipoAplicacaoDocCobranca.IniciarUtilizandoDocCobrancaPadrao;
                    ovTXT_AplicarDocumentoCobranca.Enabled = false;
                }
                else if (pvPedido.PVConfiguradorTipoNegociacaoEntidade.TipoAplicacaoDocumentoCobranca == PVTipoAplicacaoDocumentoCobrancaEmun.GerarCobrancaETravarCampoUtilizaCobrancaQuandoExibirUtilizaCobranca)
                {
                    aplicacaoDocCobranca = PVTipoAplicacaoDocCobranca.UtilizarDocCobrancaPadrao;
                    ovTXT_AplicarDocumentoCobranca.Enabled = false;
                }

                if (!JaAcessouFechamento)
                {
                    pvTipoAplicacaoDocCobranca = aplicacaoDocCobranca;
                    pvPedido.TipoAplicacaoDocCobrancaEnum = aplicacaoDocCobranca;

                    ovTXT_AplicarDocumentoCobranca.Text = pvTipoAplicacaoDocCobranca.GetEnumDescription();
                }
            }
        }

        /// <summary>
        /// Calculates the freight by type. Automatic freight decides palletized or distance
        /// pricing, hidden freight clears the values, and other types only set which fields can be
        /// edited.
        /// </summary>
        private async Task CalculaValorFreteAsync()
        {
            // Waits one second before calculating anything. The early return fires only when the
            // clock shows less than one second has passed since the start. Otherwise the freight
            // is calculated from whatever the screen holds after the wait.
            var intervalo = DateTime.Now.AddSeconds(1);

            await Task.Delay(1000);

            if (intervalo > DateTime.Now)
                return;

            var pesoMaximoPadraoCargaPaletizada = activity.CrmSyncClient.DBParametroValorProvider.GetPesoMaximoPadraoCargaPaletizada();

            DCPontoLocalizacao pontoAtual = activity.PontoAtualEntidade;
            int? distanciaLocalFilial = ovTXT_DistanciaKM.Text.ToInt();
            // The table ID is used only when the table field shows text, which means a table was
            // selected.
            long? idTabelaFrete = ovTXT_TabelaFrete.Text.Length > 0 ? tabelaPrecoFrete.IDTabelaPrecoFrete : null;
            PontoLocalizacao pontoFilial = (await new ConfiguradorConsultaPedidoDAO().SelectAsync<FilialConfiguradorConsultaPedidoDAO>(dbFilial => dbFilial.IDConfiguradorConsultaPedido == pvPedido.PVConfiguradorTipoNegociacaoEntidade.IDConfiguradorConsultaPedido))?.FilialEntidade?.PontoLocalizacao;

            // Without a current location the freight cannot be calculated. Both values are cleared
            // and the not-calculated message is stored as the freight note. PreencheTela later
            // shows that message when both values are null and the note is set.
            if (pontoAtual == null)
            {
                ovTXT_ValorFreteCalculado.Text = ovTXT_ValorFreteNegociado.Text = activity.GetString(Resource.String.MensagemFreteNaoCalculadoPVPedido);
                ovTXT_ValorFreteCalculado.Enabled = ovTXT_ValorFreteNegociado.Enabled = false;
                pvPedido.FreteValorCalculado = pvPedido.FreteValorNegociado = null;
                pvPedido.ObservacaoFrete = activity.GetString(Resource.String.MensagemFreteNaoCalculadoPVPedido);
                return;
            }

            if (pvPedido.PVConfiguradorTipoNegociacaoEntidade.UtilizaFreteTipo == PVUtilizaFreteTipo.NaoExibir)
            {
                ovCL_Frete.Enabled = ovTXT_DistanciaKM.Enabled = ovTXT_TabelaFrete.Enabled = ovTXT_TipoVeiculo.Enabled = ovTXT_ValorFreteCalculado.Enabled
                    = ovTXT_ValorFreteNegociado.Enabled = ovTXT_ObservacaoFrete.Enabled = false;

                pvPedido.FreteValorCalculado = pvPedido.FreteValorNegociado = null;

                activity.TratarErroOuSucesso(false, activity.GetString(Resource.String.VendaNaoPodeSerConcluida));
                return;

            }

            // Non-automatic freight needs a typed distance. Automatic freight can look up the
            // distance itself.
            if (distanciaLocalFilial == null && pvPedido.PVConfiguradorTipoNegociacaoEntidade.UtilizaFreteTipo != PVUtilizaFreteTipo.Automatico)
            {
                ExibirDialogInformacao(activity.GetString(Resource.String.MSG_DistanciaKm));
                pvPedido.FreteValorCalculado = pvPedido.FreteValorNegociado = null;
                return;
            }

            var pelnedex = EnumUtilServico.GetConfiguracaoApp();

            // When freight tables are chosen by shipment group, a table must be selected before
            // calculating.
            if (ovTXT_TabelaFrete.Text.Length == 0 && pelnedex.TabelaDePrecoFreteUsada == EnumTabelaDePrecoFreteUsada.TabelaGrupoRemessa)
            {
                ExibirDialogInformacao(activity.GetString(Resource.String.Selecione_Tabela_Frete));
                return;
            }

            List<PVPedidoItem> itensPedido = await new PVPedidoItemBO(null).GetNewListByPedidoAsync(pvPedido.IDPVPedido);


            #region 

            switch (pvPedido.PVConfiguradorTipoNegociacaoEntidade.UtilizaFreteTipo)
            {
                case PVUtilizaFreteTipo.Automatico:
                {
                    #region BUSCA DISTANCIA LOCAL FILIAL

                    // Looks up the distance only when the field is empty. A typed distance is
                    // kept.
                    if (distanciaLocalFilial == null)
                    {
                        distanciaLocalFilial = await GetDistanciaLocalFilialAsync();
                    }

                    #endregion

                    #region VERIFICANDO CARGA PALETIZADA

                    activity.CrmSyncClient.Log.GerarLog(enums.SeverityLevelEnum.Information, "Mobile Verificando carga paletizada" + activity.DbSqliteProvider.DBSqlite.DBName);

                    // Worked out once per fragment. After cargaPaletizada holds a value, later
                    // freight runs reuse it, even if the distance changes.
                    if (cargaPaletizada == null)
                    {
                        cargaPaletizada = false;
                        float pesoPadraoConfigurado = activity.GetPesoPadraoCargaPaletizada(pvPedido.IDPVConfiguradorTipoNegociacao);

                        // The first source that applies decides the threshold. A nonzero value
                        // configured for this negotiation type comes first. Next, representatives
                        // use the app's DistanciaKm. Everyone else uses the default maximum loaded
                        // at the start of the method. A null distance makes every comparison
                        // false.
                        if (pesoPadraoConfigurado != 0)
                        {
                            cargaPaletizada = distanciaLocalFilial > pesoPadraoConfigurado;
                        }
                        else
                        {
                            if (pelnedex.ClienteFuncionarioColaboradorEnum == PVOrcamentoRepresentanteEnum.Representante)
                            {
                                cargaPaletizada = distanciaLocalFilial > pelnedex.DistanciaKm;
                            }
                            else
                            {
                                cargaPaletizada = distanciaLocalFilial > pesoMaximoPadraoCargaPaletizada;
                            }
                        }

                        ovTXT_Pesados.Text = (pvPedido.CargaPaletizada = cargaPaletizada) == false ? PVPedidoCargaPaletizadaEnum.Nao.GetDescription() : PVPedidoCargaPaletizadaEnum.Sim.GetDescription();

                        // Stores the palletized flag as a local parameter per negotiation type,
                        // "1" for yes and "0" for no. A missing row is created with these
                        // identifiers. Any failure here is swallowed so the freight calculation
                        // still finishes.
                        try
                        {
                            var tipoNegociacao = activity.CrmSyncClient.DBParametroValorProvider.GetSelected(CRM_Mobile.Domain.utils.Constants.GRUPO_PARAMETRO_VALOR_SQLITE_ESPECIFICO,
                            Constants.SQLITE_PVPEDIDO_CARGAPALETIZADA, pvPedido.PVConfiguradorTipoNegociacaoEntidade.IDConfiguradorTipoNegociacao);

                            if (tipoNegociacao == null)
                            {
                                tipoNegociacao = new ParametroValorEntidade() { Valor = "1" };
                            }

                            tipoNegociacao.IDGrupoParametroValor = CRM_Mobile.Domain.utils.Constants.GRUPO_PARAMETRO_VALOR_SQLITE_ESPECIFICO;
                            tipoNegociacao.IDParametro = Constants.SQLITE_PVPEDIDO_CARGAPALETIZADA;
                            tipoNegociacao.IDOrigemDados = pvPedido.IDPVConfiguradorTipoNegociacao;

                            tipoNegociacao.Valor = cargaPaletizada == false ? "0" : "1";

                            activity.CrmSyncClient.DBParametroValorProvider.InsertOrUpdateLocal(new List<ParametroValorEntidade>() { tipoNegociacao });
                        }
                        catch (Exception) { }
                    }

                    #endregion

                    #region MUDA VALOR TONELADA

                    bool? porcentagemTonelada = null;

                    activity.CrmSyncClient.Log.GerarLog(enums.SeverityLevelEnum.Information, "Mobile Pegaento Tabela de valores" + activity.DbSqliteProvider.DBSqlite.DBName);

                    if (cargaPaletizada == true)
                    {
                        ovTXT_Hipoteca.Text = pvPedido.Hipoteca = activity.GetHipoteca(pvPedido.IDPVConfiguradorTipoNegociacao).ToString(true);
                        pvPedido.ValorBaseTonelada = activity.GetValorBaseTonelada(pvPedido.IDPVConfiguradorTipoNegociacao);
                        ovTXT_ValorBaseTonelada.Text = pvPedido.ValorBaseTonelada?.ToNumero();
                        pvPedido.ValorDescargaTonelada = activity.GetValorDescargaTonelada(pvPedido.IDPVConfiguradorTipoNegociacao);
                        ovTXT_ValorDescargaTonelada.Text = pvPedido.ValorDescargaTonelada?.ToNumero();
                        pvPedido.ValorAdicionalEntregaTonelada = activity.GetValorAdicionalEntregaTonelada(pvPedido.IDPVConfiguradorTipoNegociacao);
                        ovTXT_ValorAdicionalEntregaTonelada.Text = pvPedido.ValorAdicionalEntregaTonelada?.ToNumero();

                        porcentagemTonelada = activity.IsPorcentagemVAlorTonelada(pvPedido.IDPVConfiguradorTipoNegociacao);

                        // A missing percentage setting counts as fixed values, not percentages.
                        porcentagemTonelada ??= false;

                        activity.CrmSyncClient.Log.GerarLog(enums.SeverityLevelEnum.Information, "Mobile Pegaento Distancia cobrar e calculando valor tonelada" + activity.DbSqliteProvider.DBSqlite.DBName);

                        if (distanciaLocalFilial == null)
                        {
                            ExibirDialogInformacao(activity.GetString(Resource.String.MSG_DistanciaKm));
                            return;
                        }

                        // Total weight is the sum of product weight times quantity over the order
                        // items. Example: 10 units of 25 and 4 units of 50 give 450. The distance
                        // must be non-null here, because .Value is read.
                        float distanciaCobrar = GetDistanciaCobrar(Convert.ToSingle(itensPedido.Sum(x => x.ProdutoEntidade.Peso * x.Quantidade)), distanciaLocalFilial.Value,
                            pvPedido.ValorBaseTonelada.ToString(), pvPedido.ValorDescargaTonelada.ToString(),
                            pvPedido.ValorAdicionalEntregaTonelada.ToString(), (bool)porcentagemTonelada);

                        pvPedido.DistanciaCobrar = Convert.ToDecimal(distanciaCobrar);
                        ovTXT_DistanciaCobrar.Text = pvPedido.DistanciaCobrar?.ToNumero();

                        pvPedido.ValorPorTonelada = activity.GetValorComDesconto(pvPedido.IDPVConfiguradorTipoNegociacao,
                            pvPedido.ValorBaseTonelada.Value, pvPedido.ValorDescargaTonelada.Value,
                            pvPedido.ValorAdicionalEntregaTonelada.Value, (decimal)distanciaCobrar);
                        ovTXT_ValorPorTonelada.Text = pvPedido.ValorPorTonelada?.ToNumero();

                        activity.CrmSyncClient.Log.GerarLog(enums.SeverityLevelEnum.Information, "Mobile Pegando frete vlr tonelada" + activity.DbSqliteProvider.DBSqlite.DBName);

                        // Freight for a palletized load comes from the total weight and the value
                        // per ton. It is then raised to the configured minimum freight. Example:
                        // 80 against a minimum of 120 gives 120.
                        decimal frtvlrton = activity.GetFreteCalculadoCargaPaletizada(itensPedido.Sum(x => x.ProdutoEntidade.Peso * x.Quantidade), pvPedido.ValorPorTonelada.Value);

                        if (frtvlrton < activity.CrmSyncClient.DBParametroValorProvider.GetValorFreteMinimo())
                        {
                            frtvlrton = activity.CrmSyncClient.DBParametroValorProvider.GetValorFreteMinimo();
                        }

                        pvPedido.FreteValorCalculado = frtvlrton;
                        ovTXT_ValorFreteCalculado.Text = frtvlrton.ToNumero();
                    }

                    #endregion

                    #region MUDA PARA FRETE KM

                    else if (cargaPaletizada == false && pvPedido.PVConfiguradorTipoNegociacaoEntidade.UtilizaFreteTipo == PVUtilizaFreteTipo.Automatico)
                    {
                        var tabelaPrecoBO = new TabelaPrecoFreteBO(null);

                        // Distance and table freight are recalculated only when the newly found
                        // distance is greater than the distance stored on the order, or when none
                        // is stored. A shorter or equal distance keeps the current values.
                        if (distanciaLocalFilial != null && (pvPedido.FreteDistanciaKm == null || (int)pvPedido.FreteDistanciaKm.Value < distanciaLocalFilial))
                        {
                            pvPedido.FreteDistanciaKm = Convert.ToInt32(distanciaLocalFilial);

                            if (idTabelaFrete != null)
                            {
                                ProdutoGrupoRemessa grupoRemessa = null;

                                // The shipment group, freight type and category are taken from the
                                // first item only. The order is expected to have at least one item
                                // at this point.
                                if (itensPedido[0].ProdutoEntidade.IDGrupoRemessa != null)
                                {
                                    grupoRemessa = (await new ComboBO(null).AutoCompleteAsync<ProdutoGrupoRemessa>(
                                            new FiltroAutoComplete()
                                            {
                                                IDEmpresa = pvPedido.IDEmpresa.ToString(),
                                                Filtro = "",
                                                IDCombo = itensPedido[0].ProdutoEntidade.IDGrupoRemessa.ToString()
                                            })).FirstOrDefault();
                                }

                                // Delivery count is the number of items. The order value is the
                                // sum of the items' net totals. The kilometres are the distance
                                // found above.
                                pvPedido.FreteValorCalculado = await tabelaPrecoBO.GetValorFreteCalculado(
                                                                new TabelaPrecoFreteCalculoDTO()
                                                                {
                                                                    IDTabelaPrecoFrete = Convert.ToInt64(idTabelaFrete),
                                                                    IDConfiguradorTipoNegociacao = pvPedido.IDPVConfiguradorTipoNegociacao,
                                                                    TipoFrete = itensPedido[0].ProdutoEntidade.TipoFrete,
                                                                    IDProdutoGrupoRemessa = itensPedido[0].ProdutoEntidade.IDGrupoRemessa,
                                                                    PesoPedidoTotal = itensPedido.Sum(x => x.ProdutoEntidade.Peso * x.Quantidade),
                                                                    QtdKm = Convert.ToDecimal(distanciaLocalFilial),
                                                                    QtdEntrega = itensPedido.Count,
                                                                    ValorTotalPedido = itensPedido.Sum(x => x.ValorTotalLiquido),
                                                                    QuilometragemTipoFrete = (await new PVConfiguradorTipoNegociacaoBO((CRM.DAO.interfaces.ITransactionDB)null).GetAsync(pvPedido.IDPVConfiguradorTipoNegociacao))
                                                                                            .QuilometragemTipoFrete,
                                                                    CategoriaDeFreteDoPedido = itensPedido[0].ProdutoEntidade.GrupoRemessaEntidade?.CategoriaDeFrete
                                                                });
                                ovTXT_ValorFreteCalculado.Text = pvPedido.FreteValorCalculado?.ToNumero();
                            }
                        }
                    }

                    ovTXT_ValorFreteCalculado.Enabled = pvPedido.PVConfiguradorTipoNegociacaoEntidade.EditarValorCalculado == PVEditarValorCalculadoEnum.Editar;
                    ovTXT_ValorFreteNegociado.Enabled = true;

                    #endregion

                    break;
                }
                case PVUtilizaFreteTipo.NaoExibir:
                {
                    ovCL_Frete.Enabled = ovTXT_DistanciaKM.Enabled = ovTXT_TabelaFrete.Enabled = ovTXT_TipoVeiculo.Enabled = ovTXT_ValorFreteCalculado.Enabled
                    = ovTXT_ValorFreteNegociado.Enabled = ovTXT_ObservacaoFrete.Enabled = false;

                    pvPedido.FreteValorCalculado = pvPedido.FreteValorNegociado = null;

                    break;
                }
                default:
                {
                    ovTXT_ValorFreteCalculado.Enabled = pvPedido.PVConfiguradorTipoNegociacaoEntidade.EditarValorCalculado == PVEditarValorCalculadoEnum.Editar;
                    ovTXT_ValorFreteNegociado.Enabled = true;

                    break;
                }
            }

            #endregion



        }

        private decimal? GetValorTotalItensComFrete()
        {
            // Total of the items plus freight, used only when the negotiation type includes
            // freight in the value; otherwise null. A negotiated freight above zero wins over the
            // calculated one. Example: items 1000, negotiated 0, calculated 150 gives 1150. Items
            // 1000 with both freights null gives 1000.
            return pvPedido.PVConfiguradorTipoNegociacaoEntidade.UtilizaFreteTipo == PVUtilizaFreteTipo.IncluirValor ?
                                      (pvPedido.ValorTotalItens + ((pvPedido.FreteValorNegociado > 0
                                      ? pvPedido.FreteValorNegociado
                                      : pvPedido.FreteValorCalculado) ?? 0)) : (decimal?)null;
        }

        // Salvar stands twice in this class; the copy in PVPedidoFechamentoFragment.SalvarEParcelas.cs is built, this one
        // is another version of it.
#if PVPEDIDOFECHAMENTO_SALVAR_OUTRA_VERSAO
        /// <summary>
        /// Saves the closing data. async void, so the caller learns the result only through
        /// callBack, and only on a successful direct save.
        /// </summary>
        private async void Salvar(Action<bool> callBack, bool finalizar = false, bool validarPedido = false, bool remontaParcelas = false)
        {
            if(pvPedido.PVConfiguradorTipoNegociacaoEntidade.ExibirDadosCobrancaVctoFechamento != PVDadosCobrancaVencimentoFechamentoEnum.NaoExibir)
            {
                // The first due date is copied before old installments are deleted, so
                // installments rebuilt later use the date now on screen.
                pvPedido.DataPrimeiraParcela = ovTXT_DataPrimeiroVencimento.Date;
            }
            
            // Components are refreshed before the fields are copied into the order, so the billing
            // location, document and condition read by AssociaValoresCampos are current.
            await ControlaComponentes();

            if (AssociaValoresCampos() == false)
            {
                return;
            }

            // Saves directly when not validating or when there is no current position. The radius
            // check below runs only for a validation with a known position, and that path does not
            // save.
            if (validarPedido == false || activity.AvaliablePoint == null)
            {
                if (remontaParcelas == true && pvPedido.PVConfiguradorTipoNegociacaoEntidade.ExibirDadosCobrancaVctoFechamento != PVDadosCobrancaVencimentoFechamentoEnum.NaoExibir)
                {
                    await new PVPedidoParcelaBO(null, Context).Excluir(pvPedido.Parcelas);
                }

                pvPedido.IDLocalCobranca = pvPedido.PVConfiguradorTipoNegociacaoEntidade.ExibirDadosCobrancaVctoFechamento != PVDadosCobrancaVencimentoFechamentoEnum.NaoExibir ? 
                    pvPedido.LocalCobrancaEntidade?.IDLocal : (long?)null;
                
                ItensPVPedidoBO itensPVPedidoBO = new ItensPVPedidoBO();

                #region SALVA ITENS ANTES DE ATUALIZAR PEDIDO

                // Items are saved before the order is updated, and the item total is summed after
                // saving so it matches the stored items.
                if(pvPedido.PVConfiguradorTipoNegociacaoEntidade != null)
                {
                    await itensPVPedidoBO.SalvarItens(pvPedido.Itens);
                    pvPedido.ValorTotalItens = pvPedido.Itens.Sum(x => x.ValorTotalLiquido);
                }

                #endregion

                #region HOMOLOGAÇÃO

                // Installments are generated only when validating and the billing data is shown as
                // required (Exibir).
                if (validarPedido == true && pvPedido.PVConfiguradorTipoNegociacaoEntidade.ExibirDadosCobrancaVctoFechamento
                                            == PVDadosCobrancaVencimentoFechamentoEnum.Exibir)
                {
                    await new PVPedidoParcelaBO().GerarParcelaAsync(pvPedido, null);
                }

                #endregion

                #region CALCULAR FRETE

                // The freight runs again right before the update, so the saved values reflect the
                // latest distance and table.
                if (pvPedido.PVConfiguradorTipoNegociacaoEntidade.ExibirDadosCobrancaVctoFechamento != PVDadosCobrancaVencimentoFechamentoEnum.NaoExibir || pvPedido.PVConfiguradorTipoNegociacaoEntidade.UtilizaFreteTipo != PVUtilizaFreteTipo.NaoExibir)
                {
                    await CalculaValorFreteAsync();
                }

                #endregion

                #region ATUALIZA PEDIDO

                if (pvPedido.PVConfiguradorTipoNegociacaoEntidade != null)
                {
                    // A null result from the update means the order was not saved. The user is
                    // told and the callback is not invoked.
                    if (await new PVPedidoBO(null, Context).AtualizarAsync(pvPedido, validarPedido, finalizar) == null)
                    {
                        ShowDialogInformacao(GetString(Resource.String.NAO_FOI_POSSIVEL_SALVAR_PEDIDO));

                        return;
                    }
                }

                #region REBATE PEDIDO

                // When any item failed to save, the order is reloaded from storage so the totals
                // match what was actually stored.
                if (itensPVPedidoBO.ListErros.Count > 0)
                {
                    pvPedido = await new PVPedidoBO(null, Context).GetAsync(pvPedido.IDPVPedido);
                    pvPedido.ValorTotalItens = pvPedido.Itens.Sum(x => x.ValorTotalLiquido);
                }

                #endregion

                // Leaves the screen only on a plain save. A validation keeps the user on this
                // screen.
                if (!validarPedido)
                {
                    base.PopFragment();
                }

                activity.TratarErroOuSucesso(true, GetString(Resource.String.PEDIDO_SALVO_COM_SUCESSO));
                callBack(true);

                #endregion

                return;
            }

            // True only when the billing location exists and OutraFilial is false. A null billing
            // location skips the radius check.
            if (!pvPedido.LocalCobrancaEntidade?.OutraFilial == true)
            {
                try
                {
                    Local localSelecionado = await new LocalBO(null).GetAsync((long)pvPedido.IDLocalCobranca);

                    if (localSelecionado != null)
                    {
                        List<Local> OutroLocais = await new LocalBO(null).GetCobrancaAsync(pvPedido.IDPVCondicaoPagamento);

                        List<Local> locaisDentroRaio = new List<Local>();

                        if (OutroLocais != null)
                        {
                            Local localMaisProximo = new Local();

                            // Collects the other billing locations for the payment condition that
                            // lie within RaioMetrosValidacao of the current point. The selected
                            // location itself turns into an empty Local instead of being skipped.
                            // When any are found, the user is sent to check them, and the result
                            // comes back with the billing location request code.
                            foreach ((double? latitude, double? longitude) localz in OutroLocais.Select(b => (b.PontoLocalizacao.Latitude, b.PontoLocalizacao.Longitude)))
                            {
                                DCPontoLocalizacao dcPonto = new DCPontoLocalizacao()
                                {
                                    Latitude = activity.AvaliablePoint.Latitude,
                                    Longitude = activity.AvaliablePoint.Longitude,
                                    Latitude2 = localz.latitude,
                                    Longitude2 = localz.longitude
                                };

                                if (dcPonto.DistanceTo() <= EnumUtilServico.GetConfiguracaoApp().RaioMetrosValidacao)
                                    locaisDentroRaio.Add(CRM_Mobile.Domain.utils.JsonSerializer.Cast<Local>(
                                      OutroLocais.Where(c => c.PontoLocalizacao.Latitude == localz.latitude && c.PontoLocalizacao.Longitude == localz.longitude
                                              && c.IDLocal != localSelecionado.IDLocal).FirstOrDefault()) ?? new Local());
                            }

                            if (locaisDentroRaio.Count > 0)
                                Intent.CheckLocations(activity, locaisDentroRaio, Constants.LOCAL_COBRANCA_REQUEST_CODE, false);
                        }
                    }
                }
                catch (Exception e)
                {
                    activity.CrmSyncClient.Log.TratarErro(
                        new ErrorLogDTO
                        {
                            Exception = e,
                            CodeMethod = "PVPedidoFechamentoFragment(Salvar)",
                            PVPedido = CRM_Mobile.Domain.utils.JsonSerializer.Cast<PVPedidoDataSet>(pvPedido),
                            ListaPVPedidoItem = CRM_Mobile.Domain.utils.JsonSerializer.Cast<List<PVPedidoItemDataSet>>(pvPedido.Itens),
                            NameDB = activity.DbSqliteProvider.DBSqlite.DBName
                        }, false, showMsg: false);
                }
            }
        }

#endif

        /// <summary>
        /// Refreshes the items screen when it exists or when the result code is 33, then
        /// recalculates and shows the totals again.
        /// </summary>
        public override async void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            if (activity.consultaPVPedidoItemFragment != null || (int)resultCode == 33)
            {
                await (activity.consultaPVPedidoItemFragment?.PreencheTela((preencheu) => { }) ?? Task.CompletedTask);
            }

            var valor = GetRecalcularValorTotalLiquido(true, false);

            ValidaTipoNegociacaoMaquinario(valor);

            ovTXT_ValorTotalLiquido.Text = valor.ToNumero(2, false, false, true);
            ovTXT_ValorTotalLiquidoCambio.Text = (valor * (pvPedido.TabelaDeCambioItemEntidade?.Cotacao ?? 1)).ToNumero(2, false, false, true);

            ValidaTipoNegociacaoMaquinario(valor);

            if (pvPedido?.PVConfiguradorTipoNegociacaoEntidade?.OcultarValoresMonetarios == true)
            {
                VerificaValorTotal();
            }

            mudouTipoDocumento = false;
        }

        /// <summary>
        /// Copies the screen values into the order. It returns false, leaving the order untouched,
        /// when validation fails.
        /// </summary>
        public bool AssociaValoresCampos(bool mudouAba = false)
        {
            // Switching tabs skips form validation. A normal save validates only the fields of
            // this form's layout.
            if ((mudouAba || fv.Validate(formElements.Where(s => s.idForm == ovTL_Parent.Id).ToList())) == false)
            {
                return false;
            }

            pvPedido.ValorTotalItens = pvPedido.Itens.Sum(x => x.ValorTotalLiquido);
            pvPedido.ValorDescontoOuBonus = ovTXT_ValorDescontoBonus.Text.ToDecimalOrDefault();

            // The net total and the exchange total are recalculated with different flags. The
            // exchange value is the total times the quote, with 1 when there is no exchange table.
            pvPedido.ValorTotalLiquido = GetRecalcularValorTotalLiquido(true, true);
            pvPedido.ValorTotalLiquidoCambio = GetRecalcularValorTotalLiquido(true, false) * (pvPedido.TabelaDeCambioItemEntidade?.Cotacao ?? 1);

            pvPedido.ValorRecursoProprio = ovTXT_ValorRecursoProprio.Text.ToDecimal();
            pvPedido.ValorEmpenho = ovTXT_ValorEmpenho.Text.ToDecimal();
            pvPedido.ValorSinal = ovTXT_ValorSinal.Text.ToDecimal();
            pvPedido.DataValorSinal = ovTXT_DataSinal.Text.ParseDateTime();
            pvPedido.TipoAplicacaoDocCobrancaEnum = this.pvTipoAplicacaoDocCobranca;

            // The billing document ID is cleared when billing data is hidden, but the entity
            // reference is still copied.
            pvPedido.IDPVTipoDocumentoCobranca = pvPedido.PVConfiguradorTipoNegociacaoEntidade.ExibirDadosCobrancaVctoFechamento != PVDadosCobrancaVencimentoFechamentoEnum.NaoExibir ?
                pvTipoDocumentoCobranca?.IDPVTipoDocumentoCobranca : null;

            pvPedido.PVTipoDocumentoCobrancaEntidade = pvTipoDocumentoCobranca;

            pvPedido.IDPVCondicaoPagamento = pvCondicaoPagamento?.IDPVCondicaoPagamento;
            pvPedido.PVCondicaoPagamentoEntidade = pvCondicaoPagamento;

            // The billing location is written only when billing data is shown, so a hidden section
            // does not erase an existing location.
            if(pvPedido.PVConfiguradorTipoNegociacaoEntidade.ExibirDadosCobrancaVctoFechamento != PVDadosCobrancaVencimentoFechamentoEnum.NaoExibir)
            {
                pvPedido.IDLocalCobranca = localCobranca?.IDLocal;
                pvPedido.LocalCobrancaEntidade = localCobranca;
            }

            pvPedido.DescricaoCondicaoPagamento = ovTXT_DescricaoCondicaoPagamento.Text;

            pvPedido.ObservacaoFechamento = ovTXT_ObservacaoDoFechamento.Text;
            pvPedido.TabelaPrecoFreteEntidade = tabelaPrecoFrete;
            pvPedido.IDTabelaPrecoFrete = tabelaPrecoFrete?.IDTabelaPrecoFrete;
            // Freight and tonnage values are read back from the screen text. An empty field
            // becomes null, and the palletized flag defaults to false when it was never worked
            // out.
            pvPedido.FreteDistanciaKm = ovTXT_DistanciaKM.Text.ToInt();
            pvPedido.FreteValorCalculado = ovTXT_ValorFreteCalculado.Text.ToDecimal();
            pvPedido.FreteValorNegociado = ovTXT_ValorFreteNegociado.Text.ToDecimal();
            pvPedido.TipoVeiculoEntidade = tipoVeiculo;
            pvPedido.IDTipoVeiculo = tipoVeiculo?.IDTipoVeiculo;
            pvPedido.ObservacaoFrete = ovTXT_ObservacaoFrete.Text;
            pvPedido.ValorTotalComFrete = GetValorTotalItensComFrete();

            pvPedido.CargaPaletizada = cargaPaletizada ?? false;
            pvPedido.Hipoteca = ovTXT_Hipoteca.Text;
            pvPedido.ValorBaseTonelada = ovTXT_ValorBaseTonelada.Text.ToDecimal();
            pvPedido.ValorDescargaTonelada = ovTXT_ValorDescargaTonelada.Text.ToDecimal();
            pvPedido.ValorAdicionalEntregaTonelada = ovTXT_ValorAdicionalEntregaTonelada.Text.ToDecimal();
            pvPedido.DistanciaCobrar = ovTXT_DistanciaCobrar.Text.ToDecimal();
            pvPedido.ValorPorTonelada = ovTXT_ValorPorTonelada.Text.ToDecimal();

            // Marks the closing step as visited, so RegrasTipoAplicacaoDocCobraca no longer
            // overwrites the document application choice.
            JaAcessouFechamento = true;

            return true;
        }
    }
}
