using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.escoamentoProdutos;
using com.pelnedex.crm.utils;
using CRM.Entidades.entidades;
using CRM.Regras.regras;

namespace com.pelnedex.crm.activities.escoamentoProduto
{
    /// <summary>
    /// One product of the partner's outflow (EscoamentoParceiroController): the product, the price
    /// table its unit price comes from and the quantity and value of each period of the season
    /// (EscoamentoDeProdutoPeriodoAdapter). Opened with "IDEscoamentoProduto"/"IDProduto" to edit
    /// a listed product, without extras to add one; saving stores the product with its periods.
    /// </summary>
    [Activity(Label = "EscoamentoParceiroProdutoActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class EscoamentoParceiroProdutoActivity : CRMActivity
    {
        private EditText ovTXT_Produto => FindViewById<EditText>(Resource.Id.escoamentoproduto_TXT_Produto);
        private EditText ovTXT_TabelaPreco => FindViewById<EditText>(Resource.Id.escoamentoproduto_TXT_TabelaPreco);
        private EditText ovTXT_Preco => FindViewById<EditText>(Resource.Id.escoamentoproduto_TXT_Preco);
        private ListView ovLV_Periodos => FindViewById<ListView>(Resource.Id.escoamentoproduto_LV_Periodos);
        private TextView ovTXT_QuantidadeTotal => FindViewById<TextView>(Resource.Id.escoamentoproduto_TXT_QuantidadeTotal);
        private TextView ovTXT_ValorTotal => FindViewById<TextView>(Resource.Id.escoamentoproduto_TXT_ValorTotal);

        private EscoamentoProduto escoamentoProduto;

        /// <summary>Price table chosen for the product (read by the period adapter).</summary>
        public PVTabelaPreco PVTabelaPreco { get; private set; }

        /// <summary>The product of this outflow line (read by the period adapter).</summary>
        public Produto produto { get; private set; }

        /// <summary>Unit price that turns a period's quantity into its value.</summary>
        public decimal PrecoProduto { get; private set; }

        public EscoamentoParceiroProdutoActivity() : base(Resource.String.escoamentoproduto_titulo, string.Empty, true, false) { }

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity()) return;

            SetContentView(Resource.Layout.activity_escoamento_produto);

            long idEscoamentoProduto = Intent.GetLongExtra("IDEscoamentoProduto", -1);
            escoamentoProduto = EscoamentoParceiroController.EscoamentoParceiro.Produtos?.FirstOrDefault(p => p.IDEscoamentoProduto == idEscoamentoProduto);

            long idProduto = Intent.GetLongExtra("IDProduto", escoamentoProduto?.IDProduto ?? -1);
            if (idProduto > 0)
                produto = await new ProdutoBO().GetAsync(idProduto);

            if (escoamentoProduto?.IDPVTabelaPreco != null)
                PVTabelaPreco = (await new PVTabelaPrecoBO().GetPVTabelaPrecoAtivasAsync()).FirstOrDefault(t => t.IDPVTabelaPreco == escoamentoProduto.IDPVTabelaPreco);

            bool editavel = !EscoamentoParceiroController.ModoVisualizacao;
            ovTXT_Produto.Enabled = editavel && escoamentoProduto == null;
            ovTXT_TabelaPreco.Enabled = ovTXT_Preco.Enabled = editavel;

            ovTXT_Produto.Click += OvTXT_Produto_Click;
            ovTXT_TabelaPreco.Click += OvTXT_TabelaPreco_Click;
            ovTXT_Preco.FocusChange += (s, e) =>
            {
                if (e.HasFocus) return;
                PrecoProduto = ovTXT_Preco.Text.ToDecimal().GetValueOrDefault();
                foreach (var periodo in Periodos)
                    periodo.Valor = periodo.Quantidade * PrecoProduto;
                PreenchePeriodos();
            };

            // The unit price of an existing line is its value over its quantity.
            var quantidade = Periodos.Sum(p => p.Quantidade);
            PrecoProduto = quantidade != 0 ? Periodos.Sum(p => p.Valor) / quantidade : 0;

            PreencheCampos();
        }

        private List<EscoamentoProdutoPeriodo> Periodos => escoamentoProduto?.Periodos ?? new List<EscoamentoProdutoPeriodo>();

        private void PreencheCampos()
        {
            ovTXT_Produto.Text = produto?.Descricao;
            ovTXT_TabelaPreco.Text = PVTabelaPreco?.Descricao;
            ovTXT_Preco.Text = PrecoProduto.ToString("N2");
            PreenchePeriodos();
        }

        private void PreenchePeriodos()
        {
            ovLV_Periodos.Adapter = new EscoamentoDeProdutoPeriodoAdapter(this, Periodos, EscoamentoParceiroController.ConfiguradorEscoamentoDeProduto, this);
            CalcularQuantidadePeriodo();
            CalcularValorPeriodo();
        }

        /// <summary>Total quantity of the periods; a period's value follows its quantity at the unit price.</summary>
        public void CalcularQuantidadePeriodo()
        {
            if (PrecoProduto != 0)
            {
                foreach (var periodo in Periodos)
                    periodo.Valor = periodo.Quantidade * PrecoProduto;
            }
            ovTXT_QuantidadeTotal.Text = Periodos.Sum(p => p.Quantidade).ToString();
            ovTXT_ValorTotal.Text = Periodos.Sum(p => p.Valor).ToString("N2");
        }

        /// <summary>Total value of the periods.</summary>
        public void CalcularValorPeriodo()
        {
            ovTXT_ValorTotal.Text = Periodos.Sum(p => p.Valor).ToString("N2");
        }

        private async void OvTXT_Produto_Click(object sender, EventArgs e)
        {
            var produtos = await DroidUtils.EditText<List<Produto>>(async () => await new ProdutoBO().GetProdutosAtivosAsync(null, 30), sender);
            await abreSeletorPopupLimitadoAsync(GetString(Resource.String.label_informe_produto), produtos, (View)sender, async (s1, e1) =>
            {
                var escolhido = ObjectTypeHelper.Cast<Produto>(e1.Parent.GetItemAtPosition(e1.Position));
                if (EscoamentoParceiroController.EscoamentoParceiro.Produtos?.Any(p => p.IDProduto == escolhido.IDProduto) ?? false)
                {
                    DroidUtils.MostraMensagem(GetString(Resource.String.escoamentoproduto_ja_incluido), GravityFlags.Center);
                    return;
                }

                produto = escolhido;
                // A new line gets one period for each period of the season, with nothing in them.
                escoamentoProduto = (await new EscoamentoProdutoBO().CriarEscoamentoProdutoAsync(new List<long> { produto.IDProduto }, EscoamentoParceiroController.EscoamentoParceiro.IDSafra)).FirstOrDefault();
                PreencheCampos();
            }, async delegate (string nome) { return await new ProdutoBO().GetProdutosAtivosAsync(nome, 30); });
        }

        private async void OvTXT_TabelaPreco_Click(object sender, EventArgs e)
        {
            var tabelas = await DroidUtils.EditText<List<PVTabelaPreco>>(async () => await new PVTabelaPrecoBO().GetPVTabelaPrecoAtivasAsync(), sender);
            abreSeletorPopupLimitado(GetString(Resource.String.escoamentoproduto_tabela_preco), tabelas, (View)sender, (s1, e1) =>
            {
                PVTabelaPreco = ObjectTypeHelper.Cast<PVTabelaPreco>(e1.Parent.GetItemAtPosition(e1.Position));
                ovTXT_TabelaPreco.Text = PVTabelaPreco.Descricao;
            }, eventoLimpar: (s1, e1) =>
            {
                PVTabelaPreco = null;
                ovTXT_TabelaPreco.Text = string.Empty;
            });
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity()) return false;
            MenuInflater.Inflate(Resource.Menu.menu_salvar, menu);
            foreach (var id in new[] { Resource.Id.m_Salvar, Resource.Id.m_Excluir, Resource.Id.m_Relatorio, Resource.Id.m_Assinatura, Resource.Id.m_Imagem, Resource.Id.action_salvar, Resource.Id.menu_cancelar })
                menu.FindItem(id)?.SetVisible(false);
            menu.FindItem(Resource.Id.menu_salvar)?.SetVisible(!EscoamentoParceiroController.ModoVisualizacao);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.menu_salvar)
            {
                Salvar();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        private async void Salvar()
        {
            // The field typed in last (price, a period's quantity) stores its value when it loses focus.
            DroidUtils.ClearFocus();
            if (produto == null || escoamentoProduto == null)
            {
                ovTXT_Produto.Error = GetString(Resource.String.label_informe_produto);
                ovTXT_Produto.RequestFocus();
                return;
            }

            escoamentoProduto.IDProduto = produto.IDProduto;
            escoamentoProduto.IDClasseDeProduto = produto.IDClasseDeProduto;
            escoamentoProduto.IDPVTabelaPreco = PVTabelaPreco?.IDPVTabelaPreco;
            escoamentoProduto.IDEscoamentoParceiro = EscoamentoParceiroController.EscoamentoParceiro.IDEscoamentoParceiro;

            var produtos = EscoamentoParceiroController.EscoamentoParceiro.Produtos ?? (EscoamentoParceiroController.EscoamentoParceiro.Produtos = new List<EscoamentoProduto>());
            if (!produtos.Contains(escoamentoProduto))
                produtos.Add(escoamentoProduto);

            await new EscoamentoProdutoBO().SalvarAsync(escoamentoProduto);

            SetResult(Result.Ok);
            Finish();
        }
    }
}
