/*
 * Sets up the order-item screen's form: which rows show, which fields are required or editable,
 * and the selector objects rebuilt from the order item being edited.
 * VerificaConfiguracaPedidoMultiselecao finds the product's class and uses it to look up the
 * multi-selection configuration, which shows or hides delivery forecast, sale type, order type,
 * irrigation and agronomic prescription rows. InicializaSeletores fills the screen's shared fields
 * (produto, itemTabelaPreco, agente, safra and the type objects) from itemPedido.
 * ControlarComponentes applies system parameters and order rules to visibility and enabled state.
 * Both VerificaConfiguracaPedidoMultiselecao and ControlarComponentes end by calling
 * fv.PrepareValidation after changing flags; ControlarComponentes reuses the FormElements already
 * stored rather than collecting them again.
 */
using com.pelnedex.crm.activities.pedido;
using System;
using System.Linq;
using System.Collections.Generic;

using Android;
using Android.App;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Content.PM;
using Android.Content;
using Android.Graphics;
using Android.Provider;
using Android.Database;
using Android.Media;
using Android.Webkit;


using CRM.Entidades;
using CRM.Entidades.enums;
using CRM.DAO;

using CRM.Entidades.entidades;
using CRM.Regras;
using CRM.Regras.regras;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.itemtabelapreco;
using com.pelnedex.crm.domain.pedido;
using com.pelnedex.crm.domain.parceiro;
using com.pelnedex.crm.domain.safra;
using com.pelnedex.crm.arquitetura.regras.pedido;
using com.pelnedex.crm.domain.usuariofilial;
using com.pelnedex.crm.arquitetura.repository.usuariofilial;
using com.pelnedex.crm.domain.agente;
using com.pelnedex.crm.arquitetura.seletores;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.repository.parceiro;
using Agente = com.pelnedex.crm.domain.agente.Agente;
using Safra = com.pelnedex.crm.domain.safra.Safra;

namespace com.pelnedex.crm.activities.pedido
{
    public partial class PedidoItensActivity : CRMActivity
    {
        /// <summary>
        /// Each of the five sections below uses the same lookup. When ConfiguradorMulti is null, or
        /// no class is found for the product, nothing is changed. The rows then keep whatever
        /// visibility and required flags they already had, and only validation is prepared again.
        /// </summary>
        private void VerificaConfiguracaPedidoMultiselecao()
        {
            //IDProduto
            var idProduto = 0L;
            // The loaded product takes precedence over the order item's product. When both are
            // null, idProduto stays 0 and the class is looked up for 0.
            if (produto != null)
            {
                idProduto = produto.idProduto;
            }
            else if (itemPedido != null)
            {
                idProduto = itemPedido.idProduto;
            }

            //IDClasseHierarquia
            var classeHierarquia = new ClasseDeProdutoBO().GetByProduto(idProduto);

            //Verifical se existe alguma config e atualiza o field
            if (ConfiguradorMulti != null && classeHierarquia != null)
            {
                //Previsão de Entrega
                var classesHierarquiaPrevisaoEntrega = ConfiguradorMulti.ListPrevisaoEntrega.SelectMany(x => x.ListIDClassesHierarquiaInferiores).Where(y => y == classeHierarquia.IDClasseDeProduto).FirstOrDefault();
                // Combined with the line above, this picks the first configuration whose list
                // contains the product's class ID. When no list contains it, the first query
                // yields the element type's default value, and this query then searches for that
                // value instead.
                var configPrevisaoEntrega = ConfiguradorMulti.ListPrevisaoEntrega.Where(x => x.ListIDClassesHierarquiaInferiores.Contains(classesHierarquiaPrevisaoEntrega)).FirstOrDefault();
                // A configuration counts only while it has no end date or its end date is today or
                // later. For example, one ending today still shows the row.
                if (configPrevisaoEntrega != null && (configPrevisaoEntrega.DataFimVigencia == null || configPrevisaoEntrega.DataFimVigencia >= DateTime.Today))
                {
                    // A matching configuration always shows the row. Its Obrigatoriedade only
                    // decides whether the field must be filled.
                    ovTR_DataPrevisaoEntrega.Visibility = ViewStates.Visible;
                    if (configPrevisaoEntrega.Obrigatoriedade == ConfiguracaoPedidoMultiSelecao.Obrigatorio)
                    {
                        ovTXT_DataPrevisaoDeEntrega.attr_isRequired = true;
                    }
                    else
                    {
                        ovTXT_DataPrevisaoDeEntrega.attr_isRequired = false;
                    }
                }
                else
                {
                    // Hiding the row also clears the required flag, so validation cannot demand a
                    // field the user cannot see.
                    ovTR_DataPrevisaoEntrega.Visibility = ViewStates.Gone;
                    ovTXT_DataPrevisaoDeEntrega.attr_isRequired = false;
                }

                //Tipo de Venda
                var classesHierarquiaTipoDeVenda = ConfiguradorMulti.ListTipoDeVenda.SelectMany(x => x.ListIDClassesHierarquiaInferiores).Where(y => y == classeHierarquia.IDClasseDeProduto).FirstOrDefault();
                var configTipoVenda = ConfiguradorMulti.ListTipoDeVenda.Where(x => x.ListIDClassesHierarquiaInferiores.Contains(classesHierarquiaTipoDeVenda)).FirstOrDefault();
                if (configTipoVenda != null && (configTipoVenda.DataFimVigencia == null || configTipoVenda.DataFimVigencia >= DateTime.Today))
                {
                    ovTR_TipoDeVenda.Visibility = ViewStates.Visible;
                    if (configTipoVenda.Obrigatoriedade == ConfiguracaoPedidoMultiSelecao.Obrigatorio)
                    {
                        ovTXT_TipoDeVenda.attr_isRequired = true;
                    }
                    else
                    {
                        ovTXT_TipoDeVenda.attr_isRequired = false;
                    }
                }
                else
                {
                    ovTR_TipoDeVenda.Visibility = ViewStates.Gone;
                    ovTXT_TipoDeVenda.attr_isRequired = false;
                }

                //Tipo de Ordem
                var classesHierarquiaTipoDeOrdem = ConfiguradorMulti.ListTipoDeOrdem.SelectMany(x => x.ListIDClassesHierarquiaInferiores).Where(y => y == classeHierarquia.IDClasseDeProduto).FirstOrDefault();
                var configTipoOrdem = ConfiguradorMulti.ListTipoDeOrdem.Where(x => x.ListIDClassesHierarquiaInferiores.Contains(classesHierarquiaTipoDeOrdem)).FirstOrDefault();
                if (configTipoOrdem != null && (configTipoOrdem.DataFimVigencia == null || configTipoOrdem.DataFimVigencia >= DateTime.Today))
                {
                    ovTR_TipoDeOrdem.Visibility = ViewStates.Visible;
                    if (configTipoOrdem.Obrigatoriedade == ConfiguracaoPedidoMultiSelecao.Obrigatorio)
                    {
                        ovTXT_TipoDeOrdem.attr_isRequired = true;
                    }
                    else
                    {
                        ovTXT_TipoDeOrdem.attr_isRequired = false;
                    }
                }
                else
                {
                    ovTR_TipoDeOrdem.Visibility = ViewStates.Gone;
                    ovTXT_TipoDeOrdem.attr_isRequired = false;
                }

                //Irrigação
                var classesHierarquiaIrrigacao = ConfiguradorMulti.ListIrrigacao.SelectMany(x => x.ListIDClassesHierarquiaInferiores).Where(y => y == classeHierarquia.IDClasseDeProduto).FirstOrDefault();
                var configIrrigacao = ConfiguradorMulti.ListIrrigacao.Where(x => x.ListIDClassesHierarquiaInferiores.Contains(classesHierarquiaIrrigacao)).FirstOrDefault();
                if (configIrrigacao != null && (configIrrigacao.DataFimVigencia == null || configIrrigacao.DataFimVigencia >= DateTime.Today))
                {
                    // The irrigation configuration drives three rows together: professional type,
                    // project number and professional name. All three share a single required
                    // flag.
                    ovTR_TipoDeProfissional.Visibility = ViewStates.Visible;
                    ovTR_NumeroDoProjeto.Visibility = ViewStates.Visible;
                    ovTR_NomeDoProfissional.Visibility = ViewStates.Visible;

                    if (configIrrigacao.Obrigatoriedade == ConfiguracaoPedidoMultiSelecao.Obrigatorio)
                    {
                        ovTXT_TipoDeProfissional.attr_isRequired = true;
                        ovTXT_NumeroDoProjeto.attr_isRequired = true;
                        ovTXT_NomeDoProfissional.attr_isRequired = true;
                    }
                    else
                    {
                        ovTXT_TipoDeProfissional.attr_isRequired = false;
                        ovTXT_NumeroDoProjeto.attr_isRequired = false;
                        ovTXT_NomeDoProfissional.attr_isRequired = false;
                    }
                }
                else
                {
                    ovTR_TipoDeProfissional.Visibility = ViewStates.Gone;
                    ovTR_NumeroDoProjeto.Visibility = ViewStates.Gone;
                    ovTR_NomeDoProfissional.Visibility = ViewStates.Gone;
                    ovTXT_TipoDeProfissional.attr_isRequired = false;
                    ovTXT_NumeroDoProjeto.attr_isRequired = false;
                    ovTXT_NomeDoProfissional.attr_isRequired = false;
                }

                //Receituário Agronômico
                var classesHierarquiaReceituarioAgronomico = ConfiguradorMulti.ListReceituarioAgronomico.SelectMany(x => x.ListIDClassesHierarquiaInferiores).Where(y => y == classeHierarquia.IDClasseDeProduto).FirstOrDefault();
                var configReceituarioAgronomico = ConfiguradorMulti.ListReceituarioAgronomico.Where(x => x.ListIDClassesHierarquiaInferiores.Contains(classesHierarquiaReceituarioAgronomico)).FirstOrDefault();
                if (configReceituarioAgronomico != null && (configReceituarioAgronomico.DataFimVigencia == null || configReceituarioAgronomico.DataFimVigencia >= DateTime.Today))
                {
                    ovTR_ReceituarioAgronomico.Visibility = ViewStates.Visible;
                    if (configReceituarioAgronomico.Obrigatoriedade == ConfiguracaoPedidoMultiSelecao.Obrigatorio)
                    {
                        ovTXT_ReceituarioAgronomico.attr_isRequired = true;
                    }
                    else
                    {
                        ovTXT_ReceituarioAgronomico.attr_isRequired = false;
                    }
                }
                else
                {
                    ovTR_ReceituarioAgronomico.Visibility = ViewStates.Gone;
                    ovTXT_ReceituarioAgronomico.attr_isRequired = false;
                }
            }

            // Collects the form elements again from the parent layout and prepares validation
            // after the required flags above are set. Validation therefore reflects the current
            // configuration.
            FormElements = el.ItensMenu(ovTL_Parent);
            fv.PrepareValidation(FormElements);
        }

        /// <summary>
        /// Needs itemPedido to be set and produtoDAO.GetPorID to return a product, since both are
        /// dereferenced right away. It overwrites the loaded product's freight, weight,
        /// origin-branch and industrialized values with those stored on the order item.
        /// </summary>
        private void InicializaSeletores()
        {
            produto = produtoDAO.GetPorID(itemPedido.idProduto);
            produto.peso = itemPedido.peso;
            produto.industrializado = itemPedido.industrializado;
            produto.tipoFrete = itemPedido.TipoFrete;
            produto.idFilialOrigem = itemPedido.idFilialOrigem;
            produto.filialOrigem = itemPedido.filialOrigem;            

            // When the item has no price-table ID, the lookup is skipped and itemTabelaPreco keeps
            // its current value.
            if (itemPedido.idItemTabelaDePreco != null)
            {
                itemTabelaPreco = SeletorRepository.TabelaPrecoPorProduto(produto.idProduto).Where(s => s.IDItemTabelaDePreco == itemPedido.idItemTabelaDePreco.Value).FirstOrDefault();
            }
            if (itemTabelaPreco == null)
            {
                // The price-table item no longer appears among the product's tables. A placeholder
                // carrying only the stored ID and description is built so the selector can still
                // show the saved choice.
                if (itemPedido.idItemTabelaDePreco != null)
                {
                    itemTabelaPreco = new ItemTabelaPreco();
                    itemTabelaPreco.IDItemTabelaDePreco = itemPedido.idItemTabelaDePreco.Value;
                    itemTabelaPreco.descricao = itemPedido.itemTabelaDePreco;
                }
            }
            else if (isParceiroAssociado)
            {
                // For an associated partner, a price-table item that was found has its price
                // replaced by the cooperative price.
                itemTabelaPreco.preco = itemTabelaPreco.precoCooperado;
            }
            agente = new Agente();
            // Each missing ID becomes -1 on the selector object, with its description copied from
            // the order item. The same pattern applies to safra and to the sale, order,
            // professional and payment types below.
            agente.idAgente = itemPedido.idAgente.HasValue ? itemPedido.idAgente.GetValueOrDefault() : -1;
            agente.nome = itemPedido.agente;
            safra = new Safra();
            safra.idSafra = itemPedido.idSafra.HasValue ? itemPedido.idSafra.GetValueOrDefault() : -1;
            safra.descricao = itemPedido.safra;
            tipoDeVenda = new CRM.Entidades.entidades.TipoDeVenda();
            tipoDeVenda.IdTipoDeVenda = itemPedido.IDTipoDeVenda.HasValue ? itemPedido.IDTipoDeVenda.GetValueOrDefault() : -1;
            tipoDeVenda.Descricao = itemPedido.DescricaoTipoDeVenda;
            tipoDeOrdem = new CRM.Entidades.entidades.TipoDeOrdem();
            tipoDeOrdem.IdTipoDeOrdem = itemPedido.IDTipoDeOrdem.HasValue ? itemPedido.IDTipoDeOrdem.GetValueOrDefault() : -1;
            tipoDeOrdem.Descricao = itemPedido.DescricaoTipoDeOrdem;
            tipoDeProfissional = new CRM.Entidades.entidades.TipoDeProfissional();
            tipoDeProfissional.IdTipoDeProfissional = itemPedido.IDTipoDeProfissional.HasValue ? itemPedido.IDTipoDeProfissional.GetValueOrDefault() : -1;
            tipoDeProfissional.Descricao = itemPedido.DescricaoTipoDeProfissional;
            tipoDePagamento = new CRM.Entidades.entidades.TipoDePagamento();
            tipoDePagamento.IdTipoDePagamento = itemPedido.IDTipoDePagamento.HasValue ? itemPedido.IDTipoDePagamento.GetValueOrDefault() : -1;
            tipoDePagamento.Descricao = itemPedido.DescricaoTipoDePagamento;
            filialDeEntrega = usuarioFilialDAO.GetPorIDFilial(itemPedido.idFilialEntrega);

            // Runs last, after filialDeEntrega has been loaded for the item's delivery branch.
            selecionaFilialEntrega();
        }

        private void ControlarComponentes()
        {
            // A missing parameter is treated as "0", so commission is hidden unless the parameter
            // is explicitly set to something other than "0". The discount check below works the
            // same way.
            if ("0".Equals(DataUtils.GetParameterValue("EXIBIR_COMISSAO_NO_PEDIDO") ?? "0"))
            {
                ovTR_Comissao.Visibility = ViewStates.Gone;
            }
            if ("0".Equals(DataUtils.GetParameterValue("EXIBIR_DESCONTO_RS_PEDIDO") ?? "0"))
            {
                ovTR_Desconto.Visibility = ViewStates.Gone;
                ovTR_TotalSemDesconto.Visibility = ViewStates.Gone;
            }

            var recebe = false;

            // Award fields depend on the first partner returned for the attendance's partner ID.
            // When none is found, recebe stays false.
            var p = parceiroDAO.findParceirosDoUsuario(RegraAtendimento.atendimento.idParceiro).FirstOrDefault();
            if (p != null)
                recebe = p.recebePremiacao;

            controlaCamposPremiacao(recebe);

            // The delivery date is editable only when this parameter is "1". A missing parameter
            // leaves it disabled.
            if ((DataUtils.GetParameterValue("PERMITIR_ALTERACAO_DATAENTREGA_ITEMPEDIDO") ?? "0").Equals("1"))
            {
                ovTXT_DataDeEntrega.Enabled = true;
            }
            else
            {
                ovTXT_DataDeEntrega.Enabled = false;
            }

            // Agent and agent-commission rows are hidden when no agents exist at all.
            if (!agenteDAO.ExisteAgentes())
            {
                ovTR_Agente.Visibility = ViewStates.Gone;
                ovTR_ValorComissaoAgente.Visibility = ViewStates.Gone;
            }

            if ((DataUtils.GetParameterValue("EXIBIR_CAMPO_PERCENTUALDESCONTOFORNECEDOR_ITEMPEDIDO", false) ?? "0").Equals("1"))
            {
                ovLL_PercentualDescontoFornecedor.Visibility = ViewStates.Visible;
                deveValidarDescontos = true;
            }
            else if (!string.IsNullOrEmpty(ovTXT_PercentualDescontoFornecedor.Text))
            {
                // The parameter is off, but the item already carries a supplier discount. The row
                // is shown read-only so the stored value stays visible.
                ovLL_PercentualDescontoFornecedor.Visibility = ViewStates.Visible;
                ovTXT_PercentualDescontoFornecedor.Enabled = false;
            }
            if ((DataUtils.GetParameterValue("EXIBIR_CAMPO_PERCENTUALDESCONTOADICIONAL_ITEMPEDIDO", false) ?? "0").Equals("1"))
            {
                ovLL_PercentualDescontoAdicional.Visibility = ViewStates.Visible;
                if (ovLL_PercentualDescontoFornecedor.Visibility == ViewStates.Gone)
                {
                    ovLL_PercentualDescontoAdicional.LayoutParameters = new TableRow.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 1);
                }
                deveValidarDescontos = true;
            }
            else
            {
                if (ovLL_PercentualDescontoFornecedor.Visibility == ViewStates.Visible)
                {
                    ovLL_PercentualDescontoFornecedor.LayoutParameters = new TableRow.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 1);
                }
                if (!string.IsNullOrEmpty(ovTXT_PercentualDescontoAdicional.Text))
                {
                    ovLL_PercentualDescontoFornecedor.Visibility = ViewStates.Visible;
                    ovTXT_PercentualDescontoAdicional.Enabled = false;
                }
            }

            // Discount validation is switched off whenever
            // RegraPedido.descontoSobreValorLiquidoUnitario is true, even if a parameter above
            // enabled it.
            deveValidarDescontos = deveValidarDescontos && !RegraPedido.descontoSobreValorLiquidoUnitario;

            //valida se o pedido possui itens industrializados            
            if (RegraPedido.pedido.listItemPedido != null && RegraPedido.pedido.listItemPedido.Count > 0)
            {
                // Entered when freight is not charged on FOB industrialized products or the order
                // is CIF. Otherwise the branch at 326 applies, which needs at least one
                // non-industrialized item. When the order has no items, the delivery-branch
                // field's enabled state is left as it was.
                if (RegraPedido.VALOR_FRETE_NO_PRODUTO_INDUSTRIALIZADO_FRETE_FOB == false || RegraPedido.pedido.freteCif)
                {
                    if (RegraPedido.pedido.listItemPedido.OrderBy(s => s.idItemPedido).FirstOrDefault() != null)
                    {
                        // Unlike the other parameters, a missing value here defaults to "1", which
                        // allows the change. When allowed, the field is enabled only if the
                        // attendance does not restrict the delivery branch and
                        // permiteAlteracaoFilialEntrega is true.
                        if ((DataUtils.GetParameterValue("PERMITIR_ALTERACAO_FILIALENTREGA_ITEMPEDIDO") ?? "1").Equals("0"))
                        {
                            ovTXT_FilialDeEntrega.Enabled = false;
                        }
                        else
                        {
                            ovTXT_FilialDeEntrega.Enabled = !RegraAtendimento.restringeFilialEntrega && permiteAlteracaoFilialEntrega;
                        }
                    }
                }
                //Quando algum item não for INDUSTRIALIZADO, a filial de entrega pode sofrer alteração
                else if (RegraPedido.pedido.listItemPedido.OrderBy(s => s.idItemPedido).Where(x => x.industrializado == false).FirstOrDefault() != null)
                {
                    if ((DataUtils.GetParameterValue("PERMITIR_ALTERACAO_FILIALENTREGA_ITEMPEDIDO") ?? "1").Equals("0"))
                    {
                        ovTXT_FilialDeEntrega.Enabled = false;
                    }
                    else
                    {
                        ovTXT_FilialDeEntrega.Enabled = !RegraAtendimento.restringeFilialEntrega && permiteAlteracaoFilialEntrega;
                    }
                }
            }

            if ((DataUtils.GetParameterValue("OCULTAR_OBSERVACAO_ITEMPEDIDO", true) ?? "0").Equals("1"))
            {
                ovTR_Observacao.Visibility = ViewStates.Gone;
            }

            // The label's format string receives the configured branch nomenclature, so the label
            // follows whatever term the context uses for branches.
            ovTV_FilialDeEntrega.Text = string.Format(GetString(Resource.String.OVCRM_LABEL_FILIALDEENTREGA_ITEMPEDIDO), MobileContext.Instance.getNomenclaturaFilial(GetString(Resource.String.OVCRM_FILIAIS_NOMENCLATURA)));

            // A new item whose delivery date is locked, required and still empty is prefilled with
            // the context's current date in short date format.
            if (itemPedido.novo && !ovTXT_DataDeEntrega.Enabled)
            {
                if (itemPedido.dataEntrega == null && string.IsNullOrEmpty(ovTXT_DataDeEntrega.Text) && ovTXT_DataDeEntrega.attr_isRequired)
                {
                    ovTXT_DataDeEntrega.Text = Contexto.Instance.DataHoraAtual.ToShortDateString();
                }
            }

            // With no saved delivery date, a product class flagged InformarDataEntregaManual
            // clears the field, overriding the prefill above. The product's own flag is checked
            // only when the class does not set it. A null produto queries with ID -1.
            if (itemPedido.dataEntrega == null)
            {
                if (new ClasseDeProdutoBO().GetByProduto(produto?.idProduto ?? -1)?.InformarDataEntregaManual ?? false)
                {
                    ovTXT_DataDeEntrega.Text = string.Empty;
                }
                else if (new ProdutoBO().Get(produto?.idProduto ?? -1)?.InformarDataEntregaManual ?? false)
                {
                    ovTXT_DataDeEntrega.Text = string.Empty;
                }
            }

            controlaCampoTabelaDePreco();
            controlaCampoDistanciaEntreFilialEntregaEFilialContexto();
            controlaCampoValorFreteUnitario();

            // Prepares validation again on the stored FormElements so the required and enabled
            // changes above are taken into account.
            fv.PrepareValidation(FormElements);

            // Runs last, so disabling every component under the parent overrides any field enabled
            // earlier when the order cannot be edited.
            if (!RegraPedido.PedidoPodeSerEditado())
            {
                el.SetEnableAll(ovTL_Parent, false);
            }
        }
    }
}
