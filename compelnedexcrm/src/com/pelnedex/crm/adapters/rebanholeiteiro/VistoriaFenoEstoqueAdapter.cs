/*
 * Shows the hay stock records of an inspection inside ConsultaEstoqueVistoriaActivity, one row per
 * record with the product description, stock amount and stock date. Count and GetView read the
 * adapter's own list, itens, and AddAll appends to both the base adapter and itens. Each row's
 * delete icon gets an ExcluirClickListener for its record. After confirmation, that listener
 * awaits VistoriaFenoEstoqueBO.Excluir for the record's id, shows a fixed success message and then
 * awaits the EventListener.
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
    public class VistoriaFenoEstoqueAdapter : ArrayAdapter<VistoriaFenoEstoque>
    {
        ConsultaEstoqueVistoriaActivity context;
        EventListener listener;

        List<VistoriaFenoEstoque> itens { get; set; }

        public VistoriaFenoEstoqueAdapter(ConsultaEstoqueVistoriaActivity context, List<VistoriaFenoEstoque> list, EventListener listener) : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            this.itens = list;
            this.listener = listener;
        }

        /// <summary>
        /// Every element must be a VistoriaFenoEstoque, or Cast throws InvalidCastException when
        /// AddRange enumerates the collection.
        /// </summary>
        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            itens.AddRange(collection.Cast<VistoriaFenoEstoque>());
        }

        public override int Count
        {
            get { return itens.Count; }
        }

        /// <summary>
        /// The id is the position, so it moves when earlier records are removed.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            VistoriaFenoEstoque item = itens[position];
            ViewHolder viewHolder = new ViewHolder();
            // With no recycled row, the layout is inflated, its four views are found once and the
            // holder is stored in Tag. Otherwise the stored holder is reused.
            if (convertView == null)
            {
                convertView = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.feno_estoque_vistoria_adapter, null);
                viewHolder.ovTXT_Feno = convertView.FindViewById<TextView>(2131303545);
                viewHolder.ovTXT_DataEstoque = convertView.FindViewById<TextView>(2131303543);
                viewHolder.ovIV_Excluir = convertView.FindViewById<ImageView>(2131302392);
                viewHolder.ovTXT_Estoque = convertView.FindViewById<TextView>(2131303544);
                convertView.Tag = viewHolder;
            }
            else
            {
                viewHolder = (ViewHolder)convertView.Tag;
            }

            viewHolder.ovTXT_Feno.Text = item.DescricaoProduto;
            // Stock text comes from ToNumero, and the date uses the current culture's short date
            // form.
            viewHolder.ovTXT_Estoque.Text = item.Estoque.ToNumero();
            viewHolder.ovTXT_DataEstoque.Text = item.DataEstoque.ToShortDateString();
            // A listener is created on each bind, so a recycled row's icon deletes the record now
            // shown.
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
            public TextView ovTXT_Feno;
            public TextView ovTXT_DataEstoque;
            public TextView ovTXT_Estoque;
            public ImageView ovIV_Excluir;
        }

        class ExcluirClickListener : Java.Lang.Object, View.IOnClickListener
        {
            VistoriaFenoEstoqueAdapter adapter;
            VistoriaFenoEstoque item;
            ConsultaEstoqueVistoriaActivity context;
            List<VistoriaFenoEstoque> itens;
            EventListener listener;

            public ExcluirClickListener(VistoriaFenoEstoqueAdapter adapter, ConsultaEstoqueVistoriaActivity context, VistoriaFenoEstoque item, List<CRM.Entidades.entidades.VistoriaFenoEstoque> itens, EventListener listener)
            {
                this.adapter = adapter;
                this.context = context;
                this.item = item;
                this.itens = itens;
                this.listener = listener;
            }

            public void OnClick(View v)
            {
                // Only the first callback deletes, and the second is empty. The delete is awaited
                // before the message, so the success text appears only after Excluir completes
                // without throwing. A failure shows the exception's message instead, and the
                // progress dialog closes in finally either way.
                context.abreConfirmacao(Resource.Drawable.CrmInvertedLogo, Resource.String.TituloExcluir, async (s1, e1) =>
                {
                    TransparentProgressDialog tpd = new TransparentProgressDialog(context, Resource.Animation.loading_progress);
                    tpd.Show();

                    try
                    {
                        // A new BO with two null arguments is built for each delete.
                        await new VistoriaFenoEstoqueBO(null, null).Excluir(item.IDVistoriaFenoEstoque);
                        DCUtils.MostraMensagem("Registro excluído com sucesso!", DCMessagePosition.MIDDLE);
                        // The listener always receives 0, and only after a successful delete.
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
