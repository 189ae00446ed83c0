using System;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.com.pelnedex.crm.activities.frequenciaatividadeslocalfaturamento;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM.Entidades.entidades;
using CRM.Regras.regras;

namespace com.pelnedex.crm.com.pelnedex.crm.activities.frequenciadeatividadesproduto
{
    /// <summary>
    /// One product of the billing location being edited in
    /// FrequenciaDeAtividadesLocalFaturamentoActivity (held in
    /// FrequenciaDeAtividadesLocalFaturamentoProdutoController): product, quantity and recurrence
    /// days. Products are stored by this screen; when the billing location itself is not stored
    /// yet, it is stored first with its parents, as the location screen does when saving.
    /// Extra IDFrequenciaDeAtividadesProduto (string) opens a stored product.
    /// </summary>
    [Activity(Label = "FrequenciaDeAtividadesProdutoActivity", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.KeyboardHidden)]
    public class FrequenciaDeAtividadesProdutoActivity : CRMActivity
    {
        private const int LIMITE_RESULTADOS = 50;

        private TableLayout ovTL_Parent => FindViewById<TableLayout>(Resource.Id.ovTL_Parent);
        private CustomFormEditText ovTXT_Produto => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Produto);
        private CustomFormEditText ovTXT_Quantidade => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Quantidade);
        private CustomFormEditText ovTXT_DiasParaRecorrencia => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_DiasParaRecorrencia);

        private FrequenciaDeAtividadesProduto produto;

        private FrequenciaDeAtividadesLocalFaturamentoProduto localFaturamento => FrequenciaDeAtividadesLocalFaturamentoProdutoController.FrequenciaDeAtividadesLocalFaturamentoProduto;

        public FrequenciaDeAtividadesProdutoActivity() : base(Resource.String.Produto, string.Empty, false, false)
        {
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.frequenciadeatividadesproduto_layout);

            string id = Intent.GetStringExtra("IDFrequenciaDeAtividadesProduto");
            if (!string.IsNullOrEmpty(id) && localFaturamento.IDFrequenciaDeAtividadesLocalFaturamentoProduto != -1)
                produto = new FrequenciaDeAtividadesProdutoBO().GetListProdtoList(localFaturamento.IDFrequenciaDeAtividadesLocalFaturamentoProduto)
                    .FirstOrDefault(x => x.IDFrequenciaDeAtividadesProduto == Convert.ToInt64(id));
            if (produto == null)
                produto = new FrequenciaDeAtividadesProduto() { IDFrequenciaDeAtividadesProduto = -1 };
            else
            {
                ovTXT_Produto.Text = produto.IDProduto.HasValue ? new ProdutoBO().Get(produto.IDProduto.Value)?.Descricao : null;
                ovTXT_Quantidade.Text = produto.Quantidade?.ToString();
                ovTXT_DiasParaRecorrencia.Text = produto.Diaspararecorrenciaproduto?.ToString();
            }

            ovTXT_Produto.Click += OvTXT_Produto_Click;

            FormElements = el.ItensMenu(ovTL_Parent, false, false, false);
            fv.PrepareValidation(FormElements, false, true);
        }

        private void OvTXT_Produto_Click(object sender, EventArgs e)
        {
            abreSeletorPopupLimitado(GetString(Resource.String.Produto), new ProdutoBO(null, null, LIMITE_RESULTADOS).GetProdutosAtivos(string.Empty, LIMITE_RESULTADOS), (View)sender, (s1, e1) =>
            {
                Produto selecionado = ObjectTypeHelper.Cast<Produto>(e1.Parent.GetItemAtPosition(e1.Position));
                produto.IDProduto = selecionado.IDProduto;
                ((EditText)sender).Text = selecionado.Descricao;
            }, descricao => new ProdutoBO(null, null, LIMITE_RESULTADOS).GetProdutosAtivos(descricao, LIMITE_RESULTADOS));
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.form, menu);
            menu.FindItem(Resource.Id.menu_add).SetVisible(false);
            menu.FindItem(Resource.Id.menu_remove).SetVisible(produto.IDFrequenciaDeAtividadesProduto != -1);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.menu_save:
                    Salvar();
                    break;
                case Resource.Id.menu_remove:
                    abreConfirmacao(Resource.String.titulo_confirmacao, Resource.String.certeza_que_deseja_excluir, (s1, e1) =>
                    {
                        new FrequenciaDeAtividadesProdutoBO().Excluir(produto.IDFrequenciaDeAtividadesProduto);
                        SetResult(Result.Ok);
                        Finish();
                    }, (s1, e1) => { });
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        private async void Salvar()
        {
            if (!fv.Validate(FormElements))
                return;
            if (!produto.IDProduto.HasValue)
            {
                DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.selecione_produto), DCMessagePosition.Bottom);
                return;
            }
            try
            {
                // The billing location and its parents get their ids before the product points
                // at them.
                if (localFaturamento.IDFrequenciaDeAtividadesLocalFaturamentoProduto == -1)
                {
                    if (FrequenciaDeAtiviadesController.FrequenciaDeAtividades.IDFrequenciaDeAtividades == -1)
                        await new FrequenciaDeAtividadesBO().Salvar(FrequenciaDeAtiviadesController.FrequenciaDeAtividades);
                    FrequenciaDeAtividadesDoParceiroController.FrequenciaDeAtividadesDoParceiro.IDFrequenciaDeAtividades = FrequenciaDeAtiviadesController.FrequenciaDeAtividades.IDFrequenciaDeAtividades;
                    if (FrequenciaDeAtividadesDoParceiroController.FrequenciaDeAtividadesDoParceiro.IDFrequenciaDeAtividadesDoParceiro == -1)
                        await new FrequenciaDeAtividadesDoParceiroBO().Salvar(FrequenciaDeAtividadesDoParceiroController.FrequenciaDeAtividadesDoParceiro);
                    localFaturamento.IDFrequenciaDeAtividades = FrequenciaDeAtiviadesController.FrequenciaDeAtividades.IDFrequenciaDeAtividades;
                    localFaturamento.IDFrequenciaDeAtividadesDoParceiro = FrequenciaDeAtividadesDoParceiroController.FrequenciaDeAtividadesDoParceiro.IDFrequenciaDeAtividadesDoParceiro;
                    new FrequenciaDeAtividadesLocalFaturamentoProdutoBO().Salvar(localFaturamento);
                }

                produto.IDFrequenciaDeAtividadesLocalFaturamentoProduto = localFaturamento.IDFrequenciaDeAtividadesLocalFaturamentoProduto;
                produto.IDFrequenciaDeAtividades = localFaturamento.IDFrequenciaDeAtividades;
                produto.IDFrequenciaDeAtividadesDoParceiro = localFaturamento.IDFrequenciaDeAtividadesDoParceiro;
                produto.IDLocal = localFaturamento.IDLocal;
                produto.IDParceiro = FrequenciaDeAtiviadesController.FrequenciaDeAtividades.IDParceiro;
                produto.Quantidade = ovTXT_Quantidade.Text.ToDecimal();
                produto.Diaspararecorrenciaproduto = string.IsNullOrEmpty(ovTXT_DiasParaRecorrencia.Text) ? (int?)null : Convert.ToInt32(ovTXT_DiasParaRecorrencia.Text);

                new FrequenciaDeAtividadesProdutoBO().Salvar(produto);
                SetResult(Result.Ok);
                Finish();
            }
            catch (Exception ex)
            {
                DCUtils.MostraMensagem(ex.Message, DCMessagePosition.Bottom);
            }
        }
    }
}
