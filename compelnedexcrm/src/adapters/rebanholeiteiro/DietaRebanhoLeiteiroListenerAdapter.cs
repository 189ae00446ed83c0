/*
 * Lists dairy-herd diets for RebanhoLeiteiroActivity, one row per diet with its description and
 * year, and deletes a diet after confirmation. GetView binds each row and gives its delete icon an
 * ExcluirClickListener. On confirmation, that listener first removes every DietaPastagemManual
 * entry tied to the diet through DietaPastagemManualBO. It then deletes the diet through the
 * repository singleton and awaits the host's EventListener with 0. Rows are read from itens, which
 * AddAll keeps alongside the base adapter's contents.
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
    public class DietaRebanhoLeiteiroListenerAdapter : ArrayAdapter<DietaRebanhoLeiteiro>
    {
        private readonly activities.rebanholeiteiro.RebanhoLeiteiroActivity context;
        private readonly EventListener listener;
        /// <summary>
        /// The caller's list instance; Count and GetView index it directly.
        /// </summary>
        private List<DietaRebanhoLeiteiro> itens { get; set; }

        public DietaRebanhoLeiteiroListenerAdapter(activities.rebanholeiteiro.RebanhoLeiteiroActivity context, List<DietaRebanhoLeiteiro> list, EventListener listener)
            : base(context, Android.Resource.Layout.SimpleSpinnerItem, list)
        {
            this.context = context;
            this.itens = list;
            this.listener = listener;
        }

        /// <summary>
        /// Adds to both the base adapter and itens so Count stays consistent with what GetView can
        /// index. A non-DietaRebanhoLeiteiro element makes Cast throw after the base call has run.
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
        /// Returns the position itself, not the record id, so the value shifts when rows are
        /// removed.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = itens[position];

            ViewHolder holder;
            // A null convertView means a new row: inflate dieta_item_lista and cache its views in
            // Tag. A recycled row reuses that cached holder.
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
                holder = (ViewHolder)convertView.Tag;
            }

            holder.ovTXT_ValorCategoriaAnimal.Text = item.Descricao;
            holder.ovTXT_ValorAno.Text = item.Ano.ToString();
          
            // A new click listener per bind keeps the delete action tied to the item now in the
            // row, not to one the recycled view showed before.
            holder.ovIV_Excluir.SetOnClickListener(new ExcluirClickListener(this, context, item, itens, listener));
            return convertView;
        }

        private class ExcluirClickListener : Object, View.IOnClickListener
        {
            private DietaRebanhoLeiteiroListenerAdapter adapter;
            private DietaRebanhoLeiteiro item;
            private readonly activities.rebanholeiteiro.RebanhoLeiteiroActivity context;
            private List<DietaRebanhoLeiteiro> itens { get; set; }
            private readonly EventListener listener;

            private DietaRebanhoLeiteiroRepository dietaRebanhoLeiteiroRepository { get { return DietaRebanhoLeiteiroRepository.Instance; } }
            public ExcluirClickListener(DietaRebanhoLeiteiroListenerAdapter adapter, activities.rebanholeiteiro.RebanhoLeiteiroActivity context, DietaRebanhoLeiteiro item, List<DietaRebanhoLeiteiro> itens, EventListener listener)
            {
                this.adapter = adapter;
                this.context = context;
                this.item = item;
                this.itens = itens;
                this.listener = listener;
            }

            public void OnClick(View v)
            {
                    // The second handler is empty, so the cancel button performs no action.
                    context.abreConfirmacao(2131558446, Resource.String.excluir_confirmacao,
                    new EventHandler<DialogClickEventArgs>(async (s1, e1) =>
                        {
                            // Shown before any deletion starts and dismissed in the outer finally
                            // on every path.
                            TransparentProgressDialog tpd = new TransparentProgressDialog(context);
                            tpd.Show();
                            try
                            {
                            // Removes the dependent manual pasture entries before the diet itself.
                            // If one of these deletions throws, the diet is kept, earlier entries
                            // stay deleted, and control jumps to the outer catch.
                            var regraDietaPastagemManual = new DietaPastagemManualBO();
                            foreach (var dietaPastagemManual in regraDietaPastagemManual.GetListDietaPastagemManualPorIdDieta(item.IDDietaRebanhoLeiteiro))
                            { 
                                regraDietaPastagemManual.Excluir(dietaPastagemManual.IdDietaPastagemManual);
                            }
                            // The nested try gives repository or onEvent failures their own
                            // exception message, while failures in the loop above get the generic
                            // erro_exclusao text.
                            try
                            {
                                dietaRebanhoLeiteiroRepository.Excluir(item.IDDietaRebanhoLeiteiro);
                                DCUtils.MostraMensagem("Registro excluído com sucesso!", DCMessagePosition.BOTTOM);
                                // The awaited onEvent is still inside the inner try, so an
                                // exception from it is reported after the success message.
                                await listener.onEvent(0);
                            }
                            catch (System.Exception ex)
                            {
                                DCUtils.MostraMensagem(ex.Message, DCMessagePosition.BOTTOM);
                            }
                            }
                        catch (System.Exception)
                        {
                            // Reached only for exceptions the inner catch did not handle, which
                            // means those thrown while creating the BO or deleting its entries.
                            DCUtils.MostraMensagem(context.GetString(Resource.String.erro_exclusao), DCMessagePosition.BOTTOM);
                        }
                            finally
                            {
                                // Runs after either catch, or after onEvent completes, so the
                                // progress dialog never stays open.
                                tpd.Dismiss();
                            }
                        }),
                    new EventHandler<DialogClickEventArgs>((s1, e1) =>
                    {
                    }));
            }
        }

        /// <summary>
        /// Host callback; this adapter awaits it with 0 once a diet is deleted.
        /// </summary>
        public interface EventListener
        {
            System.Threading.Tasks.Task onEvent(int data);
        }

        /// <summary>
        /// Holder for one row's views, attached to the row through Tag.
        /// </summary>
        internal class ViewHolder : Object
        {
            internal TextView ovTXT_ValorCategoriaAnimal;
            internal TextView ovTXT_ValorAno;
            internal ImageView ovIV_Excluir;
        }
    }
}
