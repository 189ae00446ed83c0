using System.Collections.Generic;
using Android.App;
using Android.Widget;
using Android.Views;
using com.pelnedex.crm.domain.parceiro;


namespace com.pelnedex.crm.adapters.parceiro
{
    public class ParceiroAreaDeNegocioAdapter : BaseAdapter<Parceiro.AreaNegocioParceiro>
    {
        Activity context;
 
        public List<Parceiro.AreaNegocioParceiro> items { get; set; }

        public ParceiroAreaDeNegocioAdapter(Activity context, List<Parceiro.AreaNegocioParceiro> list)
        {
            this.context = context;
            this.items = list;
        }

        public override Parceiro.AreaNegocioParceiro this[int position]
        {
            get { return items[position]; }
        }

        public override int Count
        {
            get { return items.Count; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            Parceiro.AreaNegocioParceiro parceiroAreaDeNegocio = this[position];
            View view = convertView;
            if (view == null)
            {
                view = context.LayoutInflater.Inflate(Resource.Layout.lstitem_parceiro_area_negocio, null);
            }
            view.FindViewById<TextView>(Resource.Id.ovTXT_AreaNegocioDescricao).Text = parceiroAreaDeNegocio.AreaNegocio_Descricao;
            view.FindViewById<TextView>(Resource.Id.ovTXT_AreaNegocioSituacao).Text = parceiroAreaDeNegocio.SituacaoAreaNegocio;
            view.FindViewById<TextView>(Resource.Id.ovTXT_DataInicioVigencia).Text = "Início Vigência: " + (parceiroAreaDeNegocio.DataInicioVigencia.HasValue ? parceiroAreaDeNegocio.DataInicioVigencia.Value.ToString("dd/MM/yyyy") : "<Não Informado>");
            view.FindViewById<TextView>(Resource.Id.ovTXT_DataFimVigencia).Text = "Fim Vigência: " + (parceiroAreaDeNegocio.DataFimVigencia.HasValue ? parceiroAreaDeNegocio.DataFimVigencia.Value.ToString("dd/MM/yyyy") : "<Não Informado>");
            return view;
        }
    }
}
