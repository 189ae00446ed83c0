/*
 * Lists the hour-meter readings of one machine and opens HorimetroMaquinaActivity to show a
 * reading or add one. Readings come from the shared RegraMaquina.maquina.listMaquinaHorimetro,
 * which is loaded from the repository only when it is null or empty. They are then filtered to
 * this machine's non-deleted entries, newest first. Whenever a started activity returns, the list
 * is rebuilt from that same shared list.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System;
using CRM_Mobile.Domain.com.pelnedex.cm.contracts.maquinahorimetro;
using CRM_Mobile.Data.com.pelnedex.arquitetura.repository.maquinahorimetro;
using System.Linq;
using com.pelnedex.crm.adapters.parceiro;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.maquina;
using com.pelnedex.crm.domain.maquina;
using com.pelnedex.crm.domain.maquinahorimetro;
using com.pelnedex.crm.utils;

namespace com.pelnedex.crm.activities.parceiro
{
	[Activity(Label = "ConsultaHorimetroMaquinaActivity")]
	public class ConsultaHorimetroMaquinaActivity : CRMActivity
	{
		private ListView ovLV_HorimetroMaquina
		{
			get
			{
				return base.FindViewById<ListView>(Resource.Id.ovLV_HorimetroMaquina);
			}
		}

		private LinearLayout ovEmpty
		{
			get
			{
				return base.FindViewById<LinearLayout>(Resource.Id.ovEmpty);
			}
		}

		public ConsultaHorimetroMaquinaActivity() : base(2131559850, "", false, false)
		{
			this.maquinaHorimetroDAO = MaquinaHorimetroRepository.Instance;
		}

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			if (base.FechandoActivity())
			{
				return;
			}
			base.SetContentView(Resource.Layout.ActConsultaHorimetroMaquina);
			// Both ids arrive as string extras; Convert.ToInt64 yields 0 for a null string, so a
			// missing extra gives id 0.
			this.IdMaquina = Convert.ToInt64(base.Intent.GetStringExtra("idMaquina"));
			this.IdMaquinaHorimetro = Convert.ToInt64(base.Intent.GetStringExtra("idMaquinaHorimetro"));
			this.ovLV_HorimetroMaquina.ItemClick += this.ovLV_HorimetroMaquina_ItemClick;
			this.preencheListHorimetroMaquina();
		}

		/// <summary>
		/// Tapping a reading remembers its id and opens the detail screen with that id as a string
		/// extra.
		/// </summary>
		private void ovLV_HorimetroMaquina_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			MaquinaHorimetro maquinaHorimetro = ObjectTypeHelper.Cast<MaquinaHorimetro>(e.Parent.GetItemAtPosition(e.Position));
			this.IdMaquinaHorimetro = maquinaHorimetro.idMaquinaHorimetro;
			Intent intent = new Intent(this, typeof(HorimetroMaquinaActivity));
			intent.PutExtra("idMaquinaHorimetro", this.IdMaquinaHorimetro.ToString());
			DroidUtils.AbreActivity(intent, 0, null);
		}

		/// <summary>
		/// The repository is queried only when the shared list is null or empty. A non-empty list
		/// is reused as it is, and the idMaquina filter below picks this machine's readings from
		/// it.
		/// </summary>
		public void preencheListHorimetroMaquina()
		{
			int num = RegraMaquina.maquina.listMaquinaHorimetro?.Count ?? 0;
			if (num == 0)
			{
				RegraMaquina.maquina.listMaquinaHorimetro = this.maquinaHorimetroDAO.GetHorimetrosMaquina(this.IdMaquina);
			}
			// The empty view depends on the unfiltered count. The adapter gets only entries with
			// matching idMaquina and excluido false, sorted by dataHoraCadastro descending.
			if (RegraMaquina.maquina.listMaquinaHorimetro.Count > 0)
			{
				this.ovEmpty.Visibility = ViewStates.Gone;
				this.ovLV_HorimetroMaquina.Adapter = new MaquinaHorimetroAdapter(this, (from s in RegraMaquina.maquina.listMaquinaHorimetro
				where s.idMaquina == this.IdMaquina && !s.excluido
				orderby s.dataHoraCadastro descending
				select s).ToList<MaquinaHorimetro>());
				return;
			}
			this.ovEmpty.Visibility = ViewStates.Visible;
		}

		/// <summary>
		/// Refreshes after any returning activity, whatever its result code.
		/// </summary>
		protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
		{
			base.OnActivityResult(requestCode, resultCode, data);
			this.preencheListHorimetroMaquina();
		}

		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			if (base.FechandoActivity())
			{
				return false;
			}
			base.MenuInflater.Inflate(Resource.Menu.MenuAdd, menu);
			menu.FindItem(Resource.Id.action_AddDP).SetVisible(true);
			return base.OnCreateOptionsMenu(menu);
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			if (item.ItemId == Resource.Id.action_AddDP)
			{
				// Passes the last tapped or received reading id and the machine id, and starts for
				// a result so OnActivityResult refreshes the list afterwards.
				Intent intent = new Intent(this, typeof(HorimetroMaquinaActivity));
				intent.PutExtra("idHorimetroMaquina", this.IdMaquinaHorimetro.ToString());
				intent.PutExtra("idMaquina", this.IdMaquina.ToString());
				base.StartActivityForResult(intent, 0);
			}
			return base.OnOptionsItemSelected(item);
		}

		/// <summary>
		/// Starts from the extra and changes on each tap in the list.
		/// </summary>
		private long IdMaquinaHorimetro;

		private long IdMaquina;

		private IMaquinaHorimetroRepository maquinaHorimetroDAO;
	}
}
