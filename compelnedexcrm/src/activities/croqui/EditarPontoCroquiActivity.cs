/*
 * Shows one stored sketch point's latitude, longitude and altitude, and lets the user delete that
 * point after confirming. OnCreate reads ids and table names from string Intent extras into
 * fields, and both the lookup and the delete handler reuse them. When tableCroqui is "TALHAO",
 * lookup and deletion go through RegraCroqui; otherwise they call the CroquiRepository singleton
 * directly. The options menu hides mnuSalvar and shows mnuExcluir. A confirmed delete that does
 * not return early sets Result.Ok and finishes the activity.
 */
using System;
using Android.App;
using Android.OS;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using System.Collections.Generic;
using System.Linq;
using Android.Support.V4.Content;
using Android.Support.V4.App;
using Android.Content;
using Android.Content.PM;
using Android.Views;
using com.pelnedex.crm.contracts.croqui;
using com.pelnedex.crm.arquitetura.regras.croqui;
using com.pelnedex.crm.domain.croquiponto;
using com.pelnedex.crm.arquitetura.repository.croqui;

namespace com.pelnedex.crm.activities.croqui
{
    /// <summary>
    /// Rotation and screen-size changes are declared as handled here, so Android keeps this
    /// instance instead of recreating it, and OnCreate and the lookup do not rerun on rotation.
    /// </summary>
    [Activity(Label = "EditarPontoCroquiActivity", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class EditarPontoCroquiActivity : CRMActivity
    {
        private EditText ovTXT_Latitude => FindViewById<EditText>(Resource.Id.ovTXT_Latitude);
        private EditText ovTXT_Longitude => FindViewById<EditText>(Resource.Id.ovTXT_Longitude);
        private EditText ovTXT_Altitude => FindViewById<EditText>(Resource.Id.ovTXT_Altitude);

        private CroquiPonto croquiPonto = null;
        /// <summary>
        /// These defaults stand when an extra is missing or empty: the ids are 0, the table names
        /// are empty, and idVinculoImobiliario is null, which later skips the date update after a
        /// delete.
        /// </summary>
        private long idCroqui = 0;
        private long idCroquiPonto = 0;
        private string tableCroquiPonto = string.Empty;
        private string tableCroqui = string.Empty;
        private long? idVinculoImobiliario = null;
        private Android.App.AlertDialog.Builder builder = null;

        private ICroquiRepository croquiDao = CroquiRepository.Instance;
        public EditarPontoCroquiActivity() : base(Resource.String.txt_editar_ponto_croqui, "", false, false)
        {

        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.editarpontocroqui);

            // Extras arrive as strings, so a non-numeric value makes Convert.ToInt64 throw here.
            if (!string.IsNullOrEmpty(Intent.GetStringExtra("idCroqui")))
                idCroqui = Convert.ToInt64(Intent.GetStringExtra("idCroqui"));

            if (!string.IsNullOrEmpty(Intent.GetStringExtra("idCroquiPonto")))
                idCroquiPonto = Convert.ToInt64(Intent.GetStringExtra("idCroquiPonto"));

            if (!string.IsNullOrEmpty(Intent.GetStringExtra("tableCroqui")))
                tableCroqui = Intent.GetStringExtra("tableCroqui");

            if (!string.IsNullOrEmpty(Intent.GetStringExtra("tableCroquiPonto")))
                tableCroquiPonto = Intent.GetStringExtra("tableCroquiPonto");

            if (!string.IsNullOrEmpty(Intent.GetStringExtra("idVinculoImobiliario")))
                idVinculoImobiliario = Convert.ToInt64(Intent.GetStringExtra("idVinculoImobiliario"));

            // The comparison is exact and case-sensitive, so any other table name, including an
            // empty one, takes the repository path below.
            if(tableCroqui == "TALHAO") {

                (List<CroquiPonto> listaPonto, bool sucesso, string status) = RegraCroqui.FindCroquiPonto(idCroqui, tableCroqui, tableCroquiPonto, true);

                // The status text is shown whether or not the lookup succeeded; on failure the
                // method returns and the fields stay blank.
                DCUtils.MostraMensagem(string.Empty, status, DCMessagePosition.Bottom);

                if(!sucesso)
                    return;

                // If no point has the requested id, croquiPonto is null and PreencheCampos is skipped.
                croquiPonto = listaPonto.Where(s => s.idCroquiPonto == idCroquiPonto).FirstOrDefault();

            }
            else
                croquiPonto = croquiDao.findCroquiPonto(tableCroqui, tableCroquiPonto, idCroqui.ToString(),string.Empty).Where(s => s.idCroquiPonto == idCroquiPonto).FirstOrDefault();

            if (croquiPonto != null)
                PreencheCampos();

        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.mnu_inserirgenerico, menu);

            // Only deletion is offered here; the screen has no save action.
            menu.FindItem(Resource.Id.mnuSalvar).SetVisible(false);
            menu.FindItem(Resource.Id.mnuExcluir).SetVisible(true);

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.mnuExcluir)
            {
                // The positive handler performs the deletion, and the negative handler is empty,
                // so cancelling just closes the dialog.
                abreConfirmacao(ref builder, Resource.String.txt_confirmacao, Resource.String.mensagem_confirma_excluir, new EventHandler<DialogClickEventArgs>((s1, e1) =>
                {
                    if(tableCroqui == "TALHAO") {

                        (bool sucesso, string status) = RegraCroqui.ExcluirCroquiPonto(idCroqui, croquiPonto.idCroquiPonto, tableCroquiPonto, true);

                        DCUtils.MostraMensagem(string.Empty, status, DCMessagePosition.Bottom);

                        // A failed rule-based delete returns before Finish, so the screen stays
                        // open after the status message.
                        if(!sucesso)
                            return;
                    }
                    else if(!croquiPonto.pontoInicio)
                    {
                        if (croquiDao.deleteCroquiPonto(tableCroquiPonto, croquiPonto.idCroquiPonto) == true)
                        {
                            if (idVinculoImobiliario != null)
                            {
                                // The second argument is true only when re-querying after the
                                // delete finds no points left for this sketch; for example,
                                // deleting a sketch's only point passes true.
                                bool ret = croquiDao.atualizarDataCroqui(idVinculoImobiliario.Value, croquiDao.findCroquiPonto(tableCroqui, tableCroquiPonto, idCroqui.ToString(), string.Empty).Count() == 0);

                                if (!ret)
                                {
                                    DCUtils.MostraMensagem(string.Empty, Resource.String.txt_ponto_nao_atualiza_data, DCMessagePosition.Bottom);
                                }
                            }
                            DCUtils.MostraMensagem(string.Empty, Resource.String.txt_ponto_excluido, DCMessagePosition.Bottom);
                        }
                    }
                    else
                        DCUtils.MostraMensagem(string.Empty, Resource.String.txt_ponto_principal_nao_apagado, DCMessagePosition.Bottom);

                    // Every path that does not return early ends here, including the protected
                    // start point and a repository delete that returned false.
                    this.SetResult(Result.Ok);
                    Finish();
                }), new EventHandler<DialogClickEventArgs>((s1, e1) =>
                {
                }), false, false);

            }

            // The base handler runs for every item, including after the confirmation dialog has
            // been opened.
            return base.OnOptionsItemSelected(item);
        }

        private void PreencheCampos()
        {
            ovTXT_Latitude.Text = croquiPonto.latitude.ToString();
            ovTXT_Longitude.Text = croquiPonto.longitude.ToString();
            // A null altitude shows as an empty field, while latitude and longitude use their
            // default ToString formatting.
            ovTXT_Altitude.Text = croquiPonto.altitude ?? string.Empty;
        }

    }
}
