/*
 * Lists the revenue records (Receita) of the current partner and opens ReceitaActivity to add or
 * edit one. The list lives in RegraParceiroNew.Parceiro.listReceita but is fetched through
 * ReceitaBO with the partner id from RegraParceiro.parceiro, so both shared holders must refer to
 * the same partner. Every return from another activity reloads the list, whatever the request code
 * or result.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System.Linq;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.adapters.parceiro;
using CRM.Entidades.entidades;
using com.pelnedex.crm.arquitetura.regras.parceiro;
using CRM.Regras.regras;

namespace com.pelnedex.crm.activities.parceiro
{
    [Activity(Label = "ConsultaBensActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
	public class ConsultaReceitaActivity : CRMActivity
	{
		private ListView ovLV_Receitas => FindViewById<ListView>(Resource.Id.lvReceitas);
		private LinearLayout ovEmpty => FindViewById<LinearLayout>(Resource.Id.v_empty);

		public ConsultaReceitaActivity() : base(Resource.Layout.activity_consultareceitas)
		{

		}

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			if (FechandoActivity())
				return;

			// Create your application here
			this.SetContentView(Resource.Layout.ConsultaReceitas);

			ovLV_Receitas.ItemClick += ovLV_Receitas_ItemClick;

			preencheListReceitas();
		}

		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			if (FechandoActivity())
				return false;
			MenuInflater.Inflate(Resource.Menu.MenuDefault, menu);

			// Adding is hidden while the partner is locked for editing.
			menu.FindItem(Resource.Id.action_menu_adicionar).SetVisible(!RegraParceiro.parceiro.bloquearEdicao);

			return base.OnCreateOptionsMenu(menu);
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			if (item.ItemId == Resource.Id.action_menu_adicionar)
			{
				Intent intent = new Intent(this, typeof(ReceitaActivity));
				StartActivityForResult(intent, 0);
			}
			return base.OnOptionsItemSelected(item);
		}

		void ovLV_Receitas_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			Receita receitaSelecionado = ObjectTypeHelper.Cast<Receita>(e.Parent.GetItemAtPosition(e.Position));

			var intent = new Intent(this, typeof(ReceitaActivity));
			// The record id is sent as a string; the add path sends no id.
			intent.PutExtra("idReceita", receitaSelecionado.IDReceita.ToString());
			DroidUtils.AbreActivity(intent, 0);
		}

		public void preencheListReceitas()
		{
			// The list is refetched when it is null or when RegraParceiroNew.Parceiro.IDParceiro
			// is anything other than -1. Example: with IDParceiro 5 it is refetched on every call,
			// with -1 an existing list is kept.
			if (RegraParceiroNew.Parceiro.listReceita == null || RegraParceiroNew.Parceiro.IDParceiro != -1)
			{
				var repo = new ReceitaBO();
				RegraParceiroNew.Parceiro.listReceita = repo.GetListByParceiro(RegraParceiro.parceiro.idParceiro);
			}

			// The count includes records marked Excluido, while the adapter receives only the
			// others.
			if (RegraParceiroNew.Parceiro.listReceita.Count() > 0)
			{
				ovEmpty.Visibility = ViewStates.Gone;

				var itemAdapter = new ReceitasAdapter(this, RegraParceiroNew.Parceiro.listReceita.Where(s => !s.Excluido).ToList());
				ovLV_Receitas.Adapter = itemAdapter;
			}
			else
			{
				ovEmpty.Visibility = ViewStates.Visible;
			}	
		}

       protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
		{
			base.OnActivityResult(requestCode, resultCode, data);
			// Reloads on any return, including a cancelled one.
			preencheListReceitas();
		}
	}
}
