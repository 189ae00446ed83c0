/*
 * Shows each SolicitacaoAnexo as a row with the attachment name and, only when the item has an
 * observation, a labelled observation block. Count and GetView read the adapter's own itens list,
 * which is the constructor's list, and AddAll extends it alongside the base adapter. Rows are
 * inflated from ItemLVSolicitacaoAnexo through the owning ConsultaSolicitacaoAnexoActivity's
 * LayoutInflater. Their views are cached in a ViewHolder on Tag and rebound on every GetView call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities.sincronizacao.solicitacao;
using com.pelnedex.crm.domain.solicitacaoanexo;
using static Android.Widget.AdapterView;

namespace com.pelnedex.crm.adapters.solicitacao
{
    public class SolicitacaoAnexoAdapter : ArrayAdapter<SolicitacaoAnexo>
    {
        /// <summary>
        /// Typed as the consulting activity so its LayoutInflater can be used for new rows.
        /// </summary>
        ConsultaSolicitacaoAnexoActivity context;

        private List<SolicitacaoAnexo> itens { get; set; }

        public SolicitacaoAnexoAdapter(ConsultaSolicitacaoAnexoActivity context, List<SolicitacaoAnexo> list) : base(context, Android.Resource.Layout.SimpleSpinnerItem, list)
        {
            this.context = context;
            this.itens = list;
        }

        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection); 
            // Keeps itens in step with the base adapter, because Count and GetView look only at
            // itens.
            this.itens.AddRange(collection.Cast<SolicitacaoAnexo>());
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
            // Position doubles as the id, so ids are not stable if the list is reordered.
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {

            var item = this.itens[position];  

            ViewHolder holder;

            // Views are looked up only for freshly inflated rows; recycled rows reuse the holder
            // saved on Tag.
            if (convertView == null)
            {
                holder = new ViewHolder();

                convertView = context.LayoutInflater.Inflate(Resource.Layout.ItemLVSolicitacaoAnexo, null);

                // INI -  Linha 1
                 
                holder.ovTXT_ValorNome = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorNome);
                holder.ovTXT_Observacao = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Observacao);
                holder.ovTXT_ValorObservacao = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorObservacao);

                holder.ovLL_Observacao = convertView.FindViewById<LinearLayout>(Resource.Id.ovLL_Observacao);
                
                // FIM -  Linha 1
               

                convertView.Tag = holder;
            }
            else
            {
                holder = (ViewHolder)convertView.Tag;
            }
            

            // INI -  Linha 1
             
            holder.ovTXT_ValorNome.Text = item.AnexoNome;

            // The observation block appears only for a non-null, non-empty Observacao. The else
            // branch hides it so a recycled row that showed an observation earlier does not keep
            // it. The label is set only when the block is visible.
            if (!item.Observacao.IsNullOrEmpty())
            {
                holder.ovTXT_Observacao.Text = Application.Context.Resources.GetString(Resource.String.observacao) + ":";
                holder.ovTXT_ValorObservacao.Text = item.Observacao.TruncateDC(40, true);
                holder.ovLL_Observacao.Visibility = ViewStates.Visible;
            }
            else
            {
                holder.ovLL_Observacao.Visibility = ViewStates.Gone;
            }

            // FIM -  Linha 1

            return convertView;
        }

        /// <summary>
        /// Holds the row's looked-up views so they can be reused between GetView calls via Tag.
        /// </summary>
        internal class ViewHolder : Java.Lang.Object
        {
            // INI -  Linha 1
            internal TextView ovTXT_ValorNome;
            internal TextView ovTXT_Observacao;
            internal TextView ovTXT_ValorObservacao;
            
            internal LinearLayout ovLL_Observacao;

            // FIM -  Linha 1

        }

    }
}
