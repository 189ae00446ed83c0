/*
 * Runs the form for one lead attachment in one of two modes. An existing attachment is picked by
 * LeadController.AnexoSelecionado from the container's LeadAnexos. A new one is built from a file
 * path passed as the "AnexoCaminho" extra. Whether Anexo is null decides which menu items show and
 * which branch Salvar takes. Saving updates the container's attachment list and passes the whole
 * list to LeadController.SalvarAnexo. Deleting calls RemoverAnexo with the attachment id. The
 * screen is filled before its fields are gathered for validation.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Provider;
using Android.Text;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.adapters;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM.DAO;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using CRM.Regras.regras;
using Java.IO;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Drarator.Commom;
using static Android.Support.V4.View.ViewPager;
using static Android.Views.View;

namespace com.pelnedex.crm.com.pelnedex.crm.activities.lead
{
    [Android.App.Activity(Label = "LeadAnexoActivity")]
    public class LeadAnexoActivity : CRMActivity
    {
        /// <summary>
        /// The file path from the intent. It is read only when no existing attachment was selected.
        /// </summary>
        private string AnexoCaminho;
        /// <summary>
        /// Null means a new attachment. In that case download and delete are hidden and Salvar
        /// builds the object itself.
        /// </summary>
        private LeadAnexo Anexo;
        public IMenu iMenu;
        public List<ItemForm> formElements { get; set; } = new List<ItemForm>();
        /// <summary>
        /// The table is looked up again on each access.
        /// </summary>
        private TableLayout ovTL_Parent
        { get => FindViewById<TableLayout>(Resource.Id.ovTL_Parent); }


        protected override void OnCreate(Bundle savedInstanceState)
        {

            base.OnCreate(savedInstanceState);
            // Stops before the layout is set if the activity is already closing.
            if (FechandoActivity()) return;
            SetContentView(Resource.Layout.LeadAnexos);

            if (!string.IsNullOrEmpty(Intent.GetStringExtra("AnexoCaminho")))
            {
                AnexoCaminho = Intent.GetStringExtra("AnexoCaminho");
            }

            // Both null and -1 mean that no attachment was selected. First throws if the container
            // holds no attachment with that id.
            if (LeadController.AnexoSelecionado != null && LeadController.AnexoSelecionado != -1)
            {
                Anexo = LeadController.ContainerCadastroLead.Lead.LeadAnexos.Where(x => x.IDLeadAnexo == LeadController.AnexoSelecionado.Value).First();
            }


            // el.ItensMenu collects the fields under ovTL_Parent, and PrepareValidation receives
            // the view-only flag.
            PreencherTela();
            this.formElements = el.ItensMenu(ovTL_Parent, false, false, false);
            fv.PrepareValidation(formElements, LeadController.IsVisualizar);
        }

        public LeadAnexoActivity() : base(Resource.String.Search, string.Empty, false, false) { }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity()) return false;
            iMenu = menu;
            MenuInflater.Inflate(Resource.Menu.CadastroDados, menu);

            // Download needs an existing attachment. Delete also needs edit mode.
            menu.FindItem(Resource.Id.action_download).SetVisible(Anexo != null);
            menu.FindItem(Resource.Id.action_salvar).SetVisible(!LeadController.IsVisualizar);
            menu.FindItem(Resource.Id.action_deletar).SetVisible(Anexo != null && !LeadController.IsVisualizar);
            return base.OnCreateOptionsMenu(menu);
        }


        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.action_download:
                    if (Anexo != null)
                        LeadController.DownLoadAnexo(Anexo);
                    break;
                case Resource.Id.action_deletar:
                    abreConfirmacao(Resource.String.titulo_pergunta_exclusao, Resource.String.MSG_EXCLUSAO, delegate (object s1, DialogClickEventArgs e1)
                    {
                        // Excluir returns false when there is no attachment, and the screen then
                        // stays open.
                        if(Excluir())
                        {
                            SetResult(Result.Ok);
                            Finish();
                        }
                    }, delegate (object s1, DialogClickEventArgs e1)
                    {
                        return;
                    });
                    break;

                case Resource.Id.action_salvar:
                    if(Salvar())
                    {
                        SetResult(Result.Ok);
                        Finish();
                    }
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }


        /// <summary>
        /// The name and date fields are read-only. For a new file the name is the last path
        /// segment, so "/sdcard/docs/foto.jpg" shows "foto.jpg", and the date is the current time.
        /// Three spaces separate the date from the time.
        /// </summary>
        private async Task PreencherTela()
        {
            var txt_descricao = FindViewById<EditText>(Resource.Id.TXT_Descricao);
            var txt_nome = FindViewById<EditText>(Resource.Id.TXT_NomeArquivo);
            var txt_data = FindViewById<EditText>(Resource.Id.TXT_DataHoraAlteracao);
            txt_nome.Enabled = false;
            txt_data.Enabled = false;

            if (Anexo == null)
            {
                txt_nome.Text = new File(AnexoCaminho).Name;
                txt_data.Text = DateTime.Now.ToString("dd/MM/yyyy   HH:mm");

            }
            else
            {
                txt_descricao.Text = Anexo.Descricao;
                txt_nome.Text = Anexo.NomeAnexo;
                txt_data.Text = Anexo.DataHoraAlteracao.ToString("dd/MM/yyyy   HH:mm");
            }
        }





        public bool Salvar()
        {
            EditText txt_descricao = FindViewById<EditText>(Resource.Id.TXT_Descricao);
            TransparentProgressDialog tpd = new TransparentProgressDialog(this, Resource.Style.TransparentProgressDialogTheme);
            tpd.Show();

            try
            {
                // A validation failure returns false, and the finally block still closes the
                // dialog.
                if (!fv.Validate(formElements)) return false;
                if (Anexo != null)
                {
                    Anexo.Descricao = txt_descricao.Text;
                    Anexo.DataHoraAlteracao = DateTime.Now;
                    // Copies the new description to every list entry with the same IDLeadAnexo.
                    foreach (var item in LeadController.ContainerCadastroLead.Lead.LeadAnexos)
                    {
                        if (item.IDLeadAnexo == Anexo.IDLeadAnexo)
                            item.Descricao = Anexo.Descricao;
                    }
                }
                else
                {
                    // With no path and no existing attachment, nothing is added, but SalvarAnexo
                    // still receives the list.
                    if (!string.IsNullOrEmpty(AnexoCaminho))
                    {
                        Anexo = new LeadAnexo();
                        Anexo.Descricao = txt_descricao.Text;
                        Anexo.NomeAnexo = new File(AnexoCaminho).Name;
                        // The file's contents are stored on the attachment from the path.
                        Anexo.Anexo = DroidUtils.PathToByte(AnexoCaminho);
                        Anexo.DataHoraAlteracao = DateTime.Now;
                        LeadController.ContainerCadastroLead.Lead.LeadAnexos.Add(Anexo);
                    }
                }

                // The whole list is passed on, not just the changed item.
                LeadController.SalvarAnexo(LeadController.ContainerCadastroLead.Lead.LeadAnexos);
            }
            catch (Exception ex)
            {
                DroidUtils.MostraMensagem(ex.Message, GravityFlags.Center);
                return false;
            }
            finally
            {
                tpd.Dismiss();
            }
            return true;
        }




        /// <summary>
        /// Has no catch, so exceptions from RemoverAnexo reach the caller after the dialog closes.
        /// </summary>
        public bool Excluir()
        {
            TransparentProgressDialog tpd = new TransparentProgressDialog(this, Resource.Style.TransparentProgressDialogTheme);
            tpd.Show();

            try
            {
                if (Anexo != null)
                {
                    LeadController.RemoverAnexo(Anexo.IDLeadAnexo);
                }
                else
                {
                    return false;
                }
            }
            finally
            {
                tpd.Dismiss();
            }
            return true;
        }




    }
}
