using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.propriedade;
using com.pelnedex.crm.utils;

namespace com.pelnedex.crm.adapters
{
	[Obsolete]
	public class PropriedadeListViewAdapter : ArrayAdapter<Propriedade>
	{
		private Activity context;
		public List<Propriedade> items { set; get; }

		public PropriedadeListViewAdapter(Activity context, List<Propriedade> list) : base(context, Android.Resource.Layout.SimpleSpinnerItem, list)
		{
			this.context = context;
			this.items = list;
		}

		public override void AddAll(System.Collections.ICollection collection)
		{
			base.AddAll(collection);
			this.items.AddRange(collection.Cast<Propriedade>());
		}

		public override int Count
		{
			get { return this.items.Count; }
		}

		public override long GetItemId(int position)
		{
			return position;
		}

		private bool GetPermissaoPropriedadeRebanhoPotencial()
		{
			if (DroidUtils.VerificaMenuPermissaoView(utils.enuns.DCPermissao.ListarPropriedadesRebanhoPotencial))
				return true;

			return false;
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var item = items[position];
			convertView = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.propriedadeItemListView, null);

			TextView vNome = (TextView)convertView.FindViewById(Resource.Id.pilv_nome);
			TextView vCidade = (TextView)convertView.FindViewById(Resource.Id.pilv_cidade);
			TextView vParceiro = (TextView)convertView.FindViewById(Resource.Id.pilv_parceiro);
			TextView vArea = (TextView)convertView.FindViewById(Resource.Id.pilv_area);
			TextView vAreaCultivavel = (TextView)convertView.FindViewById(Resource.Id.pilv_area_cultivavel);

			vNome.Text = item.descricao;
			vCidade.Text = item.cidade_descricao;
			vParceiro.Text = item.parceiro_nome;
			vArea.Text = item.areaTotal != null ? $"{item.areaTotal.Value.ToMetros(false, true)} {MobileContext.Instance.getUnidadeMedidaAreaConfig()}" : null;
			vAreaCultivavel.Text = item.vi_areaCultivavel != null ? $"{item.vi_areaCultivavel.Value.ToMetros(false, true)} {MobileContext.Instance.getUnidadeMedidaAreaConfig()}" : null;

			var llCroqui = (LinearLayout)convertView.FindViewById(Resource.Id.pilv_croqui_ll);
			llCroqui.Visibility = (item.croqui ? ViewStates.Visible : ViewStates.Gone);

			var marcadorLocalizacao = convertView.FindViewById<ImageView>(Resource.Id.pilv_icon_localizacao);
			if (item.latitude.IsNullOrEmpty())
				marcadorLocalizacao.SetImageResource(Resource.Drawable.icon_marker_off);
			else
				marcadorLocalizacao.SetImageResource(Resource.Drawable.icon_marker_on);

			var vRebanhoPotencial = convertView.FindViewById<ImageView>(Resource.Id.pilv_icone_rebanho_potencial);
			if (item.rebanhopotecial > 0 && GetPermissaoPropriedadeRebanhoPotencial())
				vRebanhoPotencial.Visibility = ViewStates.Visible;
			else
				vRebanhoPotencial.Visibility = ViewStates.Invisible;

			if (item.restrito == 1)
			{
				vNome.SetTypeface(Android.Graphics.Typeface.SansSerif, Android.Graphics.TypefaceStyle.BoldItalic);
				vCidade.SetTypeface(Android.Graphics.Typeface.SansSerif, Android.Graphics.TypefaceStyle.Italic);
				vParceiro.SetTypeface(Android.Graphics.Typeface.SansSerif, Android.Graphics.TypefaceStyle.Italic);
				vArea.SetTypeface(Android.Graphics.Typeface.SansSerif, Android.Graphics.TypefaceStyle.Italic);
				vAreaCultivavel.SetTypeface(Android.Graphics.Typeface.SansSerif, Android.Graphics.TypefaceStyle.Italic);
			}
			else
			{
				vNome.SetTypeface(Android.Graphics.Typeface.SansSerif, Android.Graphics.TypefaceStyle.Bold);
				vCidade.SetTypeface(Android.Graphics.Typeface.SansSerif, Android.Graphics.TypefaceStyle.Normal);
				vParceiro.SetTypeface(Android.Graphics.Typeface.SansSerif, Android.Graphics.TypefaceStyle.Normal);
				vArea.SetTypeface(Android.Graphics.Typeface.SansSerif, Android.Graphics.TypefaceStyle.Normal);
				vAreaCultivavel.SetTypeface(Android.Graphics.Typeface.SansSerif, Android.Graphics.TypefaceStyle.Normal);
			}

			return convertView;
		}
	}
}
