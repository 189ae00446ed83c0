using System;
using System.Collections;
using System.Collections.Generic;
using Android.App;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;

namespace com.pelnedex.crm.activities
{
    /// <summary>
    /// The fields and small helpers the CRMActivity parts (CRMActivity.cs and the CRMActivity.*.cs pieces) and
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

        /// <summary>Masks of the CPF and CNPJ fields; each '#' takes one digit.</summary>
        public const string MASCARA_CPF = "###.###.###-##";
        public const string MASCARA_CNPJ = "##.###.###/####-##";

        /// <summary>The user's locale (culture name such as "pt-BR") handed to the data contexts.</summary>
        public string Cultura => System.Globalization.CultureInfo.CurrentCulture.Name;

        /// <summary>Closes the window left open by a previous picker or confirmation.</summary>
        public void limpaJanela()
        {
            if (alertDialogRef != null)
            {
                alertDialogRef.Dismiss();
                alertDialogRef = null;
            }
        }

        /// <summary>
        /// Adapter over the items whose text holds filtro (any case); with no filter, over all of them.
        /// </summary>
        public static ArrayAdapter getArrayAdapter(Activity activity, IList objects, int? resource, string filtro)
        {
            if (string.IsNullOrEmpty(filtro))
            {
                return getArrayAdapter(activity, objects, resource);
            }
            var filtrados = new List<object>();
            foreach (var item in objects)
            {
                if (item != null && item.ToString().IndexOf(filtro, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    filtrados.Add(item);
                }
            }
            return getArrayAdapter(activity, filtrados, resource);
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
