/*
 * Lists the partner types of the partner held in RegraParceiro.parceiro and opens
 * TipoParceiroActivity to edit a tapped entry or to add one from the menu. The list lives in
 * RegraParceiro.parceiro.listTipoParceiro and is read from TipoParceiroRepository only while that
 * field is null, so later refreshes re-render whatever the shared list holds.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.parceiro;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.parceiro;
using com.pelnedex.crm.utils;
using CRM_Mobile.Data.com.pelnedex.arquitetura.repository.tipoparceiro;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.parceirotipoparceiro;

namespace com.pelnedex.crm.activities.parceiro
{
    [Activity(Label = "ConsultaTipoParceiro")]
    public class ConsultaTipoParceiroActivity : CRMActivity
    {
        private ListView ovLV_TipoParceiro => FindViewById<ListView>(Resource.Id.ovLV_TipoParceiro);
        private LinearLayout ovEmpty => FindViewById<LinearLayout>(Resource.Id.ovEmpty);
        /// <summary>
        /// Shared repository instance, used only for the first load of the type list.
        /// </summary>
        private TipoParceiroRepository tipoParceiroDAO = TipoParceiroRepository.Instance;
        /// <summary>
        /// Stays -1 when no idParceiro extra arrives, and -1 is then what the repository receives.
        /// </summary>
        private long idParceiro = -1;
        public ConsultaTipoParceiroActivity() : base(Resource.String.activity_tipoParceiro_cadastrar, "", false, false)
        {
            
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.activity_consulta_tipoparceiro);
            
            // The id arrives as a string extra; Convert.ToInt64 throws FormatException if the text
            // is not numeric.
            if(!Intent.GetStringExtra("idParceiro").IsNullOrEmpty())
            {
                idParceiro = Convert.ToInt64(Intent.GetStringExtra("idParceiro"));
            }


            ovLV_TipoParceiro.ItemClick += ovLV_TipoParceiro_ItemClick;

            preencheListTipoParceiro();
        }

        private void ovLV_TipoParceiro_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Recovers the ParceiroTipoParceiro shown in the tapped row.
            ParceiroTipoParceiro ptp = e.Parent.GetItemAtPosition(e.Position).Cast<ParceiroTipoParceiro>();

            Intent i = new Intent(this, typeof(TipoParceiroActivity));
            i.PutExtra("idParceiroTipoParceiro", ptp.IDParceiroTipoParceiro.ToString());

            DroidUtils.AbreActivity(i);
        }

        public void preencheListTipoParceiro()
        {
            // Only a null list is loaded from the repository; an empty or filled list is reused as
            // it is.
            if (RegraParceiro.parceiro.listTipoParceiro == null)
                RegraParceiro.parceiro.listTipoParceiro = tipoParceiroDAO.GetParceiroTipoParceiro(idParceiro);

            // With no entries the adapter is not replaced, so rows from an earlier fill remain
            // behind the empty view.
            if (RegraParceiro.parceiro.listTipoParceiro.Count > 0)
            {
                ovEmpty.Visibility = ViewStates.Gone;
                ovLV_TipoParceiro.Adapter = new TipoParceiroAdapter(this, RegraParceiro.parceiro.listTipoParceiro);
            }
            else
            {
                ovEmpty.Visibility = ViewStates.Visible;
            }

        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // Re-renders from the shared list after TipoParceiroActivity returns.
            preencheListTipoParceiro();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.modal_salvar_novo, menu);

            menu.FindItem(Resource.Id.btnMenuNovoItemMenu).SetVisible(true);

            return base.OnCreateOptionsMenu(menu);
        }
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {

                case Resource.Id.btnMenuNovoItemMenu:
                    Intent i = new Intent(this, typeof(TipoParceiroActivity));
                    // Request code 0 is not checked in OnActivityResult; any returning result
                    // triggers the refresh.
                    this.StartActivityForResult(i, 0);
                    break;
            }

            return base.OnOptionsItemSelected(item);
        }
    }
}
