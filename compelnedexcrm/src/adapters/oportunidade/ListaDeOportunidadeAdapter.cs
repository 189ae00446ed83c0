using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.oportunidade;

namespace com.pelnedex.crm.adapters.oportunidade
{
    public class ListaDeOportunidadeAdapter : BaseAdapter<Oportunidade>
    {
        public List<Oportunidade> items { get; set; }
        private Activity context;

        public ListaDeOportunidadeAdapter(Activity context, List<Oportunidade> list)
        {
            this.context = context;
            this.items = list;
        }

        public override Oportunidade this[int position]
        {
            get { return items[position]; }
        }

        public override int Count => items.Count;

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = this[position];
            var view = convertView;
            if (view == null)
                view = context.LayoutInflater.Inflate(Resource.Layout.listaoportunidadeitem, null);

            var prioridade = DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.PrioridadeUsuario);
            var numberFormatter = DCConfiguracoesMonetarias.GetNumberFormatter(moeda: prioridade);

            view.FindViewById<TextView>(Resource.Id.item_situacao).Text = item.DescricaoComSituacao;
            view.FindViewById<TextView>(Resource.Id.item_fantasia).Text = item.NomeLocal;
            view.FindViewById<TextView>(Resource.Id.item_probabilidade).Text = item.ProbabilidadeDeFechamento.HasValue ? "Probabilidade de Fechamento: " + item.ProbabilidadeDeFechamento.Value.ToString("n2") : "<Não Informado>";
            view.FindViewById<TextView>(Resource.Id.item_dtFechamentoPrevisto).Text = item.DataFechamentoEsperada.HasValue ? "Data de Fechamento Esperada: " + item.DataFechamentoEsperada.Value.ToString("dd/MM/yyyy") : "<Não Informado>";
            view.FindViewById<TextView>(Resource.Id.item_valor).Text = string.Format(numberFormatter, "{0:C}", item.Valor);

            return view;
        }
    }
}
