/*
 * Creates, edits or deletes one VistoriaPreSecadoEstoque entry linked to a
 * VistoriaRebanhoLeiteiro, following the same flow as FenoEstoqueActivity. OnCreate takes the
 * parent ID and an optional IDPreSecadoEstoque from the intent, then loads that entry or keeps a
 * blank one. It fills the form and registers its fields for validation. The selected
 * produtoPreSecado and the entity are shared between the picker, which sets the product, and
 * Salvar, which copies fields and product into the entity. Salvar then lets
 * VistoriaPreSecadoEstoqueBO validate and store it. OK saves and finishes on success; delete shows
 * only for a stored entry.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using CRM.DAO;
using CRM.Entidades.entidades;
using CRM.Regras.regras;
using com.pelnedex.crm.arquitetura;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.produto;
using com.pelnedex.crm.contracts.produto;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;

namespace com.pelnedex.crm.com.pelnedex.crm.activities.rebanholeiteiro
{
    [Activity(Label = "PreSecadoEstoqueActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden)]
    public class PreSecadoEstoqueActivity : global::com.pelnedex.crm.activities.CRMActivity
    {
        /// <summary>
        /// An IDVistoriaPreSecadoEstoque of -1 is how PreencheTela and the menu recognise an entry
        /// that has not been stored.
        /// </summary>
        private VistoriaPreSecadoEstoque vistoriaPreSecadoEstoque;
        /// <summary>
        /// Null unless the intent carries IDVistoriaRebanhoLeiteiro; AssociaValoresCampos takes its
        /// Value whenever the form is saved.
        /// </summary>
        private long? IDVistoriaRebanhoLeiteiro;

        /// <summary>
        /// Each access runs FindViewById again, so these properties are usable only once
        /// SetContentView has set the layout.
        /// </summary>
        private TableLayout formulario => FindViewById<TableLayout>(Resource.Id.formulario);
        private global::com.pelnedex.crm.utils.componentes.CustomFormEditText ovTXT_ProdutoPreSecado => FindViewById<global::com.pelnedex.crm.utils.componentes.CustomFormEditText>(Resource.Id.ovTXT_ProdutoPreSecado);
        private global::com.pelnedex.crm.utils.componentes.CustomFormEditText ovTXT_DataEstoque => FindViewById<global::com.pelnedex.crm.utils.componentes.CustomFormEditText>(Resource.Id.ovTXT_DataEstoque);
        private global::com.pelnedex.crm.utils.componentes.CustomFormEditText ovTXT_Estoque => FindViewById<global::com.pelnedex.crm.utils.componentes.CustomFormEditText>(Resource.Id.ovTXT_Estoque);
        private List<Produto> listProdutoPreSecado { get; set; }
        private List<Produto> listProdutoSilagem { get; set; }
        private IProdutoRepository produtoDAO => ProdutoRepository.Instance;
        /// <summary>
        /// Comes from the picker or, for a stored entry, from PreencheTela; a null product is saved
        /// as IDProdutoPreSecado 0.
        /// </summary>
        private Produto produtoPreSecado { get; set; }
        private Produto produtoSilagem { get; set; }

        public PreSecadoEstoqueActivity() : base(2131559443, "", false, false) { }

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Skips all setup when the base class reports that the activity is closing.
            if (FechandoActivity()) return;

            SetContentView(Resource.Layout.rebanholeiteiro_estoque_presecado);

            // Ensures an entity exists even when no extras are passed or the lookup below finds
            // nothing.
            vistoriaPreSecadoEstoque = new VistoriaPreSecadoEstoque();

            // IDPreSecadoEstoque is looked at only when the parent ID is present; on its own it is
            // ignored and the form starts blank.
            if (!string.IsNullOrEmpty(Intent.GetStringExtra("IDVistoriaRebanhoLeiteiro")))
            {
                IDVistoriaRebanhoLeiteiro = Convert.ToInt64(Intent.GetStringExtra("IDVistoriaRebanhoLeiteiro"));

                if (!string.IsNullOrEmpty(Intent.GetStringExtra("IDPreSecadoEstoque")))
                {
                    // Because of this await, the fields, validation and click handler below are
                    // set up only after the stored entry has been read.
                    vistoriaPreSecadoEstoque = await new VistoriaPreSecadoEstoqueBO().GetPorIDAsync(Convert.ToInt64(Intent.GetStringExtra("IDPreSecadoEstoque")));
                    // A missing entry is replaced by a blank one, so the screen behaves as a new
                    // entry.
                    if (vistoriaPreSecadoEstoque == null)
                    {
                        vistoriaPreSecadoEstoque = new VistoriaPreSecadoEstoque();
                    }
                }
            }

            // Not awaited, as PreencheTela is async void; the call comes back at its product
            // lookup, and the date and stock of a stored entry are written after that lookup
            // finishes.
            PreencheTela();

            // Salvar validates exactly this FormElements list via fv.Validate, so collection and
            // PrepareValidation have to happen first.
            FormElements = el.ItensMenu(formulario);

            fv.PrepareValidation(FormElements);

            ovTXT_ProdutoPreSecado.Click += OvTXT_ProdutoPreSecado_Click;
        }

        /// <summary>
        /// For a stored entry it looks up the product by IDProdutoPreSecado, shows its description,
        /// the date and the stock through ToNumero. For a new entry the date defaults to today and
        /// stock is blank. Either way, date and stock are then flagged as required.
        /// </summary>
        private async void PreencheTela()
        {
            if (vistoriaPreSecadoEstoque.IDVistoriaPreSecadoEstoque != -1)
            {
                produtoPreSecado = null;
                produtoPreSecado = await new ProdutoBO().GetProdutoPreSecadoAsync(vistoriaPreSecadoEstoque.IDProdutoPreSecado);

                // A lookup that returns null leaves the product field as the layout set it.
                if (produtoPreSecado != null)
                {
                    ovTXT_ProdutoPreSecado.Text = produtoPreSecado.Descricao;
                }
                ovTXT_DataEstoque.Text = vistoriaPreSecadoEstoque.DataEstoque.ToShortDateString();
                ovTXT_Estoque.Text = vistoriaPreSecadoEstoque.Estoque.ToNumero();
            }
            else
            {
                ovTXT_ProdutoPreSecado.Text = null;
                ovTXT_DataEstoque.Text = DateTime.Today.ToShortDateString();
                ovTXT_Estoque.Text = string.Empty;
            }

            // Only date and stock are flagged required here; the product may be left empty.
            ovTXT_Estoque.attr_isRequired = true;
            ovTXT_DataEstoque.attr_isRequired = true;
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity()) return false;

            MenuInflater.Inflate(Resource.Menu.menu_atualizacao_cadastro, menu);
            menu.FindItem(Resource.Id.ovMNI_desfazer).SetVisible(false);
            // Delete is visible only for an entry whose ID is not -1.
            menu.FindItem(Resource.Id.ovMNI_excluir).SetVisible(vistoriaPreSecadoEstoque.IDVistoriaPreSecadoEstoque != -1);
            menu.FindItem(Resource.Id.ovMNI_ok).SetVisible(true);
            menu.FindItem(Resource.Id.ovMNI_limpar).SetVisible(false);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.ovMNI_excluir:
                    // ExcluirRegistro runs only from the confirm button; the other handler is
                    // empty.
                    abreConfirmacao(Resource.String.confirmacao_titulo, Resource.String.confirmacao_excluir, async (s1, e1) =>
                    {
                        await ExcluirRegistro();
                    }, (s1, e1) => { });
                    break;
                case Resource.Id.ovMNI_ok:
                    // The callback closes the screen only when SalvarAsync reports success.
                    RunOnUiThread(() => { Salvar(true, false, (salvou) => { if (salvou) Finish(); }); });
                    break;
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Field checks and copying come first, then ValidarPreSecado, then SalvarAsync. If the
        /// field checks fail, no dialog is shown. Once the dialog is shown, the finally block
        /// closes it whether the flow saves, is rejected or throws.
        /// </summary>
        private async void Salvar(bool SalvarNoBanco = true, bool Finalizar = false, Action<bool> callback = null)
        {
            if (!AssociaValoresCampos())
            {
                callback?.Invoke(false);
                return;
            }

            TransparentProgressDialog tpd = new TransparentProgressDialog(this, Resource.Drawable.spinner_progress);
            tpd.Show();

            try
            {
                string msg = await new VistoriaPreSecadoEstoqueBO().ValidarPreSecado(vistoriaPreSecadoEstoque);

                // ValidarPreSecado returns null when the entry passes; any message is displayed
                // and the save is abandoned.
                if (msg != null)
                {
                    DroidUtils.MostraMensagem(msg);
                    callback?.Invoke(false);
                    return;
                }

                bool salvou = await new VistoriaPreSecadoEstoqueBO().SalvarAsync(vistoriaPreSecadoEstoque);

                callback?.Invoke(salvou);

            }
            catch (Exception ex)
            {
                // The callback is skipped after an exception, so the form remains open.
                DCUtils.MostraMensagem(ex.Message);
            }
            finally
            {
                tpd.Dismiss();
            }
        }

        /// <summary>
        /// Returns false when field validation fails or the stock text is not a number. DataEstoque
        /// is written before the stock check, so it may already be updated on a false result.
        /// </summary>
        private bool AssociaValoresCampos()
        {
            if (!fv.Validate(FormElements)) return false;

            // Depends on the required date field having passed fv.Validate, so that ParseDateTime
            // returns a value.
            vistoriaPreSecadoEstoque.DataEstoque = ovTXT_DataEstoque.Text.ParseDateTime().Value;
            // Unparseable stock text gives null, which shows estoque_navalido and moves focus back
            // to the stock field.
            decimal? Estoque = ovTXT_Estoque.Text.ToDecimal(null);
            if (!Estoque.HasValue) { DCUtils.MostraMensagem(string.Empty, Resource.String.estoque_navalido); ovTXT_Estoque.RequestFocus(); return false; };
            vistoriaPreSecadoEstoque.Estoque = Estoque.Value;
            vistoriaPreSecadoEstoque.ProdutoPreSecadoEntidade = produtoPreSecado;
            vistoriaPreSecadoEstoque.IDProdutoPreSecado = produtoPreSecado?.IDProduto ?? 0;
            vistoriaPreSecadoEstoque.IDVistoriaRebanhoLeiteiro = IDVistoriaRebanhoLeiteiro.Value;
            return true;
        }

        private async System.Threading.Tasks.Task ExcluirRegistro()
        {
            try
            {
                // The screen closes only after Excluir completes; if it throws, the message is
                // shown and the screen stays.
                await new VistoriaPreSecadoEstoqueBO().Excluir(vistoriaPreSecadoEstoque.IDVistoriaPreSecadoEstoque);
                Finish();
            }
            catch (Exception ex)
            {
                DCUtils.MostraMensagem(ex.Message);
            }
        }

        private async void OvTXT_ProdutoPreSecado_Click(object sender, EventArgs e)
        {
            // Each tap reloads the product list through DroidUtils.ExecuteTask before the popup
            // opens.
            listProdutoPreSecado = await DroidUtils.ExecuteTask(() => new ProdutoBO().GetProdutoPreSecado());

            abreSeletorPopup(Resource.String.produto, listProdutoPreSecado, sender as View, (s1, e1) =>
            {
                // The chosen row is read by position and cast to Produto, and its description
                // fills the field.
                var obj = e1.Parent.GetItemAtPosition(e1.Position);
                produtoPreSecado = ObjectTypeHelper.Cast<Produto>(obj);
                ovTXT_ProdutoPreSecado.Text = produtoPreSecado.Descricao;
            }, () => DBNull.Value, null, (s1, e1) =>
            {
                // The final callback just sets produtoPreSecado back to null.
                produtoPreSecado = null;
                return;
            });
        }
    }
}
