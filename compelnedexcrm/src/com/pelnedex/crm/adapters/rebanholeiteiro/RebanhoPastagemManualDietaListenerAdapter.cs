/*
 * Shows the entries of a manual pasture diet inside DietaRebanhoLeiteiroActivity, one row per
 * entry with its year and pasture description. The adapter keeps its own list, itens, and answers
 * Count and GetView from it, so the rows on screen come from that list. AddAll appends to both the
 * base adapter and itens. Each row's delete icon gets an ExcluirClickListener bound to that row's
 * entry. After confirmation, that listener deletes the record through DietaPastagemManualBO and
 * then awaits the EventListener.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities.rebanholeiteiro;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils.componentes;
using CRM.DAO;
using CRM.Entidades.entidades;
using CRM.Regras.regras;

namespace com.pelnedex.crm.com.pelnedex.crm.adapters.rebanholeiteiro
{
    public class RebanhoPastagemManualDietaListenerAdapter : ArrayAdapter<DietaPastagemManual>
    {
        DietaRebanhoLeiteiroActivity context;
        EventListener listener;

        List<DietaPastagemManual> itens { get; set; }

        /// <summary>
        /// The base constructor gets no list, so the base adapter starts empty and rows come only
        /// from itens through the overridden Count and GetView.
        /// </summary>
        public RebanhoPastagemManualDietaListenerAdapter(DietaRebanhoLeiteiroActivity context, List<DietaPastagemManual> list, EventListener listener) : base(context, Android.Resource.Layout.SimpleListItem1)
        {
            this.context = context;
            this.itens = list;
            this.listener = listener;
        }

        /// <summary>
        /// The id is just the position, so an entry's id shifts when entries before it are removed.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// Each element must be a DietaPastagemManual, or Cast throws InvalidCastException when
        /// AddRange enumerates it.
        /// </summary>
        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            itens.AddRange(collection.Cast<DietaPastagemManual>());
        }

        public override int Count
        {
            get { return itens.Count; }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            DietaPastagemManual item = itens[position];
            ViewHolder viewHolder = new ViewHolder();
            // A null convertView means there is no recycled row, so a row is inflated, its views
            // are looked up once and the holder is kept in Tag. A recycled row gives back the
            // holder stored in its Tag.
            if (convertView == null)
            {
                convertView = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.listadieta_pastagem_manual_layout, null);
                viewHolder.RebanhoPastagemProdutoManual_ovTXT_ValorAno = convertView.FindViewById<TextView>(Resource.Id.RebanhoPastagemProdutoManual_ovTXT_ValorAno);
                viewHolder.RebanhoPastagemProdutoManual_ovTXT_ValorPastagem = convertView.FindViewById<TextView>(Resource.Id.RebanhoPastagemProdutoManual_ovTXT_ValorPastagem);
                viewHolder.ovIV_Excluir = convertView.FindViewById<ImageView>(2131302489);
                convertView.Tag = viewHolder;
            }
            else
            {
                viewHolder = (ViewHolder)convertView.Tag;
            }

            viewHolder.RebanhoPastagemProdutoManual_ovTXT_ValorAno.Text = item.Ano.ToString();
            viewHolder.RebanhoPastagemProdutoManual_ovTXT_ValorPastagem.Text = item.PastagemDescricao;
            // A new click listener is set on every bind, so a recycled row's icon deletes the
            // entry it now shows, not the one it showed before.
            viewHolder.ovIV_Excluir.SetOnClickListener(new ExcluirClickListener(this, context, item, itens, listener));

            return convertView;
        }

        internal class ViewHolder : Java.Lang.Object
        {
            public TextView RebanhoPastagemProdutoManual_ovTXT_ValorPastagem;
            public TextView RebanhoPastagemProdutoManual_ovTXT_ValorAno;
            public ImageView ovIV_Excluir;
        }

        public interface EventListener
        {
            Task onEvent(int data);
        }

        class ExcluirClickListener : Java.Lang.Object, View.IOnClickListener
        {
            RebanhoPastagemManualDietaListenerAdapter adapter;
            DietaPastagemManual item;
            DietaRebanhoLeiteiroActivity context;
            List<DietaPastagemManual> itens;
            EventListener listener;

            /// <summary>
            /// Each access builds a new DietaPastagemManualBO with two null arguments.
            /// </summary>
            private DietaPastagemManualBO _DietaPastagemManualBO { get { return new DietaPastagemManualBO(null, null); } }

            public ExcluirClickListener(RebanhoPastagemManualDietaListenerAdapter adapter, DietaRebanhoLeiteiroActivity context, DietaPastagemManual item, List<CRM.Entidades.entidades.DietaPastagemManual> itens, EventListener listener)
            {
                this.adapter = adapter;
                this.context = context;
                this.item = item;
                this.itens = itens;
                this.listener = listener;
            }

            public void OnClick(View v)
            {
                // The first callback does the delete and the second does nothing. The progress
                // dialog is dismissed in finally, so it closes whether the delete and the listener
                // succeed or throw. If anything throws, the exception's message is shown instead
                // of the success text.
                context.abreConfirmacao(Resource.Drawable.CrmInvertedLogo, Resource.String.TituloExcluir, async (s1, e1) =>
                {
                    TransparentProgressDialog tpd = new TransparentProgressDialog(context, Resource.Animation.loading_progress);
                    tpd.Show();

                    try
                    {
                        _DietaPastagemManualBO.Excluir(item.IdDietaPastagemManual);
                        DCUtils.MostraMensagem(context.GetString(Resource.String.Msg004_conteudo), DCMessagePosition.MIDDLE);
                        // Reached only when Excluir did not throw, and the listener always
                        // receives 0.
                        await listener.onEvent(0);

                    }
                    catch (Exception ex)
                    {
                        DCUtils.MostraMensagem(ex.Message, DCMessagePosition.MIDDLE);

                    }
                    finally { tpd.Dismiss(); }
                },
                (s1, e1) =>
                {
                }, false, false);
            }
        }
    }
}
