/*
 * Configures the multi-selection order item detail screen and saves the item edited on it.
 * ControlaComponentes reads system parameters and activity fields to decide which layouts are
 * visible, which inputs are required and how many decimal places numeric fields take. It also sets
 * the deveValidarDescontos and deveCalcularDescontosAlcadaAutomatico flags. Salvar runs form
 * validation, then ValidarItem, builds a new item from the current one, fills it from the screen,
 * derives its discount values and persists it on a background task. Salvar and RecalculaDescontos
 * both derive percentages through CalcularPercentualDescontoAlcada. Salvar decides whether the
 * item is financed from the visibility ControlaComponentes gave the financing layout, so
 * ControlaComponentes has to run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.pedido;
using com.pelnedex.crm.arquitetura.repository.pedido;
using com.pelnedex.crm.domain.pedido;
using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.utils;
using CRM.DAO;

namespace com.pelnedex.crm.activities.pedidomultiselecao
{
    public partial class MultiSelecaoDetalhadoActivity : CRMActivity
    {
        /// <summary>
        /// Layouts onde ficarao visiveis ao cadastrar um item no pedido e sera escondido somente enquanto estiver editando o item no pedido
        /// </summary>
        private void ControlaComponentes()
        {
            // Verificar se eh necessario realizar alguma das validacoes de descontos
            this.deveValidarDescontos = false;

            // Inicializar o valor para ser utilizado quando informado valor de desconto
            this.deveCalcularDescontosAlcadaAutomatico = true;

            // A missing parameter falls back to "0", so each of these four switches is off unless
            // its parameter is exactly "1".
            bool permitirAlteraDataEntrega = (DataUtils.GetParameterValue("PERMITIR_ALTERACAO_DATAENTREGA_ITEMPEDIDO", default, true) ?? "0").Equals("1");
            bool exibirCampoPercentualDescontoFornecedor = (DataUtils.GetParameterValue("EXIBIR_CAMPO_PERCENTUALDESCONTOFORNECEDOR_ITEMPEDIDO", default, false) ?? "0").Equals("1");
            bool exibirCampoPercentualDescontoAlcada = (DataUtils.GetParameterValue("EXIBIR_CAMPO_PERCENTUALDESCONTOALCADA_ITEMPEDIDO", default, false) ?? "0").Equals("1");
            bool exibirCampoPercentualDescontoAdicional = (DataUtils.GetParameterValue("EXIBIR_CAMPO_PERCENTUALDESCONTOADICIONAL_ITEMPEDIDO", default, false) ?? "0").Equals("1");

            // The block runs only when some parameter departs from the default of hidden discount
            // fields and an editable delivery date; otherwise the enabled state and visibility
            // already on these views are left as they are.
            if (exibirCampoPercentualDescontoFornecedor || exibirCampoPercentualDescontoAlcada || exibirCampoPercentualDescontoAdicional || !permitirAlteraDataEntrega)
            {
                ovTXT_DataEntrega.Enabled = permitirAlteraDataEntrega;
                ovLL_PercentualDescontoFornecedor.Visibility = exibirCampoPercentualDescontoFornecedor ? ViewStates.Visible : ViewStates.Gone;
                ovLL_PercentualDescontoAlcada.Visibility = exibirCampoPercentualDescontoAlcada ? ViewStates.Visible : ViewStates.Gone;
                ovLL_PercentualDescontoAdicional.Visibility = exibirCampoPercentualDescontoAdicional ? ViewStates.Visible : ViewStates.Gone;
            }

            if (exibirCampoPercentualDescontoFornecedor
                || exibirCampoPercentualDescontoAlcada
                || exibirCampoPercentualDescontoAdicional)
            {
                // Caso algum dos campos percentuais de desconto esteja visivel ao fim do preenchimento dos itens, sera validado os campos para certificar que o desconto esta sendo repassado corretamente
                this.deveValidarDescontos = true;
            }

            // The three branches leave deveCalcularDescontosAlcadaAutomatico true only when none
            // of the three discount fields is shown. For example, with only the supplier field
            // shown, deveValidarDescontos is true and the second branch sets the flag false.
            if (exibirCampoPercentualDescontoAlcada)
            {
                // Caso o campo de desconto alcada esta visivel, o percentual de desconto deve estar de acordo com o informado pelo cliente, o calculo automatico de descontos de alcada nao deve ser realizado
                this.deveCalcularDescontosAlcadaAutomatico = false;
            }
            else if (deveValidarDescontos)
            {
                /* Caso algum dos campos percentuais de desconto esteja visivel, sera validado os campos para certificar que o desconto esta sendo repassado corretamente, por isso o calculo automatico de descontos de alcada nao deve ser realizado */
                this.deveCalcularDescontosAlcadaAutomatico = false;
            }
            else
            {
                this.deveCalcularDescontosAlcadaAutomatico = true;
            }

            // Stays false when the parameter is not "1" and also when reading it throws, since the
            // empty catch swallows the failure.
            bool habilitarCondicaoPorTabela = false;
            try
            {
                //Verifica se vai controlar se o preco da condicao de pagamento e diferente do item ao pesquisar na tabela de preco
                if ("1".Equals(DCParametro.getParameterValue("HABILITAR_PRECOS_POR_TABELA_E_CONDICAO_PEDIDO_MULTI_SELECAO", default, true)))
                {
                    habilitarCondicaoPorTabela = true;
                }
            }
            catch { }


            // The payment condition panel is shown only when the user is not linked to more than
            // one price table (a missing value counts as not more than one) and per-table
            // conditions are off.
            if (!ItemPedidoMultiSelecaoRepository.maisDeUmaTabelaVinculadaParaUsuario.GetValueOrDefault() && !habilitarCondicaoPorTabela)
            {
                ovLL_CondicaoPagamento.Visibility = ViewStates.Visible;

                // Only for a new item, one without idItemPedidoMultiSelecao, is the price-table
                // item's mandatory financing flag cleared. That keeps this flag from forcing the
                // financing fields visible further down.
                if (!this.idItemPedidoMultiSelecao.HasValue)
                {
                    this.itemTabelaDePreco.financiamentoObrigatorioCondicaoDePagamento = false;
                }

            }
            else
            {
                ovLL_CondicaoPagamento.Visibility = ViewStates.Gone;
            }

            // This only hides the layout; when requerSafra is true the harvest layout keeps
            // whatever visibility it already has.
            if (!requerSafra)
            {
                ovLL_Safra.Visibility = ViewStates.Gone;
            }


            // Products without fertilizer data use the single delivery date field. Fertilizer
            // products get month/year, fortnight, order type, packaging, payment form, delivery
            // type, route and contact fields instead. Salvar mirrors this split when it fills
            // dataEntrega or dataEntregaMesAno.
            if (!produto.RequerDadosDeFertilizante)
            {
                if (!this.idItemPedidoMultiSelecao.HasValue)
                {
                    if (RegraPedidoMultiSelecao.pedidoMultiSelecao.dataEntrega_Itens.HasValue)
                    {
                        RegraPedidoMultiSelecao.pedidoMultiSelecao.dataEntrega_Itens.Value.ToShortDateString();
                    }
                    else if (!produto.RequerDadosDeFertilizante)
                    {
                        CRM.DAO.Contexto.Instance.DataHoraAtual.ToShortDateString();
                    }
                }
                else
                {
                    if (itemPedidoMultiSelecao.dataEntrega.HasValue)
                    {
                        itemPedidoMultiSelecao.dataEntrega.Value.ToShortDateString();
                    }
                }
                this.ovLL_DataEntregara.Visibility = ViewStates.Visible;
                this.ovLL_DataEntregaraMesAno.Visibility = ViewStates.Gone;
                this.ovLL_Quinzena.Visibility = ViewStates.Gone;
                this.ovLL_TipoOrdem.Visibility = ViewStates.Gone;
                this.ovLL_Embalagem.Visibility = ViewStates.Gone;
                this.ovLL_FormaPagamento.Visibility = ViewStates.Gone;
                this.ovLL_TipoEntrega.Visibility = ViewStates.Gone;
                this.ovLL_Roteiro.Visibility = ViewStates.Gone;
                this.ovLL_Contato.Visibility = ViewStates.Gone;
            }
            else
            {
                this.ovLL_DataEntregara.Visibility = ViewStates.Gone;
                this.ovLL_DataEntregaraMesAno.Visibility = ViewStates.Visible;
                this.ovLL_Quinzena.Visibility = ViewStates.Visible;
                this.ovLL_TipoOrdem.Visibility = ViewStates.Visible;
                this.ovLL_Embalagem.Visibility = ViewStates.Visible;
                this.ovLL_FormaPagamento.Visibility = ViewStates.Visible;
                this.ovLL_TipoEntrega.Visibility = ViewStates.Visible;
                // The route field shows when no delivery type is chosen or when its key is 1; any
                // other key hides it.
                this.ovLL_Roteiro.Visibility = (this.tipoDeEntrega?.ChaveInt ?? 1) == 1 ? ViewStates.Visible : ViewStates.Gone;
                this.ovLL_Contato.Visibility = ViewStates.Visible;
            }

            // These visibility and required settings are copied directly from flags held on the
            // activity.
            this.ovLL_DataPrevisaoEntrega.Visibility = this.previsaoDeEntregaVisivel ? ViewStates.Visible : ViewStates.Gone;
            this.ovLL_DataPrevisaoEntrega.LayoutParameters.Width = 4;
            this.ovLL_DataEntregara.LayoutParameters.Width = 2;
            ovLL_TipoVenda.Visibility = this.tipoDeVendaVisivel ? ViewStates.Visible : ViewStates.Gone;
            ovTXT_TipoVenda.attr_isRequired = requerTipoDeVenda;
            ovTXT_TipoOrdemConf.attr_isRequired = requerTipoDeOrdemConf;
            ovLL_TipoOrdemConf.Visibility = this.tipoDeOrdemConfVisivel ? ViewStates.Visible : ViewStates.Gone;


            // The three irrigation inputs share the requerIrrigacao flag and their layouts share
            // irrigacaoVisivel. ValidarItem checks project number and professional name only when
            // both flags are true.
            ovTXT_NumeroProjeto.attr_isRequired = requerIrrigacao;
            ovTXT_TipoProfissional.attr_isRequired = requerIrrigacao;
            ovTXT_NomeProfissional.attr_isRequired = requerIrrigacao;

            ovLL_NumeroProjeto.Visibility = irrigacaoVisivel ? ViewStates.Visible : ViewStates.Gone;
            ovLL_TipoProfissional.Visibility = irrigacaoVisivel ? ViewStates.Visible : ViewStates.Gone;
            ovLL_NomeProfissional.Visibility = irrigacaoVisivel ? ViewStates.Visible : ViewStates.Gone;

            // The payment type is required exactly when its layout is visible.
            ovLL_TipoPagamento.Visibility = tipoDePagamentoVisivel ? ViewStates.Visible : ViewStates.Gone;
            ovTXT_TipoPagamento.attr_isRequired = tipoDePagamentoVisivel;

            // Financing fields appear when the price-table item demands financing, the item is
            // already financed, or the order marks its items as financed. ValidarItem and Salvar
            // read the visibility of the financing percentage layout back to decide whether the
            // item is financed, so this choice determines what gets validated and saved.
            if (itemTabelaDePreco.financiamentoObrigatorioCondicaoDePagamento || itemPedidoMultiSelecao.financiado || RegraPedidoMultiSelecao.pedidoMultiSelecao.financiado_itens)
            {
                ovLL_Banco.Visibility = ViewStates.Visible;
                ovLL_ModalidadeFinanciamento.Visibility = ViewStates.Visible;
                ovLL_PercentualFinanciamento.Visibility = ViewStates.Visible;
            }
            else
            {
                ovLL_Banco.Visibility = ViewStates.Gone;
                ovLL_ModalidadeFinanciamento.Visibility = ViewStates.Gone;
                ovLL_PercentualFinanciamento.Visibility = ViewStates.Gone;
            }

            // The exchange percentage layout follows the item's or the order's exchange flag.
            // Saving and validation read the exchange check box itself, not this layout.
            if (itemPedidoMultiSelecao.troca || RegraPedidoMultiSelecao.pedidoMultiSelecao.troca_itens)
            {
                ovLL_PercentualTroca.Visibility = ViewStates.Visible;
            }
            else
            {
                ovLL_PercentualTroca.Visibility = ViewStates.Gone;
            }

            ovLL_RA.Visibility = RAVisivel ? ViewStates.Visible : ViewStates.Gone;

            // Price, quantity and every percentage input share the same number of decimal places.
            ovTXT_Preco.SetCasasDecimais(this.quantidadeCasasDecimais);
            ovTXT_Quantidade.SetCasasDecimais(this.quantidadeCasasDecimais);
            ovTXT_PercentualDescontoAdicional.SetCasasDecimais(this.quantidadeCasasDecimais);
            ovTXT_PercentualDescontoAlcada.SetCasasDecimais(this.quantidadeCasasDecimais);
            ovTXT_PercentualDescontoFornecedor.SetCasasDecimais(this.quantidadeCasasDecimais);
            ovTXT_PercentualFinanciamento.SetCasasDecimais(this.quantidadeCasasDecimais);
        }

        /// <summary>
        /// Returns true only after the item passed every check and the save task finished. On a
        /// failed check or an exception it shows a message and returns false.
        /// </summary>
        public async Task<bool> Salvar()
        {
            // The first check validates only the form elements whose idForm matches the id of the
            // parent layout.
            try
            {
                /* realiza as validacoes dos campos */
                if (!fv.Validate(this.formElements.Where(s => s.idForm == ovTL_Parent.Id).ToList()))
                {
                    return false;
                }

                DroidUtils.ClearFocus();

                // The list of added items is reset on every save attempt; it is later passed to
                // RegraPedidoMultiSelecao.ValidarDados.
                this.listItemPedidoMultiSelecaoAdicionados = new List<ItemPedidoMultiSelecao>();
                // ValidarItem also writes the delivery location and payment condition onto
                // itemPedidoMultiSelecao before the new item is built from it.
                if (!(await ValidarItem(deveValidarDescontos)))
                {
                    return false;
                };

                /*Copiar os dados do item corrente para um novo item*/
                ItemPedidoMultiSelecao itemSelecao = new ItemPedidoMultiSelecao(itemPedidoMultiSelecao);

                // The new item is built from itemPedidoMultiSelecao and then overwritten field by
                // field from the screen inputs and the selected lookups.
                itemSelecao.descricaoLocalEntrega = ovTXT_LocalEntrega?.Text;
                itemSelecao.descricaoSafra = ovTXT_Safra?.Text;
                itemSelecao.descricaoFilialEntrega = ovTXT_FilialEntrega?.Text;
                // Fertilizer products store month/year text and no date; other products store the
                // parsed date and no month/year.
                itemSelecao.dataEntrega = produto.RequerDadosDeFertilizante ? (DateTime?)null : ovTXT_DataEntrega.Text.ParseDateTime();
                itemSelecao.dataEntregaMesAno = this.produto.RequerDadosDeFertilizante ? this.ovTXT_DataEntregaMesAno.Text : null;
                itemSelecao.TipoDeEntrega = this.tipoDeEntrega?.ChaveInt;
                itemSelecao.quinzena = this._quinzena?.ChaveInt;
                itemSelecao.DataPrevisaoEntrega = ovTXT_DataPrevisaoEntrega.Text.ParseDateTime();
                // A forecast date before today rejects the save. Today itself is accepted because
                // the comparison is strict.
                if (itemSelecao.DataPrevisaoEntrega.HasValue && itemSelecao.DataPrevisaoEntrega.Value < DateTime.Today)
                {
                    itemSelecao.DataPrevisaoEntrega = null;
                    DCUtils.MostraMensagem(string.Empty, Resource.String.CHEQUEDEVOLVIDO_ErroDataMenorQueAtual);
                    return false;
                }
                // A sale type id of 0 is stored as null, the same as having no sale type.
                itemSelecao.IDTipoDeVenda = tipoDeVenda?.IdTipoDeVenda == 0 ? (long?)null : tipoDeVenda?.IdTipoDeVenda;
                itemSelecao.descricaoTipoDeVenda = tipoDeVenda?.Descricao;
                itemSelecao.IDTipoDeOrdem = tipoDeOrdemConf?.IdTipoDeOrdem;
                itemSelecao.descricaoTipoDeOrdem = tipoDeOrdemConf?.Descricao;
                itemSelecao.numeroDoProjeto = ovTXT_NumeroProjeto?.Text;
                itemSelecao.IDTipoDeProfissional = tipoDeProfissional?.IdTipoDeProfissional;
                itemSelecao.descricaoTipoDeProfissional = tipoDeProfissional?.Descricao;
                itemSelecao.nomeDoProfissional = ovTXT_NomeProfissional?.Text;
                itemSelecao.IDTipoDePagamento = tipoDePagamento?.IdTipoDePagamento;
                itemSelecao.descricaoTipoDePagamento = tipoDePagamento?.Descricao;
                itemSelecao.TipoDeOrdem = tipoDeOrdem?.ChaveInt;
                itemSelecao.IDEmbalagem = Embalagem?.IDEmbalagem;
                itemSelecao.Embalagem = ovTXT_Embalagem.Text;
                itemSelecao.IDTipoDocumentoCobranca = TipoDocumentoCobranca?.idtipodocumentocobranca;
                itemSelecao.TipoDocumentoCobranca = TipoDocumentoCobranca?.Descricao;
                itemSelecao.Roteiro = ovTXT_Roteiro?.Text;
                itemSelecao.Contato = ovTXT_Contato?.Text;
                itemSelecao.receituarioAgronomico = ovTXT_RA.Text;
                itemSelecao.observacao = ovTXT_Obervacao.Text;
                // ValidarItem has already checked the quantity text. If it still fails to parse,
                // .Value throws and the catch below reports the error.
                itemSelecao.quantidade = ovTXT_Quantidade.Text.ToDecimal().Value;
                // Financing follows the layout visibility set in ControlaComponentes. Its
                // percentage is kept only when the item is financed and is saved as 0 otherwise.
                bool financiado = ovLL_PercentualFinanciamento.Visibility == ViewStates.Visible;
                itemSelecao.financiado = financiado;
                itemSelecao.percentualFinanciamento = financiado ? ovTXT_PercentualFinanciamento.Text.ToDecimal().GetValueOrDefault() : 0;
                itemSelecao.troca = ovCB_Troca.Checked;
                // The exchange percentage is kept only when the box is checked; empty or
                // unparseable text becomes 0.
                itemSelecao.percentualTroca = ovCB_Troca.Checked ? ovTXT_PercentualTroca.Text.ToDecimal().GetValueOrDefault() : 0;
                itemSelecao.percentualDescontoFornecedor = ovTXT_PercentualDescontoFornecedor.Text.ToDecimal().GetValueOrDefault();
                itemSelecao.percentualDescontoAdicional = ovTXT_PercentualDescontoAdicional.Text.ToDecimal().GetValueOrDefault();
                itemSelecao.idCondicaoDePagamento = this.condicaoDePagamento?.idCondicaoPagamento;
                itemSelecao.valorLiquidoUnitario = this.valorUnitarioReal.ToDecimal().GetValueOrDefault(0);
                itemSelecao.idLocalEntrega = this.localDeEntrega.idLocal;
                // A harvest id of -1 is saved as null.
                itemSelecao.idSafra = safra.idSafra != -1 ? (long?)safra.idSafra : null;
                itemSelecao.idFilialEntrega = this.filialDeEntrega.idFilial;
                itemSelecao.idBancoCooperativa = this.bancoCooperativa?.idBancoCooperativa;
                itemSelecao.idModalidadeFinanciamento = this.modalidadeFinanciamento?.idModalidadeFinanciamento;
                itemSelecao.idItemTabelaDePreco = itemTabelaDePreco.IDItemTabelaDePreco;
                itemSelecao.valorItemTabelaPreco = itemTabelaDePreco.preco;
                itemSelecao.descontoMaximoTabelaDePreco = itemTabelaDePreco.descontoMaximo;

                // The unit discount is table price plus unit freight plus unit postponement, minus
                // the net unit price. Example: table 100, freight 5, postponement 3 and net 90
                // give 18. A net of 120 gives -12, which the next line turns into 0.
                itemSelecao.valorDesconto = (itemSelecao.valorItemTabelaPreco.GetValueOrDefault()
                                            + itemPedidoMultiSelecao.ValorFreteUnitario.GetValueOrDefault()
                                            + itemPedidoMultiSelecao.ValorPostergacaoUnitario.GetValueOrDefault())
                                            - itemSelecao.valorLiquidoUnitario;

                /* verifica se o desconto e maior que 0 para atribuir desconto caso contrario atribui zero*/
                itemSelecao.valorDesconto = itemSelecao.valorDesconto > 0 ? itemSelecao.valorDesconto : 0;
                // Freight and postponement come from the current item, the same values used in the
                // discount above.
                itemSelecao.ValorFreteUnitario = itemPedidoMultiSelecao.ValorFreteUnitario;
                itemSelecao.ValorPostergacaoUnitario = itemPedidoMultiSelecao.ValorPostergacaoUnitario;

                // The parameter is read again here. When the escalation field is shown, its typed
                // value wins. Otherwise the percentage is computed only if ControlaComponentes
                // allowed it, and it is 0 when another discount field is shown. The computed case
                // divides by the table price alone, without freight or postponement.
                if ((DataUtils.GetParameterValue("EXIBIR_CAMPO_PERCENTUALDESCONTOALCADA_ITEMPEDIDO", default, false) ?? "0").Equals("1"))
                {
                    itemSelecao.percentualDesconto = ovTXT_PercentualDescontoAlcada.Text.ToDecimal().GetValueOrDefault();
                }
                else if (this.deveCalcularDescontosAlcadaAutomatico)
                {
                    itemSelecao.percentualDesconto = CalcularPercentualDescontoAlcada(itemSelecao.valorItemTabelaPreco, itemSelecao.valorLiquidoUnitario);
                }
                else
                {
                    itemSelecao.percentualDesconto = 0;
                }

                // An id of -1 marks an item not yet stored; it receives a new id from getNextID
                // under the ITEMPEDIDOMULTISELECAO key.
                if (itemSelecao.idItemPedidoMultiSelecao == -1)
                {
                    itemSelecao.idItemPedidoMultiSelecao = DralaTra.getInstance().getNextID("ITEMPEDIDOMULTISELECAO");
                }

                // .Value throws if no payment condition is selected; the outer catch then shows
                // the message and returns false.
                if (!RegraPedidoMultiSelecao.ValidarDados(this.listItemPedidoMultiSelecaoAdicionados, itemSelecao.idCondicaoDePagamento.Value))
                {
                    MostrarMensagens(GravityFlags.Center);
                    return false;
                }

                // Storage runs off the UI thread. Only when AlterouRegistros reports a change is
                // the item stored and its due dates rebuilt. The rebuild uses the payment
                // condition, delivery location, the order's partner and the order start date. The
                // method returns true either way.
                await Task.Run(() =>
                {
                    if (RegraPedidoMultiSelecao.AlterouRegistros(itemSelecao))
                    {
                        ItemPedidoMultiSelecaoRepository.Instance.Salvar(itemSelecao);
                        RegraPedidoMultiSelecaoVencimento.RemontarVencimento(itemSelecao.idCondicaoDePagamento.Value, itemSelecao.idLocalEntrega, RegraPedidoMultiSelecao.pedidoMultiSelecao.pedIdParceiroAtendimento.Value, RegraPedidoMultiSelecao.pedidoMultiSelecao.dataInicio);
                    }
                });

                // Messages are shown after a successful save too, whether or not anything was
                // stored.
                MostrarMensagens(GravityFlags.Center);

                return true;
            }
            catch (Exception ex)
            {
                // Any exception, including one from the awaited background task, shows its message
                // and reports failure.
                DroidUtils.MostraMensagem(ex.Message);
                return false;
            }


        }

        /// <summary>
        /// Returns the discount as a percentage of valorItemTabelaPreco, never negative. Example:
        /// table 200 and net 150 give (200 - 150) / 200 * 100 = 25; net 220 gives -10, returned as
        /// 0. A null or zero table price makes the decimal division throw, so the message is shown
        /// and 0 is returned.
        /// </summary>
        private decimal CalcularPercentualDescontoAlcada(decimal? valorItemTabelaPreco, decimal valorLiquidoUnitario)
        {
            decimal percentualDesconto = 0;

            try
            {
                percentualDesconto = ((valorItemTabelaPreco.GetValueOrDefault() - valorLiquidoUnitario)
                    / (valorItemTabelaPreco.GetValueOrDefault()) * 100);

                /* verifica se o desconto e maior que 0 para atribuir desconto caso contrario atribui zero*/
                percentualDesconto = percentualDesconto > 0 ? percentualDesconto : 0;

            }
            catch (Exception)
            {

                DroidUtils.MostraMensagem("Impossivel Dividir por 0");
            }

            return percentualDesconto;
        }

        /// <summary>
        /// Each check stops at the first failure and returns false. An exception is reported and
        /// also returns false, so the item is treated as invalid.
        /// </summary>
        private async Task<bool> ValidarItem(bool deveValidarDescontos)
        {

            try
            {
                // Financing is decided by the same visibility rule Salvar uses, so both agree on
                // whether the financing fields apply.
                bool financiado = ovLL_PercentualFinanciamento.Visibility == ViewStates.Visible;

                // These assignments change the current item before any check runs, so they remain
                // even when validation fails.
                itemPedidoMultiSelecao.idLocalEntrega = this.localDeEntrega.idLocal;
                itemPedidoMultiSelecao.idCondicaoDePagamento = condicaoDePagamento?.idCondicaoPagamento;
                long? idFilialEntrega = this.filialDeEntrega?.idFilial;

                // The quantity text is checked against the product's fraction rule. A temporary
                // Produto carries only the quantidadeFracao taken from the item.
                if (!RegraItemPedido.ValidaCampoQuantidade(ovTXT_Quantidade.Text, new Produto() { quantidadeFracao = itemPedidoMultiSelecao.quantidadeFracaoProduto }))
                {
                    ovTXT_Quantidade.RequestFocus();
                    MostrarMensagens(GravityFlags.Center);
                    return false;
                }

                // Stock is checked for the price-table item at the delivery branch. With no branch
                // selected, idFilialEntrega is null, .Value throws, and the catch below reports a
                // generic error.
                if (!await RegraItemPedido.ValidaQuantidadeEstoque(itemPedidoMultiSelecao, this.itemTabelaDePreco.IDItemTabelaDePreco
                       , idFilialEntrega.Value, ovTXT_Quantidade.Text.ToDecimal().GetValueOrDefault()))
                {
                    ovTXT_Quantidade.RequestFocus();
                    MostrarMensagens(GravityFlags.Center);
                    return false;
                }

                // Only the first element of the returned tuple decides the result. The net price
                // is checked against the price-table item and the order start date.
                if (!RegraItemPedido.ValidaCampoValorLiquidoUnitario(ovTXT_Preco.Text, itemTabelaDePreco, RegraPedidoMultiSelecao.pedidoMultiSelecao.dataInicio).Item1)
                {
                    ovTXT_Preco.RequestFocus();
                    MostrarMensagens(GravityFlags.Center);
                    return false;
                }

                // The parsed delivery date is checked against the order start date.
                if (!RegraPedidoMultiSelecao.ValidaDataEntregaItemPedido(ovTXT_DataEntrega.Text.ParseDateTime(), RegraPedidoMultiSelecao.pedidoMultiSelecao.dataInicio))
                {
                    MostrarMensagens(GravityFlags.Center);
                    return false;
                }

                // The three financing checks each receive the financed flag together with the text
                // of their field.
                if (!RegraItemPedido.ValidaCampoPercentualFinanciamento(financiado, ovTXT_PercentualFinanciamento.Text))
                {
                    MostrarMensagens(GravityFlags.Center);
                    return false;
                }

                if (!RegraItemPedido.ValidaCampoBancoCooperativa(financiado, ovTXT_Banco.Text))
                {
                    MostrarMensagens(GravityFlags.Center);
                    return false;
                }

                if (!RegraItemPedido.ValidaCampoModalidadeFinanciamento(financiado, ovTXT_ModalidadeFinanciamento.Text))
                {
                    MostrarMensagens(GravityFlags.Center);
                    return false;
                }

                // The exchange percentage check receives the check box state along with the typed
                // percentage.
                if (!RegraItemPedido.ValidaCampoPercentualTroca(ovCB_Troca.Checked, ovTXT_PercentualTroca.Text))
                {
                    MostrarMensagens(GravityFlags.Center);
                    return false;
                }

                // Unlike the other checks, a true result here blocks the item.
                if (await RegraPedidoMultiSelecao.RestringirUmItemPorPedido(itemPedidoMultiSelecao))
                {
                    MostrarMensagens(GravityFlags.Center);
                    return false;
                }

                // Irrigation data is demanded only when the fields are both visible and required.
                // The project number is checked before the professional name, so at most one
                // message appears per attempt.
                if (this.irrigacaoVisivel && this.requerIrrigacao)
                {
                    if (string.IsNullOrEmpty(this.ovTXT_NumeroProjeto.Text)
                    || string.IsNullOrEmpty(this.ovTXT_NomeProfissional.Text))
                    {

                        if (string.IsNullOrEmpty(this.ovTXT_NumeroProjeto.Text))
                        {
                            DCUtils.MostraMensagem("", "Informe o Número do Projeto");

                            return false;
                        }

                        if (string.IsNullOrEmpty(this.ovTXT_NomeProfissional.Text))
                        {
                            DCUtils.MostraMensagem("", "Informe o Nome do Profissional");

                            return false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {

                // The failure goes to EnviaInsights tagged with the discount flag, and the user
                // sees a generic item-validation message.
                DCUtils.EnviaInsights(ex, $"ValidarItem: {deveValidarDescontos}");
                DCUtils.MostraMensagem("", Resource.String.ITEMPEDIDOMULTISELECCAO_ErroValidaItens);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Recomputes the discount from the full unit value (table price plus postponement and
        /// freight) against the real unit value, then writes it into one discount field. Example:
        /// price 100, postponement 3, freight 2 and real 84 give (105 - 84) / 105 * 100 = 20. The
        /// message shows 3 decimal places and the field gets 4.
        /// </summary>
        private void RecalculaDescontos(bool ApresentarMensagem = true)
        {
            decimal Total = ovTXT_PercentualDescontoFornecedor.Text.ToDecimal().GetValueOrDefault()
                            + ovTXT_PercentualDescontoAlcada.Text.ToDecimal().GetValueOrDefault()
                            + ovTXT_PercentualDescontoAdicional.Text.ToDecimal().GetValueOrDefault();

            decimal ValorTabela = this.itemTabelaDePreco.preco + itemPedidoMultiSelecao.ValorPostergacaoUnitario.GetValueOrDefault() + itemPedidoMultiSelecao.ValorFreteUnitario.GetValueOrDefault();

            var novoPercentualDesconto = CalcularPercentualDescontoAlcada(ValorTabela, valorUnitarioReal.ToDecimal().GetValueOrDefault());

            // Passing false updates the field without showing the message.
            if (ApresentarMensagem)
            {
                DCUtils.MostraMensagem("", string.Format(GetString(Resource.String.UPDATEPEDIDO_CalculoAutomatico)
                                                        , novoPercentualDesconto.ToNumero(3)));
            }

            /* A mensagem de alerta eh apresentada a partir da mudanca de visibilidade de algum dos campos, ao perder o modo de foco do campo valor unitario */
            if (ovLL_PercentualDescontoAlcada.Visibility == ViewStates.Visible)
            {
                // The result goes to the first visible field in the order escalation, additional,
                // supplier. With none visible it still goes to the escalation field, even though
                // that field is hidden.
                ovTXT_PercentualDescontoAlcada.Text = novoPercentualDesconto.ToNumero(4);
            }
            else if (ovLL_PercentualDescontoAdicional.Visibility == ViewStates.Visible)
            {
                ovTXT_PercentualDescontoAdicional.Text = novoPercentualDesconto.ToNumero(4);
            }
            else if (ovLL_PercentualDescontoFornecedor.Visibility == ViewStates.Visible)
            {
                ovTXT_PercentualDescontoFornecedor.Text = novoPercentualDesconto.ToNumero(4);
            }
            else
            {
                ovTXT_PercentualDescontoAlcada.Text = novoPercentualDesconto.ToNumero(4);
            }

        }
    }
}
