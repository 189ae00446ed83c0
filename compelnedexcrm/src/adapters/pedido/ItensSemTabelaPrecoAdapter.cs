using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;
using com.pelnedex.crm.domain.insumoplanejado;
using com.pelnedex.crm.utils;
using Android.Content.Res;
using System;
//ItensSemTabelaPrecoAdapter
namespace com.pelnedex.crm.adapters.pedido
{
    public class ItensSemTabelaPrecoAdapter : BaseAdapter<InsumoPlanejado>
    {
        //Variables
        Activity context;
        private List<InsumoPlanejado> items { set; get; }

        //Constructor
        public ItensSemTabelaPrecoAdapter(Activity context, List<InsumoPlanejado> list) : base()
        {
            this.context = context;
            this.items = list;
        }

        //Events
        public override InsumoPlanejado this[int position]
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

        //View da Lista principal
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View theView = convertView;
            ViewHolder theHolder = null;
            InsumoPlanejado objResponsavel = items[position];
            if (theView != null)
                theHolder = theView.Tag as ViewHolder;
            if (theHolder == null)
            {
                theHolder = new ViewHolder();

                LayoutInflater inflater = context.GetSystemService(Context.LayoutInflaterService).JavaCast<LayoutInflater>();
                theView = inflater.Inflate(Resource.Layout.lstItensPedidoSemTabelaPrecoConsulta, parent, false);

                theHolder.ovTXT_ValorCodigo = theView.FindViewById<TextView>(Resource.Id.ovTXT_ValorCodigo);
                theHolder.ovTXT_ValorNome = theView.FindViewById<TextView>(Resource.Id.ovTXT_ValorNome);
                theView.Tag = theHolder;
            }

            theHolder.ovTXT_ValorCodigo.Text = objResponsavel.idProduto.ToString();
            theHolder.ovTXT_ValorNome.Text = objResponsavel.produto_descricao;

            return theView;
        }

        private class ViewHolder : Java.Lang.Object
        {
            public TextView ovTXT_ValorCodigo;
            public TextView ovTXT_ValorNome;
        }
    }
}
