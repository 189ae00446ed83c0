/*
 * Binds partner classifications to rows of the GVParceiroClassificacao layout. Each row shows the
 * item description, a marker when the entry is the main one, the classification description and
 * the validity period. The adapter keeps its own list in items, and Count and GetView read only
 * that list, so AddAll appends to it as well as calling the base method.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Widget;
using Android.Views;
using CRM.Entidades.entidades;
using CRM.Regras.regras;
using Android.Graphics;
using Drarator.Commom;

namespace com.pelnedex.crm.com.pelnedex.crm.adapters.parceiro
{
	public class ParceiroClassificacaoAdapter : ArrayAdapter<ParceiroClassificacao>
	{
		Activity context;

		public List<ParceiroClassificacao> items { get; set; }

		public ParceiroClassificacaoAdapter(Activity context, List<ParceiroClassificacao> list) : base(context, Android.Resource.Layout.SimpleListItem1, list)
		{
			this.context = context;
			// Count and GetView index this same list object, not a copy of it.
			items = list;
		}

		public override void AddAll(System.Collections.ICollection collection)
		{
			base.AddAll(collection);
			// Count and GetView never consult the base collection, so new entries must reach items
			// too.
			items.AddRange(collection.Cast<ParceiroClassificacao>());
		}

		public override int Count
		{
			get
			{
				return items.Count;
			}
		}

		public override long GetItemId(int position)
		{
			return position;
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var item = items[position];

			var view = convertView;
			if (view == null)
			{
				view = context.LayoutInflater.Inflate(Resource.Layout.GVParceiroClassificacao, null);
			}
			var ovTXT_ClassificacaoItem = view.FindViewById<TextView>(Resource.Id.GVParceiroClassificacao_ovTXT_ClassificacaoItem);
			ovTXT_ClassificacaoItem.Text = item.ItemClassificacaoParceiroEntidade.Descricao;

			var imageView = (View)view.FindViewById<ImageView>(Resource.Id.cv_imageViewPadrao);

			// Invisible rather than Gone keeps the marker's space, so the row text stays aligned
			// whether or not the entry is the main one.
			imageView.Visibility = (item.Principal ? ViewStates.Visible : ViewStates.Invisible);
			imageView.ScaleX = 0.5f;
			imageView.ScaleY = 0.5f;

			var ovTXT_Classificacao = view.FindViewById<TextView>(Resource.Id.GVParceiroClassificacao_ovTXT_Classificacao);
			ovTXT_Classificacao.Text = TZ.TXT_CLASSIFICACAO() + ": " + item.ClassificacaoParceiroEntidade.Descricao;

			var ovTXT_Vigencia = view.FindViewById<TextView>(Resource.Id.GVParceiroClassificacao_ovTXT_Vigencia);
			// When DataFimVigencia is null the end date is a dash, so an open-ended period reads
			// as the start date, the TXT_ATE label, then "-".
			ovTXT_Vigencia.Text = TZ.TXT_VIGENCIA() + ": " + item.DataInicioVigencia.Date.ToShortDateString()
				+ " " + TZ.TXT_ATE() + " " + (item.DataFimVigencia == null ? "-" : item.DataFimVigencia?.Date.ToShortDateString());

			return view;
		}
	}
}
