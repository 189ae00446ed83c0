using Android.App;
using com.pelnedex.crm.arquitetura.cm.geral;

namespace com.pelnedex.crm.activities
{
    /// <summary>
    /// The fields and small helpers the CRMActivity parts (CRMActivity.cs to CRMActivity.7.cs) and
    /// the screens built on it read and no part declares.
    /// </summary>
    public partial class CRMActivity
    {
        /// <summary>The picker/confirmation window open now; one at a time.</summary>
        public AlertDialog alertDialogRef;

        public AlertDialog.Builder alertBuilder;

        /// <summary>Delays the picker search while the user types; set to null when the picker closes.</summary>
        public System.Timers.Timer timerCompleteSeletorPopup;

        protected ProgressDialog progressDialog;

        /// <summary>Set when the screen is being finished (back to the splash screen).</summary>
        public bool fechandoActivity;

        public MobileContext contexto;

        /// <summary>Closes the window left open by a previous picker or confirmation.</summary>
        public void limpaJanela()
        {
            if (alertDialogRef != null)
            {
                alertDialogRef.Dismiss();
                alertDialogRef = null;
            }
        }

        public void Log(string mensagem)
        {
            Android.Util.Log.Error("_Pelnedex CRM", $"{CRM.DAO.Contexto.Instance.DataHoraAtual.TimeOfDay} | {mensagem}");
        }

        public void logError(string mensagem, string stackTrace)
        {
            Log(mensagem + " | " + stackTrace);
        }
    }
}
