/*
 * Shows the pre-dried stock records of an inspection inside ConsultaEstoqueVistoriaActivity, one
 * row per record with the product description, stock amount and stock date. Rows come from the
 * adapter's own list, itens, through the overridden Count and GetView, and AddAll appends to both
 * the base adapter and itens. Each row's delete icon carries an ExcluirClickListener for its
 * record. After confirmation, that listener awaits VistoriaPreSecadoEstoqueBO.Excluir for the
 * record's id, shows a fixed success message and then awaits the EventListener.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.com.pelnedex.crm.activities.rebanholeiteiro;
using com.pelnedex.crm.utils.componentes;
using CRM.Entidades.entidades;
using CRM.Regras.regras;

namespace com.pelnedex.crm.com.pelnedex.crm.adapters.rebanholeiteiro
{
    public class VistoriaPreSecadoEstoqueAdapter : ArrayAdapter<VistoriaPreSecadoEstoque>
    {
        ConsultaEstoqueVistoriaActivity context;
        EventListener listener;

        List<VistoriaPreSecadoEstoque> itens { get; set; }

        public VistoriaPreSecadoEstoqueAdapter(ConsultaEstoqueVistoriaActivity context, List<VistoriaPreSecadoEstoque> list, EventListener listener) : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            this.itens = list;
            this.listener = listener;
        }

        /// <summary>
        /// Elements must be VistoriaPreSecadoEstoque, or Cast throws InvalidCastException during
        /// AddRange.
        /// </summary>
        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            itens.AddRange(collection.Cast<VistoriaPreSecadoEstoque>());
        }

        public override int Count
        {
            get { return itens.Count; }
        }

        /// <summary>
        /// The row position serves as the id, not the record's stored id.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            VistoriaPreSecadoEstoque item = itens[position];
            ViewHolder viewHolder = new ViewHolder();
            // A missing convertView is inflated from the layout, its views are looked up once and
            // the holder is kept on Tag. A recycled row hands back its stored holder.
            if (convertView == null)
            {
                convertView = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.presecado_estoque_vistoria_adapter, null);
                viewHolder.ovTXT_PreSecado = convertView.FindViewById<TextView>(Resource.Id.ovTXT_PreSecado);
                viewHolder.ovTXT_DataEstoque = convertView.FindViewById<TextView>(2131303554);
                viewHolder.ovIV_Excluir = convertView.FindViewById<ImageView>(2131302392);
                viewHolder.ovTXT_Estoque = convertView.FindViewById<TextView>(2131303555);
                convertView.Tag = viewHolder;
            }
            else
            {
                viewHolder = (ViewHolder)convertView.Tag;
            }

            viewHolder.ovTXT_PreSecado.Text = item.DescricaoProduto;
            // The amount is formatted by ToNumero, and the date is formatted as a short date in
            // the current culture.
            viewHolder.ovTXT_Estoque.Text = item.Estoque.ToNumero();
            viewHolder.ovTXT_DataEstoque.Text = item.DataEstoque.ToShortDateString();
            // The listener is rebuilt on each bind, so the icon of a recycled row targets the
            // record it currently shows.
            viewHolder.ovIV_Excluir.SetOnClickListener(new ExcluirClickListener(this, context, item, itens, listener));

            return convertView;
        }

        public interface EventListener
        {
            Task onEvent(int data);
        }

        internal class ViewHolder : Java.Lang.Object
        {
            public TextView ovTXT_ValorDataLevantamento;
            public TextView ovTXT_PreSecado;
            public TextView ovTXT_DataEstoque;
            public TextView ovTXT_Estoque;
            public ImageView ovIV_Excluir;
        }

        class ExcluirClickListener : Java.Lang.Object, View.IOnClickListener
        {
            VistoriaPreSecadoEstoqueAdapter adapter;
            VistoriaPreSecadoEstoque item;
            ConsultaEstoqueVistoriaActivity context;
            List<VistoriaPreSecadoEstoque> itens;
            EventListener listener;

            public ExcluirClickListener(VistoriaPreSecadoEstoqueAdapter adapter, ConsultaEstoqueVistoriaActivity context, VistoriaPreSecadoEstoque item, List<CRM.Entidades.entidades.VistoriaPreSecadoEstoque> itens, EventListener listener)
            {
                this.adapter = adapter;
                this.context = context;
                this.item = item;
                this.itens = itens;
                this.listener = listener;
            }

            public void OnClick(View v)
            {
                // The second callback is empty, so all the work happens in the first. The delete
                // is awaited before the success text, so that text appears only when Excluir
                // finishes without throwing. Any exception's message is shown instead, and finally
                // dismisses the progress dialog in every case.
                context.abreConfirmacao(Resource.Drawable.CrmInvertedLogo, Resource.String.TituloExcluir, async (s1, e1) =>
                {
                    TransparentProgressDialog tpd = new TransparentProgressDialog(context, Resource.Animation.loading_progress);
                    tpd.Show();

                    try
                    {
                        // Each delete constructs its own BO with two null arguments.
                        await new VistoriaPreSecadoEstoqueBO(null, null).Excluir(item.IDVistoriaPreSecadoEstoque);
                        DCUtils.MostraMensagem("Registro excluído com sucesso!", DCMessagePosition.MIDDLE);
                        // The listener is called with 0 only after the delete and the message
                        // succeed.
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
