/*
 * Shows a list of diet records, one row per DietaRebanhoLeiteiro with its description and year,
 * and lets the user delete a row after confirming. The host activity supplies the backing list and
 * an EventListener. GetView binds each row and gives its delete icon an ExcluirClickListener. On
 * confirmation, that listener removes the record through the DietaRebanhoLeiteiroRepository
 * singleton, shows a message and then awaits the listener's onEvent with 0. Count and GetView read
 * the adapter's own itens list, and AddAll keeps that list in step with the base adapter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;
using Java.Lang;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.rebanholeiteiro;
using com.pelnedex.crm.domain.rebanholeiteiro;
using com.pelnedex.crm.utils.componentes;
using CRM.Entidades.entidades;
using CRM.Regras.regras;
using String = System.String;
using Object = Java.Lang.Object;

namespace com.pelnedex.crm.adapters.rebanholeiteiro
{
    /// <summary>
    /// Row data come from itens rather than from the base adapter's storage: Count and GetView both
    /// index that list, so the two must hold the same elements.
    /// </summary>
    public class DietaRebanhoLactantesListenerAdapter : ArrayAdapter<DietaRebanhoLeiteiro>
    {
        private readonly activities.rebanholeiteiro.RebanhoLactantesActivity context;
        private readonly EventListener listener;
        /// <summary>
        /// The same list instance the caller passed in, so items added through AddAll also show up
        /// in the caller's list.
        /// </summary>
        private List<DietaRebanhoLeiteiro> itens { get; set; }

        public DietaRebanhoLactantesListenerAdapter(activities.rebanholeiteiro.RebanhoLactantesActivity context, List<DietaRebanhoLeiteiro> list, EventListener listener)
            : base(context, Android.Resource.Layout.SimpleSpinnerItem, list)
        {
            this.context = context;
            this.itens = list;
            this.listener = listener;
        }

        /// <summary>
        /// Forwards to the base adapter, then appends to itens, because Count and GetView read
        /// itens. Every element must be a DietaRebanhoLeiteiro; otherwise Cast throws
        /// InvalidCastException during AddRange, after the base call has already run.
        /// </summary>
        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            itens.AddRange(collection.Cast<DietaRebanhoLeiteiro>());
        }

        public override int Count
        {
            get { return itens.Count; }
        }

        /// <summary>
        /// The id is the row position, so it changes whenever rows shift and does not identify the
        /// stored record.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = itens[position];

            ViewHolder holder;
            // Inflates dieta_item_lista only when no recycled row is offered. Its three child
            // views are cached in a ViewHolder kept in Tag, so binding a recycled row skips
            // FindViewById.
            if (convertView == null)
            {
                holder = new ViewHolder();
                convertView = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.dieta_item_lista, null);

                holder.ovIV_Excluir = convertView.FindViewById<ImageView>(Resource.Id.ovIV_Excluir);
                holder.ovTXT_ValorCategoriaAnimal = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorCategoriaAnimal);
                holder.ovTXT_ValorAno = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorAno);

                convertView.Tag = holder;
            }
            else
            {
                // A recycled row carries the ViewHolder stored in the branch above.
                holder = (ViewHolder)convertView.Tag;
            }

            holder.ovTXT_ValorCategoriaAnimal.Text = item.Descricao;
            holder.ovTXT_ValorAno.Text = item.Ano.ToString();
          
            // Sets a new listener on every bind, replacing the one left from the row's previous
            // item, so the delete icon always acts on the item now shown.
            holder.ovIV_Excluir.SetOnClickListener(new ExcluirClickListener(this, context, item, itens, listener));
            return convertView;
        }

        private class ExcluirClickListener : Object, View.IOnClickListener
        {
            private DietaRebanhoLactantesListenerAdapter adapter;
            private DietaRebanhoLeiteiro item;
            private readonly activities.rebanholeiteiro.RebanhoLactantesActivity context;
            private List<DietaRebanhoLeiteiro> itens { get; set; }
            private readonly EventListener listener;

            private DietaRebanhoLeiteiroRepository dietaRebanhoLeiteiroRepository { get { return DietaRebanhoLeiteiroRepository.Instance; } }
            public ExcluirClickListener(DietaRebanhoLactantesListenerAdapter adapter, activities.rebanholeiteiro.RebanhoLactantesActivity context, DietaRebanhoLeiteiro item, List<DietaRebanhoLeiteiro> itens, EventListener listener)
            {
                this.adapter = adapter;
                this.context = context;
                this.item = item;
                this.itens = itens;
                this.listener = listener;
            }

            public void OnClick(View v)
            {
                    // Only the first handler does work; the second is empty, so cancelling just
                    // closes the dialog.
                    context.abreConfirmacao(2131558446, Resource.String.excluir_confirmacao,
                    new EventHandler<DialogClickEventArgs>(async (s1, e1) =>
                        {
                            // The progress dialog stays up through the deletion and the awaited
                            // onEvent. The finally block dismisses it whether or not either one
                            // threw.
                            TransparentProgressDialog tpd = new TransparentProgressDialog(context);
                            tpd.Show();
                            try
                            {
                                dietaRebanhoLeiteiroRepository.Excluir(item.IDDietaRebanhoLeiteiro);
                                DCUtils.MostraMensagem("Registro excluído com sucesso!", DCMessagePosition.BOTTOM);
                                // onEvent runs inside the try, so if it throws, its message is
                                // shown after the success message.
                                await listener.onEvent(0);
                            }
                            catch (System.Exception ex)
                            {
                                DCUtils.MostraMensagem(ex.Message, DCMessagePosition.BOTTOM);
                            }
                            finally
                            {
                                tpd.Dismiss();
                            }
                        }),
                    new EventHandler<DialogClickEventArgs>((s1, e1) =>
                    {
                    }));
            }
        }

        /// <summary>
        /// Implemented by the host; the delete handler awaits it with 0 after a successful
        /// deletion.
        /// </summary>
        public interface EventListener
        {
            System.Threading.Tasks.Task onEvent(int data);
        }

        /// <summary>
        /// Cached child views of one row, stored in that row's Tag.
        /// </summary>
        internal class ViewHolder : Object
        {
            internal TextView ovTXT_ValorCategoriaAnimal;
            internal TextView ovTXT_ValorAno;
            internal ImageView ovIV_Excluir;
        }
    }
}
