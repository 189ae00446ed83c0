using System;
using Android.App;
using Android.Content;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace com.pelnedex.crm.adapters.rebanholeiteiro
{
    public class ResumoDietaMesGraficoAdapter : BaseAdapter<ResumoDietaGraficoDetalhamento>
    {
        private Activity context;

        private List<ResumoDietaGraficoDetalhamento> items { get; set; }
        public ResumoDietaMesGraficoAdapter(Activity context, List<ResumoDietaGraficoDetalhamento> list)
        {
            this.context = context;
            this.items = list;
        }
        public override ResumoDietaGraficoDetalhamento this[int position]
        {
            get
            {
                return this.items[position];
            }
        }

        public override int Count
        {
            get
            {
                return this.items.Count;
            }
        }

        public override long GetItemId(int position)
        {
            return position;
        }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ResumoDietaGraficoDetalhamento item = this[position];

            convertView = convertView ?? this.context.LayoutInflater.Inflate(Resource.Layout.rebanholeiteiro_resumodieta_listitem_detalheitem, null);
            TextView Cell_TXT_PercentDieta = convertView.FindViewById<TextView>(Resource.Id.Cell_TXT_PercentDieta);
            TextView Cell_TXT_ProdutoDescricao = convertView.FindViewById<TextView>(Resource.Id.Cell_TXT_ProdutoDescricao);
            TextView Cell_TXT_MGramaSMS = convertView.FindViewById<TextView>(Resource.Id.Cell_TXT_MGramaSMS);
            TextView Cell_TXT_MGramaSMTO = convertView.FindViewById<TextView>(Resource.Id.Cell_TXT_MGramaSMTO);
            TextView Cell_TXT_MGramaPBRUT = convertView.FindViewById<TextView>(Resource.Id.Cell_TXT_MGramaPBRUT);
            TextView Cell_TXT_MGramaTDNT = convertView.FindViewById<TextView>(Resource.Id.Cell_TXT_MGramaTDNT);

            Cell_TXT_PercentDieta.Text = item.Percentual.ToNumero(2) + "%";
            Cell_TXT_ProdutoDescricao.Text = item.ProdutoDescricao;
            Cell_TXT_MGramaSMS.Text = item.MateriaOrganica.ToNumero(2);
            Cell_TXT_MGramaSMTO.Text = item.MateriaSeca.ToNumero(2);
            Cell_TXT_MGramaPBRUT.Text = item.ProteinaBruta.ToNumero(2);
            Cell_TXT_MGramaTDNT.Text = item.NutrientesDigestiveisTotais.ToNumero(2);
            return convertView;
        }

    }
}
