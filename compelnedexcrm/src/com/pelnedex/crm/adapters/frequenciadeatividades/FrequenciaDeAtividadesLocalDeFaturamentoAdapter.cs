using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Views;
using Android.Widget;
using CRM.Entidades.container;

namespace com.pelnedex.crm.com.pelnedex.crm.adapters.frequenciadeatividades
{
    /// <summary>
    /// The activity frequencies of a billing location's products: location, product with its
    /// quantity, activity and module, and the days between recurrences. Pages fetched later by
    /// InfinitoAdapterAsync come in through AddAll.
    /// </summary>
    public class FrequenciaDeAtividadesLocalDeFaturamentoAdapter : ArrayAdapter<ContainerBuscaFrequenciaDeAtividades>
    {
        Activity context;
        List<ContainerBuscaFrequenciaDeAtividades> items { get; set; }

        public FrequenciaDeAtividadesLocalDeFaturamentoAdapter(Activity context, List<ContainerBuscaFrequenciaDeAtividades> list)
            : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            this.items = list;
        }

        /// <summary>
        /// Keeps items in step with the base adapter, because Count and GetView read items only.
        /// </summary>
        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            items.AddRange(collection.Cast<ContainerBuscaFrequenciaDeAtividades>());
        }

        public override int Count => items.Count;

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = items[position];
            var view = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.frequenciadeatividadeslocaldefaturamento_item, null);

            view.FindViewById<TextView>(Resource.Id.ovTXT_Local).Text = item.DESCRICAO_LOCAL;
            view.FindViewById<TextView>(Resource.Id.ovTXT_Produto).Text = item.DESCRICAO_PRODUTO;
            view.FindViewById<TextView>(Resource.Id.ovTXT_Quantidade).Text = item.QTDPRODUTO?.ToString("N2");
            view.FindViewById<TextView>(Resource.Id.ovTXT_Atividade).Text = string.IsNullOrEmpty(item.MODULO) ? item.ATIVIDADE : string.Format("{0} ({1})", item.ATIVIDADE, item.MODULO);
            view.FindViewById<TextView>(Resource.Id.ovTXT_Recorrencia).Text = item.DIASPARARECORRENCIA?.ToString();

            return view;
        }
    }
}
