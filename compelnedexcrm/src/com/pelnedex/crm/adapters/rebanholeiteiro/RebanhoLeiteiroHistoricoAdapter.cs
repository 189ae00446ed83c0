using Android.App;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.com.pelnedex.crm.activities.rebanholeiteiro;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace com.pelnedex.crm.com.pelnedex.crm.adapters.rebanholeiteiro
{
    class RebanhoLeiteiroHistoricoAdapter : ArrayAdapter<RebanhoLeiteiroHistorico>
    {
        private RebanhoLeiteiroHistoricoActivity context;
        private List<RebanhoLeiteiroHistorico> itens { get; set; }

        private string NOMENCLATURA_RACA = DCUtils.GetValorConfiguracao(DCConfiguracao.NOMENCLATURA_RACA);
        private string NOMENCLATURA_CATEGORIA = DCUtils.GetValorConfiguracao(DCConfiguracao.NOMENCLATURA_CATEGORIA);


        public RebanhoLeiteiroHistoricoAdapter(RebanhoLeiteiroHistoricoActivity context, List<RebanhoLeiteiroHistorico> list) : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;            
            this.itens = AjustaLista(list);  
        }

        public override void AddAll(ICollection collection)
        {
            base.AddAll(collection);
            this.itens.AddRange(collection.Cast<RebanhoLeiteiroHistorico>());
        }

        private List<RebanhoLeiteiroHistorico> AjustaLista(List<RebanhoLeiteiroHistorico> lista)
        {
            RebanhoLeiteiroHistorico anterior = null;

            foreach (RebanhoLeiteiroHistorico item in lista)
            {
                if (anterior == null || item.DataHistorico.ToShortDateString() != anterior.DataHistorico.ToShortDateString())
                {
                    item.MostraSeparadorData = true;
                    anterior = item;
                }
                else
                {
                    anterior = item;
                }
            }
            return lista;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override int Count
        {
            get { return itens.Count; }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            RebanhoLeiteiroHistorico item = itens[position];
            ViewHolder viewHolder;
            if (convertView == null)
            {
                viewHolder = new ViewHolder();
                convertView = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.layout_item_listview_rebanho_leiteiro, null);

                viewHolder.ovTXT_Data = convertView.FindViewById<TextView>(Resource.Id.layout_item_listview_rebanho_leiteiro_ovTXT_Data);
                viewHolder.ovTXT_Situacao = convertView.FindViewById<TextView>(Resource.Id.layout_item_listview_rebanho_leiteiro_ovTXT_Situacao);
                viewHolder.ovTXT_DataLevantamento = convertView.FindViewById<TextView>(Resource.Id.layout_item_listview_rebanho_leiteiro_ovTXT_DataLevantamento);
                viewHolder.ovTXT_RacaTxt = convertView.FindViewById<TextView>(Resource.Id.layout_item_listview_rebanho_leiteiro_ovTXT_RacaTxt);
                viewHolder.ovTXT_RacaValue = convertView.FindViewById<TextView>(Resource.Id.layout_item_listview_rebanho_leiteiro_ovTXT_RacaValue);
                viewHolder.ovTXT_CategoriaAnimalTxt = convertView.FindViewById<TextView>(Resource.Id.layout_item_listview_rebanho_leiteiro_ovTXT_CategoriaAnimalTxt);
                viewHolder.ovTXT_CategoriaAnimalValue = convertView.FindViewById<TextView>(Resource.Id.layout_item_listview_rebanho_leiteiro_ovTXT_CategoriaAnimalValue);
                viewHolder.ovTXT_NumeroDeAnimais = convertView.FindViewById<TextView>(Resource.Id.layout_item_listview_rebanho_leiteiro_ovTXT_NumeroDeAnimais);
                viewHolder.ovTXT_AreaAlocacao = convertView.FindViewById<TextView>(Resource.Id.layout_item_listview_rebanho_leiteiro_ovTXT_AreaAlocacao);
                viewHolder.RebanhoHistorico_ovLL_Separador = convertView.FindViewById<LinearLayout>(Resource.Id.RebanhoHistorico_ovLL_Separador);

                convertView.Tag = viewHolder;
            }
            else
            {
                viewHolder = (ViewHolder)convertView.Tag;
            }

            if (NOMENCLATURA_RACA != null) viewHolder.ovTXT_RacaTxt.Text = NOMENCLATURA_RACA;
            if (NOMENCLATURA_CATEGORIA != null) viewHolder.ovTXT_CategoriaAnimalTxt.Text = NOMENCLATURA_CATEGORIA;

            if (item.MostraSeparadorData)
            {
                viewHolder.ovTXT_Data.Visibility = ViewStates.Visible;
                viewHolder.RebanhoHistorico_ovLL_Separador.Visibility = ViewStates.Visible;
                viewHolder.ovTXT_Data.Text = item.DataHistorico.ToShortDateString();
            }
            else
            {
                viewHolder.ovTXT_Data.Visibility = ViewStates.Gone;
                viewHolder.RebanhoHistorico_ovLL_Separador.Visibility = ViewStates.Gone;
            }

            viewHolder.ovTXT_Situacao.Text = item.Situacao == RebanhoLeiteiroHistoricoSituacao.ENTROU ? context.GetString(Resource.String.rebanho_entrada) : (item.Situacao == RebanhoLeiteiroHistoricoSituacao.SAIU ? context.GetString(Resource.String.rebanho_saida) : context.GetString(Resource.String.rebanho_levantamento));
            viewHolder.ovTXT_DataLevantamento.Text = item.DataLevantamento.ToShortDateString();
            viewHolder.ovTXT_RacaValue.Text = item.Descricao_Raca;
            viewHolder.ovTXT_CategoriaAnimalValue.Text = item.Descricao_CategoriaAnimal;                 
            viewHolder.ovTXT_AreaAlocacao.Text = item.Descricao_Talhao;
            viewHolder.ovTXT_NumeroDeAnimais.Text = item.NumeroAnimais.ToString();
            
            return convertView;
        }

        internal class ViewHolder : Java.Lang.Object
        {
            internal TextView ovTXT_Data;
            internal TextView ovTXT_Situacao;
            internal TextView ovTXT_DataLevantamento;
            internal TextView ovTXT_RacaTxt;
            internal TextView ovTXT_RacaValue;
            internal TextView ovTXT_CategoriaAnimalTxt;
            internal TextView ovTXT_CategoriaAnimalValue;
            internal TextView ovTXT_NumeroDeAnimais;
            internal TextView ovTXT_AreaAlocacao;
            internal LinearLayout RebanhoHistorico_ovLL_Separador; 
        }
    }
}
