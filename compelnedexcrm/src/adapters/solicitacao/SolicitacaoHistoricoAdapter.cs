/*
 * Lists SolicitacaoStatus history entries, each with a status description, its registration
 * date-time and an icon whose alpha marks the most recent entry. The adapter holds the list it was
 * built with in itens; AddAll appends to both the base adapter and itens, and Count and GetView
 * use itens. GetView inflates ItemLVSolicitacaoHistorico only when no row is recycled and records
 * the icon's starting alpha in the ViewHolder at that moment. On every call it sets the alpha by
 * comparing the item with the latest entry in the whole list.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities.sincronizacao.solicitacao;
using com.pelnedex.crm.domain.solicitacaostatus;
using static Android.Widget.AdapterView;

namespace com.pelnedex.crm.adapters.solicitacao
{
    public class SolicitacaoHistoricoAdapter : ArrayAdapter<SolicitacaoStatus>
    {
        /// <summary>
        /// Used only for its LayoutInflater when a new row is needed.
        /// </summary>
        ConsultaSolicitacaoHistoricoActivity context;

        private List<SolicitacaoStatus> itens { get; set; }

        public SolicitacaoHistoricoAdapter(ConsultaSolicitacaoHistoricoActivity context, List<SolicitacaoStatus> list) : base(context, Android.Resource.Layout.SimpleSpinnerItem, list)
        {
            this.context = context;
            this.itens = list;
        }

        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection); 
            // Appends to itens as well, since Count and GetView never read the base adapter's
            // items.
            this.itens.AddRange(collection.Cast<SolicitacaoStatus>());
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
            // Position is returned as the id.
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {

            var item = this.itens[position];  

            ViewHolder holder;

            if (convertView == null)
            {
                holder = new ViewHolder();

                convertView = context.LayoutInflater.Inflate(Resource.Layout.ItemLVSolicitacaoHistorico, null);

                holder.ovIB_Icone = convertView.FindViewById<ImageView>(Resource.Id.ovIB_Icone);
                // Captured straight after inflation, before any change, so a recycled row that was
                // highlighted can be put back to the layout's own alpha.
                holder.alphaIconeInicial = holder.ovIB_Icone.Alpha;

                holder.ovTXT_Status = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Status);
                holder.ovTXT_DataHora = convertView.FindViewById<TextView>(Resource.Id.ovTXT_DataHora);

                                        
                holder.ovTXT_ValorStatus = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorStatus);
                holder.ovTXT_ValorDataHora = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorDataHora);
                
                convertView.Tag = holder;
            }
            else
            {
                holder = (ViewHolder)convertView.Tag;
            }

            // All of itens is sorted by DataHoraCadastro, newest first, on every call, and the
            // first id is compared with this item's. The sort is stable, so when timestamps tie
            // the entry earlier in itens wins. Example: entry A at 10:00 and entry B at 12:00
            // leave only B's icon highlighted.
            if (itens.OrderByDescending(s => s.DataHoraCadastro).Select(s => s.IDSolicitacaoStatus).FirstOrDefault() == item.IDSolicitacaoStatus)
            {
                holder.ovIB_Icone.Alpha = 100;
            }
            else
            {
                // Every non-latest row is reset explicitly, because a recycled row may still carry
                // the highlight from its previous position.
                holder.ovIB_Icone.Alpha = holder.alphaIconeInicial;
            }

           holder.ovTXT_Status.Text = Application.Context.Resources.GetString(Resource.String.status) + ":";
           holder.ovTXT_DataHora.Text = Application.Context.Resources.GetString(Resource.String.datacadastro) + ":";

                                                      
           holder.ovTXT_ValorStatus.Text = item.Descricao;
           // Uses the default DateTime.ToString, so the format follows the current culture.
           holder.ovTXT_ValorDataHora.Text = item.DataHoraCadastro.ToString();
     


            return convertView;
        }

        internal class ViewHolder : Java.Lang.Object
        {
            internal ImageView ovIB_Icone;
            /// <summary>
            /// Initial icon alpha from the inflated layout, used to undo the highlight.
            /// </summary>
            internal float alphaIconeInicial;
            internal TextView ovTXT_Status;
            internal TextView ovTXT_DataHora;


            internal TextView ovTXT_ValorStatus;
            internal TextView ovTXT_ValorDataHora;
        }
    }
}
