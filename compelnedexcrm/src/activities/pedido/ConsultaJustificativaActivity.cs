/*
 * Lists the justifications returned for the current attendance, queried by its dataInicio and
 * idParceiro, and opens PedidoJustificativaActivity to show a tapped one or to create a new one
 * from the menu. The query result is kept in listJustificativa and bound to JustificativaAdapter.
 * When the query returns nothing, the empty view is shown instead. Every return from a launched
 * screen reloads the list, with no editability check.
 */
using Android.App;
using Android.Widget;
using Android.OS;
using System.Collections.Generic;
using com.pelnedex.crm.domain.justificativa;
using com.pelnedex.crm.adapters.pedido;
using Android.Views;
using Android.Content.PM;
using System;
using com.pelnedex.crm.arquitetura.repository.justificativa;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.utils;

namespace com.pelnedex.crm.activities.pedido
{
	[Activity(Label = "ConsultaJustificativaActivity",ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
	public class ConsultaJustificativaActivity : CRMActivity
	{
		ListView ovLV_Justificativa { get { return this.FindViewById<ListView> (Resource.Id.LV_Justificativa); } }
		LinearLayout ovEmpty { get { return this.FindViewById<LinearLayout> (Resource.Id.Empty); } }
		JustificativaRepository justificativaRep = JustificativaRepository.Instance;  
		List<Justificativa> listJustificativa;
		System.Timers.Timer timerConsulta = new System.Timers.Timer();
        /// <summary>
        /// Evaluated once, when the activity object is constructed, from the attendance current at
        /// that moment.
        /// </summary>
        private bool permiteEditarAtendimentoRetroativo = RegraAtendimento.PermiteEditarAtendimentoRetroativo(RegraAtendimento.atendimento);

		public ConsultaJustificativaActivity () : base (Resource.String.consulta_justificativa, string.Empty, true)
		{
		}

		protected override void OnCreate (Bundle savedInstanceState)
		{ 
			base.OnCreate (savedInstanceState);
			SetContentView (Resource.Layout.ConsultaJustificativa); 
			PreencheListJustificativas ();
			ovLV_Justificativa.ItemClick += OvLV_Justificativa_ItemClick;
		}

		void OvLV_Justificativa_ItemClick (object sender, ListView.ItemClickEventArgs e)
		{
			// The tapped row is converted to Justificativa, and its id is passed as a string
			// extra.
			var justificativa = e.Parent.GetItemAtPosition (e.Position).Cast<Justificativa> ();
			var intent = new Android.Content.Intent (this, typeof(PedidoJustificativaActivity));
			intent.PutExtra ("idJustificativa",justificativa.idJustificativa.ToString());
			DroidUtils.AbreActivity (intent, 0);
		}

		public override bool OnCreateOptionsMenu (IMenu menu)
		{
			if (FechandoActivity ())
				return false;
			MenuInflater.Inflate (Resource.Menu.menu_add, menu);
            // The new action stays in the menu but is hidden when retroactive attendance editing
            // is not allowed.
            if (!permiteEditarAtendimentoRetroativo)
                menu.FindItem(Resource.Id.action_new).SetVisible(false);
			return base.OnCreateOptionsMenu (menu);
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			Android.Content.Intent intent = null;
			//Opções do Menu
			 
			switch (item.ItemId) {
			case Resource.Id.action_new:
				intent = new Android.Content.Intent(this, typeof(PedidoJustificativaActivity));
				// Request code 0; OnActivityResult reloads the list on any return.
				StartActivityForResult(intent, 0);
				break;
			}
			return base.OnOptionsItemSelected(item);
		}
		 

		private void PreencheListJustificativas () 
		{ 
            // Queries the repository again on each call and replaces listJustificativa, so the
            // adapter is always built from a fresh list.
            listJustificativa = justificativaRep.findJustificativaPorDataEParceiro(RegraAtendimento.atendimento.dataInicio, RegraAtendimento.atendimento.idParceiro);
		 
			if (listJustificativa != null && listJustificativa.Count > 0) 
			{
				ovEmpty.Visibility = Android.Views.ViewStates.Gone;
				ovLV_Justificativa.Adapter = new JustificativaAdapter (this, listJustificativa);
			} else {
				ovEmpty.Visibility = Android.Views.ViewStates.Visible;
			}
		}

		protected override void OnActivityResult(int requestCode, Android.App.Result resultCode, Android.Content.Intent data)
		{ 
			base.OnActivityResult (requestCode, resultCode, data);
			// Reloads the list regardless of request or result code.
			PreencheListJustificativas ();
		}
	}
}
