using System.Collections.Generic;
using Android.Content;

using Android.Views;
using Android.Widget;
using CRM.Entidades.entidades;
using CotacaoImagem = com.pelnedex.crm.domain.cotacaoimagem.CotacaoImagem;
using Java.Lang;
using com.pelnedex.crm.domain.cotacaoimagem;
using System.Linq;

namespace com.pelnedex.crm.adapters.cotacao
{

    public class CotacaoImagemAdapter : ArrayAdapter<CotacaoImagem>
    {
        private activities.cotacao.CotacaoConsultaImagemActivity context;

        private List<CotacaoImagem> itens { get; set; }

        public CotacaoImagemAdapter(activities.cotacao.CotacaoConsultaImagemActivity context, List<CotacaoImagem> list) : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            itens = list;
        }

        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            itens.AddRange(collection.Cast<CotacaoImagem>());
        }

        public override int Count
        {
            get { return itens.Count; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
             
            CotacaoImagem item = itens[position];
            ViewHolder holder;

            if (convertView == null)
            {
                holder = new ViewHolder();

                convertView = context.LayoutInflater.Inflate(Resource.Layout.item_list_cotacao_imagem, null);

                holder.ovTXT_ValorNome = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorNome);
                holder.ovTXT_Observacao = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Observacao);
                holder.ovTXT_ValorObservacao = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorObservacao);
                convertView.Tag = holder;
            }
            else
            {
                holder = (ViewHolder)convertView.Tag;
            }
            
            holder.ovTXT_Observacao.Text = Android.App.Application.Context.Resources.GetString(Resource.String.cliente_observacao_observacao) + ":";
            holder.ovTXT_ValorNome.Text = item.imagemNome;
            holder.ovTXT_ValorObservacao.Text = System.DCExtension.TruncateDC(item.observacao, 40, true);

            return convertView;
        }



        internal class ViewHolder : Java.Lang.Object
        {
            internal TextView ovTXT_ValorNome;
            internal TextView ovTXT_Observacao;
            internal TextView ovTXT_ValorObservacao;
        }
    }
}
