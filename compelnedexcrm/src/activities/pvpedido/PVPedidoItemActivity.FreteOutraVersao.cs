/*
 * Recomputes the freight of the order item being edited. When the item has a negotiated per-unit
 * freight, the negotiated unit freight is taken as is or multiplied by the typed quantity,
 * depending on the negotiation configuration. Otherwise, when the negotiation uses unit freight
 * and a price table is loaded, item fields are filled from the screen, a default distance, a
 * single current freight table and a delivery branch. The business layer then calculates the
 * freight, which is stored on the item and shown in the freight field.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters;
using com.pelnedex.crm.utils;
using CRM.DAO;
using CRM.Entidades;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras.regras;
using System;
using System.Threading.Tasks;

namespace com.pelnedex.crm.activities.pvpedido
{
    public partial class PVPedidoItemActivity : CRMActivity
    {
        private async Task AtualizarFreteAsync()
        {
            if (pvPedidoItem.FreteValorPorUnidadeNegociado != null)
            {
                // Example: 2.50 negotiated per unit with quantity "10" and a setting other than
                // PORUNIDAE gives 25.00. An empty or unparseable quantity counts as 0.
                pvPedidoItem.FreteValorUnitarioNegociado = PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.ValorUnitarioFreteNegociado == PVValorUnitárioFreteNegociado.PORUNIDAE ? pvPedidoItem.FreteValorPorUnidadeNegociado : pvPedidoItem.FreteValorPorUnidadeNegociado * (ovTXT_Quantidade.Text.ToDecimal() ?? 0);
            }

            //Verificar se pode calcular o valor de frete por 'Valor unitario por KM' ou 'Valor unitario por KGxKM':
            if (PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.UtilizaFreteTipo == PVUtilizaFreteTipo.UNITARIO && pvTabelaPreco != null && pvPedidoItem.FreteValorPorUnidadeNegociado == null)
            {
                pvPedidoItem.Quantidade = ovTXT_Quantidade.Text.ToDecimal() ?? 0;
                pvPedidoItem.ValorTotal = valorTotalItem - (decimal)(pvPedidoItem.FreteValorUnitarioCalculado ?? 0);
                pvPedidoItem.ProdutoEntidade = produto;
                // -1 stands for "no product" when produto is null.
                pvPedidoItem.IDProduto = produto?.IDProduto ?? -1;

                if (pvPedidoItem.FreteDistanciaKm == null)
                {
                    // An item that already has a distance keeps it.
                    await PVPedidoItemBO.AtribuiDistanciaPadraoAsync(pvPedidoItem);
                }
                
                if(configuradorGeralDePedido.UtilizarTipoFretePor == ConfiguradorGeralDePedidoTipoFreteEnum.TIPOPRODUTO)
                {
                    if (pvPedidoItem.ProdutoEntidade != null)
                    {
                        // The lookup is keyed by the product's freight type, and PVPedidoEntidade
                        // must not be null here.
                        var tabelaPrecoFretes = await new TabelaPrecoFreteBO()
                                       .GetVigentesByTabelaPrecoAsync(
                                        pvTabelaPreco.IDPVTabelaPreco, pvPedidoItem.PVPedidoEntidade.IDPVMoeda, pvPedidoItem.ProdutoEntidade.TipoFrete);
                        // The freight table is assigned only when exactly one current table
                        // exists. With zero or several, IDTabelaPrecoFrete keeps its previous
                        // value.
                        if (tabelaPrecoFretes.Count == 1 && PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.UtilizaFreteTipo == PVUtilizaFreteTipo.UNITARIO)
                            pvPedidoItem.IDTabelaPrecoFrete = tabelaPrecoFretes[0].IDTabelaPrecoFrete;
                    }
                }
                else
                {
                    // In this branch the lookup uses the product ID or the product class instead
                    // of the freight type.
                    var tabelaPrecoFretes = await new TabelaPrecoFreteBO()
                        .GetVigentesByTabelaPrecoEProdutoOuClasseAsync(
                        pvTabelaPreco.IDPVTabelaPreco, pvPedidoItem.IDProduto, pvPedidoItem.IDClasseDeProduto, pvPedidoItem.PVPedidoEntidade.IDPVMoeda);
                    if (tabelaPrecoFretes.Count == 1 && PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.UtilizaFreteTipo == PVUtilizaFreteTipo.UNITARIO)
                        pvPedidoItem.IDTabelaPrecoFrete = tabelaPrecoFretes[0].IDTabelaPrecoFrete;
                }

                // An item that already has a delivery branch keeps it. REDESPACHO uses the context
                // branch. FOB uses the product's origin branch when freight is charged and that
                // origin is known, and the context branch otherwise. Other freight types leave the
                // branch null.
                if (pvPedidoItem.FilialEntregaEntidade == null)
                {
                    switch (PVPedidoController.pvPedido.PVFreteTipo)
                    {
                        case PVFreteTipo.REDESPACHO:
                            pvPedidoItem.FilialEntregaEntidade = await FilialBO.GetAsync(Contexto.Instance.IDFilial);
                            break;
                        case PVFreteTipo.FOB:
                            if (PVPedidoController.PedidoFobComCobrancaFrete(pvPedidoItem.ProdutoEntidade) && pvPedidoItem.ProdutoEntidade?.IDFilialOrigem != null)
                            {
                                pvPedidoItem.FilialEntregaEntidade = await FilialBO.GetAsync(pvPedidoItem.ProdutoEntidade.IDFilialOrigem.Value);
                            }
                            else
                            {
                                pvPedidoItem.FilialEntregaEntidade = await FilialBO.GetAsync(Contexto.Instance.IDFilial);
                            }
                            break;
                        default:
                            break;
                    }
                }
                // A null branch becomes -1.
                pvPedidoItem.IDFilialEntrega = pvPedidoItem.FilialEntregaEntidade?.IDFilial ?? -1;
                // Records the branch ID used for this calculation in IDFilialEntregaOld.
                IDFilialEntregaOld = pvPedidoItem.IDFilialEntrega;
               
                var valorFrete = await DroidUtils.EditText(() => PVPedidoItemBO.GetValorFreteCalculadoAsync(PVPedidoController.pvPedido, pvPedidoItem), ovTXT_ValorFreteItem, false);
                pvPedidoItem.FreteValorUnitarioCalculado = valorFrete;
                // The value is formatted with casasDecimais, and a null result sets the text to
                // null.
                ovTXT_ValorFreteItem.Text = valorFrete?.ToNumero(casasDecimais);
            }
        }
    }
}
