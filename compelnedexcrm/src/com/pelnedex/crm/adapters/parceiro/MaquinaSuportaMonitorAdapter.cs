/*
 * Fills one list row per monitor entry with the monitor name and its active flag. The adapter
 * keeps its own reference to the caller's list, which Count and GetView read, and AddAll appends
 * to both the base storage and that list so they stay in step. Each row is inflated once and then
 * reused through a ViewHolder kept in the view's Tag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Android.App;
using Android.Views;
using Android.Widget;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.maquinasuportamonitor;
using com.pelnedex.crm.com.pelnedex.crm.activities.parceiro;
using Drarator.Commom;

namespace com.pelnedex.crm.com.pelnedex.crm.adapters.parceiro
{
	/// <summary>
	/// Lists the monitors supported by a machine and whether each is active.
	/// </summary>
	public class MaquinaSuportaMonitorAdapter : ArrayAdapter<MaquinaSuportaMonitor>
	{

		ConsultaMaquinaSuportaMonitorActivity context;
		/// <summary>
		/// Owned by the caller. Count and GetView index this list, so it alone decides which rows
		/// exist.
		/// </summary>
		List<MaquinaSuportaMonitor> itens { get; set; }

		public MaquinaSuportaMonitorAdapter(ConsultaMaquinaSuportaMonitorActivity context, List<MaquinaSuportaMonitor> list) : base(context, Android.Resource.Layout.SimpleListItem1, list)
		{
			this.context = context;
			itens = list;
		}

		/// <summary>
		/// Count and GetView read from itens, so additions must also be appended there.
		/// </summary>
		public override void AddAll(ICollection collection)
		{
			base.AddAll(collection);
			itens.AddRange(collection.Cast<MaquinaSuportaMonitor>());
		}

		#region implemented abstract members of BaseAdapter
		public override int Count
		{
			get
			{
				return itens.Count;
			}
		}

		public override long GetItemId(int position)
		{
			// The position doubles as the id, so ids shift whenever the list order changes.
			return position;
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var item = itens[position];

			ViewHolder viewHolder;
			if (convertView == null)
			{
				viewHolder = new ViewHolder();

				// Inflated without a parent so that the list view attaches the row itself.
				convertView = LayoutInflater.From(context).Inflate(Resource.Layout.LVMaquinaSuportaMonitor, null, attachToRoot: false);

				viewHolder.ovTXT_DescricaoProduto = convertView.FindViewById<TextView>(Resource.Id.LVMaquinaSuportaMonitor_ovTXT_DescricaoProduto);
				viewHolder.ovTXT_Ativo = convertView.FindViewById<TextView>(Resource.Id.LVMaquinaSuportaMonitor_ovTXT_Ativo);

				convertView.Tag = viewHolder;
			}
			else
			{
				// A recycled view always came from the inflate branch above, so its Tag holds a
				// ViewHolder.
				viewHolder = (ViewHolder)convertView.Tag;
			}

			viewHolder.ovTXT_DescricaoProduto.Text = item.Monitor;
			// Only Ativo equal to 1 shows "yes". Any other value, including 0, shows "no".
			viewHolder.ovTXT_Ativo.Text = item.Ativo == 1 ? TZ.TXT_SIM() : TZ.TXT_NAO();

			return convertView;
		}

		#endregion

		/// <summary>
		/// Derives from Java.Lang.Object so it can be stored in the Java-side View.Tag.
		/// </summary>
		internal class ViewHolder : Java.Lang.Object
		{
			internal TextView ovTXT_DescricaoProduto,
				ovTXT_Ativo;
		}
	}
}
