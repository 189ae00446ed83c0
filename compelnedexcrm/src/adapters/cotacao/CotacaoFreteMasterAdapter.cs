using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.cotacao.adapters;
using com.pelnedex.crm.utils;
using CRM.Entidades.entidades;
using CRM.Regras.regras;
using Xamarin.Essentials;

namespace com.pelnedex.crm.adapters.cotacao
{
    public class CotacaoFreteMasterAdapter : BaseAdapter<ListaFreteMaster>
    {

        private Activity context;

        private List<ListaFreteMaster> items { get; set; }

        public CotacaoFreteMasterAdapter (Activity context)
        {
            this.context = context;
            items = CotacaoBO.DBCotacaoItens
                .Where(cotItem => cotItem.TipoRegistro != CotacaoItem.EnumTipoRegistro.BONIFICACAO)
                .GroupBy(cotItem => new { cotItem.IDFilialDistribuicao, cotItem.FilialDistribuicao, cotItem.IDLocalEntrega, cotItem.LocalEntrega })
                .Select(g => new ListaFreteMaster
                {
                    IdDe = g.Key.IDFilialDistribuicao,
                    De = g.Key.FilialDistribuicao,
                    IdPara = g.Key.IDLocalEntrega,
                    Para = g.Key.LocalEntrega,
                    Kg = g.Sum(x => x.Quantidade * 1000)
                }).ToList();
        }
		public override ListaFreteMaster this[int position] {  get { return items[position]; } }
		public override int Count { get { return items.Count; } }
		public override long GetItemId (int position)
		{
			return position;
		}
		public override View GetView (int position, View convertView, ViewGroup parent)
		{
            var item = this[position];
			var view = convertView;

            if (view == null) // no view to re-use, create new
                view = context.LayoutInflater.Inflate(Resource.Layout.list_item_cotacao_frete_master, null);

            view.FindViewById<TextView>(Resource.Id.txt_frete_total).Text = $"{item.Kg}kg";

            view.FindViewById<TextView>(Resource.Id.txt_de_para).Text = "de " + item.De + " para " + item.Para;

            ListView lstCotacaoItemList = view.FindViewById<ListView>(Resource.Id.lv_cotacao_itens_cofre);

            lstCotacaoItemList.Adapter = new CotacaoFreteDetalheAdapter(context, CotacaoBO.DBCotacaoItens.Where(w => w.IDFilialDistribuicao == item.IdDe && w.IDLocalEntrega == item.IdPara).ToList());

            DroidUtils.SetListViewHeightBasedOnChildren(lstCotacaoItemList);

            return view;

		}
	}
}
