/*
 * Shows SolicitacaoProduto entries as rows with the product name and two optional labelled blocks,
 * quantity and lot, each visible only when the item has a value for it. The adapter keeps the
 * constructor's list as itens; AddAll appends to both the base adapter and itens, while Count and
 * GetView read itens. ItemLVSolicitacaoProduto is inflated through the
 * ConsultaSolicitacaoProdutoActivity's LayoutInflater only when no row is recycled, with its views
 * held in a ViewHolder on Tag. Each call then sets the product name and decides the visibility of
 * both optional blocks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities.sincronizacao.solicitacao;
using com.pelnedex.crm.domain.solicitacaoproduto;
using static Android.Widget.AdapterView;

namespace com.pelnedex.crm.adapters.solicitacao
{
    internal class SolicitacaoProdutoAdapter : ArrayAdapter<SolicitacaoProduto>
    {
        /// <summary>
        /// Used for its LayoutInflater when a row has to be created.
        /// </summary>
        ConsultaSolicitacaoProdutoActivity context;

        private List<SolicitacaoProduto> itens { get; set; }

        public SolicitacaoProdutoAdapter(ConsultaSolicitacaoProdutoActivity context, List<SolicitacaoProduto> list) : base(context, Android.Resource.Layout.SimpleSpinnerItem, list)
        {
            this.context = context;
            this.itens = list;
        }

        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection); 
            // Mirrors the base AddAll into itens, the only list Count and GetView consult.
            this.itens.AddRange(collection.Cast<SolicitacaoProduto>());
        }

        public override int Count
        {
            get
            {
                return this.itens.Count;
            }
        }

        public override long GetItemId(int position)
        {
            // Position is used as the item id.
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {

            var item = this.itens[position];  

            ViewHolder holder;

            // Lookups run once per inflated row; recycled rows get the holder back from Tag.
            if (convertView == null)
            {
                holder = new ViewHolder();

                convertView = context.LayoutInflater.Inflate(Resource.Layout.ItemLVSolicitacaoProduto, null);

                // INI -  Linha 1
                 
                holder.ovLL_Lote = convertView.FindViewById<LinearLayout>(Resource.Id.ovLL_Lote);
                holder.ovTXT_Lote = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Lote);
                holder.ovTXT_ValorLote = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorLote);

                holder.ovTXT_Produto = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Produto);
                holder.ovTXT_Quantidade = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Quantidade);

                holder.ovLL_Quantidade = convertView.FindViewById<LinearLayout>(Resource.Id.ovLL_Quantidade);
                holder.ovTXT_ValorQuantidade = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorQuantidade);
                
                // FIM -  Linha 1
               

                convertView.Tag = holder;
            }
            else
            {
                holder = (ViewHolder)convertView.Tag;
            }


            // INI -  Linha 1

            holder.ovTXT_Produto.Text = item.NomeProduto;

            // The quantity block starts hidden and is shown again only when Quantidade has a
            // value.
            holder.ovLL_Quantidade.Visibility = ViewStates.Gone;
            if (item.Quantidade.HasValue)
            {
                holder.ovTXT_Quantidade.Text = Application.Context.Resources.GetString(Resource.String.quantidade) + ":";
                // Quantidade.Value is passed to ToNumero with 3 before display.
                holder.ovTXT_ValorQuantidade.Text = item.Quantidade.Value.ToNumero(3);
                holder.ovLL_Quantidade.Visibility = ViewStates.Visible;
            }
            else
            {
                holder.ovLL_Quantidade.Visibility = ViewStates.Gone;
            }


            // The lot block is shown only for a non-null, non-empty Lote. Otherwise it is hidden,
            // so a recycled row never shows a lot from another product.
            if (!item.Lote.IsNullOrEmpty())
            {
                holder.ovTXT_Lote.Text = Application.Context.Resources.GetString(Resource.String.lote) + ":";
                holder.ovTXT_ValorLote.Text = item.Lote;
                holder.ovLL_Lote.Visibility = ViewStates.Visible;
            }
            else
            {
                holder.ovLL_Lote.Visibility = ViewStates.Gone;
            }

            // FIM -  Linha 1

            return convertView;
        }

        /// <summary>
        /// Caches the product row's text views and the two LinearLayouts whose visibility GetView
        /// toggles.
        /// </summary>
        internal class ViewHolder : Java.Lang.Object
        {
            // INI -  Linha 1
            internal TextView ovTXT_Produto;
            internal TextView ovTXT_Quantidade;
            internal TextView ovTXT_ValorQuantidade;

            internal TextView ovTXT_Lote;
            internal TextView ovTXT_ValorLote;
            

            internal LinearLayout ovLL_Quantidade;
            internal LinearLayout ovLL_Lote;


            // FIM -  Linha 1
        }

    }
}
