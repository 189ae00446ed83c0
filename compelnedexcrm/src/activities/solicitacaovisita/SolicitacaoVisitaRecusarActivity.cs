/*
 * Collects one refusal justification and saves it for every request id in the comma-separated
 * "IDS" extra. The text field is validated first. SalvarJustificativa is then called once per id,
 * and the screen returns OK and finishes. Any error during the save is shown as a message and the
 * screen stays open.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using CRM.Entidades.entidades;
using CRM.Regras.regras;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.adapters.solicitacaovisita;
using com.pelnedex.crm.activities.agenda;
using Android.Widget;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using System;
using System.Linq;
using Android.Views;
using Android.Content;
using CRM.DAO;
using com.pelnedex.crm.activities;

namespace com.pelnedex.crm.activities.solicitacaovisita
{
    [Activity(Label = "SolicitacaoVisitaRecusarActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class SolicitacaoVisitaRecusarActivity : CRMActivity
    {
        #region Propriedades
        /// <summary>
        /// Comma-separated ids from the list screen; it stays null when the "IDS" extra is missing
        /// or empty.
        /// </summary>
        string IdsSolicitaVista;
        #endregion

        #region ViewElements
        private CustomFormEditText ovTXT_RecusaVisita => FindViewById<CustomFormEditText>(Resource.Id.consulta_solicitacao_visita_edt_recusar_visita);
        private TableLayout formulario => FindViewById<TableLayout>(Resource.Id.tableInputs);
        #endregion

        public SolicitacaoVisitaRecusarActivity() : base(Resource.String.recusa_visita_title, "", false) { }
        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);

                if (FechandoActivity()) return;

                SetContentView(Resource.Layout.activity_consulta_solicitacao_visita_recusa);

                if (!String.IsNullOrEmpty(Intent.GetStringExtra("IDS")))
                {
                    IdsSolicitaVista = Intent.GetStringExtra("IDS");
                }

                PreencheTela();

                // Preenche os elementos da tela
                FormElements = el.ItensMenu(formulario, false, false, false);
                fv.PrepareValidation(FormElements);
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem(String.Empty, "ex.Message: " + ex.Message, DCMessagePosition.Bottom);
            }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity()) return false;
            //Inflate our modelMenu from the resources into the toolbar
            MenuInflater.Inflate(Resource.Menu.menu_salvar_atualizar, menu);
            menu.FindItem(Resource.Id.menu_salvar_atualizar).SetVisible(true);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.menu_salvar_atualizar)
            {
                // The save and the finish run on the UI thread; Finish happens only when
                // SalvarOuAtualizar reports success.
                RunOnUiThread(() =>
                {
                    if (SalvarOuAtualizar())
                    {
                        SetResult(Android.App.Result.Ok);
                        Finish();
                    }
                }
            );
            }
            return base.OnOptionsItemSelected(item);
        }

        private bool SalvarOuAtualizar()
        {
            // Nothing is saved while the justification field fails validation.
            if (!AssociaValoresCampos()) return false;
            try
            {
                // "4,7,9" splits into three ids. Each gets its own SalvarJustificativa call with
                // the same text. A null IdsSolicitaVista, an empty segment or a non-numeric
                // segment throws here or in the loop, and the catch shows it. Ids saved before a
                // failure stay saved.
                var ids = IdsSolicitaVista.Split(',');

                for (var i = 0; i < ids.Length; i++)
                {
                    new SolicitacaoDeVisitaBO().SalvarJustificativa(Convert.ToInt64(ids[i]), ovTXT_RecusaVisita.Text);
                }

                //Finaliza a Activity e retorna sucesso
                SetResult(Android.App.Result.Ok);
                Finish();
                return true;
            }
            catch (Exception ex)
            {
                DCUtils.MostraMensagem(ex.Message, DCMessagePosition.Bottom);
                return false;
            }
        }

        /// <summary>
        /// Passing false skips validation and always returns true.
        /// </summary>
        private bool AssociaValoresCampos(bool validar = true)
        {
            // Caso o usuario nao queira passar pela validação dos campos    
            if (validar && !fv.Validate(FormElements)) return false;

            return true;
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Android.App.Result resultCode, Intent data)
        {
            // The text box is cleared only when a child screen returns OK.
            if (resultCode == Android.App.Result.Ok)
            {
                PreencheTela();
            }
            base.OnActivityResult(requestCode, resultCode, data);
        }

        private void PreencheTela()
        {
            // Clears the justification so the user starts with an empty field.
            ovTXT_RecusaVisita.Text = null;
        }
    }
}
