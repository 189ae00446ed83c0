/*
 * Edits one product item of a herd sanitary-control record. OnCreate loads the item by
 * IDItemContSanRebanho and the parent record by IDControleSanitarioRebanho from the intent, then
 * PreencheTela sets the product field. The product field opens a searchable popup of up to 50
 * products from produtoDAO, and the pick is held in produto until saving. SalvarOuAtualizar then
 * stamps the parent id and product onto the item and passes it to RegraControleSanitarioRebanho.
 * One menu option deletes after confirmation and the other saves; both close with Result.Ok when
 * they finish.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.repository.controlesanitario;
using com.pelnedex.crm.arquitetura.repository.produto;
using com.pelnedex.crm.arquitetura.regras.controlesanitario;
using com.pelnedex.crm.domain.controlesanitario;
using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using System.Collections.Generic;

namespace com.pelnedex.crm.activities.controlesanitario
{
    [Activity(Label = "ItemControleSanitarioRebanhoActivity", ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenLayout | ConfigChanges.ScreenSize)]
    public class ItemContSanRebanhoActivity : CRMActivity
    {
        ControleSanitarioRebanho controleSanitarioRebanho;
        ItemContSanRebanho itemContSanRebanho;

        List<Produto> listProdutos = new List<Produto>();
        /// <summary>
        /// Product list currently shown in the popup; each search typed in the popup replaces it.
        /// </summary>
        List<Produto> listProduto;
        /// <summary>
        /// Stays null until the user picks a product in the popup.
        /// </summary>
        Produto produto;

        ///Repositories
        ControleSanitarioRebanhoRepository controleSanitarioRebanhoDAO = new ControleSanitarioRebanhoRepository();
        ItemContSanRebanhoRepository itemContSanRebanhoDAO = new ItemContSanRebanhoRepository();
        ProdutoRepository produtoDAO = new ProdutoRepository();

        /// <summary>
        /// Read once, when the activity object is built, from the current visit; it gates the
        /// product field and both menu options.
        /// </summary>
        bool permiteEditarAtendimentoRetroativo = RegraAtendimento.PermiteEditarAtendimentoRetroativo(RegraAtendimento.atendimento);

        CustomFormEditText ovTXT_Produto { get => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Produto); }

        public ItemContSanRebanhoActivity() : base(2131558932, "", false, false)
        { }

        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);
                if (FechandoActivity()) return;

                SetContentView(Resource.Layout.item_controle_sanitario_rebanho);

                // With an id in the intent the stored item is loaded; otherwise a blank item is
                // created.
                if (!this.Intent.GetStringExtra("IDItemContSanRebanho").IsNullOrEmpty())
                {
                    itemContSanRebanho = itemContSanRebanhoDAO.GetPorID(Convert.ToInt64(this.Intent.GetStringExtra("IDItemContSanRebanho")));
                }
                else
                {
                    itemContSanRebanho = new ItemContSanRebanho();
                }

                if (!this.Intent.GetStringExtra("IDControleSanitarioRebanho").IsNullOrEmpty())
                {
                    // Loaded only when the intent names a record; otherwise the field stays null
                    // and the save leaves the item's parent id as it is.
                    controleSanitarioRebanho = controleSanitarioRebanhoDAO.GetPorID(Convert.ToInt64(this.Intent.GetStringExtra("IDControleSanitarioRebanho")));
                }

                // Reads itemContSanRebanho, so it must run after the item is loaded.
                PreencheTela();

                ovTXT_Produto.Click += ovTXT_Produto_Click;
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message);
            }
        }

        void PreencheTela()
        {
            // The product can be picked only while the item's IDControleSanitarioRebanho is -1 and
            // retroactive editing is allowed; any other item shows its stored Descricao_Produto.
            ovTXT_Produto.Enabled = itemContSanRebanho.IDControleSanitarioRebanho == -1 && permiteEditarAtendimentoRetroativo;

            ovTXT_Produto.Text = itemContSanRebanho.IDControleSanitarioRebanho == -1 ? "" : itemContSanRebanho.Descricao_Produto;
        }

        async void ovTXT_Produto_Click(object sender, EventArgs e)
        {
            // Each click starts from a fresh list of up to 50 products, which drops results from
            // an earlier search.
            listProduto = await DroidUtils.ExecuteTask(() =>
            {
                return produtoDAO.findProdutosDoGrupoComLimit(50);
            });

            await this.abreSeletorPopupLimitadoAsync(Resource.String.item, listProduto, sender as View, (s1, e1) =>
            {
                var item = e1.Parent.GetItemAtPosition(e1.Position);
                produto = ObjectTypeHelper.Cast<Produto>(item);
                (sender as TextView).Text = produto.descricao;
            },
            async nome =>
            {
                try
                {
                    // Search callback: the query is rerun with the typed text; if it fails, the
                    // error is shown and the previous listProduto is returned, so the popup keeps
                    // its old rows.
                    listProduto = await DroidUtils.ExecuteTask(() =>
                    {
                        return produtoDAO.findProdutosDoGrupoComLimit(50, nome);
                    });
                }
                catch (System.Exception ex)
                {
                    DroidUtils.MostraMensagem(ex.Message, GravityFlags.Center);
                }

                return listProduto;
            });
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (this.FechandoActivity()) return false;
            this.MenuInflater.Inflate(2131492910, menu);
            // The option whose handler below deletes the item shows only when the item's parent id
            // is not -1 and retroactive editing is allowed.
            menu.FindItem(2131298831).SetVisible(itemContSanRebanho.IDControleSanitarioRebanho != -1 && this.permiteEditarAtendimentoRetroativo);
            menu.FindItem(2131298833).SetVisible(this.permiteEditarAtendimentoRetroativo);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case 2131298831:
                    this.abreConfirmacao(Resource.String.confirmacao, Resource.String.ExcluirRegistro, (s1, e1) =>
                    {
                        // Runs only after confirmation; it shows the rule's message, then closes
                        // with Result.Ok.
                        var retorno = RegraControleSanitarioRebanho.ExcluirItemContSanRebanho(itemContSanRebanho.IDItemContSanRebanho);
                        DCUtils.MostraMensagem(string.Empty, retorno.Item2);
                        SetResult(Result.Ok);
                        Finish();
                    }, (s1, e1) => { });
                    break;
                case 2131298833:
                    this.RunOnUiThread(() =>
                    {
                        // Runs synchronously; the screen closes only when the rule reports success
                        // and otherwise stays open with the message shown.
                        var ok = SalvarOuAtualizar();
                        if (ok)
                        {
                            SetResult(Result.Ok);
                            Finish();
                        }
                    });
                    break;
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Método que vai salvar ou atualizar 
        /// </summary>
        bool SalvarOuAtualizar()
        {
            if (!fv.Validate(FormElements)) return false;

            // A new item takes the id of the record loaded from the intent; an item opened from
            // the list comes without it and keeps its own record and product.
            if (controleSanitarioRebanho != null)
                itemContSanRebanho.IDControleSanitarioRebanho = controleSanitarioRebanho.IDControleSanitarioRebanho;
            if (produto != null)
                itemContSanRebanho.IDProduto = produto.idProduto;

            var retorno = RegraControleSanitarioRebanho.SalvarOuAtualizarItemContSanRebanho(itemContSanRebanho);

            DCUtils.MostraMensagem(string.Empty, retorno.Item2);

            return retorno.Item1;
        }
    }
}
