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
using com.pelnedex.crm.activities.rebanholeiteiro;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.rebanholeiteiro;
using com.pelnedex.crm.domain.rebanholeiteiro;
using System;
using System.Collections.Generic;
using System.Linq;

namespace com.pelnedex.crm.adapters.rebanholeiteiro
{
    public class DietaRebanhoLeiteiroAdapter : BaseAdapter<DietaRebanhoLeiteiro>
    {

        private ConsultaDietaRebanhoLeiteiroActivity context;

        private List<DietaRebanhoLeiteiro> items { get; set; }

        private List<DietaRebanhoLeiteiro> selecionados = new List<DietaRebanhoLeiteiro>();

        public DietaRebanhoLeiteiroAdapter(ConsultaDietaRebanhoLeiteiroActivity context, List<DietaRebanhoLeiteiro> list)
        {
            this.context = context;
            this.items = list;
        }
        public override DietaRebanhoLeiteiro this[int position]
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
            DietaRebanhoLeiteiro item = this.items[position];

            convertView = this.context.LayoutInflater.Inflate(Resource.Layout.rebanholeiteiro_listitem_dieta, null);
            TextView ovTXT_Ano = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Ano);
            TextView ovTXT_Descricao = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Descricao);
            TextView ovTXT_ProdutoRacao = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ProdutoRacao);
            TextView ovTXT_ConsumoRacao = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ConsumoRacao);
            TextView ovTXT_ProdutoSilagem = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ProdutoSilagem);
            TextView ovTXT_ConsumoSilagem = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ConsumoSilagem);
            TextView ovTXT_ProdutoFeno = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ProdutoFeno);
            TextView ovTXT_ConsumoFeno = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ConsumoFeno);
            TextView ovTXT_ProdutoPreSecado = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ProdutoPreSecado);
            TextView ovTXT_ConsumoPreSecado = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ConsumoPreSecado);
            CheckBox ovCB_DietaRebanhoLeiteiro = convertView.FindViewById<CheckBox>(Resource.Id.ovCB_DietaRebanhoLeiteiro);
            ovCB_DietaRebanhoLeiteiro.CheckedChange += ovCB_DietaRebanhoLeiteiro_CheckedChange;
            ovCB_DietaRebanhoLeiteiro.SetTag(Resource.Id.ovCB_DietaRebanhoLeiteiro, position);
            //A saber, se o CheckedBox não está presente na TableRow prepare-se para uma excecao aqui
            ovTXT_Ano.Text = item.Ano.ToString();
            ovTXT_Descricao.Text = item.Descricao;

            if (!string.IsNullOrEmpty(item.Descricao_ProdutoRacao))
            {
                ovTXT_ProdutoRacao.Text = item.Descricao_ProdutoRacao;
                ovTXT_ConsumoRacao.Text = item.ConsumoRacao?.ToNumero(2, negativo: true) + " KG/dia por U. A.";
            }
            else
            {
                ovTXT_ProdutoRacao.Visibility = ViewStates.Gone;
                ovTXT_ConsumoRacao.Visibility = ViewStates.Gone;
            }
            if (!string.IsNullOrEmpty(item.Descricao_ProdutoSilagem))
            {
                ovTXT_ProdutoSilagem.Text = item.Descricao_ProdutoSilagem;
                ovTXT_ConsumoSilagem.Text = item.ConsumoSilagem?.ToNumero(2, negativo: true) + " KG/dia por U. A.";
            }
            else
            {
                ovTXT_ProdutoSilagem.Visibility = ViewStates.Gone;
                ovTXT_ConsumoSilagem.Visibility = ViewStates.Gone;
            }
            if (!string.IsNullOrEmpty(item.Descricao_ProdutoFeno))
            {
                ovTXT_ProdutoFeno.Text = item.Descricao_ProdutoFeno;
                ovTXT_ConsumoFeno.Text = item.ConsumoFeno?.ToNumero(2, negativo: true) + " KG/dia por U. A.";
            }
            else
            {
                ovTXT_ProdutoFeno.Visibility = ViewStates.Gone;
                ovTXT_ConsumoFeno.Visibility = ViewStates.Gone;
            }
            if (!string.IsNullOrEmpty(item.Descricao_ProdutoPreSecado))
            {
                ovTXT_ProdutoPreSecado.Text = item.Descricao_ProdutoPreSecado;
                ovTXT_ConsumoPreSecado.Text = item.ConsumoPreSecado?.ToNumero(2, negativo: true) + " KG/dia por U. A.";
            }
            else
            {
                ovTXT_ProdutoPreSecado.Visibility = ViewStates.Gone;
                ovTXT_ConsumoPreSecado.Visibility = ViewStates.Gone;
            }
            return convertView;
        }
        void ovCB_DietaRebanhoLeiteiro_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            this.SetCheckedItem(this.items[(int)((CheckBox)sender).GetTag(Resource.Id.ovCB_DietaRebanhoLeiteiro)], e.IsChecked);
        }
        public void SetCheckedItem(DietaRebanhoLeiteiro item, bool isChecked)
        {
            if (isChecked)
            {
                if (!selecionados.Contains(item))
                {
                    selecionados.Add(item);
                }
            }
            else
            {
                selecionados.Remove(item);
            }
        }
        public List<DietaRebanhoLeiteiro> GetCheckedItems()
        {
            return this.selecionados;
        }
        class ViewHolder : Java.Lang.Object
        {
            //Componentes da célula da lista
            public TextView ovTXT_Ano;
            public TextView ovTXT_Descricao;
            public TextView ovTXT_ProdutoRacao;
            public TextView ovTXT_ConsumoRacao;
            public TextView ovTXT_ProdutoSilagem;
            public TextView ovTXT_ConsumoSilagem;
            public TextView ovTXT_ProdutoFeno;
            public TextView ovTXT_ConsumoFeno;
            public TextView ovTXT_ProdutoPreSecado;
            public TextView ovTXT_ConsumoPreSecado;
            public CheckBox ovCB_DietaRebanhoLeiteiro;
        }
    }
}
