/*
 * Android list adapter that shows feed stock inspection entries (VistoriaRacaoEstoque), each with
 * product description, stock amount, stock date and a delete icon. Row views are cached in a
 * ViewHolder kept in the row's Tag. Each bind gives the delete icon a new ExcluirClickListener. A
 * click asks for confirmation through the activity's abreConfirmacao, deletes the entry through
 * VistoriaRacaoEstoqueBO, and then awaits EventListener.onEvent(0). The adapter never removes the
 * item from its own list, so the owner of the listener has to refresh the data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;
using CRM.Entidades;
using CRM.Entidades.entidades;
using CRM.Regras.regras;
using com.pelnedex.crm.arquitetura.cm.geral;
using DCUtils = global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;

namespace com.pelnedex.crm.com.pelnedex.crm.adapters.rebanholeiteiro
{
    public class VistoriaRacaoEstoqueAdapter : ArrayAdapter<VistoriaRacaoEstoque>
    {
        private activities.rebanholeiteiro.ConsultaEstoqueVistoriaActivity context;
        private List<VistoriaRacaoEstoque> itens { get; set; }
        /// <summary>
        /// Supplied by the owner and called after each successful delete.
        /// </summary>
        private EventListener listener;

        public VistoriaRacaoEstoqueAdapter(activities.rebanholeiteiro.ConsultaEstoqueVistoriaActivity context, List<VistoriaRacaoEstoque> list, EventListener listener)
            : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            this.itens = list;
            this.listener = listener;
        }

        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            itens.AddRange(((System.Collections.IEnumerable)collection).Cast<VistoriaRacaoEstoque>());
        }

        /// <summary>
        /// Counts the private list rather than the base adapter's items.
        /// </summary>
        public override int Count { get { return this.itens.Count; } }

        public override long GetItemId(int position) { return position; }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            VistoriaRacaoEstoque item = this.itens[position];
            // This new holder is used only for freshly inflated rows. Recycled rows replace it
            // with the one stored in their Tag.
            ViewHolder holder = new ViewHolder();

            if (convertView == null)
            {
                convertView = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.ConsultaEstoqueVistoriaRacao_ListItem, null);

                holder.ovTXT_Racao = convertView.FindViewById<TextView>(Resource.Id.consultaEstoqueVistoriaRacao_listItem_ovTXT_Racao);
                holder.ovTXT_DataEstoque = convertView.FindViewById<TextView>(Resource.Id.consultaEstoqueVistoriaRacao_listItem_ovTXT_DataEstoque);
                holder.ovIV_Excluir = convertView.FindViewById<ImageView>(Resource.Id.consultaEstoqueVistoriaRacao_listItem_ovIV_Excluir);
                holder.ovTXT_Estoque = convertView.FindViewById<TextView>(Resource.Id.consultaEstoqueVistoriaRacao_listItem_ovTXT_Estoque);

                // Storing the holder lets recycled rows skip the FindViewById lookups.
                convertView.Tag = holder;
            }
            else { holder = (ViewHolder)convertView.Tag; }

            holder.ovTXT_Racao.Text = item.DescricaoProduto;
            holder.ovTXT_Estoque.Text = item.Estoque.ToNumero(2, false, true, false);
            // The date is formatted with the current culture's short date pattern.
            holder.ovTXT_DataEstoque.Text = item.DataEstoque.ToShortDateString();
            // A new listener replaces the previous one on each bind, so a recycled row deletes the
            // item it now shows.
            holder.ovIV_Excluir.SetOnClickListener(new ExcluirClickListener(this, context, item, itens, listener));

            return convertView;
        }

        /// <summary>
        /// Extends Java.Lang.Object so it can be stored in View.Tag, which holds Java objects.
        /// </summary>
        internal class ViewHolder : Java.Lang.Object
        {
            internal TextView ovTXT_ValorDataLevantamento;
            internal TextView ovTXT_Racao;
            internal TextView ovTXT_DataEstoque;
            internal TextView ovTXT_Estoque;
            internal ImageView ovIV_Excluir;
        }

        private class ExcluirClickListener : Java.Lang.Object, View.IOnClickListener
        {
            private VistoriaRacaoEstoqueAdapter adapter;
            private VistoriaRacaoEstoque item;
            private activities.rebanholeiteiro.ConsultaEstoqueVistoriaActivity context;
            private List<VistoriaRacaoEstoque> itens;
            private EventListener listener;

            public ExcluirClickListener(VistoriaRacaoEstoqueAdapter adapter, activities.rebanholeiteiro.ConsultaEstoqueVistoriaActivity context, VistoriaRacaoEstoque item, List<VistoriaRacaoEstoque> itens, EventListener listener)
            {
                this.adapter = adapter;
                this.context = context;
                this.item = item;
                this.itens = itens;
                this.listener = listener;
            }

            public void OnClick(View v)
            {
                // The first callback runs on confirm and the second, empty one on cancel. The
                // callback is async, so OnClick returns right after opening the dialog.
                context.abreConfirmacao(Resource.String.mensagem_desejaexcluirregistro_titulo, Resource.String.mensagem_desejaexcluirregistro_text, async (s1, e1) =>
                {
                    TransparentProgressDialog tpd = new TransparentProgressDialog(context, Resource.Drawable.iconloading_spinner);
                    tpd.Show();

                    try
                    {
                        // Deletes by IDVistoriaRacaoEstoque. If this fails, no success message is
                        // shown and onEvent is not called.
                        await new VistoriaRacaoEstoqueBO(null, null).Excluir(item.IDVistoriaRacaoEstoque);

                        DCUtils.MostraMensagem("Registro excluído com sucesso!", DCMessagePosition.Bottom);

                        // Runs only after a successful delete. An exception it throws is shown by
                        // the catch below, and the spinner is dismissed in both cases.
                        await listener.onEvent(0);
                    }
                    catch (Exception ex) { DCUtils.MostraMensagem(ex.Message, DCMessagePosition.Bottom); }
                    finally { tpd.Dismiss(); }
                },
                (s1, e1) => { });
            }
        }

        /// <summary>
        /// Implemented by the screen that owns the list. This adapter always passes 0.
        /// </summary>
        public interface EventListener
        {
            System.Threading.Tasks.Task onEvent(int data);
        }
    }
}
