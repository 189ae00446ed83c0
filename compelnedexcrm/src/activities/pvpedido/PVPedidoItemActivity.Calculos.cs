/*
 * Holds the pricing calculations of the order-item screen. Form fields are copied into the shared
 * item entity, the business-rule object PVPedidoItemBO computes discounts, surcharges, net unit
 * price and totals from that entity, and the results are written back to both the entity and the
 * fields. CalculaValorUnitarioETotal is the main path. It adjusts the base price for campaign
 * pass-through and currency, syncs the fields through AssociaValoresCampos, validates the unit
 * price and recomputes, then refreshes freight, PIS/COFINS and commission. State is shared through
 * PVPedidoController.pvPedido, pvPedidoItem and activity fields such as ValorDescontoComercial and
 * ValorAcrescimo. AssociaValoresCampos has to run before each rule call, because the rules read
 * the entity and not the screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Graphics;
using Android.OS;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Microcharts;
using Microcharts.Droid;
using Java.Text;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using Drarator.Commom;
using CRM.Entidades.enums;
using CRM.Regras.regras;
using CRMSync.Common.Exceptions;
using com.pelnedex.crm;

namespace com.pelnedex.crm.activities.pvpedido
{
    public partial class PVPedidoItemActivity : CRMActivity
    {
		/// <summary>
		/// Recomputes the origin totals of a substitution order from the items chosen for
		/// substitution. Example: two items with net totals 100 and 50, an order discount/bonus of
		/// 10, and two FOB items with unit freight 3 and 2 give ValorTotalOrigem 150 and
		/// ValorTotalLiquidoOrigem 150 - 10 + 5 = 145.
		/// </summary>
		void RecalcularValorTotalLiquidoParaSubstituicao()
		{
			PVPedidoController.pvPedido.PVPedidoSubstituicaoEntidade.ValorTotalOrigem = PVPedidoController.pvPedido.ItensSelecionadosSubstituicao.Sum(x => x.ValorTotalLiquido);
			PVPedidoController.pvPedido.PVPedidoSubstituicaoEntidade.ValorDescontoBonusOrigem = PVPedidoController.pvPedido.ValorDescontoOuBonus;
			//Isto totaliza o valor a ser acrescido 
			decimal valorFreteFOB = PVPedidoController.pvPedido.ItensSelecionadosSubstituicao.Where(x => x.FreteModalidadeCobranca == PVFreteModalidade.FOB).Sum(x => x.FreteValorUnitarioNegociado ?? x.FreteValorUnitarioCalculado ?? 0);
			// The discount subtracted here is read again from the order, so it is the same figure
			// stored as ValorDescontoBonusOrigem just above. FOB freight is summed per item: the
			// negotiated unit freight is used when present, then the calculated one, and an item
			// with neither adds 0.
			PVPedidoController.pvPedido.PVPedidoSubstituicaoEntidade.ValorTotalLiquidoOrigem = PVPedidoController.pvPedido.PVPedidoSubstituicaoEntidade.ValorTotalOrigem - PVPedidoController.pvPedido.ValorDescontoOuBonus + valorFreteFOB;
		}

		/// <summary>
		/// Copies every editable field of the screen into pvPedidoItem, creating the entity if
		/// needed, so the rule calls can read the current input. Returns false, with the entity not
		/// updated past that point, when form validation fails, when the quantity is not positive,
		/// or when any step throws; thrown errors are shown as a centered message.
		/// validarTarefaEvent makes it wait for a pending tarefaEvent first. VemDeQuantidade stops
		/// Cultura and Safra from being required during this validation.
		/// </summary>
		async Task<bool> AssociaValoresCampos(bool validarTarefaEvent = false, bool VemDeQuantidade = false)
        {
            try
            {
                // The current required flags are saved so they can be put back after validation;
                // they are restored near the end of the try block.
                var obrigatoriedadeCampoCultura = ovTXT_Cultura.attr_isRequired;
                var obrigatoriedadeCampoSafra = ovTXT_Safra.attr_isRequired;

                if (VemDeQuantidade)
                {
                    ovTXT_Cultura.attr_isRequired = false;
                    ovTXT_Safra.attr_isRequired = false;
                }
                // Moving focus to the parent layout takes focus away from the field being edited,
                // so any focus-change handling of that field runs before the values are read.
                ovTL_Parent.RequestFocus();
                if (validarTarefaEvent && tarefaEvent != null)
                {
                    // Waiting on the pending task lets its result reach the fields before they are
                    // copied.
                    await tarefaEvent.Task;
                }

                // An empty quantity becomes 1 formatted with 4 decimals, so the validation and the
                // ToDecimal calls below never see an empty string here.
                ovTXT_Quantidade.Text = ovTXT_Quantidade.Text == "" ? Convert.ToDecimal(1).ToNumero(4) : ovTXT_Quantidade.Text;
                // Validates all registered form elements at once; on failure nothing has been
                // written to the entity yet.
                bool isValid = CRMActivity.fv.Validate(CRMActivity.FormElements);
                if (!isValid)
                {
                    return false;
                }

                // If the text does not parse, ToDecimal gives null and .Value throws; the catch
                // below turns that into a message and a false result.
                if (ovTXT_Quantidade.Text.ToDecimal().Value <= 0)
                {
                    DCUtils.MostraMensagem(Drarator.Commom.TZ.MSG_PVPEDIDO_QUANTIDADEDEVESERMAIORQUEZERO());
                    return false;
                }

                // A new entity is only created when none exists, so an existing item keeps fields
                // this method does not set, and the earlier values read further down
                // (AcrescimoValor, CustoUnitario) come from it.
                pvPedidoItem ??= new CRM.Entidades.entidades.PVPedidoItem();
                pvPedidoItem.PVPedidoEntidade = PVPedidoController.pvPedido;
                pvPedidoItem.IDPVPedido = PVPedidoController.pvPedido.IDPVPedido;

                //Produto e Serviço
                pvPedidoItem.ProdutoEntidade = produto;
                pvPedidoItem.IDProduto = produto.IDProduto;

                pvPedidoItem.Quantidade = ovTXT_Quantidade.Text.ToDecimal().Value;
                pvPedidoItem.PedidodeCompra = ovTXT_PedidodeCompraItem.Text;
                pvPedidoItem.ItemdoPedido = ovTXT_ItemdoPedido.Text;

                // Without a price table, the typed unit price goes to ValorUnitarioSemTabela and
                // the table price is zeroed; with a table it is the reverse. The net unit price
                // comes from ValorUnitario in both cases.
                if (!comTabelaPreco)
                {
                    pvPedidoItem.ValorUnitarioTabelaPreco = 0; //valor normal
                    pvPedidoItem.ValorUnitarioSemTabela = ovTXT_ValorUnitarioItem.Text.ToDecimal().Value; //valor sem tabela de preço
                    pvPedidoItem.ValorUnitarioLiquido = ValorUnitario;
                }
                else
                {
                    pvPedidoItem.ValorUnitarioSemTabela = 0;
                    pvPedidoItem.ValorUnitarioTabelaPreco = ValorUnitarioTabelaPreco;
                    pvPedidoItem.ValorUnitarioLiquido = ValorUnitario;
                }
                // GetValueOrDefault stores 0 instead of null when the field is empty.
                pvPedidoItem.ValorTotalDescontosPrevistos = ovTXT_TotalDescontosPrevistos.Text.ToDecimal().GetValueOrDefault();

                //Entidades
                pvPedidoItem.IDPVTabelaPreco = pvTabelaPrecoItem?.IDPVTabelaPreco;
                // The table id is taken from the selected table item, while the entity reference
                // comes from pvTabelaPreco; either can be null.
                pvPedidoItem.PVTabelaPrecoEntidade = pvTabelaPreco;
                pvPedidoItem.IDPVTabelaPrecoItem = pvTabelaPrecoItem?.IDPVTabelaPrecoItem;
                pvPedidoItem.IDCultura = cultura?.IDCultura;
                pvPedidoItem.CulturaEntidade = cultura;
                pvPedidoItem.IDSafra = safra?.IDSafra;
                pvPedidoItem.SafraEntidade = safra;

                pvPedidoItem.Observacao = ovTXT_ObservacaoItem.Text.Trim();

                // Percentage fields go through ToDecimal without a default, so an empty field
                // stores null rather than 0.
                pvPedidoItem.AcrescimoPercentual = ovTXT_AcrescimoPercentual.Text.ToDecimal();
                // The surcharge value stays null only while ValorAcrescimo is 0 and the entity has
                // no value yet. Example: ValorAcrescimo 0 with entity null gives null;
                // ValorAcrescimo 0 with entity 5 gives 0; ValorAcrescimo 3 always gives 3.
                pvPedidoItem.AcrescimoValor = ValorAcrescimo != 0 || pvPedidoItem.AcrescimoValor.HasValue ? ValorAcrescimo : (decimal?)null;
                pvPedidoItem.DescontoIncondicionalPercentual = ovTXT_DescontoIncondicionalPercentual.Text.ToDecimal();
                pvPedidoItem.DescontoIncondicionalValor = ValorDescontoIncondicional;
                pvPedidoItem.DescontoPontualidadePercentual = ovTXT_DescontoPontualidadePercentual.Text.ToDecimal();
                pvPedidoItem.ComissaoPercentual =     ovTXT_ComissaoPercentual.Text.ToDecimal();
                pvPedidoItem.ComissaoPercentualFatorDesconto = ovTXT_ComissaoPercentualFatorDesconto.Text.ToDecimal();
                // A zero or missing percentage is stored as null. Otherwise it is rounded with
                // Math.Round to casasDecimaisPercentual places, so 12.3456 with 2 places becomes
                // 12.35.
                pvPedidoItem.DescontoComercialPercentual = PercentualDescontoComercial.GetValueOrDefault() == 0 ? (decimal?)null : Math.Round(PercentualDescontoComercial.GetValueOrDefault(), casasDecimaisPercentual);
                // A zero commercial discount value is also stored as null, matching the percentage
                // rule above.
                pvPedidoItem.DescontoComercialValor = ValorDescontoComercial == 0 ? null : ValorDescontoComercial;
                pvPedidoItem.ComissaoIDAgente = agente?.IDAgente;
                // Garantia is true only when the field text equals the localized "sim" string
                // resource; any other text, including empty, gives false.
                pvPedidoItem.Garantia = ovTXT_PossuiGarantia.Text.Equals(this.GetString(Resource.String.sim));
                pvPedidoItem.ValorGarantia = ovTXT_ValorGarantia.Text.ToDecimal();
                // The start date is parsed only when the field is filled, so an empty field leaves
                // the entity's previous date in place; text that Convert.ToDateTime cannot parse
                // throws and ends in the catch.
                if (!String.IsNullOrEmpty(ovTXT_DataInicioGarantia.Text))
                    pvPedidoItem.DataInicioGarantia = Convert.ToDateTime(ovTXT_DataInicioGarantia.Text);
                pvPedidoItem.DescontoOfertaPercentual = ovTXT_DescontoOfertaPercentual.Text.ToDecimal();
                pvPedidoItem.DescontoPontualidadeCondicionallValor = ovTXT_PontualidadeCondicional.Text.ToDecimal();
                // This copy is never null: an empty, zero or negative field gives 0, while the
                // field above keeps the raw nullable value.
                pvPedidoItem.DescontoPontualidadeCondicionallValorOferta = ovTXT_PontualidadeCondicional.Text.ToDecimal() > 0 ? ovTXT_PontualidadeCondicional.Text.ToDecimal().Value : 0;
                pvPedidoItem.DescontoPontualidadeCondicionalPercentual = ovTXT_DescontoPontualidadePercentual.Text.ToDecimal();
                // The product class is taken from the first class link of the product; with no
                // links, both the class and its id end up null.
                pvPedidoItem.ClasseProduto = produto.ProdutoClasse?.FirstOrDefault()?.ClasseDeProdutoEntidade!;
                pvPedidoItem.IDClasseDeProduto = pvPedidoItem.ClasseProduto?.IDClasseDeProduto;
                pvPedidoItem.ValorTotalLiquido = valorTotalItem;
                pvPedidoItem.IDPVCampanhaOferta = pvCampanhaOferta?.IDPVCampanhaOferta;

                // The cost comes from the price-lookup result when there is one; otherwise the
                // entity keeps its current cost, with null turned into 0.
                pvPedidoItem.CustoUnitario = containerBuscaPrecoPorPedidoOuContacaoRetorno?.CustoUnitario ?? pvPedidoItem.CustoUnitario.GetValueOrDefault();

                // The key of the selected payer option is converted to an int and cast to the
                // enum.
                pvPedidoItem.PagadorTransferenciaDocumental = (PVPedidoPagadorTransferenciaDocumental)Convert.ToInt32(PagadorTransferenciaDocumental.Chave);
                pvPedidoItem.PercentualCliente = ovTXT_PercentualCliente.Text.ToDecimal();
                pvPedidoItem.PercentualEmpresa = ovTXT_PercentualEmpresa.Text.ToDecimal();

                // For Degrau campaigns the campaign discount fields are not read from the form, so
                // values already on the entity are kept.
                if (pvCampanhaOferta is null || pvCampanhaOferta.TipoCampanhaOferta != PVTipoCampanhaOferta.Degrau)
                {
                    pvPedidoItem.DescontoPVCampanhaOfertaValor = ovTXT_ValorDescontoPVCampanhaOferta.Text.ToDecimal();
                    pvPedidoItem.DescontoPVCampanhaOfertaPorcentagem = ovTXT_PorcentagemDescontoPVCampanhaOferta.Text.ToDecimal();
                }

                pvPedidoItem.ValorPremiacao = ovTXT_ValorPremiacao.Text.ToDecimal();
                pvPedidoItem.ValorComissao = ovTXT_ValorComissao.Text.ToDecimal();
                pvPedidoItem.Chassi = ovTXT_Chassi.Text;
                pvPedidoItem.Recomposicao = ovTXT_PossuiRecomposicao.Text.Equals(this.GetString(Resource.String.sim));
                pvPedidoItem.PercentualMargemRecomposicao = ovTXT_ValorRecomposição.Text.ToDecimal();
                // The saved required flags are put back so later validations use the normal rules
                // again.
                if (VemDeQuantidade)
                {
                    ovTXT_Cultura.attr_isRequired = obrigatoriedadeCampoCultura;
                    ovTXT_Safra.attr_isRequired = obrigatoriedadeCampoSafra;
                }
                pvPedidoItem.ValorPorTonelada = ovTXT_ValorPorTonelada.Text.ToDecimal();
            }
            catch (Exception e)
            {
                // Any exception in the copying ends here; the message is shown centered and the
                // method reports false.
                global::com.pelnedex.crm.utils.DroidUtils.MostraMensagem(e.Message, GravityFlags.Center);
                return false;
            }
            return true;
        }

		/// <summary>
		/// Runs the commission service for the current agent when the order's negotiation type
		/// controls commission per item. A service error is shown and stops the method. If the
		/// commission percentage changed during the run, the value field is recomputed from it,
		/// unless totalizandoItemComCentavos is set. The value in the field is then scaled by the
		/// agent's participation.
		/// </summary>
		async Task CalculaComissao()
        {
            
            //Caso a entidade "Tipo de Negociação" do pedido esteja configurada 
            //para Comissão = "Por Item", acionar a regra
            //Caso contrário o campo estará readonly e será manipulado manualmente
            //pelo campo % = 0,000 R$ = 0,0000 fora da área de definição de preço
            if (PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade?.ControlaComissao == PVControlaComissao.PorItem)
            {
                
                    CRM.Entidades.entidades.Agente objAgenteDev = null;

                    //Comissão principal
                    objAgenteDev = agente;

                    // With no agent selected nothing is calculated and the commission fields are
                    // left as they are.
                    if (objAgenteDev != null)
                    {
                        // Snapshot of comissao taken before the service runs; comparing it
                        // afterwards shows whether this run changed the percentage.
                        var aux = this.comissao;
                        // The parameter is built from the agent, the current item entity and
                        // indexPintaPorCultura; the item should already hold the latest field
                        // values.
                        ISupportParameter nossaComissao = new ConfigAppSupportParameter(this.agente, pvPedidoItem, indexPintaPorCultura);
                        CalculaComissaoParameter solicitaCalculoComissao = new CalculaComissaoParameter(this, nossaComissao, validaPrecoCusto: true);
                        CalculoComissaoService calculoComissaoService = new CalculoComissaoService(solicitaCalculoComissao);
                        var result = await calculoComissaoService.Execute();
                        if(result.Error)
                        {
                            DroidUtils.MostraMensagem(result.Message);
                            return;
                        }

                        if (!aux.Equals(comissao))
                        {
                            
                            if (!totalizandoItemComCentavos)
                            {
                                CalculaValorPercentualComissao(comissao, null);
                            }
                            decimal valorComissaoCalculada = ovTXT_ValorComissao.Text.ToDecimal().GetValueOrDefault(0);
                            // Example: a value field of 200 with Participacao 0.5 becomes 100,
                            // written with casasDecimais places.
                            ovTXT_ValorComissao.Text = (valorComissaoCalculada * objAgenteDev.Participacao).ToNumero(casasDecimais);
                        }
                    }
                
            }

        }

        /// <summary>
        /// Converts a commission percentage into a value, or a value into a percentage, against the
        /// item total field, but only when the order's negotiation type uses per-item commission.
        /// The percentage wins when both are given. Example: total 1000 and 5% gives a value of 50;
        /// total 1000 and a value of 50 gives 5%. An empty total makes the result null.
        /// </summary>
        void CalculaValorPercentualComissao(decimal? PercentualComissao = null, decimal? ValorComissao = null)
        {
          
                // Divisor that turns a percentage into a fraction.
                decimal percCalculoComissao = 100;
                if (PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade != null
                    && PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.ControlaComissao == PVControlaComissao.PorItem)
                {
                    //parâmetro do campo
                    decimal? valorItem = ovTXT_ValorTotalItem.Text.ToDecimal();

                    if (PercentualComissao.HasValue)
                    {
                        ovTXT_ValorComissao.Text = ((valorItem * (PercentualComissao / percCalculoComissao))).ToNumero(casasDecimais);
                    }
                    else if (ValorComissao.HasValue)
                    {
                        ovTXT_ComissaoPercentual.Text = ((ValorComissao / valorItem) * percCalculoComissao).ToNumero(casasDecimaisPercentual, false, CortaValorCalculoEExibicaoPercentual);
                    }
                }
            
        }
        /// <summary>
        /// Derives the commercial discount percentage from the current discount value. The
        /// reference price is the table price when a price table is in use, otherwise the typed
        /// unit price. The result is kept in PercentualDescontoComercial and shown in the
        /// percentage field.
        /// </summary>
        private void CalcularPercentualDesconto()
        {
            decimal precoTabela = comTabelaPreco ? ValorUnitarioTabelaPreco : ValorUnitario;
            PercentualDescontoComercial = PVPedidoItemBO.GetPercentualDesconto(ValorDescontoComercial.GetValueOrDefault(), precoTabela);
            ovTXT_DescontoComercialPercentual.Text = PercentualDescontoComercial.ToNumero(casasDecimaisPercentual, false, CortaValorCalculoEExibicaoPercentual);
        }

        /// <summary>
        /// Inverse of CalcularPercentualDesconto: the discount value is derived from
        /// PercentualDescontoComercial against the same reference price, null becomes 0, and the
        /// field is formatted with casasDecimais.
        /// </summary>
        private void CalcularValorDesconto()
        {
            decimal precoTabela = comTabelaPreco ? ValorUnitarioTabelaPreco : ValorUnitario;
            ValorDescontoComercial = PVPedidoItemBO.GetCalcularValorDesconto(PercentualDescontoComercial.GetValueOrDefault(), precoTabela).GetValueOrDefault();
            decimal? valor = ValorDescontoComercial;
            ovTXT_DescontoComercialValor.SetCasasDecimais(casasDecimais);
            ovTXT_DescontoComercialValor.Text = valor.ToNumero(casasDecimais);
        }

        /// <summary>
        /// Derives the surcharge percentage from ValorAcrescimo against the table price, or the
        /// unit price when there is no table, and shows it with 2 decimals.
        /// </summary>
        private void CalcularPercentualAcrescimo()
        {
            decimal precoTabela = comTabelaPreco ? ValorUnitarioTabelaPreco : ValorUnitario;
            PercentualAcrescimo = PVPedidoItemBO.GetPercentualAcrescimo(ValorAcrescimo, precoTabela);
            ovTXT_AcrescimoPercentual.SetCasasDecimais(0);  //aqui tem que ser 0 casa decimal para poder forcar o calculo depois a ser calculado novamento na activity a chamar a regra PVPedidoItemBO.Calcular
            ovTXT_AcrescimoPercentual.Text = PercentualAcrescimo.ToNumero(2);
            ovTXT_AcrescimoPercentual.SetCasasDecimais(2);
        }

        /// <summary>
        /// Derives ValorAcrescimo from PercentualAcrescimo against the same reference price; a null
        /// result becomes 0 before it is shown.
        /// </summary>
        private void CalcularValorAcrescimo()
        {
            decimal precoTabela = comTabelaPreco ? ValorUnitarioTabelaPreco : ValorUnitario;
            ValorAcrescimo = PVPedidoItemBO.GetCalcularValorAcrescimo(PercentualAcrescimo.GetValueOrDefault(), precoTabela).GetValueOrDefault();
            ovTXT_AcrescimoValor.SetCasasDecimais(0); //aqui tem que ser 0 casa decimal para poder forcar o calculo depois a ser calculado novamento na activity a chamar a regra PVPedidoItemBO.Calcular
            ovTXT_AcrescimoValor.Text = ValorAcrescimo.ToNumero(casasDecimais);
            ovTXT_AcrescimoValor.SetCasasDecimais(casasDecimais);
        }

        /// <summary>
        /// Derives the commercial discount from the difference between the table price and the
        /// given unit price, falling back to ValorUnitario, then derives its percentage. For
        /// non-Degrau campaigns with a campaign discount typed in, the partner-type pass-through
        /// value is first subtracted from the table price. Example: table 100 with pass-through 5
        /// gives a base of 95, so the campaign part is kept out of the commercial discount.
        /// </summary>
        void CalcularDescontoComercial(decimal? valorUnitario = null)
        {
            #region Passa preço de tabela automatico quando valor de campanha existe
            decimal PrecoDeTabela = ValorUnitarioTabelaPreco;
            if (!ovTXT_ValorDescontoPVCampanhaOferta.Text.IsNullOrEmpty() && pvCampanhaOferta is not null && pvCampanhaOferta.TipoCampanhaOferta != PVTipoCampanhaOferta.Degrau)
            {
                PrecoDeTabela = PrecoDeTabela - (pvPedidoItem.DescontoPVCampanhaOfertaPorTipoParceiroValor ?? 0);
            }
            #endregion

            // The rule receives the possibly reduced table price; a null result is stored as 0
            // before the zero check below.
            ValorDescontoComercial = (decimal?)PVPedidoItemBO.GetDescontoComercialValor(PrecoDeTabela, valorUnitario ?? ValorUnitario).GetValueOrDefault();

            // A zero result becomes null only while the entity has no commercial discount yet,
            // which keeps "not entered" apart from an explicit zero.
            if (pvPedidoItem.DescontoComercialValor is null && ValorDescontoComercial == 0)
            {
                ValorDescontoComercial = null;
            }

            ovTXT_DescontoComercialValor.SetCasasDecimais(0);
            ovTXT_DescontoComercialValor.Text = this.ValorDescontoComercial.ToNumero(casasDecimais, false, CortaValorCalculoEExibicao);
            ovTXT_DescontoComercialValor.SetCasasDecimais(casasDecimais);

            // The percentage is taken against the unreduced ValorUnitarioTabelaPreco, not against
            // the campaign-reduced price used for the value above.
            PercentualDescontoComercial = (decimal?)PVPedidoItemBO.GetPercentualDesconto(ValorDescontoComercial.GetValueOrDefault(), (decimal)ValorUnitarioTabelaPreco).GetValueOrDefault();

            if (pvPedidoItem.DescontoComercialPercentual is null && PercentualDescontoComercial == 0)
            {
                PercentualDescontoComercial = null;
            }
            ovTXT_DescontoComercialPercentual.Text = PercentualDescontoComercial.ToNumero(casasDecimaisPercentual, false, CortaValorCalculoEExibicaoPercentual);

            
            // The entity always receives non-null values here, because null becomes 0. On the next
            // call the null checks above therefore no longer turn a zero result into null.
            pvPedidoItem.DescontoComercialPercentual = new decimal?(PercentualDescontoComercial.GetValueOrDefault());
            pvPedidoItem.DescontoComercialValor = new decimal?(ValorDescontoComercial.GetValueOrDefault());

        }

        /// <summary>
        /// Computes the unconditional discount value from a percentage over base price times
        /// quantity; without a percentage, the value already in the field is returned. Example:
        /// base 20, quantity 10 and 5% give 5 × 200 / 100 = 10.
        /// </summary>
        private decimal GetDescontoIncondicionalValor(decimal? descontoIncondicionalPercentual)
        {
            decimal precoTabela = containerBuscaPrecoPorPedidoOuContacaoRetorno.PrecoBase;  
            decimal quantidade = ovTXT_Quantidade.Text.ToDecimal().GetValueOrDefault();

            if (descontoIncondicionalPercentual != null)
            {
                return descontoIncondicionalPercentual.Value * ((precoTabela * quantidade)) / 100;
            }
            else
            {
                return ovTXT_DescontoIncondicionalValor.Text.ToDecimal().GetValueOrDefault();
            }
        }

        /// <summary>
        /// Inverse of GetDescontoIncondicionalValor: value / (base × quantity) × 100. Example:
        /// value 10, base 20 and quantity 10 give 5%. Without a value, the percentage already in
        /// the field is returned.
        /// </summary>
        private decimal GetDescontoIncondicionalPercentual(decimal? descontoIncondicionalValor)
        {
            decimal precoTabela = containerBuscaPrecoPorPedidoOuContacaoRetorno.PrecoBase;
            decimal quantidade = ovTXT_Quantidade.Text.ToDecimal().GetValueOrDefault();
            decimal precoItem = ovTXT_ValorUnitarioLiquidoItem.Text.ToDecimal().GetValueOrDefault();

            if (precoItem == 0)
                _ = ovTXT_ValorUnitarioItem.Text.ToDecimal().GetValueOrDefault();

            if (descontoIncondicionalValor != null)
            {
                return descontoIncondicionalValor.Value / (precoTabela * quantidade) * 100;
            }
            else
            {
                return ovTXT_DescontoIncondicionalPercentual.Text.ToDecimal().GetValueOrDefault();
            }
        }

        /// <summary>
        /// Recomputes the unconditional discount value through the rule from quantity, table unit
        /// price, the percentage field and the displayed table price; a null result becomes 0
        /// before it is shown.
        /// </summary>
        void CalcularDescontoIncondicionalValor()
        {
            ValorDescontoIncondicional = PVPedidoItemBO.GetDescontoIncondicionalValor(ovTXT_Quantidade.Text.ToDecimal().GetValueOrDefault(), ValorUnitarioTabelaPreco, ovTXT_DescontoIncondicionalPercentual.Text.ToDecimal().GetValueOrDefault(), ovTXT_PrecoTabela.Text.ToDecimal().GetValueOrDefault()).GetValueOrDefault();
            ovTXT_DescontoIncondicionalValor.Text = ValorDescontoIncondicional.ToNumero(casasDecimais);
        }

		/// <summary>
		/// Syncs the form into the entity, runs the discount rule, and copies its percentages and
		/// values to the fields and the entity. It then sets the unit cost, splits the campaign
		/// discount into partner and remaining parts, appends remittance-note instructions, and
		/// shows or hides the cost panels. Any exception is shown as a message and the method
		/// returns normally.
		/// </summary>
		async Task CalcularDescontosPrevistos(CRM.Entidades.entidades.TabelaDeCambioItem TabelaDeCambioItem, bool CalculaDescontoCamapanhaOferta = true, bool VemDeQuantidade = false)
        {
                try
                {
                    // true waits for a pending field task first; VemDeQuantidade is passed on so
                    // Cultura and Safra are not required when this run comes from a quantity
                    // change.
                    await this.AssociaValoresCampos(true, VemDeQuantidade);

                    var containerCalcularDescontosPrevisto = new PVPedidoItemBO().ContainerCalcularDescontosPrevisto(TabelaDeCambioItem, pvPedidoItem, containerBuscaConfiguradorPorPrioridade1RetornoEntidade?.PercentualDescontoMaximoComercial
                                                                                                           , pvCampanhaOferta, containerBuscaConfiguradorPorPrioridade1RetornoEntidade?.EscalasDesconto, containerBuscaConfiguradorPorPrioridade1RetornoEntidade?.FatorDescontoPontualidade, pvTabelaPrecoItem?.PercentualDescontoRenegocia);

                    // Percentages on screen always use 2 decimals here, independent of
                    // casasDecimaisPercentual.
                    ovTXT_TotalDescontosPrevistos.Text = containerCalcularDescontosPrevisto?.TotalDescontosPrevistos.ToNumero(2);

                    ovTXT_AcrescimoPercentual.Text = containerCalcularDescontosPrevisto?.AcrescimoPercentual.ToNumero(2);
                    ovTXT_DescontoIncondicionalPercentual.Text = containerCalcularDescontosPrevisto?.DescontoIncondicionalPercentual.ToNumero(2);
                    ovTXT_DescontoPontualidadePercentual.Text = containerCalcularDescontosPrevisto?.DescontoPontualidadePercentual.ToNumero(2);

                    #region atribuições dos descontos calculados nas entidades abaixo:
                    // AcrescimoValor is copied as returned and may be null, while most fields
                    // below default to 0 through ??.
                    pvPedidoItem.AcrescimoValor = containerCalcularDescontosPrevisto?.AcrescimoValor;
                    pvPedidoItem.AcrescimoPercentual = containerCalcularDescontosPrevisto?.AcrescimoPercentual ?? 0;
                    pvPedidoItem.DescontoOfertaPercentual = containerCalcularDescontosPrevisto?.DescontoOfertaPercentual ?? 0;
                    pvPedidoItem.ValorTotalDescontosPrevistos = containerCalcularDescontosPrevisto?.TotalDescontosPrevistos ?? 0;
                    pvPedidoItem.DescontoIncondicionalValor = containerCalcularDescontosPrevisto?.ValorDescontoIncondicional ?? 0;
                    pvPedidoItem.DescontoIncondicionalPercentual = containerCalcularDescontosPrevisto?.DescontoIncondicionalPercentual ?? 0;
                    // The commercial discount value and percentage stay nullable, so the "not
                    // entered" state used by the display logic in CalculaValorUnitarioETotal
                    // survives this copy.
                    pvPedidoItem.DescontoComercialValor = containerCalcularDescontosPrevisto?.DescontoComercial;
                    pvPedidoItem.DescontoComercialPercentual = containerCalcularDescontosPrevisto?.PercentualDescontoComercial;
                    pvPedidoItem.DescontoPontualidadeValor = containerCalcularDescontosPrevisto?.DescontoPontualidade ?? 0;
                    pvPedidoItem.DescontoPontualidadePercentual = containerCalcularDescontosPrevisto?.DescontoPontualidadePercentual ?? 0;
                    pvPedidoItem.DescontoPontualidadeCondicionalPercentual = containerCalcularDescontosPrevisto?.PercentualDescontoCondicionalPontualidade;
                    pvPedidoItem.DescontoPontualidadeCondicionallValor = containerCalcularDescontosPrevisto?.ropDescontoPontualidadeCondicionallValor;
                    pvPedidoItem.DescontoPontualidadeCondicionallValorOferta = containerCalcularDescontosPrevisto?.DescontoPontualidadeCondicionallValorOferta ?? 0;
                    pvPedidoItem.DescontoPVCampanhaOfertaValor = containerCalcularDescontosPrevisto?.DescontoPVCampanhaOfertaValor ?? 0;
                    pvPedidoItem.DescontoPVCampanhaOfertaPorcentagem = containerCalcularDescontosPrevisto?.DescontoPVCampanhaOfertaPorcentagem ?? 0;
                    pvPedidoItem.RepasseCampanhaOfertaPercentual = containerCalcularDescontosPrevisto?.RepasseCampanhaOfertaPercentual ?? 0;
                    pvPedidoItem.RepasseCampanhaOfertaValor = containerCalcularDescontosPrevisto?.RepasseCampanhaOfertaValor ?? 0;
                    pvPedidoItem.AbaterRepasseDaMargem = containerCalcularDescontosPrevisto?.AbaterRepasseDaMargem ?? false;
                    pvPedidoItem.ValorMargemNaNegociacao = containerCalcularDescontosPrevisto?.ValorMargemNaNegociacao ?? 0;
                    pvPedidoItem.PercentualMargemNaNegociacao = containerCalcularDescontosPrevisto?.PercentualMargemNaNegociacao ?? 0;

                // The product margin fields are overwritten only when the rule returns a non-zero
                // margin; a zero keeps the previous value on the entity.
                if (containerCalcularDescontosPrevisto?.ValorMargemProduto != 0)
                    pvPedidoItem.ValorMargemProduto = (decimal)containerCalcularDescontosPrevisto?.ValorMargemProduto;

                if (containerCalcularDescontosPrevisto?.PercentualMargemProduto != 0)
                    pvPedidoItem.PercentualMargemProduto = (decimal)containerCalcularDescontosPrevisto?.PercentualMargemProduto;

                if (containerCalcularDescontosPrevisto?.ValorMargemceutica != 0)
                    pvPedidoItem.ValorMargemceutica = (decimal)containerCalcularDescontosPrevisto?.ValorMargemceutica;

                if (containerCalcularDescontosPrevisto?.PercentualMargemceutica != 0)
                    pvPedidoItem.PercentualMargemceutica = (decimal)containerCalcularDescontosPrevisto?.PercentualMargemceutica;

                    // The net unit price on the entity comes from the rule's
                    // PrecoUnitarioLiquidoBase, defaulting to 0.
                    pvPedidoItem.ValorUnitarioLiquido = containerCalcularDescontosPrevisto?.PrecoUnitarioLiquidoBase ?? 0;
                    pvPedidoItem.ValorUnitarioSemTabela = containerCalcularDescontosPrevisto?.ValorUnitarioSemTabela ?? 0;
                    pvPedidoItem.MCM = containerCalcularDescontosPrevisto?.MCM ?? 0;
                    pvPedidoItem.ValorPorTonelada = containerCalcularDescontosPrevisto?.ValorPorTonelada ?? 0;
                    pvPedidoItem.ValorPorToneladaComCreditos = containerCalcularDescontosPrevisto?.ValorPorToneladaComCreditos ?? 0;
                    pvPedidoItem.ValorTotalBruto = containerCalcularDescontosPrevisto?.ValorTotalBruto ?? 0;
                    pvPedidoItem.ValorTotalLiquido = containerCalcularDescontosPrevisto?.ValorTotalLiquido ?? 0;
                    pvPedidoItem.ValorTotalLiquidoSemTabela = containerCalcularDescontosPrevisto?.ValorTotalLiquidoSemTabela ?? 0;
                    pvPedidoItem.ValorDiferencaPrecoFinalNaoAtendidoPol = containerCalcularDescontosPrevisto?.ValorDiferencaPrecoFinalNaoAtendidoPol ?? 0;
                    // The company's decimal places, used below to round the pass-through
                    // discounts.
                    var valorTotalDecimal = PVPedidoController.pvPedido.CasasDecimaisTwoCompanyCode.GetValueOrDefault();
                    pvPedidoItem.ValorComissao = pvPedidoItem.ValorComissao;
                    #endregion

                    // The table-price field shows the base price used by the rule.
                    ovTXT_PrecoTabela.Text = containerCalcularDescontosPrevisto?.PrecoBase.ToNumero(casasDecimais);


                    #region Verificação de item bonificado para recalcular custo unitário
                    // By default the unit cost is the rule's base price; bonus items override it
                    // further down.
                    pvPedidoItem.ValorUnitarioCustoUnitarioProduto = containerCalcularDescontosPrevisto?.PrecoBase ?? 0;

                    if (containerCalcularDescontosPrevisto != null)
                    {
                        var nmPlanoPagamento = GetDadosDoPlanoPagamento(pvPedidoItem.IDPVPlanoPagamento);

                        var precoBase = containerCalcularDescontosPrevisto.PrecoBase;
                        if (containerCalcularDescontosPrevisto.DescontoPVCampanhaOfertaValor > 0.0M)
                        {
                            precoBase -= pvPedidoItem.DescontoPVCampanhaOfertaPorTipoParceiroValor ?? 0;
                        }
                        // Sum of the partner pass-through value and the campaign discount value,
                        // rounded with Decimal.Round (banker's rounding). Example: 2.345 + 1.1
                        // with 2 places gives 3.44.
                        decimal descontosRepasse = (pvPedidoItem.DescontoPVCampanhaOfertaPorTipoParceiroValor ?? 0) + (pvPedidoItem.DescontoPVCampanhaOfertaValor ?? 0);
                        descontosRepasse = Decimal.Round(descontosRepasse, valorTotalDecimal);
                        var custoASerConsiderado = PVPedidoItemBO.CalculaCustoASerConsiderado(pvPedidoItem, containerCalcularDescontosPrevisto.PrecoBase, descontosRepasse);
                        var precoBaseLiquido = pvPedidoItem.PrecoBase - custoASerConsiderado;
                        var newPrecoBase = precoBase - descontosRepasse;

                        pvPedidoItem.ValorUnitarioCustoUnitarioProduto = pvPedidoItem.IsPrecoManual ? pvPedidoItem.ValorUnitarioCustoUnitarioProduto : containerCalcularDescontosPrevisto.PrecoBase;

                    }


                    // For bonus items the cost comes from the rule using the base price and the
                    // configurator's cost; this runs last, so it replaces the value set above.
                    if (pvPedidoItem.Bonificado == true)
                    {
                        pvPedidoItem.ValorUnitarioCustoUnitarioProduto = PVPedidoItemBO.GetCustoUnitarioDosItensBonificados(containerCalcularDescontosPrevisto?.PrecoBase, containerBuscaConfiguradorPorPrioridade1RetornoEntidade?.CustoUnitario);
                    }

                    #endregion

                    // The net unit price and the unconditional discount value are shown with
                    // casasDecimais places.
                    ovTXT_ValorUnitarioLiquidoItem.Text = containerCalcularDescontosPrevisto?.PrecoUnitarioLiquidoBase.ToNumero(casasDecimais);
                    ovTXT_ValorDescontoIncondicional.Text = containerCalcularDescontosPrevisto?.ValorDescontoIncondicional.ToNumero(casasDecimais);

                    #region Para Desconto de campanha de oferta
                    // Same non-Degrau campaign condition as in CalcularDescontoComercial. The
                    // campaign discount is split into the partner-type part and the remainder.
                    // Example: a campaign discount of 10 with a partner part of 4 stores 4 as the
                    // "Bruto" value and 6 as the "Liquido" value.
                    if (!ovTXT_ValorDescontoPVCampanhaOferta.Text.IsNullOrEmpty() && pvCampanhaOferta is not null && pvCampanhaOferta.TipoCampanhaOferta != PVTipoCampanhaOferta.Degrau)
                    {
                        var valorDescontoCampanhaOfertaBruto = GetPorTipoParceiroValor(pvPedidoItem.DescontoPVCampanhaOfertaValor);
                        var valorDescontoCampanhaOfertaLiquido = decimal.Subtract(pvPedidoItem.DescontoPVCampanhaOfertaValor!.GetValueOrDefault(), valorDescontoCampanhaOfertaBruto);

                        pvPedidoItem.DescontoPVCampanhaOfertaPorTipoParceiroPorcentagem = GetPorTipoParceiroPorcentagem(pvPedidoItem.DescontoPVCampanhaOfertaPorcentagem);
                        pvPedidoItem.DescontoPVCampanhaOfertaPorTipoParceiroValor = GetPorTipoParceiroValor(pvPedidoItem.DescontoPVCampanhaOfertaValor);
                        pvPedidoItem.DescontoPVCampanhaOfertaPorPercentualValorLiquido = valorDescontoCampanhaOfertaLiquido;
                        pvPedidoItem.DescontoPVCampanhaOfertaPorPercentualValorBruto = valorDescontoCampanhaOfertaBruto;
                        // The repasse fields show the partner-type percentage with 2 decimals and
                        // its value with casasDecimais.
                        ovTXT_PercentualRepasseCampanhaOferta.Text = pvPedidoItem.DescontoPVCampanhaOfertaPorTipoParceiroPorcentagem.ToNumero(2);
                        ovTXT_ValorRepasseCampanhaOferta.Text = pvPedidoItem.DescontoPVCampanhaOfertaPorTipoParceiroValor.ToNumero(casasDecimais);
                    }
                    #endregion

                    #region Instrução NRE
                    // Each instruction returned by the rule is added to the item's
                    // NotaRemessaInstrucoes; the list is appended to and not replaced, so every
                    // run adds its entries.
                    containerCalcularDescontosPrevisto.InstrucaoNotaRemessa.ForEach(instrucaoNotaRemessa =>
                    {
                        CRM.Entidades.entidades.PVPedidoItemValor instrucaonotaremessa = new CRM.Entidades.entidades.PVPedidoItemValor
                        {
                            Percentual = instrucaoNotaRemessa.ComponentePercentual.GetValueOrDefault(),
                            Valor = instrucaoNotaRemessa.ComponenteValor.GetValueOrDefault(),
                            IDPVPedidoItemValorTipo = instrucaoNotaRemessa.IDPVPedidoItemValorTipo,
                            ID_ObjetoEmite = instrucaoNotaRemessa.ID_ObjetoEmite,
                            ID_ObjetoOrigem = instrucaoNotaRemessa.ID_ObjetoOrigem
                        };
                        pvPedidoItem.NotaRemessaInstrucoes.Add(instrucaonotaremessa);
                    });
                    #endregion

                    #region Custo de Frete e Impostos
                    // Each cost panel is visible only when the rule returned that cost section.
                    if (containerCalcularDescontosPrevisto?.CustoFrete != null)
                        this.GridLayout_CustoFrete.Visibility = ViewStates.Visible;
                    else
                        this.GridLayout_CustoFrete.Visibility = ViewStates.Gone;
                    #endregion

                    #region Custo de Produto e Serviços
                    if (containerCalcularDescontosPrevisto?.ProdutoeServicos != null)
                        this.GridLayout_ProdutoServicos.Visibility = ViewStates.Visible;
                    else
                        this.GridLayout_ProdutoServicos.Visibility = ViewStates.Gone;
                    #endregion

                }
                catch (Exception ex)
                {
                    // Errors are only shown; callers continue after this method as if it had
                    // finished.
                    DroidUtils.MostraMensagem(ex.Message);
                }
            }

        /// <summary>
        /// Removes the item from the order's item list only when its id is -1; items with any other
        /// id stay in the list.
        /// </summary>
        private async Task RemovepvPedidoItem()
        {
            if (pvPedidoItem.IDPVPedidoItem == -1)
            {
                PVPedidoController.pvPedido.Itens.Remove(pvPedidoItem);
            }
        }

		/// <summary>
		/// Main recalculation after an edit. It adjusts the base price for campaign pass-through
		/// and foreign currency, syncs the fields, runs the rule and validates the unit price. When
		/// accepted, it reruns the rule while keeping the user's discounts, shows the results and
		/// updates the entity. It always goes on to freight, PIS/COFINS, the rule error check,
		/// unit-price formatting and commission. Nothing runs when the quantity field is empty.
		/// </summary>
		internal async Task CalculaValorUnitarioETotal(bool alterouValorUnitarioItem = false, bool alterouAcrescimo = false, bool alterouDescontoComercial = false, bool calcularFrete = false
                                            , bool calcularDescontosPrevistos = true, bool CalculaDescontoCamapanhaOferta = true, bool AtribuirValorUnitario = false
                                            , bool AlterouQuantidade = false , decimal QuantidadeAnterior = 0, bool voltaDasInformacoesEntrega = false,bool AlterouTabelaPreco = false, decimal? Quantidade = null, bool CarregaPrecoTabela = true)
        {

            if(!String.IsNullOrEmpty(ovTXT_Quantidade.Text))
            {
                CRM.Entidades.entidades.TabelaDeCambioItem tabelaDeCambioItem = null;
                // Only an explicit Quantidade of 0 stops here; the default null does not.
                if (Quantidade == 0)
                    return;

                // A quantity change while the looked-up base price is 0 recalculates nothing.
                if (AlterouQuantidade && containerBuscaPrecoPorPedidoOuContacaoRetorno?.PrecoBase == 0)
                {
                    return;
                }
                if(decimal.Parse(QuantidadeAnterior.ToString()) == 0 && decimal.Parse(ovTXT_Quantidade.Text) == 0 && !voltaDasInformacoesEntrega)
                {
                    AlterouQuantidade = false;
                }

                // The base price comes from the price lookup and is adjusted below before it is
                // used.
                decimal PrecoBase = containerBuscaPrecoPorPedidoOuContacaoRetorno!.PrecoBase;

                // When the stored net base differs from the lookup base and a pass-through exists,
                // the pass-through is taken off. Example: base 100 and pass-through 5 with a
                // stored net base of 105 gives 105 - 5 = 100, equal to the base, so 100 is kept.
                // With a stored 98, the result is 100 - 5 = 95.
                if (pvPedidoItem.ValorUnitarioLiquidoBase != PrecoBase && !(pvPedidoItem.RepasseCampanhaOfertaValor is null))
                {
                    var newValorUnitarioLiquidoBase = pvPedidoItem.ValorUnitarioLiquidoBase - pvPedidoItem.RepasseCampanhaOfertaValor;
                    if (newValorUnitarioLiquidoBase == PrecoBase)
                        PrecoBase = (decimal)newValorUnitarioLiquidoBase;
                    else
                        PrecoBase = (decimal)(containerBuscaPrecoPorPedidoOuContacaoRetorno!.PrecoBase - pvPedidoItem.RepasseCampanhaOfertaValor);
                }
                //Caso a moeda for diferente do 1, então faço a conversão do preco base do banco para a moeda atual
                if ((PVPedidoController.pvPedido) is not null && (PVPedidoController.pvPedido.Entidade) is not null && PVPedidoController.pvPedido.Entidade.MoedaEntidade is not null && PVPedidoController.pvPedido.Entidade.MoedaEntidade.CRMExternalKey is not null && long.Parse(PVPedidoController.pvPedido.Entidade.MoedaEntidade.CRMExternalKey) != 1)
                {
                    // Fetches the exchange items for the order currency effective today; only the
                    // first item is used, and with none the conversion receives null.
                    var tabelasDeCambioItem = (await ModuleProvider.TabelaDeCambioItemService.GetAllTabelasDeCambioItemDoPedido((int)PVPedidoController.pvPedido.Entidade.MoedaEntidade.ID, (int)KeysTabelasPrecosModoBusca.TabelaPrecoItem, (int)KeysTabelasPrecosTipoFiltroBusca.VigenciaPrevista, DateTime.Today, (int)KeysTabelasPrecosModoBusca.TabelaPrecoItem));
                    if (tabelasDeCambioItem.Count > 0)
                        tabelaDeCambioItem = tabelasDeCambioItem[0];
                    PrecoBase = PVPedidoItemBO.MontarValorConvertido(tabelaDeCambioItem, PrecoBase);
                }

                bool validarValorUnitario = true;
                // The order's Moeda is set to 1 once the price has been converted, before the rule
                // runs.
                PVPedidoController.pvPedido.Entidade.Moeda = 1;
                // For an order with an id, a passed Quantidade that differs from the field clears
                // the total field so it stops showing the old total; a null Quantidade also counts
                // as different.
                if (PVPedidoController.pvPedido.ID.GetValueOrDefault() > 0 &&
                ovTXT_Quantidade.Text.ToDecimal() != null && Quantidade != ovTXT_Quantidade.Text.ToDecimal()) {
                    ovTXT_ValorTotalItem?.Clear();
                }

                // The entity is synced from the fields before the first rule run so the validation
                // compares current input.
                await this.AssociaValoresCampos(true);

                // The first rule run only supplies the net unit price that the validation below
                // compares against the typed unit price and the base price.
                var containerCalcularValorItemCalculado = PVPedidoItemBO.ContainerCalcularDescontosPrevisto(
                    tabelaDeCambioItem, pvPedidoItem, containerBuscaConfiguradorPorPrioridade1RetornoEntidade?.PercentualDescontoMaximoComercial
                    , pvCampanhaOferta, containerBuscaConfiguradorPorPrioridade1RetornoEntidade?.EscalasDesconto, containerBuscaConfiguradorPorPrioridade1RetornoEntidade?.FatorDescontoPontualidade
                    , pvTabelaPrecoItem?.PercentualDescontoRenegocia);

                //porque AssociaValoresCampos pode limpar este valor irregularmente caso a msg de erro RTCM PrecoBase nao seja preenchido
                //mas eh possivel debugar e rastear as situacoes certas no PVPedidoItemBO.CalcularValorItem
                validarValorUnitario = PVPedidoItemBO.ValidarValorUnitario(true, alterouValorUnitarioItem, alterouAcrescimo, alterouDescontoComercial
                        , containerCalcularValorItemCalculado.PrecoUnitarioLiquidoBase, this.ovTXT_ValorUnitarioItem.Text.ToDecimal(), PrecoBase, comTabelaPreco, calcularFrete);
                var retorno = PVPedidoItemBO.ValidarValorUnitario(false, alterouValorUnitarioItem, alterouAcrescimo, alterouDescontoComercial
                    , containerCalcularValorItemCalculado.PrecoUnitarioLiquidoBase, this.ovTXT_ValorUnitarioItem.Text.ToDecimal(), PrecoBase, comTabelaPreco, calcularFrete);       
                

                // Proceeds when the price is valid or when the rule object has an error message.
                // The message is static state on PVPedidoItemBO and is thrown as
                // RegraViolationException after IsPrecoManual has already been set, so past the
                // throw only a validated price continues.
                if (pvPedidoItem != null && (validarValorUnitario || !String.IsNullOrEmpty(PVPedidoItemBO.MensagemErro)))
                {
                    pvPedidoItem.IsPrecoManual = true;
                    if (!String.IsNullOrEmpty(PVPedidoItemBO.MensagemErro))
                    {
                        throw new RegraViolationException(PVPedidoItemBO.MensagemErro);
                    }

                    // The fields are synced again before the second rule run.
                    await AssociaValoresCampos(true);

					// These ten discount, surcharge and campaign fields are saved before the rule
					// run and written back right after it. Whatever the run does to them on the
					// entity is undone, while its computed figures remain in the container.
					var acrescimoPercentual = pvPedidoItem?.AcrescimoPercentual;
					var acrescimoValor = pvPedidoItem?.AcrescimoValor;
					var descontoIncondicionalPercentual = pvPedidoItem?.DescontoIncondicionalPercentual;
					var descontoIncondicionalValor = pvPedidoItem?.DescontoIncondicionalValor;
					var descontoComercialPercentual = pvPedidoItem?.DescontoComercialPercentual;
					var descontoComercialValor = pvPedidoItem?.DescontoComercialValor;
					var DescontoPVCampanhaOfertaValor = pvPedidoItem?.DescontoPVCampanhaOfertaValor;
					var DescontoPVCampanhaOfertaPorcentagem = pvPedidoItem?.DescontoPVCampanhaOfertaPorcentagem;
					var RepasseCampanhaOfertaPercentual = pvPedidoItem?.RepasseCampanhaOfertaPercentual;
					var RepasseCampanhaOfertaValor = pvPedidoItem?.RepasseCampanhaOfertaValor;

					var containerCalcularValorItem = PVPedidoItemBO.ContainerCalcularDescontosPrevisto(tabelaDeCambioItem, pvPedidoItem!, containerBuscaConfiguradorPorPrioridade1RetornoEntidade.PercentualDescontoMaximoComercial
						, pvCampanhaOferta, containerBuscaConfiguradorPorPrioridade1RetornoEntidade.EscalasDesconto, containerBuscaConfiguradorPorPrioridade1RetornoEntidade.FatorDescontoPontualidade
						, pvTabelaPrecoItem?.PercentualDescontoRenegocia);

					//restaurando 
					pvPedidoItem.DescontoComercialValor = descontoComercialValor;
					pvPedidoItem.AcrescimoValor = acrescimoValor;
					pvPedidoItem.DescontoIncondicionalValor = descontoIncondicionalValor;
					pvPedidoItem.DescontoComercialPercentual = descontoComercialPercentual;
					pvPedidoItem.AcrescimoPercentual = acrescimoPercentual;
					pvPedidoItem.DescontoIncondicionalPercentual = descontoIncondicionalPercentual;
					pvPedidoItem.DescontoPVCampanhaOfertaValor = DescontoPVCampanhaOfertaValor;
					pvPedidoItem.DescontoPVCampanhaOfertaPorcentagem = DescontoPVCampanhaOfertaPorcentagem;
					pvPedidoItem.RepasseCampanhaOfertaPercentual = RepasseCampanhaOfertaPercentual;
					pvPedidoItem.RepasseCampanhaOfertaValor = RepasseCampanhaOfertaValor;
					
					//ajusta valor tabela p tira/poe o acrescimo
					containerCalcularValorItem.PrecoUnitarioLiquidoBase = (decimal)PVPedidoItemBO.AjustaValorComAcrescimos(pvPedidoItem, containerCalcularValorItem.PrecoUnitarioLiquidoBase);
					// The local base price gets the same surcharge adjustment as the container's
					// net price.
					PrecoBase = (decimal)PVPedidoItemBO.AjustaValorComAcrescimos(pvPedidoItem, PrecoBase);

					//qdo o preco do pedido foi definido manualmente
					if (!validarValorUnitario)
					{
						alterouValorUnitarioItem = true;
					}

					#region Instrução NRE
					// Same appending of remittance-note instructions as in
					// CalcularDescontosPrevistos; entries are added on each run.
					containerCalcularValorItem.InstrucaoNotaRemessa.ForEach(instrucaoNotaRemessa =>
									{
										CRM.Entidades.entidades.PVPedidoItemValor instrucaonotaremessa = new CRM.Entidades.entidades.PVPedidoItemValor
										{
											Percentual = instrucaoNotaRemessa.ComponentePercentual.GetValueOrDefault(),
											Valor = instrucaoNotaRemessa.ComponenteValor.GetValueOrDefault(),
											IDPVPedidoItemValorTipo = instrucaoNotaRemessa.IDPVPedidoItemValorTipo,
											ID_ObjetoEmite = instrucaoNotaRemessa.ID_ObjetoEmite,
											ID_ObjetoOrigem = instrucaoNotaRemessa.ID_ObjetoOrigem
										};
										pvPedidoItem.NotaRemessaInstrucoes.Add(instrucaonotaremessa);
									});
					#endregion

					#region Custo de Frete e Impostos
					if (containerCalcularValorItem?.CustoFrete != null)
						this.GridLayout_CustoFrete.Visibility = ViewStates.Visible;
					else
						this.GridLayout_CustoFrete.Visibility = ViewStates.Gone;
					#endregion

					#region Custo de Produto e Serviços
					if (containerCalcularValorItem?.ProdutoeServicos != null)
						this.GridLayout_ProdutoServicos.Visibility = ViewStates.Visible;
					else
						this.GridLayout_ProdutoServicos.Visibility = ViewStates.Gone;
					#endregion


					// The product entity is reattached to the item before it is shown and linked
					// to the order below.
					pvPedidoItem.ProdutoEntidade = produto;


					//max 2 casas decimais, usar o "Min" para caso preencher menos (cai no trunc pra baixo)
					int casasDecimaisPercentual =  2;
					// Inside this block casasDecimaisPercentual is the local 2, not the activity
					// setting, so the commercial discount percentages below use 2 decimals.
					ovTXT_PrecoTabela.Text = containerCalcularValorItem?.PrecoBase.ToNumero(casasDecimais);
					ovTXT_AcrescimoPercentual.Text = containerCalcularValorItem?.AcrescimoPercentual.ToNumero(2);
                    ovTXT_AcrescimoValor.Text = containerCalcularValorItem?.AcrescimoValor?.ToNumero(casasDecimais);
					ovTXT_DescontoOfertaPercentual.Text = containerCalcularValorItem?.DescontoOfertaPercentual.ToNumero(2);

					// If the entity has no commercial discount at all, the rule's figures are
					// shown. Otherwise the user's values are shown and copied into the container,
					// so later reads of the container use the entered discount.
					if (pvPedidoItem.DescontoComercialValor is null && pvPedidoItem.DescontoComercialPercentual is null)
					{
						ovTXT_DescontoComercialPercentual.Text = containerCalcularValorItem?.PercentualDescontoComercial.ToNumero(casasDecimaisPercentual, false, CortaValorCalculoEExibicaoPercentual);
						ovTXT_DescontoComercialValor.SetCasasDecimais(casasDecimais);
						ovTXT_DescontoComercialValor.Text = containerCalcularValorItem?.DescontoComercial.ToNumero(casasDecimais, false, CortaValorCalculoEExibicao);
						ovTXT_DescontoComercialValor.SetCasasDecimais(casasDecimais);
					}
					else
					{
						ovTXT_DescontoComercialPercentual.Text = pvPedidoItem.DescontoComercialPercentual.ToNumero(casasDecimaisPercentual, false, CortaValorCalculoEExibicaoPercentual);
						ovTXT_DescontoComercialValor.SetCasasDecimais(casasDecimais);
						ovTXT_DescontoComercialValor.Text = pvPedidoItem.DescontoComercialValor.ToNumero(casasDecimais, false, CortaValorCalculoEExibicao);
						ovTXT_DescontoComercialValor.SetCasasDecimais(casasDecimais);
						containerCalcularValorItem.PercentualDescontoComercial = pvPedidoItem.DescontoComercialPercentual;
						containerCalcularValorItem.DescontoComercial = pvPedidoItem.DescontoComercialValor;

					}

					// Punctuality and unconditional percentages are shown with 2 decimals and the
					// unconditional value with casasDecimais.
					ovTXT_DescontoPontualidadePercentual.Text = containerCalcularValorItem?.DescontoPontualidadePercentual.ToNumero(2);
					ovTXT_DescontoIncondicionalPercentual.Text = containerCalcularValorItem?.DescontoIncondicionalPercentual.ToNumero(2);
					ovTXT_DescontoIncondicionalValor.SetCasasDecimais(casasDecimais);
					ovTXT_DescontoIncondicionalValor.Text = containerCalcularValorItem?.ValorDescontoIncondicional.ToNumero(casasDecimais);

					
					// The offer discount is copied to the entity only when the rule gives a
					// positive value or percentage; zeros keep the previous values.
					if (containerCalcularValorItem.DescontoOfertaValor > 0 || containerCalcularValorItem.DescontoOfertaPercentual > 0)
					{
						pvPedidoItem.DescontoOfertaValor = containerCalcularValorItem.DescontoOfertaValor;
						pvPedidoItem.DescontoOfertaPercentual = containerCalcularValorItem.DescontoOfertaPercentual;
					}


					ovTXT_ValorUnitarioLiquidoItem.Text = containerCalcularValorItem.PrecoUnitarioLiquidoBase.ToNumero(casasDecimais);
					// The repasse field shows the net unit price minus the unmet cost margin.
					// Example: 100 - 7 = 93.
					ovTXT_RepasseValorManchete.Text = (containerCalcularValorItem.PrecoUnitarioLiquidoBase - containerCalcularValorItem.ValorMargemCustoNaoAtendido).ToNumero(casasDecimais);
					// Only when CalcularAltaAtualizarPreco is set are the entity's base prices,
					// price-table references and credit-free total refreshed. That total is net
					// base times quantity, for example 12.5 × 8 = 100.
					if (pvPedidoItem.CalcularAltaAtualizarPreco)
					{
						pvPedidoItem.PrecoBase = containerCalcularValorItem?.PrecoBase ?? pvPedidoItem.PrecoBase;
						pvPedidoItem.PrecoUnitarioLiquidoBase = containerCalcularValorItem?.PrecoUnitarioLiquidoBase ?? pvPedidoItem.PrecoUnitarioLiquidoBase;
						pvPedidoItem.ValorUnitarioLiquidoBase = containerCalcularValorItem?.PrecoUnitarioLiquidoBase ?? pvPedidoItem.ValorUnitarioLiquidoBase;
                        pvPedidoItem.ValorTotalLiquidoSemCreditos = pvPedidoItem.ValorUnitarioLiquidoBase * pvPedidoItem.Quantidade;
						pvPedidoItem.IDPVTabelaPreco = pvTabelaPrecoItem?.IDPVTabelaPreco;
						pvPedidoItem.PVTabelaPrecoEntidade = pvTabelaPreco;
						pvPedidoItem.IDPVTabelaPrecoItem = pvTabelaPrecoItem?.IDPVTabelaPrecoItem;
					}

					// A zero unit cost falls back to the rule's base price.
					if (pvPedidoItem.ValorUnitarioCustoUnitarioProduto == 0)
						pvPedidoItem.ValorUnitarioCustoUnitarioProduto = containerCalcularValorItem?.PrecoBase ?? 0;

					#region Incluso 09/03/2022 quando precisa atribuir novamente o valor unitario. Como no caso do Forçar preco Tabela e tb a edicao manual do preco tabela caso 
					//edicao manual agora sendo ligada pela flag pvPedidoItem.IsPrecoManual 
					if (ConfigAppSingleton.getInstance().Configuracoes.ManterValorLiquidoDoItemEmContax2 && calcularFrete && alterouValorUnitarioItem && pvPedidoItem.ValorPorTonelada > containerCalcularValorItem.PrecoUnitarioLiquidoBase && pvPedidoItem.ValorUnitarioCustoUnitarioProduto != containerCalcularValorItem.PrecoUnitarioLiquidoBase)
					{
						decimal n;
						if (decimal.TryParse(ovTXT_Quantidade.Text, out n) && n != 0m)
						{
							ovTXT_Quantidade.Text = (containerCalcularValorItem.ValorTotalLiquido / ovTXT_Quantidade.Text.ToDecimal()).ToNumero(casasDecimais);
						}

						// When the setting and all the price conditions hold, both net totals are
						// set to the gross total, and the activity flag records that this
						// adjustment was made.
						pvPedidoItem.ValorTotalLiquidoSemCreditos = pvPedidoItem.ValorTotalBruto;
						pvPedidoItem.ValorTotalLiquido = pvPedidoItem.ValorTotalBruto;

						alterouTotalLiquidoDoItemEmContax2 = true;
					}
					#endregion

					#region Verificação de itens bonificados zerando o valor do frete, pois o mesmo não pode sofrer alterações

					// A zero net total disables freight calculation before the freight call that
					// follows this block.
					if (pvPedidoItem.ValorTotalLiquido == 0)
					{
						DesabilitarCalculoFrete();
					}
					#endregion

					// Links the item's product to the order once the item holds its final values.
					AssociarProdutoItemEntidadeAoPedido(pvPedidoItem.ProdutoEntidade);
				}

				//poderia ir pra dentro do if acima mas no CalculoValorFrete eh feito verificacao pra nao is duplicado, mas caso nao forcado eh importante ter sempre a chamada pra ter recalculo do valor do frete nos casos que envolve o 
				//desconto do frete no  FOB.
				this.CalcularValorFrete(calcularFrete);

                #region Calcular Previsão Pis/Cofins
                var precoBase = (PrecoBase != 0) ? PrecoBase : ovTXT_PrecoTabela.Text.ToDecimal().GetValueOrDefault();
                // The PIS/COFINS parameters are built from a clone of the item, so the builder
                // works on a copy and not on the entity being edited.
                CRM.Entidades.entidades.PVPedidoItem pvPedidoItemClone = (CRM.Entidades.entidades.PVPedidoItem)PVPedidoItemBO.ClonarEntidade(pvPedidoItem, new CRM.Entidades.entidades.PVPedidoItem()) as CRM.Entidades.entidades.PVPedidoItem;

                PVPedidoPisCofinsBuilder pvPedidoPisCofinsBuilder = new PVPedidoPisCofinsBuilder();
                // The parameters combine the cloned item, the order and the price table; the
                // legislation controller returns the PIS and COFINS percentages as a pair, either
                // of which may be null.
                Dictionary<string, object> parametrosPisCofins = pvPedidoPisCofinsBuilder.GetParameterPisCofins(pvPedidoItemClone, PVPedidoController.pvPedido, pvTabelaPreco);
                (decimal?, decimal?) percentuaisPisCofinsFinal = LegislacaoController.CalculaPisCofins(parametrosPisCofins);


                decimal? percentualPis = percentuaisPisCofinsFinal.Item1;
                decimal? percentualCofins = percentuaisPisCofinsFinal.Item2;

                // A null percentage is stored as 0, and a tax is computed only for a positive
                // percentage. Example: net total 1000 with PIS 1.65% gives 16.5, and COFINS 7.6%
                // gives 76.
                pvPedidoItem.PercentualPis = percentualPis.GetValueOrDefault();
                pvPedidoItem.PercentualCOFINS = percentualCofins.GetValueOrDefault();
                pvPedidoItem.ImpostoPIS = percentualPis.GetValueOrDefault() > 0 ? (pvPedidoItem.ValorTotalLiquido * (percentualPis.GetValueOrDefault() / 100)) : 0;
                pvPedidoItem.ImpostoCOFINS = percentualCofins.GetValueOrDefault() > 0 ? (pvPedidoItem.ValorTotalLiquido * (percentualCofins.GetValueOrDefault() / 100)) : 0;
                #endregion


                // A rule error left by any call above is thrown only now, after freight and taxes
                // have already been written to the entity.
                if (!String.IsNullOrEmpty(PVPedidoItemBO.MensagemErro))
                {
                    throw new RegraViolationException(PVPedidoItemBO.MensagemErro);
                }

                // The unit price text is parsed with decimal.Parse and written back through
                // FormatarMoedaDecimal; text that does not parse throws here.
                ovTXT_ValorUnitarioItem.Text = PVPedidoItemBO.FormatarMoedaDecimal(decimal.Parse(ovTXT_ValorUnitarioItem.Text)).ToString();

                #region workcell cálculo de comissões do pedido
                // The order-level commissions fill the item fields only when a field reads as
                // zero. An empty field gives null, which does not equal 0, so it is left empty.
                // Both fields use the activity's casasDecimaisPercentual.
                if (PVPedidoController.pvPedido.Comissao1 > 0 && ovTXT_Comissao1.Text.ToDecimal() == 0)
                {
                    ovTXT_Comissao1.Text = PVPedidoController.pvPedido.Comissao1.ToNumero(casasDecimaisPercentual, false, CortaValorCalculoEExibicaoPercentual);
                }
                if (PVPedidoController.pvPedido.Comissao2 > 0 && ovTXT_Comissao2.Text.ToDecimal() == 0)
                {
                    ovTXT_Comissao2.Text = PVPedidoController.pvPedido.Comissao2.ToNumero(casasDecimaisPercentual, false, CortaValorCalculoEExibicaoPercentual);
                }
                #endregion

                // Commission is calculated last so that it sees the item total and the fields as
                // updated above.
                await CalculaComissao();
            }
        }
    }
}
