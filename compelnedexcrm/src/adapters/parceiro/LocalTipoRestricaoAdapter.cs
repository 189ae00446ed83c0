using System;
using System.Collections.Generic;
using System.Text;
using Android.App;
using Android.Widget;
using Android.Views;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.local;

namespace com.pelnedex.crm.adapters.parceiro
{
    public class LocalTipoRestricaoAdapter : ArrayAdapter<LocalTipoRestricao>
    {
        Activity context;

        public List<LocalTipoRestricao> items { get; set; }

        public LocalTipoRestricaoAdapter(Activity context, List<LocalTipoRestricao> list) : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            this.items = list;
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
            LocalTipoRestricao localTipoRestricao = items[position];
            View view = convertView;

            if (view == null)
            {
                view = context.LayoutInflater.Inflate(Resource.Layout.lstitem_parceiro_restricao, null);
            }

            view.FindViewById<TextView>(Resource.Id.ovTXT_TIPORESTRICAO).Text = this.Context.GetString(Resource.String.pe_local_tipo_restricao) + ": " + localTipoRestricao.DescricaoTipoRestricaoParceiro;
            view.FindViewById<TextView>(Resource.Id.ovTXT_INIVIGENCIA).Text = this.Context.GetString(Resource.String.txt_data_inivigencia) + ": " + localTipoRestricao.DataInicioVigencia.ToString("dd/MM/yyyy");
            view.FindViewById<TextView>(Resource.Id.ovTXT_FIMVIGENCIA).Text = this.Context.GetString(Resource.String.txt_data_fimvigencia) + ": " + localTipoRestricao.DataFimVigencia?.ToString("dd/MM/yyyy");

            return view;
        }
    }
}
