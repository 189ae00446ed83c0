using Android.OS;
using CRM.Regras.regras;

namespace com.pelnedex.crm.activities.pvpedido
{
    /// <summary>
    /// The item screen's start: the layout holding every field the other pieces look up, the
    /// order configuration, the handlers those pieces write, the form validation, and the first
    /// fill (the item's product when it has one, otherwise the automatic season and class picks).
    /// The item itself is the static pvPedidoItem set by the caller; the extra "DesativarCampos" or
    /// the order's view mode open it read-only.
    /// </summary>
    public partial class PVPedidoItemActivity : CRMActivity
    {
        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.activity_pvpedido_item);

            ModoVisualizacaoItem = PVPedidoController.ModoVisualizacao || Intent.GetBooleanExtra("DesativarCampos", false);
            configuradorGeralDePedido = await new ConfiguradorGeralDePedidoBO().GetByIDGrupoEmpresarialAsync();

            ovTXT_Grupo.Click += OvTXT_Grupo_Click;
            ovTXT_Marca.Click += OvTXT_Marca_Click;
            ovTXT_Linha.Click += OvTXT_Linha_Click;
            ovTXT_Familia.Click += OvTXT_Familia_Click;
            ovTXT_ClasseDeProduto.Click += OvTXT_ClasseDeProduto_Click;
            ovTXT_Produto.Click += OvTXT_Produto_Click;
            ovTXT_TabelaPreco.Click += OvTXT_TabelaPreco_Click;
            ovTXT_CampanhaOferta.Click += OvTXT_CampanhaOferta_Click;
            ovTXT_Cultura.Click += OvTXT_Cultura_Click;
            ovTXT_Safra.Click += OvTXT_Safra_Click;
            ovTXT_Agente.Click += OvTXT_Agente_Click;
            ovBT_Mais.Click += OvBT_Mais_Click;
            ovBT_Menos.Click += OvBT_Menos_Click;
            ovBTN_InformacoesDeEntrega.Click += ovBTN_InformacoesDeEntrega_Click;
            ovTXT_Quantidade.FocusChange += OvTXT_Quantidade_FocusChange;
            ovTXT_ValorUnitarioItem.FocusChange += OvTXT_ValorUnitarioItem_FocusChange;
            ovTXT_AcrescimoPercentual.FocusChange += OvTXT_AcrescimoPercentual_FocusChange;
            ovTXT_AcrescimoValor.FocusChange += OvTXT_AcrescimoValor_FocusChange;
            ovTXT_DescontoComercialPercentual.FocusChange += OvTXT_DescontoComercialPercentual_FocusChange;
            ovTXT_DescontoComercialValor.FocusChange += OvTXT_DescontoComercialValor_FocusChange;
            ovTXT_DescontoIncondicionalPercentual.FocusChange += OvTXT_DescontoIncondicionalPercentual_FocusChange;
            ovTXT_DescontoOfertaPercentual.FocusChange += OvTXT_DescontoOfertaPercentual_FocusChange;
            ovTXT_DescontoOfertaValor.FocusChange += OvTXT_DescontoOfertaValor_FocusChange;

            FormElements = el.ItensMenu(ovTL_Parent, ModoVisualizacaoItem);
            fv.PrepareValidation(FormElements, ModoVisualizacaoItem && !PVPedidoController.pvPedido.ModoSubstituicao);

            await ControlaComponentes();

            produto = pvPedidoItem.ProdutoEntidade;
            if (produto != null)
            {
                ovTXT_Produto.Text = produto.Descricao;
                await PreencheDadosProduto(produto.IDProduto);
            }
            else
            {
                await InicializaSeletores();
            }
        }
    }
}
