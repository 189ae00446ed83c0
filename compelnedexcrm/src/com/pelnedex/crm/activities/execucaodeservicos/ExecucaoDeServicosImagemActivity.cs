/*
 * Shows one service image with editable name and note, and lets the user save or delete it. The
 * image comes from the static SSSolicitacaoImagemController.SSServicoImagem slot filled by the
 * list screen. An IDSSServicoImagem other than -1 also loads the stored name and note. Save copies
 * the text fields back into that same object and awaits SSServicoImagemBO.SalvarAsync, and delete
 * removes the image by id. Both close the screen, so the list reloads in its OnRestart.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.activities.execucaodeservicos;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras.regras;
using Drarator.Commom;

namespace com.pelnedex.crm.com.pelnedex.crm.activities.execucaodeservicos
{
    [Activity(Label = "ExecucaoDeServicosImagemActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class ExecucaoDeServicosImagemActivity : CRMActivity
    {
        /// <summary>
        /// Set only when an existing image is shown; saving works on the controller object
        /// directly.
        /// </summary>
        private SSServicoImagem _SSServicoImagem;
        public List<ItemForm> formElements { get; set; } = new List<ItemForm>();
        public SSSolicitacao_Situacao? Situacao = null;
        long IDSSServicoImagem = -1;

        public ExecucaoDeServicosImagemActivity()
            : base(TZ.MENU_EXECUCAODESERVICOS(), "", true)
        {
        }

        #region UIControls
        private CustomFormEditText ovTXT_Nome
        {
            get { return FindViewById<CustomFormEditText>(Resource.Id.activityExecucaoServicoImagem_ovTXTNome); }
        }

        private CustomFormEditText ovTXT_Observacao
        {
            get { return FindViewById<CustomFormEditText>(Resource.Id.activityExecucaoServicoImagem_ovTXTObservacao); }
        }

        private ImageView ovIV_Imagem
        {
            get { return FindViewById<ImageView>(Resource.Id.activityExecucaoServicoImagem_ovIVImagem); }
        }
        private TableLayout ovTL_Parent
        {
            get { return FindViewById<TableLayout>(Resource.Id.activityAbaEditionSupport_ovAbaSupportParent); }
        }
        #endregion

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (FechandoActivity())
                return;

            // A missing extra gives 0 through Convert.ToInt64.
            Situacao = (SSSolicitacao_Situacao)Convert.ToInt64(Intent.GetStringExtra("Situacao"));
            SetContentView(Resource.Layout.executarServicoImagem);

            // The controller slot must be filled before this activity starts, since a null slot
            // throws here; a -1 id shows only the resized image and leaves the fields empty.
            if (SolicitacaoDeServicosPrincipalActivity.SSSolicitacaoImagemController.SSServicoImagem.IDSSServicoImagem != -1)
            {
                _SSServicoImagem = SolicitacaoDeServicosPrincipalActivity.SSSolicitacaoImagemController.SSServicoImagem;
                PreencheTela();
            }
            else
                ovIV_Imagem.SetImageBitmap(DroidUtils.LoadAndResizeBitmap(SolicitacaoDeServicosPrincipalActivity.SSSolicitacaoImagemController.SSServicoImagem.Imagem, 162, 216));

            // Elements are collected from the parent table; the second PrepareValidation argument
            // is false only in the Geral_Expedicao and Geral_Execucao situations.
            formElements = el.ItensMenu(ovTL_Parent, false, false, false);
            fv.PrepareValidation(formElements, !this.Situacao.In(SSSolicitacao_Situacao.Geral_Expedicao, SSSolicitacao_Situacao.Geral_Execucao), true);
        }

        private void PreencheTela()
        {
            ovTXT_Nome.Text = _SSServicoImagem.ImagemNome;
            ovTXT_Observacao.Text = _SSServicoImagem.Observacao;
            // The bitmap is loaded at 162 by 216 rather than at full size.
            ovIV_Imagem.SetImageBitmap(DroidUtils.LoadAndResizeBitmap(_SSServicoImagem.Imagem, 162, 216));
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.opcaoDelete:
                    // The delete runs only after confirmation; the negative button does nothing
                    // and keeps the screen open.
                    abreConfirmacao(Resource.String.DROID_EXCLUIR_MENUITEM, Resource.String.DROID_EXCLUIR_CONFIRMACAO, delegate(object s1, DialogClickEventArgs e1){
                            // Removes by the id in the controller slot, then closes without a
                            // saved message.
                            new SSServicoImagemBO().Remover(SolicitacaoDeServicosPrincipalActivity.SSSolicitacaoImagemController.SSServicoImagem.IDSSServicoImagem);
                            Finish();
                    }, delegate(object s1, DialogClickEventArgs e1)
                    {
                    });
                    break;

                case Resource.Id.opcaoSave:
                    // The callback closes the screen only on success; on failure SalvarImagem
                    // shows the error and the form stays open.
                    SalvarImagem(delegate (bool salvou)
                    {
                        if (salvou)
                        {
                            DroidUtils.MostraMensagem(GetString(Resource.String.DROID_DADOS_SALVOS));
                            Finish();
                        }
                    });

                    break;
            }

            // Every item also reaches the base handler after the switch.
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// async void, so OnOptionsItemSelected returns before the save ends and the outcome
        /// arrives through callback; the dialog is dismissed in finally either way.
        /// </summary>
        private async void SalvarImagem(Action<bool> callback)
        {
            TransparentProgressDialog tpd = new TransparentProgressDialog(this, Resource.Drawable.loader);
            tpd.Show();

            try
            {
                // Must run before SalvarAsync so the typed name and note are part of the saved
                // object.
                AssociaValoresCampos();
                await new SSServicoImagemBO().SalvarAsync(SolicitacaoDeServicosPrincipalActivity.SSSolicitacaoImagemController.SSServicoImagem);

                callback(true);
            }
            catch (Exception ex)
            {
                callback(false);
                DroidUtils.MostraMensagem(ex.Message);
            }
            finally
            {
                tpd.Dismiss();
            }
        }

        private void AssociaValoresCampos()
        {
            SolicitacaoDeServicosPrincipalActivity.SSSolicitacaoImagemController.SSServicoImagem.Observacao = ovTXT_Observacao.Text;
            SolicitacaoDeServicosPrincipalActivity.SSSolicitacaoImagemController.SSServicoImagem.ImagemNome = ovTXT_Nome.Text;
        }
    }
}
