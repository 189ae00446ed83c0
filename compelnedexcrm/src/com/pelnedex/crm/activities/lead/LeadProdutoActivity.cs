using System;
using System.Globalization;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;

namespace com.pelnedex.crm.com.pelnedex.crm.activities.lead
{
    /// <summary>
    /// One product of the lead held by LeadController: the one LeadController.ProdutoSelecionado
    /// names, or a new one when it is null. Saving puts it in the lead's product list (a new one
    /// also gets an "product included" timeline entry); the lead itself is stored by LeadActivity.
    /// </summary>
    [Activity(Label = "LeadProdutoActivity")]
    public class LeadProdutoActivity : CRMActivity
    {
        private EditText ovTXT_Descricao => FindViewById<EditText>(Resource.Id.ovTXT_LeadProdutoDescricao);
        private EditText ovTXT_UnidadeDeMedida => FindViewById<EditText>(Resource.Id.ovTXT_LeadProdutoUnidadeDeMedida);
        private EditText ovTXT_Quantidade => FindViewById<EditText>(Resource.Id.ovTXT_LeadProdutoQuantidade);
        private EditText ovTXT_Valor => FindViewById<EditText>(Resource.Id.ovTXT_LeadProdutoValor);
        private TextView ovTXT_ValorTotal => FindViewById<TextView>(Resource.Id.ovTXT_LeadProdutoValorTotal);

        private LeadProduto produto;

        public LeadProdutoActivity() : base(Resource.String.lead_produto_titulo, string.Empty, true, false) { }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity()) return;

            SetContentView(Resource.Layout.lead_produto);

            if (LeadController.ProdutoSelecionado != null)
                produto = LeadController.ContainerCadastroLead?.Lead?.LeadProdutos?.FirstOrDefault(p => p.IDLeadProduto == LeadController.ProdutoSelecionado.Value);

            if (produto != null)
            {
                ovTXT_Descricao.Text = produto.ProdutoDescricao;
                ovTXT_UnidadeDeMedida.Text = produto.UnidadeDeMedida;
                ovTXT_Quantidade.Text = produto.Quantidade.ToString(CultureInfo.CurrentCulture);
                ovTXT_Valor.Text = produto.Valor.ToString(CultureInfo.CurrentCulture);
            }
            AtualizaTotal();

            ovTXT_Quantidade.TextChanged += (sender, e) => AtualizaTotal();
            ovTXT_Valor.TextChanged += (sender, e) => AtualizaTotal();

            bool editavel = !LeadController.IsVisualizar;
            ovTXT_Descricao.Enabled = ovTXT_UnidadeDeMedida.Enabled = ovTXT_Quantidade.Enabled = ovTXT_Valor.Enabled = editavel;
        }

        private static decimal Numero(string texto) =>
            decimal.TryParse(texto, NumberStyles.Number, CultureInfo.CurrentCulture, out decimal valor) ? valor : 0;

        private void AtualizaTotal()
        {
            ovTXT_ValorTotal.Text = (Numero(ovTXT_Quantidade.Text) * Numero(ovTXT_Valor.Text)).ToString("N2", CultureInfo.CurrentCulture);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity()) return false;
            MenuInflater.Inflate(Resource.Menu.mnu_lead_produto, menu);
            menu.FindItem(Resource.Id.mnu_lead_produto_salvar).SetVisible(!LeadController.IsVisualizar);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.mnu_lead_produto_salvar)
            {
                Salvar();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        private void Salvar()
        {
            if (string.IsNullOrWhiteSpace(ovTXT_Descricao.Text))
            {
                DroidUtils.MostraMensagem(GetString(Resource.String.lead_produto_sem_descricao));
                return;
            }
            try
            {
                bool novo = produto == null;
                if (novo)
                {
                    produto = new LeadProduto
                    {
                        IDLeadProduto = global::com.pelnedex.crm.arquitetura.cm.geral.DralaTra.getInstance().getNextID("LEADPRODUTO"),
                        IDLead = LeadController.ContainerCadastroLead.Lead.IDLead
                    };
                }
                produto.ProdutoDescricao = ovTXT_Descricao.Text.Trim();
                produto.UnidadeDeMedida = ovTXT_UnidadeDeMedida.Text;
                produto.Quantidade = Numero(ovTXT_Quantidade.Text);
                produto.Valor = Numero(ovTXT_Valor.Text);
                produto.ValorTotal = produto.Quantidade * produto.Valor;

                if (novo)
                {
                    LeadController.ContainerCadastroLead.Lead.LeadProdutos.Add(produto);
                    LeadController.AdicionarItemLinhaDoTempo(TipoOporacaoLeadTimeLineEnum.InclusaoProduto, null, produto.ProdutoDescricao, produto.IDLeadProduto.ToString());
                }
                SetResult(Result.Ok);
                Finish();
            }
            catch (Exception ex)
            {
                DroidUtils.MostraMensagem(ex.Message);
            }
        }
    }
}
