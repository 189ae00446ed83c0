/*
 * Android screen for adding or editing one silage stock entry tied to a dairy herd inspection.
 * OnCreate reads the inspection ID and the optional entry ID from the intent. When an entry ID is
 * given, it loads that entry through VistoriaSilagemEstoqueBO, then fills the form and wires the
 * product picker and the future-stock field. Saving validates the form and copies the field values
 * into the shared vistoriaSilagemEstoque object, then asks the business layer to check the entry
 * and persist it. Deleting removes the entry by its ID and closes the screen. The chosen product
 * is kept in produtoSilagem, which both the loader and the picker set and which saving requires.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.produto;
using com.pelnedex.crm.contracts.produto;
using com.pelnedex.crm.domain.consulta;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using CRM.Regras.regras;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace com.pelnedex.crm.com.pelnedex.crm.activities.rebanholeiteiro
{
    [Activity(Label = "SilagemEstoqueActivity", ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class SilagemEstoqueActivity : global::com.pelnedex.crm.activities.CRMActivity
    {
        /// <summary>
        /// Entity being edited. OnCreate creates it fresh and replaces it with the loaded record
        /// when an entry ID is passed. An IDVistoriaSilagemEstoque of -1 marks a new entry for both
        /// PreencheTela and the menu.
        /// </summary>
        VistoriaSilagemEstoque vistoriaSilagemEstoque;
        /// <summary>
        /// Parent inspection ID from the intent. It stays null when the extra is missing or empty,
        /// and it is copied onto the entity when saving.
        /// </summary>
        private long? IDVistoriaRebanhoLeiteiro;
        /// <summary>
        /// Each view accessor looks its control up on every access, so they work only after
        /// SetContentView in OnCreate.
        /// </summary>
        private TableLayout formulario => FindViewById<TableLayout>(Resource.Id.formulario);
        private CustomFormEditText ovTXT_ProdutoSilagem => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ProdutoSilagem);
        private CustomFormEditText ovTXT_DataEstoque => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_DataEstoque);
        private CustomFormEditText ovTXT_DataEstoqueFuturo => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_DataEstoqueFuturo);
        private CustomFormEditText ovTXT_Estoque => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Estoque);
        private CustomFormEditText ovTXT_EstoqueFuturo => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_EstoqueFuturo);
        /// <summary>
        /// Product list, fetched again on each click of the product field and handed to the popup.
        /// </summary>
        private List<Produto> listProdutoSilagem { get; set; }
        private IProdutoRepository produtoDAO => ProdutoRepository.Instance;
        /// <summary>
        /// Chosen product. AssociaValoresCampos refuses to save while this is null.
        /// </summary>
        private Produto produtoSilagem { get; set; }
        public SilagemEstoqueActivity() : base(
                Resource.String.TituloSilagem, string.Empty, false, false
                )
        { }

        protected async override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Returns early when the base activity reports it is closing, before any layout is
            // set.
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.activity_vistoria_silagem_novo_registro);

            vistoriaSilagemEstoque = new VistoriaSilagemEstoque();
            // The entry ID is read only when an inspection ID is also present. With no inspection
            // ID the screen starts as a blank new entry.
            if (!string.IsNullOrEmpty(Intent.GetStringExtra("IDVistoriaRebanhoLeiteiro")))
            {
                // A non-numeric extra makes Convert.ToInt64 throw here.
                IDVistoriaRebanhoLeiteiro = Convert.ToInt64(Intent.GetStringExtra("IDVistoriaRebanhoLeiteiro"));
                if (!string.IsNullOrEmpty(Intent.GetStringExtra("IDSilagemEstoque"))) {
                    vistoriaSilagemEstoque = await new VistoriaSilagemEstoqueBO().GetPorIDAsync(Convert.ToInt64(Intent.GetStringExtra("IDSilagemEstoque")));
                    // A lookup that finds nothing falls back to a blank entry, so the screen opens
                    // in new-entry mode.
                    if (vistoriaSilagemEstoque == null)
                        vistoriaSilagemEstoque = new VistoriaSilagemEstoque();
                }
            }

            PreencheTela();

            // Collects the form's controls and prepares validation. This runs after PreencheTela,
            // whose required flags are set before its first await.
            FormElements = el.ItensMenu(formulario, false, false, false);
            fv.PrepareValidation(FormElements);

            ovTXT_ProdutoSilagem.Click += OvTXT_ProdutoSilagem_Click;

            ovTXT_EstoqueFuturo.TextChanged += OvTXT_EstoqueFuturo_TextChanged;

        }

        private void OvTXT_EstoqueFuturo_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            // Makes the future date required only while a future stock amount is typed. For
            // example, text "12" requires the date, and clearing the field drops the requirement.
            // Validation is then prepared again so the change takes effect.
            if (string.IsNullOrEmpty(ovTXT_EstoqueFuturo.Text))
                ovTXT_DataEstoqueFuturo.attr_isRequired = false;
            else ovTXT_DataEstoqueFuturo.attr_isRequired = true;

            fv.PrepareValidation(FormElements);
        }

        private async void PreencheTela()
        {
            ovTXT_Estoque.attr_isRequired = true;
            ovTXT_DataEstoque.attr_isRequired = true;

            // Existing entry: the product is looked up by its ID and the stored dates and amounts
            // are shown. When an optional future value is absent, its field is set to null.
            if (vistoriaSilagemEstoque.IDVistoriaSilagemEstoque != -1)
            {
                produtoSilagem = null;
                // This method is async void and is not awaited. OnCreate carries on before the
                // product description arrives; the required flags above are set before this
                // lookup starts.
                produtoSilagem = await new ProdutoBO().GetProdutoSilagemAsync(vistoriaSilagemEstoque.IDProdutoSilagem);
                if (produtoSilagem != null)
                    ovTXT_ProdutoSilagem.Text = produtoSilagem.Descricao;
                ovTXT_DataEstoque.Text = vistoriaSilagemEstoque.DataEstoque.ToShortDateString();
                ovTXT_DataEstoqueFuturo.Text = vistoriaSilagemEstoque.DataEstoqueFuturo?.ToShortDateString();
                ovTXT_EstoqueFuturo.Text = vistoriaSilagemEstoque.EstoqueFuturo?.ToNumero();
                ovTXT_Estoque.Text = vistoriaSilagemEstoque.Estoque.ToNumero();
            }
            else {
                // New entry: the stock date defaults to today and the other fields are blank.
                ovTXT_ProdutoSilagem.Text = null;
                ovTXT_DataEstoque.Text = DateTime.Today.ToShortDateString();
                ovTXT_DataEstoqueFuturo.Text = null;
                ovTXT_EstoqueFuturo.Text = string.Empty;
                ovTXT_Estoque.Text = string.Empty;
            }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.mnuRGR_Salvar_Excluir, menu);
            // The delete item and the plain-new item are hidden. mnu_Salvar shows only for an
            // existing entry, and mnu_Novo_Salvar always shows.
            menu.FindItem(Resource.Id.mnu_Excluir).SetVisible(false);
            menu.FindItem(Resource.Id.mnu_Salvar).SetVisible(vistoriaSilagemEstoque.IDVistoriaSilagemEstoque != -1);
            menu.FindItem(Resource.Id.mnu_Novo_Salvar).SetVisible(true);
            menu.FindItem(Resource.Id.mnu_Novo).SetVisible(false);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // This item asks for confirmation with the delete alert and, on yes, deletes the
                // record. The no handler does nothing.
                case Resource.Id.mnu_Salvar:
                    abreConfirmacao(Resource.String.AlertaExcluir, Resource.String.MensagemExcluirSilagem,
                        async (s1, e1) =>
                        {
                            await ExcluirRegistro();
                        },
                        (s1, e1) => { });
                    break;
                case Resource.Id.mnu_Novo_Salvar:
                    // Saves the entry and closes the screen only when the save reports success. A
                    // rejected save keeps the form open.
                    RunOnUiThread(() =>
                    {
                        Salvar(callback: (bool salvou) =>
                        {
                            if (salvou)
                                Finish();
                        });
                    });
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// A form failure or a business-rule message reports false to the callback. An exception
        /// only shows its message. Once shown, the progress spinner is dismissed on every path
        /// through the finally block.
        /// </summary>
        private async void Salvar(bool SalvarNoBanco = true, bool Finalizar = false, Action<bool> callback = null)
        {
            if (!AssociaValoresCampos())
            {
                callback?.Invoke(false);
                return;
            }

            TransparentProgressDialog tpd = new TransparentProgressDialog(this, Resource.Drawable.spinner);
            tpd.Show();
            try
            {
                // A non-null string from ValidarSilagem is the rule violation to show. Null means
                // the entry may be saved.
                string mensagemErroSilagem = await new VistoriaSilagemEstoqueBO().ValidarSilagem(vistoriaSilagemEstoque);
                if (mensagemErroSilagem != null) {
                    DroidUtils.MostraMensagem(mensagemErroSilagem, GravityFlags.Center);
                    callback?.Invoke(false);
                    return;
                }


                bool salvou = false;
                salvou = await new VistoriaSilagemEstoqueBO().SalvarAsync(vistoriaSilagemEstoque);
                callback?.Invoke(salvou);
            }
            catch (Exception ex)
            {
                ex.Message.MostraMensagem();
            }
            finally
            {
                tpd.Dismiss();
            }
        }

        private bool AssociaValoresCampos()
        {
            // Form validation runs first. Fields are copied only after it passes, but a later
            // check can still return false after some fields were already written.
            var IsValid = fv.Validate(FormElements);
            if (!IsValid) return false;

            // ParseDateTime().Value relies on the required stock date having passed validation.
            vistoriaSilagemEstoque.DataEstoque = ovTXT_DataEstoque.Text.ParseDateTime().Value;

            // A blank future date leaves the entity's previous value in place.
            if (!string.IsNullOrEmpty(ovTXT_DataEstoqueFuturo.Text)) {
                vistoriaSilagemEstoque.DataEstoqueFuturo = ovTXT_DataEstoqueFuturo.Text.ParseDateTime().Value;
            }

            // ToDecimal returns null for text that is not a number, such as "abc". That stops the
            // save with a message and moves focus to the field.
            var estoqueValue = ovTXT_Estoque.Text.ToDecimal();

            if (!estoqueValue.HasValue) {
                DCUtils.MostraMensagem(string.Empty, Resource.String.MensagemInformeValorValido,
                DCMessagePosition.Bottom);
                ovTXT_Estoque.RequestFocus();
                return false;
            }
            else {
                vistoriaSilagemEstoque.Estoque = estoqueValue.Value;
            }

            // Future stock is optional. A null parse leaves the previous value.
            var estoqueFuturoValue = ovTXT_EstoqueFuturo.Text.ToDecimal();

            if (estoqueFuturoValue != null)
                vistoriaSilagemEstoque.EstoqueFuturo = estoqueFuturoValue.Value;

            if (produtoSilagem == null) {
                DCUtils.MostraMensagem(string.Empty, Resource.String.MensagemInformeValorValido,
                DCMessagePosition.Bottom);
                ovTXT_ProdutoSilagem.RequestFocus();
                return false;
            }

            vistoriaSilagemEstoque.ProdutoSilagemEntidade = produtoSilagem;
            vistoriaSilagemEstoque.IDProdutoSilagem = produtoSilagem.IDProduto;
            // Relies on the inspection ID read from the intent in OnCreate.
            vistoriaSilagemEstoque.IDVistoriaRebanhoLeiteiro = IDVistoriaRebanhoLeiteiro.Value;

            return true;
        }

        private async Task ExcluirRegistro() {
            try {
                // Finish runs only after the delete completes. On error the message is shown and
                // the screen stays open.
                await new VistoriaSilagemEstoqueBO().Excluir(vistoriaSilagemEstoque.IDVistoriaSilagemEstoque);
                Finish();
            }
            catch (Exception ex) {
                ex.Message.MostraMensagem();
                return;
            }
        }

        private async void OvTXT_ProdutoSilagem_Click(object sender, EventArgs e)
        {
            // The product list is loaded through DroidUtils.ExecuteTask and then shown in a popup
            // anchored to the tapped field.
            listProdutoSilagem = await DroidUtils.ExecuteTask(() =>
            {
                return new ProdutoBO().GetProdutoSilagem();
            });
            abreSeletorPopup(Resource.String.TituloSilagem, listProdutoSilagem, sender as View, (s1, e1) =>
            {
                // The picked row is cast to Produto and becomes the selection, and its description
                // is shown in the field.
                var i = e1.Parent.GetItemAtPosition(e1.Position);
                produtoSilagem = i.Cast<Produto>();
                ovTXT_ProdutoSilagem.Text = produtoSilagem.Descricao;
            },
            () => DBNull.Value,
            null,
            (s1, e1) =>
            {
                // The last handler clears the selection, so saving is refused until a product is
                // picked again. The field's text is left as it is.
                produtoSilagem = null;
            });
        }
    }
}
