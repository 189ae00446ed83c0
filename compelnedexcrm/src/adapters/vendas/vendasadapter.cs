using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.pedido;

namespace com.pelnedex.crm.adapters.vendas
{
    [Obsolete]
    public class VendasAdapter : ArrayAdapter<Pedido>
    {
        Activity context;

        List<Pedido> items { get; set; }
        NumberFormatInfo configMonetaria = DCConfiguracoesMonetarias.GetNumberFormatter(true, DCConfiguracoesMonetarias.GetMoedaPadrao(), TipoMonetario.Padrao);

        public VendasAdapter(Activity context, List<Pedido> list)
            : base(context, Android.Resource.Layout.SimpleSpinnerItem, list)
        {
            this.context = context;
            this.items = list;

        }

        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            this.items.AddRange(collection.Cast<Pedido>());
        }

        public override int Count
        {
            get { return items.Count; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        internal class ViewHolder : Java.Lang.Object
        {
            internal TextView ovTXT_Parceiro;
            internal TextView ovTXT_Data;
            internal TextView ovTXT_Codigo;
            internal TextView ovTXT_Valor;
            internal TextView ovTXT_Status;
            internal TextView ovTXT_Status2;
            internal TextView ovTXT_Troca;
            internal CheckBox ovCB_SomaValores;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = items[position];
            ViewHolder view;

            if (convertView == null)
            {
                view = new ViewHolder();
                convertView = LayoutInflater.From(context).Inflate(Resource.Layout.orcamentoitemlistview, null, false);
                view.ovTXT_Parceiro = (TextView)convertView.FindViewById(Resource.Id.ovTXT_Parceiro);
                view.ovTXT_Data = (TextView)convertView.FindViewById(Resource.Id.ovTXT_Data);
                view.ovTXT_Codigo = (TextView)convertView.FindViewById(Resource.Id.ovTXT_Codigo);
                view.ovTXT_Valor = (TextView)convertView.FindViewById(Resource.Id.ovTXT_Valor);
                view.ovTXT_Status = (TextView)convertView.FindViewById(Resource.Id.ovTXT_Status);
                view.ovTXT_Status2 = (TextView)convertView.FindViewById(Resource.Id.ovTXT_Status2);
                view.ovTXT_Troca = (TextView)convertView.FindViewById(Resource.Id.ovTXT_Troca);
                view.ovCB_SomaValores = convertView.FindViewById<CheckBox>(Resource.Id.ovCB_SomaValores);
                convertView.Tag = view;
            }
            else
                view = (ViewHolder)convertView.Tag;

            view.ovTXT_Parceiro.Text = item.parceiro_nome;
            view.ovTXT_Data.Text = item.dataCadastro.ToShortDateString();
            view.ovTXT_Codigo.Text = item.codigo;
            view.ovTXT_Valor.Visibility = item.OcultarValoresSimulacaoTroca ? ViewStates.Gone : ViewStates.Visible;
            view.ovTXT_Valor.Text = item.valorTotal.HasValue ? string.Format(configMonetaria, "{0:C}", item.valorTotal.Value) : null;
            view.ovTXT_Status.Text = item.status;
            view.ovTXT_Status2.Text = item.finalizado ? this.Context.Resources.GetString(Resource.String.forcamento_finalizado) : this.Context.Resources.GetString(Resource.String.forcamento_nao_finalizado);
            view.ovTXT_Troca.Visibility = item.troca ? ViewStates.Visible : ViewStates.Gone;

            view.ovCB_SomaValores.Checked = item.check;

            return convertView;
        }
    }
}
