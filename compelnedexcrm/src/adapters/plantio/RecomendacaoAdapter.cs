using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using CRM.Entidades.entidades;
using Recomendacao = com.pelnedex.crm.domain.recomendacao.Recomendacao;
using com.pelnedex.crm.domain.recomendacao;

namespace com.pelnedex.crm.adapters.plantio
{
    public class RecomendacaoAdapter : ArrayAdapter<Recomendacao>
    {
        Activity context;

        List<Recomendacao> items { get; set; }

        String nomenclaturaParceiro = String.Empty;

        
        public RecomendacaoAdapter(Activity context, List<Recomendacao> list, String _nomenclaturaParceiro)
            : base(context, global::Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            items = list;
            nomenclaturaParceiro = _nomenclaturaParceiro;
        }


        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            items.AddRange(collection.Cast<Recomendacao>());
        }

        public override int Count
        {
            get
            {
                return items.Count;
            }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            Recomendacao item = items[position];

            convertView = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.item_recomendacao_busca, null);

            TextView txtSafra = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Safra);
            TextView txtFornecedor = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Fornecedor);
            TextView txtPropriedade = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Propriedade);
            TextView txtDataRecomendacao= convertView.FindViewById<TextView>(Resource.Id.ovTXT_DataRecomendacao);
            TextView txtTalhao = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Talhao);

            txtSafra.Text = item.safra_descricao;
            txtPropriedade.Text = string.Format("{0}: {1}", Application.Context.GetString(Resource.String.label_recomendacao_listar_propriedade), string.IsNullOrEmpty(item.propriedade_descricao) ? "<Não Informado>": item.propriedade_descricao);
            txtFornecedor.Text = string.Format("{0}: {1}", nomenclaturaParceiro, string.IsNullOrEmpty(item.parceiro_descricao) ? "<Não Informado>" : item.parceiro_descricao);
            txtDataRecomendacao.Text = string.Format("{0}: {1}",Application.Context.GetString(Resource.String.label_recomendacao_listar_data), item.dataRecomendacao.ToShortDateString());
            txtTalhao.Text = string.Format("{0}: {1}", Application.Context.GetString(Resource.String.label_recomendacao_listar_talhao), string.IsNullOrEmpty(item.talhao_descricao) ? "<Não Informado>": item.talhao_descricao);

            return convertView;
        }
    }

}
