/*
 * Lets the user edit one feed-stock entry that belongs to a dairy-herd inspection. OnCreate reads
 * the inspection ID and the entry ID from the intent extras. It loads the stored entry when both
 * are present, then fills the form and prepares validation. The done menu item runs Salvar. Salvar
 * copies the fields into the shared vistoriaRacaoEstoque through AssociaValoresCampos, asks the
 * business object for a validation message, then saves, and the activity finishes only on success.
 * Tapping the product field opens a popup whose selection sets produtoRacao, and saving cannot
 * proceed without it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.produto;
using com.pelnedex.crm.contracts.produto;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM.Entidades.entidades;
using CRM.Regras.regras;


namespace com.pelnedex.crm.com.pelnedex.crm.activities.rebanholeiteiro
{
    [Activity(Label = "RacaoEstoqueActivity", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.KeyboardHidden)]
    public class RacaoEstoqueActivity : CRMActivity
    {
        /// <summary>
        /// Entry being edited. It starts as a new entity, may be replaced by the loaded one, and is
        /// read and written by every handler below.
        /// </summary>
        private VistoriaRacaoEstoque vistoriaRacaoEstoque;
        /// <summary>
        /// Parent inspection ID taken from the intent. AssociaValoresCampos reads its Value, so
        /// saving needs this extra to have been supplied.
        /// </summary>
        private long? IDVistoriaRebanhoLeiteiro;

        /// <summary>
        /// These properties call FindViewById on every access instead of caching the view.
        /// </summary>
        TableLayout formulario => FindViewById <TableLayout>(Resource.Id.formulario);

        CustomFormEditText ovTXT_ProdutoRacao => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ProdutoRacao);
        CustomFormEditText ovTXT_DataEstoque => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_DataEstoque);
        CustomFormEditText ovTXT_Estoque => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Estoque);

        private List<Produto> listProdutoRacao { get; set; }
        private List<Produto> listProdutoSilagem { get; set; }

        private IProdutoRepository produtoDAO { get => ProdutoRepository.Instance; }

        /// <summary>
        /// Product chosen for the entry. While it is null, AssociaValoresCampos refuses to save.
        /// </summary>
        private Produto produtoRacao { get; set; }
        private Produto produtoSilagem { get; set; }

        public RacaoEstoqueActivity() : base(Resource.Layout.content_screen, "", false) { }

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Stops setup before any layout or data work when the base class reports the activity
            // is closing.
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.activity_Racao_Estoque);

            vistoriaRacaoEstoque = new VistoriaRacaoEstoque();

            // The stored entry is loaded only when both extras are present; otherwise a fresh
            // entity is edited.
            if (!string.IsNullOrEmpty(Intent.GetStringExtra("IDVistoriaRebanhoLeiteiro")))
            {
                IDVistoriaRebanhoLeiteiro = Convert.ToInt64(Intent.GetStringExtra("IDVistoriaRebanhoLeiteiro"));

                if (!string.IsNullOrEmpty(Intent.GetStringExtra("IDRacaoEstoque")))
                {
                    vistoriaRacaoEstoque = await new VistoriaRacaoEstoqueBO()
                        .GetPorIDAsync(Convert.ToInt64(Intent.GetStringExtra("IDRacaoEstoque")));

                    // Falls back to a fresh entity when the lookup returns nothing, so later code
                    // never dereferences null.
                    if (vistoriaRacaoEstoque == null)
                    {
                        vistoriaRacaoEstoque = new VistoriaRacaoEstoque();
                    }
                }
            }

            // PreencheTela is async void and not awaited, so the form elements are gathered and
            // the click handler attached while the product lookup may still be running.
            PreencheTela();

            FormElements = el.ItensMenu(formulario, false);
            fv.PrepareValidation(FormElements);

            ovTXT_ProdutoRacao.Click += OvTXT_ProdutoRacao_Click;

        }
        private async void PreencheTela()
        {

            // An ID of -1 is treated as an entry not yet stored. Any other value shows the stored
            // product, date and stock.
            if (vistoriaRacaoEstoque.IDVistoriaRacaoEstoque != -1)
            {
                produtoRacao = null;
                produtoRacao = await new ProdutoBO().GetProdutoRacaoAsync(vistoriaRacaoEstoque.IDProdutoRacao);

                if (produtoRacao != null)
                {
                    ovTXT_ProdutoRacao.Text = produtoRacao.Descricao;
                }

                ovTXT_DataEstoque.Text = vistoriaRacaoEstoque.DataEstoque.ToShortDateString();
                ovTXT_Estoque.Text = vistoriaRacaoEstoque.Estoque.ToNumero();
            }
            else
            {

                // A new entry starts with no product, today's date and an empty stock field.
                ovTXT_ProdutoRacao.Text = null;
                ovTXT_DataEstoque.Text = DateTime.Today.ToShortDateString();
                ovTXT_Estoque.Text = string.Empty;
            }

            // Marks the fields that fv.Validate will require when saving.
            ovTXT_Estoque.attr_isRequired = true;
            ovTXT_DataEstoque.attr_isRequired = true;

        }


        public override bool OnCreateOptionsMenu(IMenu menu)
        {

            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.sync_action_done_delete, menu);
            menu.FindItem(Resource.Id.sync_menu_sincronizar).SetVisible(false);
            // Delete is offered only for an entry that already has an ID other than -1.
            menu.FindItem(Resource.Id.sync_menu_delete).SetVisible(vistoriaRacaoEstoque.IDVistoriaRacaoEstoque != -1);
            menu.FindItem(Resource.Id.sync_menu_done).SetVisible(true);
            menu.FindItem(Resource.Id.sync_menu_agendar).SetVisible(false);

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {

            switch (item.ItemId)
            {
                case Resource.Id.sync_menu_delete:
                    abreConfirmacao(Resource.String.clicou_excluir,
                        Resource.Drawable.excluir,
                        async (s1, e1) =>
                        {
                            await ExcluirRegistro();
                        },
                        (s1, e1) => { }
                    );
                    break;


                case Resource.Id.sync_menu_done:
                    RunOnUiThread(() =>
                    {
                        // The callback receives the save result, so the screen closes only after a
                        // successful save and stays open on any validation failure.
                        Salvar(true, false, (salvou) =>
                        {
                            if (salvou)
                            {
                                Finish();
                            }
                        });
                    });
                    break;

            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Each early exit reports false to the callback. When an exception is thrown, its message
        /// is shown and the callback is not invoked, so the screen stays open.
        /// </summary>
        private async void Salvar(bool SalvarNoBanco = true, bool Finalizar = false, Action<bool> callback = null)
        {
            if (!AssociaValoresCampos())
            {
                callback?.Invoke(false);
                return;
            }

            var tpd = new TransparentProgressDialog(this, Resource.Animation.wait_anim);
            tpd.Show();
            try
            {


                // The business object returns null when the entry is acceptable, or a message to
                // display otherwise.
                string mensagemErro = await new VistoriaRacaoEstoqueBO().ValidarRacao(vistoriaRacaoEstoque);
                if (mensagemErro != null)
                {
                    DroidUtils.MostraMensagem(mensagemErro, GravityFlags.Center);
                    callback?.Invoke(false);
                    return;
                }

                bool salvou = await new VistoriaRacaoEstoqueBO().SalvarAsync(vistoriaRacaoEstoque);
                callback?.Invoke(salvou);

            }
            catch (Exception mEx)
            {
                DCUtils.MostraMensagem(mEx.Message);
            }
            finally
            {
                // Runs on every path, including the early return after a validation message, so
                // the progress dialog always closes.
                tpd.Dismiss();
            }
        }

        private bool AssociaValoresCampos()
        {
            // Runs the form validator first, which checks the fields flagged as required in
            // PreencheTela.
            if (!fv.Validate(FormElements))
                return false;

            vistoriaRacaoEstoque.DataEstoque = ovTXT_DataEstoque.Text.ParseDateTime().Value;
            
            // Text that does not convert gives null. In that case the user sees a message and
            // focus moves back to the stock field.
            decimal? estoque = ovTXT_Estoque.Text.ToDecimal();
            if (!estoque.HasValue)
            {
                DCUtils.MostraMensagem(string.Empty, Resource.String.valor_deve_ser_maior_que_zero);
                ovTXT_Estoque.RequestFocus();
                return false;
            }
    
            vistoriaRacaoEstoque.Estoque = estoque.Value;

            // The product is checked after date and stock have already been copied into the
            // entity, so a failure here leaves those two values updated.
            if (produtoRacao == null)
            {
                DCUtils.MostraMensagem(string.Empty, Resource.String.racao_seletor);
                ovTXT_ProdutoRacao.RequestFocus();
                return false;
            }

            vistoriaRacaoEstoque.ProdutoRacaoEntidade = produtoRacao;
            vistoriaRacaoEstoque.IDProdutoRacao = produtoRacao.IDProduto;
            // Links the entry to the parent inspection received from the intent.
            vistoriaRacaoEstoque.IDVistoriaRebanhoLeiteiro = IDVistoriaRebanhoLeiteiro.Value;

            return true;
        }


        /// <summary>
        /// Deletes by the current entry's ID and closes the screen. On an error it shows the
        /// message and keeps the screen open.
        /// </summary>
        private async Task ExcluirRegistro()
        {
            try
            {
                await new VistoriaRacaoEstoqueBO().Excluir(vistoriaRacaoEstoque.IDVistoriaRacaoEstoque);
                Finish();
            }
            catch (Exception ex)
            {
                DCUtils.MostraMensagem(ex.Message);
            }

        }

        private async void OvTXT_ProdutoRacao_Click(object sender, EventArgs e)
        {
            // The product list is fetched again on each tap, through DroidUtils.ExecuteTask, and
            // stored in the field as well.
            var listProdutoRacao = await DroidUtils.ExecuteTask(() => new ProdutoBO().GetProdutoRacao());

            this.listProdutoRacao = listProdutoRacao;

            abreSeletorPopup(Resource.String.racao_seletor, listProdutoRacao, (View)sender,
                (s1, e1) =>
                {
                    // Takes the item at the tapped position of the popup list and casts it to
                    // Produto.
                    var item = e1.Parent.GetItemAtPosition(e1.Position);
                    Produto produtoSelecionado = ObjectTypeHelper.Cast<Produto>(item);

                    produtoRacao = produtoSelecionado;
                    ovTXT_ProdutoRacao.Text = produtoRacao.Descricao;

                },
                () => DBNull.Value,
                null,
                (s1, e1) =>
                {
                    // Clearing the selection only resets produtoRacao, so the next save asks for a
                    // product even though the field text is left unchanged.
                    produtoRacao = null;
                }
            );
        }

    }
}
