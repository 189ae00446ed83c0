using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Android.App;
using CRM.Entidades.entidades;

namespace com.pelnedex.crm.adapters.Formulador
{
    public class FormuladorConsultaListaFormuladosClienteAdapter : BaseAdapter<global::CRM.Entidades.entidades.Formulador>
    {

        List<global::CRM.Entidades.entidades.Formulador> items { get; set; }
        global::Android.App.Activity context { get; set; }

        public FormuladorConsultaListaFormuladosClienteAdapter(Activity context, List<global::CRM.Entidades.entidades.Formulador> list) : base()
        {
            this.context = context;
            this.items = list;
        }

        public override global::CRM.Entidades.entidades.Formulador this[int position]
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
            global::CRM.Entidades.entidades.Formulador item = this[position];
            View view = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.adapter_formulador_consulta_lista_formulados, null);

            view.FindViewById<TextView>(Resource.Id.ADAPTER_TXT_FORMULADOS_CLIENTES).Text = item.Parceiro;
            view.FindViewById<TextView>(Resource.Id.ADAPTER_TXT_FORMULADOS_CHAVE).Text = item.Endereco;
            view.FindViewById<TextView>(Resource.Id.ADAPTER_TXT_FORMULADOS_FORMULACAO).Text = item.Formulacao;
            view.FindViewById<TextView>(Resource.Id.ADAPTER_TXT_FORMULADOS_CODIGO).Text = item.Codificacao;
            view.FindViewById<TextView>(Resource.Id.ADAPTER_TXT_FORMULADOS_DATA).Text = item.DataHora.ToString("dd/MM/yyyy");
            view.FindViewById<TextView>(Resource.Id.ADAPTER_TXT_FORMULADOS_CIDADES).Text = item.Cidade;
         
            view.FindViewById<TextView>(Resource.Id.ADAPTER_TXT_FORMULADOS_FILIAL).Text = item.Filial;
            return view;
        }
    }
}
