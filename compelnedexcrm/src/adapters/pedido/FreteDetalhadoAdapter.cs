using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.domain.pedido;
using System;
using Android.App;
using com.pelnedex.crm.arquitetura.cm.geral;
using static com.pelnedex.crm.arquitetura.cm.geral.DCConfiguracoesMonetarias;

namespace com.pelnedex.crm.adapters.pedido
{
    public class FreteDetalhadoAdapter : BaseAdapter<PedidoFrete>
    {
        //Variables
        Activity context;
        private List<PedidoFrete> items { set; get; }

        //Constructor
        public FreteDetalhadoAdapter(Activity context, List<PedidoFrete> list) : base()
        {
            this.context = context;
            this.items = list;
            
        }
        
        //Events
        public override PedidoFrete this[int position]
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
            var config = DCConfiguracoesMonetarias.GetNumberFormatter(false, DCConfiguracoesMonetarias.GetMoedaPadrao(), TipoMonetario.VALORDECIMAL);
            var simboloMonetario = DCConfiguracoesMonetarias.GetNumberFormatter(true, DCConfiguracoesMonetarias.GetMoedaPadrao(), TipoMonetario.VALORDECIMAL).CurrencySymbol;

            var item = this[position];
            View view = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.itensFreteMultiConsulta, null);
            TextView nomeProduto = view.FindViewById<TextView>(Resource.Id.ovTXT_Descricao);
            TextView peso = view.FindViewById<TextView>(Resource.Id.ovTXT_Peso);
            TextView volume = view.FindViewById<TextView>(Resource.Id.ovTXT_Volume);
            TextView valor = view.FindViewById<TextView>(Resource.Id.ovTXT_Total);

            nomeProduto.Text = item.Produto;
            peso.Text = $"{ item.Peso.ToNumero(3) }kg";
            volume.Text = $"{ (item.Volume ?? 0).ToNumero(3) }m³";
            valor.Text = $"{simboloMonetario}{String.Format(config, "{0:C}", item.Valor ?? 0)}";

            return view;
        }
    }
}
