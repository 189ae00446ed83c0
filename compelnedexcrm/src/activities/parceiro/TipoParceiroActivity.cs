/*
 * Edits one partner-type link (group, type and validity dates) for the partner held in
 * RegraParceiro.parceiro. OnCreate defaults the start date to the context's current date and, when
 * an idParceiroTipoParceiro extra is present, picks that entry from the partner's listTipoParceiro
 * and fills the boxes from it. The group and type boxes each query their repository off the UI
 * thread on every tap and open a picker that stores the chosen id in IDGrupo or IDTipoParceiro.
 * Saving validates the form, copies boxes and ids into tipoParceiro through AssociaValoresCampos,
 * checks the date range and hands the record to RegraParceiroTipoParceiro.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.consulta;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.grupoparceiro;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.parceirotipoparceiro;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.tipoparceiro;
using System;
using System.Collections.Generic;
using System.Linq;
using CRM_Mobile.Data.com.pelnedex.arquitetura.repository.tipoparceiro;

using Java.Lang;
using Console = System.Console;

namespace com.pelnedex.crm.activities.parceiro
{
    [Activity(Label = "TipoParceiro", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.KeyboardHidden)]
    public class TipoParceiroActivity : CRMActivity
    {

        #region [ Atributos View]
        private TableLayout ovTL_Parent { 
            get {
                return FindViewById<TableLayout>(Resource.Id.ParentTL);
            } 
        }
        private CustomFormEditText ovTXT_GrupoParceiro { 
            get {
                return FindViewById<CustomFormEditText>(Resource.Id.GrupoParceiroTXT);
            } 
        }
        private CustomFormEditText ovTXT_TipoParceiro { 
            get {
                return FindViewById<CustomFormEditText>(Resource.Id.TipoParceiroTXT);
            } 
        }

        private CustomFormEditText ovTXT_DataInicioVigencia { 
            get {
                return FindViewById<CustomFormEditText>(Resource.Id.DataInicioVigenciaTXT);
            } 
        }
        private CustomFormEditText ovTXT_DataFimVigencia { 
            get {
                return FindViewById<CustomFormEditText>(Resource.Id.DataFimVigenciaTXT);
            } 
        }
        #endregion

        /// <summary>
        /// Edited in place and sent to the save rule; on edit it becomes the entry taken from the
        /// partner's list.
        /// </summary>
        public ParceiroTipoParceiro tipoParceiro = new ParceiroTipoParceiro();
        public TipoParceiroRepository tipoParceiroDAO = TipoParceiroRepository.Instance;
        /// <summary>
        /// IDGrupo and IDTipoParceiro below hold the ids chosen in the pickers, or loaded from the
        /// edited entry, until AssociaValoresCampos copies them into tipoParceiro.
        /// </summary>
        public long IDParceiro;
        public long? IDGrupo;
        public long? IDTipoParceiro;
        public GrupoParceiro grupoParceiro = new GrupoParceiro();

        public TipoParceiroActivity() : base(Resource.String.title_tipo_parceiro) { }

        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);
                if (FechandoActivity()) return;

                SetContentView(Resource.Layout.tipoparceiro_activity);

                #region [ Eventos View ]
                ovTXT_GrupoParceiro.Click += OvTXT_GrupoParceiro_Click;
                ovTXT_TipoParceiro.Click += OvTXT_TipoParceiro_Click;
                #endregion

                // New links start on the context's current date; PreencheCampos overwrites this
                // when editing.
                ovTXT_DataInicioVigencia.Text = CRM.DAO.Contexto.Instance.DataHoraAtual.ToShortDateString();

                //Prepara elementos para ativação de validações
                FormElements = el.ItensMenu(ovTL_Parent);
                // The second argument is false, so the form is never opened read-only here.
                fv.PrepareValidation(FormElements, false, true);
                if (!string.IsNullOrEmpty(Intent.GetStringExtra("idParceiroTipoParceiro")))
                {
                    var idParceiroTipoParceiro = Convert.ToInt64(Intent.GetStringExtra("idParceiroTipoParceiro"));
                    // If no entry has this id, tipoParceiro becomes null and PreencheCampos
                    // throws, which the catch below reports.
                    tipoParceiro = global::com.pelnedex.crm.arquitetura.regras.parceiro.RegraParceiro.parceiro.listTipoParceiro.Where(a => a.IDParceiroTipoParceiro == idParceiroTipoParceiro).FirstOrDefault();
                    PreencheCampos();
                }
            }
            catch (System.Exception ex)
            {

                // Any failure while building the screen is reported to the insights service and
                // shown as a message instead of ending the app.
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem($@"", $@"ex.Message: {ex.Message}");
            }
        }

        /// <summary>
        /// Clearing the selector clears IDGrupo, which AssociaValoresCampos saves, and the field.
        /// </summary>
        private async void OvTXT_GrupoParceiro_Click(object sender, EventArgs e)
        {
            // The query runs through DroidUtils.ExecuteTask so the UI thread is free while the
            // list loads; a new list is fetched on each tap.
            List<GrupoParceiro> listGrupoParceiro = await DroidUtils.ExecuteTask<List<GrupoParceiro>>(() =>
                tipoParceiroDAO.findGrupoParceiroSeletor());

            abreSeletorPopup(Resource.String.txt_title_search, listGrupoParceiro, (View)sender, (s1, e1) =>
            {
                GrupoParceiro a = e1.Parent.GetItemAtPosition(e1.Position).Cast<GrupoParceiro>();
                ovTXT_GrupoParceiro.Text = a.Descricao;
                IDGrupo = a.IDGrupoParceiro;
            },
            () => DBNull.Value,
                eventoLimpar: (s1, e1) => { IDGrupo = null; ovTXT_GrupoParceiro.Text = string.Empty; });
        }

        /// <summary>
        /// Clearing the selector clears IDTipoParceiro, which AssociaValoresCampos saves.
        /// </summary>
        private async void OvTXT_TipoParceiro_Click(object sender, EventArgs e)
        {
            List<TipoParceiro> listTipoParceiro = await DroidUtils.ExecuteTask<List<TipoParceiro>>(() =>
                tipoParceiroDAO.findTipoParceiroSeletor());

            abreSeletorPopup(Resource.String.txt_title_search, listTipoParceiro, (View)sender, (s1, e1) =>
            {
                TipoParceiro a = e1.Parent.GetItemAtPosition(e1.Position).Cast<TipoParceiro>();
                ovTXT_TipoParceiro.Text = a.descricao;
                // idTipoParceiro is passed through Convert.ToInt64 before it is stored in the
                // nullable long.
                IDTipoParceiro = Convert.ToInt64(a.idTipoParceiro);
            },
            () => DBNull.Value,
                eventoLimpar: (s1, e1) => IDTipoParceiro = null);
        }

        private void PreencheCampos()
        {
            ovTXT_GrupoParceiro.Text = tipoParceiro.GrupoParceiro != null ? tipoParceiro.GrupoParceiro : string.Empty;
            ovTXT_TipoParceiro.Text = tipoParceiro.TipoParceiro;
            // Written as dd/MM/yyyy, the same text that AssociaValoresCampos later passes to
            // DateTime.Parse; an empty end box means no end date.
            ovTXT_DataInicioVigencia.Text = tipoParceiro.DataInicioVigencia.ToString("dd/MM/yyyy");
            ovTXT_DataFimVigencia.Text = tipoParceiro.DataFimVigencia.HasValue ? tipoParceiro.DataFimVigencia.Value.ToString("dd/MM/yyyy") : string.Empty;

            IDGrupo = tipoParceiro.IDGrupoParceiro;
            IDTipoParceiro = tipoParceiro.IDTipoParceiro;
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity()) return false;

            MenuInflater.Inflate(Resource.Menu.toolbar_main_menu, menu);
            menu.FindItem(Resource.Id.action_save).SetVisible(true);

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {

            if (item.ItemId == Resource.Id.action_save) //Salvar
            {
                // The save is posted to the UI thread, where it touches views and may finish the
                // activity.
                RunOnUiThread(() =>
                {

                    if (SalvarOuAtualizar())
                    {
                        SetResult(Result.Ok);
                        Finish();
                    }
                });
            }

            return base.OnOptionsItemSelected(item);
        }

        private bool SalvarOuAtualizar()
        {
            if (!AssociaValoresCampos()) return false;

            //Valida data de vigência
            if (tipoParceiro.DataInicioVigencia >= tipoParceiro.DataFimVigencia)
            {
                DCUtils.MostraMensagem($@"", Resource.String.TIPO_PARCEIRO_ERRO_DATA);
                return false;
            }

            try
            {

                // Any exception from the save rule is caught below, shown as a message, and keeps
                // the activity open.
                CRM_Mobile.Data.com.pelnedex.arquitetura.regras.parceirotipoparceiro.RegraParceiroTipoParceiro.SalvarOuAtualizar(tipoParceiro, true);
                SetResult(Result.Ok);
                Finish();
                return true;
            }
            catch (System.Exception ex)
            {
                DCUtils.MostraMensagem($@"{ex.Message}");
                return false;
            }
        }
        /// <summary>
        /// Returns false only when form validation fails, leaving tipoParceiro untouched; otherwise
        /// every field is overwritten from the boxes and picked ids.
        /// </summary>
        private bool AssociaValoresCampos()
        {
            if (!fv.Validate(FormElements)) return false;
            tipoParceiro.GrupoParceiro = ovTXT_GrupoParceiro.Text;
            // Copying null when no group is picked clears any group the edited entry had.
            if (IDGrupo.HasValue)
            {
                tipoParceiro.IDGrupoParceiro = IDGrupo.Value;
            } else
            {
                tipoParceiro.IDGrupoParceiro = null;
            }
            if (ovTXT_DataFimVigencia.Text.IsNullOrEmpty()) {
                tipoParceiro.DataFimVigencia = null;
            } else {
                tipoParceiro.DataFimVigencia = DateTime.Parse(ovTXT_DataFimVigencia.Text);
            }
            // The type is a required field, so validation has stopped a save without one.
            tipoParceiro.IDTipoParceiro = (long)IDTipoParceiro;
            tipoParceiro.TipoParceiro = ovTXT_TipoParceiro.Text;
            // The start box is filled in OnCreate or PreencheCampos, so it holds a date text
            // unless the user changed it.
            tipoParceiro.DataInicioVigencia = DateTime.Parse(ovTXT_DataInicioVigencia.Text);
            return true;
        }
    }
}
