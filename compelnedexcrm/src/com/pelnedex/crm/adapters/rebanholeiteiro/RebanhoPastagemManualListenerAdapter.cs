/*
 * Shows the manual pasture entries of a pasture product inside PastagemProdutoActivity, one row
 * per entry with its year and pasture description, using the diet list's row layout. Count and
 * GetView read the adapter's own list, itens, and AddAll appends to both the base adapter and
 * itens. The delete icon on each row gets an ExcluirClickListener for that entry. After
 * confirmation, that listener reloads the entry and removes the diet entries tied to the same
 * inspection, product and year. It then removes the entry itself and awaits the EventListener.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities.rebanholeiteiro;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.produto;
using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM.DAO;
using CRM.Entidades.entidades;
using CRM.Regras.regras;

namespace com.pelnedex.crm.com.pelnedex.crm.adapters.rebanholeiteiro
{
    public class RebanhoPastagemManualListenerAdapter : ArrayAdapter<PastagemProdutoPastagemManual>
    {
        PastagemProdutoActivity context;
        EventListener listener;

        List<PastagemProdutoPastagemManual> itens { get; set; }

        /// <summary>
        /// Here the list is also handed to the base constructor, but rows are still read from itens
        /// through the overridden Count and GetView.
        /// </summary>
        public RebanhoPastagemManualListenerAdapter(PastagemProdutoActivity context, List<PastagemProdutoPastagemManual> list, EventListener listener) : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            this.itens = list;
            this.listener = listener;
        }

        /// <summary>
        /// The id is the row position, not the entry's stored id.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// Every element must be a PastagemProdutoPastagemManual, or Cast throws
        /// InvalidCastException during AddRange.
        /// </summary>
        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            itens.AddRange(collection.Cast<PastagemProdutoPastagemManual>());
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            PastagemProdutoPastagemManual item = itens[position];
            ViewHolder viewHolder = new ViewHolder();
            // Without a recycled row, one is inflated and its views are cached in a holder on Tag.
            // A recycled row reuses the holder already in its Tag.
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
            // The listener is replaced on each bind so the icon always targets the entry currently
            // bound to this row.
            viewHolder.ovIV_Excluir.SetOnClickListener(new ExcluirClickListener(this, context, item, itens, listener));

            return convertView;
        }

        public override int Count
        {
            get { return itens.Count; }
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
            RebanhoPastagemManualListenerAdapter adapter;
            PastagemProdutoPastagemManual item;
            PastagemProdutoActivity context;
            List<PastagemProdutoPastagemManual> itens;
            EventListener listener;

            public ExcluirClickListener(RebanhoPastagemManualListenerAdapter adapter, PastagemProdutoActivity context, PastagemProdutoPastagemManual item, List<CRM.Entidades.entidades.PastagemProdutoPastagemManual> itens, EventListener listener)
            {
                this.adapter = adapter;
                this.context = context;
                this.item = item;
                this.itens = itens;
                this.listener = listener;
            }

            /// <summary>
            /// Each access creates a new PastagemManualBO with two null arguments, so the Get and
            /// Excluir calls below use separate instances.
            /// </summary>
            private PastagemManualBO _PastagemManualBO { get { return new PastagemManualBO(null, null); } }

            public void OnClick(View v)
            {
                // Only the first callback acts, and the second is empty. All steps share one try,
                // so an exception at any step skips the rest and shows its message. The progress
                // dialog always closes in finally.
                context.abreConfirmacao(Resource.Drawable.CrmInvertedLogo, Resource.String.TituloExcluir, async (s1, e1) =>
                {
                    TransparentProgressDialog tpd = new TransparentProgressDialog(context, Resource.Animation.loading_progress);
                    tpd.Show();

                    try
                    {
                        // Reloads the entry by its id and replaces the item field with the stored
                        // record, so the ids and year used below come from storage, not from the
                        // row.
                        item = _PastagemManualBO.Get(item.IdPastagemProdutoPastagemManual);
                        // The pasture product supplies the inspection id and the product id used
                        // to find the matching diet entries.
                        PastagemProduto pp = new PastagemProdutoRepository().GetPorID(item.IdPastagemProduto);
                        // Diet entries are removed before the entry itself; for an entry of year
                        // 2020, the diet entries of that inspection and product for 2020 are
                        // removed. If this step throws, the entry is not deleted.
                        new DietaPastagemManualBO(null, null).ExcluiPorIdVistoriaProdutoEAno(pp.IDVistoriaRebanhoLeiteiro, pp.IDProduto, item.Ano);
                        _PastagemManualBO.Excluir(item.IdPastagemProdutoPastagemManual);
                        DCUtils.MostraMensagem(context.GetString(Resource.String.Msg004_conteudo), DCMessagePosition.MIDDLE);
                        // The listener always gets 0, and only after both deletes have succeeded.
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
