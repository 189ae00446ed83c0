/*
 * Partial of PVPedidoItemActivity that prepares an order item for pricing and delivery, and
 * fetches its price. ConfigurarTabelaEDescricaoPrecoAsync copies defaults from the shared
 * PVPedidoController.pvPedido onto pvPedidoItem: delivery date, freight data, freight table,
 * destination city and delivery branch. It then seeds the item's detailed delivery forecast.
 * GetClasseDeProdutoAsync fills the four product class levels and shows them in the text fields.
 * BuscarPrecoAsync builds a ContainerBuscaPrecoParametro from the order, the item and the
 * activity's fields, hands it to PVPedidoItemBO, and then turns a found price into not found when
 * table or date rules fail.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Widget;
using CRM.DAO;
using CRM.Entidades;
using CRM.Entidades.entidades;
using static CRM.Entidades.entidades.Maquina;
using CRM.Entidades.container;
using CRM.Entidades.enums;
using CRM.Regras.regras;
using com.pelnedex.crm.utils;
using Drarator.Commom;

namespace com.pelnedex.crm.activities.pvpedido
{
    public partial class PVPedidoItemActivity : CRMActivity
    {
        #region Disponibilidade de estoque

        /// <summary>
        /// Fills in delivery and freight defaults on pvPedidoItem. An early return leaves
        /// FilialEntregaEntidade null and skips every later step, including the forecast checks at
        /// the end.
        /// </summary>
        private async Task ConfigurarTabelaEDescricaoPrecoAsync()
        {
            // When the negotiation type takes the delivery date from the configurator, the item
            // gets the order's start date, but only if it has no date yet.
            if (PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade?.ExibirDataPrevisaoEntrega == PVExibirDataPrevisaoEntrega.Configurador)
            {
                if (pvPedidoItem.DataPrevisaoEntrega == null)
                {
                    pvPedidoItem.DataPrevisaoEntrega = PVPedidoController.pvPedido.DataInicioEntrega;
                }
            }

            //obter a filial entrega
            if (pvPedidoItem.FilialEntregaEntidade == null)
            {
                pvPedidoItem.FreteTipo = PVPedidoController.pvPedido.PVFreteTipo;
                pvPedidoItem.FreteModalidadeCobranca = PVPedidoController.pvPedido.PVFreteModalidade;
                pvPedidoItem.IDLocalEntrega = PVPedidoController.pvPedido.LocalEntregaEntidade?.IDLocal;
                pvPedidoItem.LocalEntregaEntidade = PVPedidoController.pvPedido.LocalEntregaEntidade;
                pvPedidoItem.DataPrevisaoEntrega = PVPedidoController.pvPedido.DataInicioEntrega;

                //Fretes e moedas
                //Obter o frete          
                if (PVPedidoItemBO.DeveCalcularFrete(produto, pvPedidoItem.FreteTipo, pvPedidoItem.FreteModalidadeCobranca))
                {
                    //Tabela de Preço atual
                    if (pvPedidoItem.IDPVTabelaPreco != null)
                    {
                        List<TabelaPrecoFrete> _listaTabelaPrecoFrete = new List<TabelaPrecoFrete>();
                        
                        // The freight table query follows the general configurator. It filters
                        // either by the product's freight type or by the item's product and
                        // product class, always within the order currency.
                        if (configuradorGeralDePedido.UtilizarTipoFretePor == ConfiguradorGeralDePedidoTipoFreteEnum.Tipo)
                        {
                            _listaTabelaPrecoFrete = await new TabelaPrecoFreteBO().GetVigentesByTabelaPrecoAsync(pvTabelaPreco.IDPVTabelaPreco, pvPedidoItem.PVPedidoEntidade.IDPVMoeda, pvPedidoItem.ProdutoEntidade.TipoFrete);
                        }
                        else
                        {
                            _listaTabelaPrecoFrete = await new TabelaPrecoFreteBO().GetVigentesByTabelaPrecoEProdutoOuClasseAsync(pvTabelaPreco.IDPVTabelaPreco, pvPedidoItem.IDProduto, pvPedidoItem.IDClasseDeProduto, pvPedidoItem.PVPedidoEntidade.IDPVMoeda);
                        }

                        // A freight table is chosen automatically only when exactly one is in
                        // force and the negotiation type concentrates freight. Otherwise the item
                        // keeps no freight table and goes straight on to the branch step.
                        if (_listaTabelaPrecoFrete.Count == 1 && PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.UtilizaFreteTipo == PVUtilizaFreteTipo.ConcentraFrete)
                        {
                            pvPedidoItem.TabelaPrecoFreteEntidade = _listaTabelaPrecoFrete.FirstOrDefault();
                            pvPedidoItem.IDTabelaPrecoFrete = _listaTabelaPrecoFrete.FirstOrDefault()?.IDTabelaPrecoFrete;
                            
                            // The lookup passes an empty filter, so the destination is set only
                            // when exactly one city comes back. With zero or several cities the
                            // method stops, leaving no branch.
                            List<Cidade> _listaCidadeDestino = await new CidadeBO().GetCidadeNaFaixaPrecoAsync(string.Empty, isSomenteDestino: false, idPais: null);

                            if ((_listaCidadeDestino?.Count ?? 0) == 1)
                            {
                                pvPedidoItem.CidadeDestinoEntidade = _listaCidadeDestino.FirstOrDefault();
                                pvPedidoItem.IDCidadeDestino = pvPedidoItem.CidadeDestinoEntidade.IDCidade;
                            }
                            else
                            {
                                pvPedidoItem.FilialEntregaEntidade = null;
                                return;
                            }

                            //Calcular o frete
                            pvPedidoItem.FreteValorUnitarioCalculado = await PVPedidoItemBO.GetValorFreteCalculadoAsync(PVPedidoController.pvPedido, pvPedidoItem);
                        }
                    }
                    else
                    {
                        // Freight is due but the item has no price table, so the method stops with
                        // no branch and no forecast.
                        pvPedidoItem.FilialEntregaEntidade = null;
                        return;
                    }
                }

                //Filial de entrega
                //Filial de entrega preenchida como no pedido
                if (PVPedidoController.pvPedido.FilialEntregaEntidade != null)
                {
                    pvPedidoItem.FilialEntregaEntidade = PVPedidoController.pvPedido.FilialEntregaEntidade;
                    pvPedidoItem.IDFilialEntrega = PVPedidoController.pvPedido.FilialEntregaEntidade.IDFilial;
                    IDFilialEntregaOld = pvPedidoItem.IDFilialEntrega;
                }
                else
                {
                    // When the user is linked to exactly one branch, that branch is used.
                    // Otherwise the branch of the current context is used.
                    List<Filial> _listaFilialLiberada = await FilialBO.GetFiliaisVinculadasAoUsuarioAsync(Contexto.Instance.IDUsuario);
                    Filial _filialEntrega = null;

                    if ((_listaFilialLiberada?.Count ?? 0) == 1)
                    {
                        _filialEntrega = _listaFilialLiberada.FirstOrDefault();
                    }
                    else
                    {
                        _filialEntrega = await FilialBO.GetFilialContextoAsync();
                    }
                    // Distribution-center rule: Sim accepts only a branch with CentroDistribuicao
                    // 1, SimApenasParaCompraCasada only one with 0, and Nao any branch. When no
                    // case matches, including a null configurator, the item stays without a
                    // branch.
                    if ((configuradorGeralDePedido?.UtilizarCentroDistribuicao == UTILIZAR_CENTRO_DISTRIBUICAO.Sim && _filialEntrega.CentroDistribuicao == 1)
                        || (configuradorGeralDePedido?.UtilizarCentroDistribuicao == UTILIZAR_CENTRO_DISTRIBUICAO.SimApenasParaCompraCasada && _filialEntrega.CentroDistribuicao == 0)
                        || configuradorGeralDePedido?.UtilizarCentroDistribuicao == UTILIZAR_CENTRO_DISTRIBUICAO.Nao)
                    {
                        pvPedidoItem.FilialEntregaEntidade = _filialEntrega;
                        pvPedidoItem.IDFilialEntrega = pvPedidoItem.FilialEntregaEntidade.IDFilial;
                        IDFilialEntregaOld = pvPedidoItem.IDFilialEntrega;
                    }
                }
            }

            // When items must carry a forecast and none exists, one entry is seeded with the
            // order's start date and the full item quantity. For example, a quantity of 10 gives
            // one entry of 10 on DataInicioEntrega.
            if ((configuradorGeralDePedido?.InformarPrevisaoDeEntregaItens) == InformarPrevisaoDeEntregaItens.Sim && pvPedidoItem.ListaPrevisaoEntregaDetalhada.Count == 0)
            {
                pvPedidoItem.ListaPrevisaoEntregaDetalhada.Add(new PVPedidoItemEntregaDetalhada { DataPrevisaoEntrega = PVPedidoController.pvPedido.DataInicioEntrega, Quantidade = pvPedidoItem.Quantidade });

            }

            // When the configurator requires a date and the item still has none, an exception is
            // thrown. Its message is the localized text with "(Itens)" and "(artículos)" removed.
            if (pvPedidoItem.DataPrevisaoEntrega == null && configuradorGeralDePedido.InformarPrevisaoDeEntregaItens == InformarPrevisaoDeEntregaItens.Configurador)
            {
                throw new Exception(TZ.TXT_INFORMARPREVISAOENTREGAITENS().Replace("(Itens)", "").Replace("(artículos)", ""));
            }
        }
        /// <summary>
        /// Because this method is async void, callers cannot await it. The text fields are written
        /// only after the awaited lookups finish.
        /// </summary>
        async void GetClasseDeProdutoAsync(long? IDClasseDeProduto = null, long? IDProduto = null)
        {
            // The hierarchy is reloaded only when at least one of the four levels is missing. When
            // all four are set, only the text fields are refreshed.
            if (classeDeProdutoGrupo == null || classeDeProdutoMarca == null || classeDeProdutoLinha == null || classeDeProdutoFamilia == null)
            {
                // nivelMaquinario is kept between calls, so the machinery level is fetched once.
                if (nivelMaquinario == null)
                {
                    nivelMaquinario = await GetNivelMaquinario();
                }

                // The loader uses the product and the machinery level's four class IDs. The
                // results are read by position, 0 to 3, in the same order as the Grupo, Marca,
                // Linha and Familia fields passed here.
                var selecionados = await DroidUtils.EditText(() => new ClasseDeProdutoBO().GetAllHierarquiaByProdutoAsync(IDProduto, nivelMaquinario?.IDClasseDeProduto1,nivelMaquinario?.IDClasseDeProduto2,nivelMaquinario?.IDClasseDeProduto3,nivelMaquinario?.IDClasseDeProduto4), new object[] { ovTXT_Grupo, ovTXT_Marca, ovTXT_Linha, ovTXT_Familia }, false);
                if (selecionados != null && selecionados.Count > 0)
                {
                    // A null entry leaves that level as it was. Each level that is set becomes a
                    // new ClasseDeProduto carrying only the ID and the description.
                    if (selecionados[0] != null)
                    {
                        classeDeProdutoGrupo = new ClasseDeProduto { IDClasseDeProduto = selecionados[0].IDClasseDeProduto, Descricao = selecionados[0].Descricao };
                    }
                    if (selecionados[1] != null)
                    {
                        classeDeProdutoMarca = new ClasseDeProduto { IDClasseDeProduto = selecionados[1].IDClasseDeProduto, Descricao = selecionados[1].Descricao };
                    }
                    if (selecionados[2] != null)
                    {
                        classeDeProdutoLinha = new ClasseDeProduto { IDClasseDeProduto = selecionados[2].IDClasseDeProduto, Descricao = selecionados[2].Descricao };
                    }
                    if (selecionados[3] != null)
                    {
                        classeDeProdutoFamilia = new ClasseDeProduto { IDClasseDeProduto = selecionados[3].IDClasseDeProduto, Descricao = selecionados[3].Descricao };
                    }
                }
            }
            // A missing level clears its field to an empty string.
            ovTXT_Grupo.Text = classeDeProdutoGrupo?.Descricao ?? "";
            ovTXT_Marca.Text = classeDeProdutoMarca?.Descricao ?? "";
            ovTXT_Linha.Text = classeDeProdutoLinha?.Descricao ?? "";
            ovTXT_Familia.Text = classeDeProdutoFamilia?.Descricao ?? "";
        }

        /// <summary>
        /// Returns whether a price was found, together with the change reason and the original
        /// table value, which PVPedidoItemBO leaves on the parameter object.
        /// </summary>
        async Task<ContainerBuscaPrecoRetorno> BuscarPrecoAsync(long IDPVTabelaPreco
            , DateTime? dataReferencia = null
            , ContainerBuscaPrecoParametro parametroCopiaItem = null
            , ContainerBuscaPrecoParametro parametroObsAddValor = null
            , bool? RestringeUnicaTabelaPreco = false)
        {
            // Without a reference date, the current date and time for the order's branch is used.
            // From here on dataReferencia always has a value.
            if (!dataReferencia.HasValue)
            {
                dataReferencia = await ParametroUtil.GetDataHoraAtualAsync(PVPedidoController.pvPedido.Filial);
            }

            Local localEntrega = PVPedidoController.pvPedido.LocalEntregaEntidade;
            // Without an order delivery location, the representative's location marked Principal
            // == 1 is used, carrying only its IDLocal.
            if (localEntrega == null)
                localEntrega = new Local { IDLocal = new LocalBO(null, Contexto.Instance[CRM.Regras.constantes.Constantes.IDRepresentante]).GetLocaisByID(Contexto.Instance[CRM.Regras.constantes.Constantes.IDRepresentante]).Find(x => x.Principal == 1).IDLocal.Value };

            bool encontrado = false;
            var parametro = new ContainerBuscaPrecoParametro
            {
                parceiro = pvPedidoItem.PVPedidoEntidade.ParceiroEntidade,
                produto = produto,
                pvTabelaPreco = pvTabelaPreco,
                filial = PVPedidoController.pvPedido.Filial,
                moeda = PVPedidoController.pvPedido.Moeda,
                dataReferencia = dataReferencia,
                isDMA = PVPedidoController.pvPedido.Filial.DMA == 1,
                isTabelaPrecoMultimoeda = pvTabelaPreco.MultiMoeda == 1,
                representante = representante,
                local = localEntrega,
                tipoParceiroList = await new TipoParceiroBO().GetTipoParceiroPorParceiroAsync(PVPedidoController.pvPedido.Parceiro),
                grupoAreaNegocioList = await new UsuarioAreaDeNegocioBO().GetUsuarioAreaDeNegocioAsync(null, null, new List<long> { representante.Usuario.IDUsuario }, new List<UsuarioAreaDeNegocioStatus> { UsuarioAreaDeNegocioStatus.Vinculado }),
                classeDeProduto = pvPedidoItem.produto?.getHierarquiaClasseDeProduto()?.FirstOrDefault(),
                parametroCopiaItem = parametroCopiaItem,
                parametroObsAddValor = parametroObsAddValor,
            };

            // motivoAlteracaoPreco and valorOriginalTabelaPreco are read back from parametro after
            // this call.
            encontrado = await new PVPedidoItemBO().BuscarPrecoAsync(parametro);

            if (encontrado && dataReferencia.HasValue)
            {
                DateTime dataFim = dataPrevisao.AddDays(pvTabelaPreco.DiasPrev);
                // A found price counts only if table and product are available and the reference
                // date lies within the table's DataInicial to DataFinal, both inclusive. At least
                // one exemption must also hold: product type 4, retroactive dates allowed, no
                // block configurator, a devolution category, or an item-level delivery date under
                // a Bloquear setting that still reaches today. For example, a delivery on the 10th
                // with DiasPrev 5 passes through the 15th.
                bool valido =
                    pvTabelaPreco.Disponivel == 1
                    && parametro.produto.Disponivel == 1
                    && pvTabelaPreco.DataInicial.Date <= dataReferencia.Value.Date
                    && pvTabelaPreco.DataFinal.Date >= dataReferencia.Value.Date
                    && (
                        parametro.produto.ProdutoTipo == 4 ||
                        (PVPedidoController.pvPedido != null && PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade != null && PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.PermiteDataRetroativa == 1)
                        ||
                        new ConfiguradorConsignadoBO().getByCodigo(CRM.Regras.constantes.Constantes.CONFIGURADOR_CONSIGNADO_BLOQUEAR_DATA_RETROATIVA) == null
                        ||
                        (parametro.produto.Categoria != null && new CategoriaBO().GetByCodigo(parametro.produto.Categoria).Devolucao == MIM.yes)
                        || (PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.ExibirDataPrevisaoEntrega == PVExibirDataPrevisaoEntrega.Itens &&
                        pvPedidoItem.DataPrevisaoEntrega.HasValue
                        && PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.ValidaVigenciaPorDataEntregaIng == AcaoEnum.Bloquear &&
                        pvPedidoItem.DataPrevisaoEntrega.Value.Date.AddDays(pvTabelaPreco.DiasPrev) >= DateTime.Now.Date)
                    );

                if (!valido)
                {
                    // Only the flag changes. The reason and original value from the search are
                    // still returned.
                    encontrado = false;
                }
            }



            return new ContainerBuscaPrecoRetorno
            {
                encontrado = encontrado,
                motivoAlteracaoPreco = parametro.motivoAlteracaoPreco,
                valorOriginalTabelaPreco = parametro.valorOriginalTabelaPreco
            };
        }
        #endregion

    }
}
