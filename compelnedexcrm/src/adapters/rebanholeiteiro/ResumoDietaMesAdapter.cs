using System.Collections.Generic;
using static System.DCExtension;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.domain.rebanholeiteiro;

namespace com.pelnedex.crm.adapters.rebanholeiteiro
{
    class ResumoDietaMesAdapter : BaseAdapter<ResumoProdutoDietaRebanhoLeiteiro>
    {
        Activity context;
        List<ResumoProdutoDietaRebanhoLeiteiro> items
        {
            get;
            set;
        }

        public ResumoDietaMesAdapter(Activity context, List<ResumoProdutoDietaRebanhoLeiteiro> list)
        {
            this.context = context;
            items = list;
        }

        public override ResumoProdutoDietaRebanhoLeiteiro this[int position]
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
            ResumoProdutoDietaRebanhoLeiteiro item = this[position];
            convertView = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.lsv_rebanho_leiteiro_resumo_dieta_item, null);

            TextView txt_percentual = convertView.FindViewById<TextView>(Resource.Id.txt_percentual);
            TextView txt_produto = convertView.FindViewById<TextView>(Resource.Id.txt_produto);
            TextView txt_materiaorganica = convertView.FindViewById<TextView>(Resource.Id.txt_materiaorganica);
            TextView txt_materiaseca = convertView.FindViewById<TextView>(Resource.Id.txt_materiaseca);
            TextView txt_proteinabruta = convertView.FindViewById<TextView>(Resource.Id.txt_proteinabruta);
            TextView txt_nutrientesdigestiveis = convertView.FindViewById<TextView>(Resource.Id.txt_nutrientesdigestiveis);

            txt_percentual.Text = $"{item.valorPercentual.ToNumero(2, false, false)}%";
            txt_produto.Text = $"{item.Descricao_Produto}";
            txt_materiaorganica.Text = $"{item.MateriaOrganica_Dieta.ToNumero(2, false, false)}";
            txt_materiaseca.Text = $"{item.MateriaSeca_Dieta.ToNumero(2, false, false)}";
            txt_proteinabruta.Text = $"{item.ProteinaBruta_Dieta.ToNumero(2, false, false)}";
            txt_nutrientesdigestiveis.Text = $"{item.NutDigTotais_Dieta.ToNumero(2, false, false)}";
            return convertView;
        }
    }
}
