using System.Collections.Generic;
using System.Linq;
using Android.Content;

using Android.Views;
using Android.Widget;
using CRM.Entidades.container;
using Java.Lang;
using com.pelnedex.crm.arquitetura.cm.geral;
using Android.Graphics;
using Android.App;

namespace com.pelnedex.crm.adapters.dashboard
{


    class DashboardTotalDeOportunidadesAtivasPorEtapaAdapter :  ArrayAdapter<ContainerKPITotalDeOportunidadesAtivasPorEtapa>
    {
        private global::com.pelnedex.crm.activities.dashboard.ConsultaDashboardPrincipalActivity context;

        private List<ContainerKPITotalDeOportunidadesAtivasPorEtapa> itens { get; set; }


        public System.Globalization.NumberFormatInfo configMonetario
        {


            get
            {
                return DCConfiguracoesMonetarias.GetNumberFormatter(true, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.REAL), TipoMonetario.PADRAO_REAL);
            }
        }

        public DashboardTotalDeOportunidadesAtivasPorEtapaAdapter(global::com.pelnedex.crm.activities.dashboard.ConsultaDashboardPrincipalActivity context, List<ContainerKPITotalDeOportunidadesAtivasPorEtapa> list) : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            itens = list;
        }

        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            itens.AddRange(collection.Cast<ContainerKPITotalDeOportunidadesAtivasPorEtapa>());
        }

        public override int Count
        {
            get { return itens.Count; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        private Dictionary<long, View> DadosJaCarregados = new Dictionary<long, View>();

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ContainerKPITotalDeOportunidadesAtivasPorEtapa item = itens[position];



            if (!DadosJaCarregados.ContainsKey(item.IDOportunidadeFunilEtapa))
            {

                convertView = LayoutInflater.From(context).Inflate(Resource.Layout.item_list_oportunidade_total_por_etapa, null, false);

                TextView TXT_Etapa = convertView.FindViewById<TextView>(Resource.Id.TXT_Etapa);
                LinearLayout LL_PorcentagemBarra = convertView.FindViewById<LinearLayout>(Resource.Id.LL_PorcentagemBarra);
                LinearLayout LL_PorcentagemBarraRestante = convertView.FindViewById<LinearLayout>(Resource.Id.LL_PorcentagemBarraRestante);
                TextView TXT_Quantidade = convertView.FindViewById<TextView>(Resource.Id.TXT_Quantidade);
                TextView TXT_ValorTotal = convertView.FindViewById<TextView>(Resource.Id.TXT_ValorTotal);




                TXT_Etapa.Text = item.Etapa;
                TXT_Etapa.SetTextColor(Color.ParseColor("#797979"));

                LL_PorcentagemBarra.LayoutParameters = new TableRow.LayoutParams(-2, 80, item.PorcentagemBarra / 100f);
                LL_PorcentagemBarra.SetBackgroundColor(Color.ParseColor("#2F89C4"));

                LL_PorcentagemBarraRestante.LayoutParameters = new TableRow.LayoutParams(-2, 80, (100f - item.PorcentagemBarra) / 100f);
                LL_PorcentagemBarraRestante.SetBackgroundColor(Color.ParseColor("#A8CDE5"));


                TXT_Quantidade.Text = item.Qtde.ToString();
                TXT_Quantidade.SetTextColor(Color.ParseColor("#5E5E5E"));


                TXT_ValorTotal.Text = string.Format(configMonetario, "{0:C}", item.Valor);
                TXT_ValorTotal.SetTextColor(Color.ParseColor("#5E5E5E"));


                DadosJaCarregados.Add(item.IDOportunidadeFunilEtapa, convertView);
                this.NotifyDataSetChanged();
            }

            return DadosJaCarregados[item.IDOportunidadeFunilEtapa];
        }

        public void Atualiza(List<ContainerKPITotalDeOportunidadesAtivasPorEtapa> dados)
        {
            itens.Clear();
            itens.AddRange(dados);
            this.NotifyDataSetChanged();
        }

    }

}
