/*
 * Shows the notifications for the user id in Instance.IDUsuario in an expandable list and lets the
 * user mark all unread ones as read. preencheListNotificacoes loads the notifications and shows or
 * hides the empty placeholder. The menu action runs SalvarComoLidas, which updates every unread
 * notification inside one database transaction, and then reloads the list. Each load and each save
 * shows its own progress dialog while it works.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.adapters.CentraNotificacoes;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM.Entidades.entidades;
using CRM.Regras.regras;
using CRM.DAO.interfaces;
using static CRM.DAO.Contexto;

namespace com.pelnedex.crm.com.pelnedex.crm.activities.centralnotificacoes
{
	[Activity(Label="CentralNotificacoesActivity", ConfigurationChanges=Android.Content.PM.ConfigChanges.Keyboard  | Android.Content.PM.ConfigChanges.KeyboardHidden  | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize )]			
	public class CentralNotificacoesActivity : CRMActivity
	{

		private ExpandableListView ovLV_Notificacoes { get { return FindViewById<ExpandableListView> (Resource.Id.treza_Notificacoes_ExpListView); } }
		private IMenu menu { get; set; }
		/// <summary>
		/// Replaced on each load. The previous value is kept when the query returns null.
		/// </summary>
		List<Notificacao> Notificacoes = new List<Notificacao> ();



		private LinearLayout  ovEmpty { get{ return this.FindViewById<LinearLayout>(Resource.Id.empty); } } 
		public CentralNotificacoesActivity():base(Resource.Layout.layout_notificacoes, string.Empty, false, false) {	}
		protected override void OnCreate (Android.OS.Bundle bundle) {
			base.OnCreate (bundle);
			if (FechandoActivity ())
				return;
			
			SetContentView (Resource.Layout.activity_central_notificacoes);
		
			preencheListNotificacoes ();
		}
		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			if (FechandoActivity ())
				return false;
			this.MenuInflater.Inflate(Resource.Menu.treza_notificacao, menu);
			menu.FindItem (Resource.Id.treza_Notificacoes_MenuItem_MarcaLeitura).SetVisible (true);
			this.menu = menu;
			return base.OnCreateOptionsMenu(menu);
		}

		public override bool OnOptionsItemSelected(IMenuItem item) {
			// Only the mark-as-read item is handled here. Every item, this one included, is then
			// passed to the base class.
			if (item.ItemId == Resource.Id.treza_Notificacoes_MenuItem_MarcaLeitura) {
				TransparentProgressDialog dialog = new TransparentProgressDialog (this, Resource.Style.ProgressDialog);
				dialog.Show ();
				try {
					// The save and the reload run in order inside this lambda, so the list is
					// rebuilt only after the updates have been awaited.
					RunOnUiThread (async () => {
						await SalvarComoLidas ();
						
						preencheListNotificacoes ();

					});
				} catch (Exception e) {
					DroidUtils.MostraMensagem (e.Message);
				} finally {
					dialog.Dismiss ();
				}
			}

			return base.OnOptionsItemSelected (item);
		}

		async System.Threading.Tasks.Task SalvarComoLidas() {
			TransparentProgressDialog dialog = new TransparentProgressDialog (this, Resource.Style.ProgressDialog);
			dialog.Show ();
			try {
				// All updates share one transaction. Each unread notification gets Lida = 1, and
				// the batch is committed only after every save has succeeded. An exception rolls
				// everything back and is not shown to the user.
				using (ITransactionDB transactionDB = Util.TransactionDBNewInstance ()) {
					try{
						transactionDB.BeginTransaction ();
						NotificacaoBO notificacaoBO = new NotificacaoBO (transactionDB);
						List<Notificacao> notificacoesNaoLidas = notificacaoBO.GetListNaoLida (Instance.IDUsuario);
						foreach (Notificacao item in notificacoesNaoLidas) {
							item.Lida = 1;
							await notificacaoBO.SalvarAsync (item);
						}
						transactionDB.Commit ();
					} catch (Exception x) {
						transactionDB.Rollback ();
					}
				}
			} catch (Exception e) {
				DroidUtils.MostraMensagem (e.Message);
			} finally {
				dialog.Dismiss ();
			}
		}
			
		/// <summary>
		/// Loads the notifications asynchronously and binds them on the UI thread. A null result
		/// keeps the previous adapter, and the empty view appears when the adapter reports zero
		/// items.
		/// </summary>
		public async void preencheListNotificacoes()
		{ var dialog = new TransparentProgressDialog (this, Resource.Style.ProgressDialog);
			dialog.Show ();
			try {
				this.Notificacoes = await new NotificacaoBO().GetNotificacaoAsync(Instance.IDUsuario);
				if (Notificacoes != null) {
					var adapter = new CentralNotificacoesAdapter(this, this.Notificacoes);

					this.RunOnUiThread (() => {
						ovLV_Notificacoes.SetAdapter (adapter);
						if (ovLV_Notificacoes.Adapter.Count > 0) {
							ovEmpty.Visibility = ViewStates.Gone;
						} else {
							ovEmpty.Visibility = ViewStates.Visible;
						}
					});
				}
			}catch(Exception ex) {
				DroidUtils.MostraMensagem (ex.Message);
			} finally {
				dialog.Dismiss ();
			}
		}
	}
}
