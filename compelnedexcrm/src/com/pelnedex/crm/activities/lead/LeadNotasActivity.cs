/*
 * Runs the form for one note in the lead's timeline. The selected note is looked up in the
 * container's LinhaDoTempo by LeadController.NotaSelecionada. If it is not found, a new Nota item
 * is created with an id from DralaTraController. Descriptions are stored as paragraph HTML: they
 * are parsed for display and saved by wrapping each line in <p>. A note that still holds other
 * markup once <p> tags are removed becomes read-only, with its field disabled and save hidden.
 * Saving goes through LeadController.SalvarNota, and deleting goes through RemoverNota by
 * IdOrigem.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Provider;
using Android.Support.V4.Content;
using Android.Text;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.activities.atendimento;
using com.pelnedex.crm.adapters;
using com.pelnedex.crm.adapters._geral;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM.DAO;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras.regras;
using Java.IO;
using Drarator.Commom;
using TZ = Drarator.Commom.TZ;
using System;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using static CRM.DAO.Contexto;

namespace com.pelnedex.crm.com.pelnedex.crm.activities.lead
{
    [Android.App.Activity(Label = "LeadNotasActivity")]
    public class LeadNotasActivity : CRMActivity
    {
        public IMenu iMenu;
        public List<ItemForm> formElements { get; set; } = new List<ItemForm>();
        private TableLayout ovTL_Parent
        { get => FindViewById<TableLayout>(Resource.Id.ovTL_Parent); }
        private EditText ovTXT_Descricao
        { get => FindViewById<EditText>(Resource.Id.TXT_Descricao); }
        private EditText ovTXT_DataHoraAlteracao
        { get => FindViewById<EditText>(Resource.Id.TXT_DataHoraAlteracao); }
        
        /// <summary>
        /// Set by PreencherTela when no match is found, so Salvar and Excluir can use it.
        /// </summary>
        private ItemDCTimeLineLead Nota;

        public LeadNotasActivity() : base(Resource.String.Search, string.Empty, false, false) { }

        protected override void OnCreate(Bundle savedInstanceState)
        {

            base.OnCreate(savedInstanceState);
            if (FechandoActivity()) return;
            SetContentView(Resource.Layout.LeadNotas);

            if(LeadController.NotaSelecionada != null) {
                
                // The match also requires a type other than Nenhum, since the id alone can match
                // several timeline items. If nothing matches, Nota stays null and PreencherTela
                // builds a new note.
                Nota = LeadController.ContainerCadastroLead.LinhaDoTempo
                    .Where(x => x.IdOrigem == LeadController.NotaSelecionada && x.TipoOperacao != TipoOporacaoLeadTimeLineEnum.Nenhum)
                    .FirstOrDefault();
                if (Nota != null)
                    NotaDescricaoSemTagP = Nota.Descricao.Replace("<p>","").Replace("</p>","");
            }


            PreencherTela();
            this.formElements = el.ItensMenu(ovTL_Parent, false, false, false);
            fv.PrepareValidation(formElements, LeadController.IsVisualizar);
        }
        /// <summary>
        /// Starts as "", so a new note counts as having no markup.
        /// </summary>
        string NotaDescricaoSemTagP = "";



        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity()) return false;
            iMenu = menu;
            MenuInflater.Inflate(Resource.Menu.CadastroDados, menu);

            // Save needs edit mode and plain text. Delete needs edit mode only, so it also shows
            // for a new note.
            menu.FindItem(Resource.Id.action_salvar).SetVisible(!LeadController.IsVisualizar && !NotaDescricaoSemTagP.PossuiHTML());
            menu.FindItem(Resource.Id.action_deletar).SetVisible(!LeadController.IsVisualizar);
            return base.OnCreateOptionsMenu(menu);
        }


        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.action_deletar:
                    abreConfirmacao(Resource.String.titulo_pergunta_exclusao, Resource.String.MSG_EXCLUSAO, delegate (object s1, DialogClickEventArgs e1)
                    {
                        if (Excluir())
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
                    if (Salvar())
                    {
                        SetResult(Result.Ok);
                        Finish();
                    }
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }








        void PreencherTela()
        {
            if(Nota == null)
            {
                // A new note gets type Nota, an IdOrigem from GetNextID on the timeline table and
                // column, and the current time.
                Nota = new LeadLinhaDoTempoBO().NovoItemDCTimeLineLead(TipoOporacaoLeadTimeLineEnum.Nota);
                Nota.IdOrigem = DralaTraController.Instance.GetNextID("LEADLINHADOTEMPO", "IDLEADLINHADOTEMPO");
                ovTXT_DataHoraAlteracao.Text = DateTime.Now.ToString("dd/MM/yyyy   HH:mm");
            }
            else
            {
                ovTXT_DataHoraAlteracao.Text = Nota.DataHoraAlteracao.ToString("dd/MM/yyyy   HH:mm");
                // The stored HTML goes through RichHtmlParser and is then rendered with HtmlCompat
                // in legacy mode.
                ovTXT_Descricao.TextFormatted = Android.Support.V4.Text.HtmlCompat.FromHtml(Nota.Descricao.RichHtmlParser(), Android.Support.V4.Text.HtmlCompat.FromHtmlModeLegacy);
                if (NotaDescricaoSemTagP.PossuiHTML())
                {
                    ovTXT_Descricao.Enabled = false;
                    DroidUtils.MostraMensagem(GetString(Resource.String.HTML_Nao_editar), GravityFlags.Center);
                }
            }
        }




        public bool Salvar()
        {
            TransparentProgressDialog tpd = new TransparentProgressDialog(this, Resource.Style.TransparentProgressDialogTheme);
            tpd.Show();

            try
            {
                if (!fv.Validate(formElements)) return false;

                // The description and the current value both get the same wrapped text. The method
                // returns the result of SalvarNota.
                Nota.Descricao = TratarDescricaoSalvar(ovTXT_Descricao.Text);
                Nota.ValorAtual = Nota.Descricao;
                Nota.DataHoraAlteracao = DateTime.Now;
                return LeadController.SalvarNota(Nota);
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
        }




        /// <summary>
        /// Splits the text on "\n" and wraps each piece in &lt;p&gt;. For example, "a\nb" becomes
        /// "&lt;p&gt;a&lt;/p&gt;&lt;p&gt;b&lt;/p&gt;", an empty string becomes
        /// "&lt;p&gt;&lt;/p&gt;", and a trailing newline adds an empty paragraph.
        /// </summary>
        string TratarDescricaoSalvar(string value)
        {
            var d = from x in value.Split("\n")
                    select x;
            List<string> saida2 = d.ToList();
            string saida = "";
            saida2.ForEach(item =>
            {
                saida += "<p>" + item.Replace("\n", "") + "</p>";
            });

            return saida;
        }





        /// <summary>
        /// Removes the note by IdOrigem. For a new note this is the id from GetNextID. Exceptions
        /// reach the caller after the dialog closes.
        /// </summary>
        public bool Excluir()
        {
            TransparentProgressDialog tpd = new TransparentProgressDialog(this, Resource.Style.TransparentProgressDialogTheme);
            tpd.Show();

            try
            {
                return LeadController.RemoverNota(Nota.IdOrigem);
            }
            finally
            {
                tpd.Dismiss();
            }
        }



        public override void OnBackPressed()
        {
            // Leaves without the discard prompt that LeadActivity shows.
            base.OnBackPressed();
        }

    }
}
