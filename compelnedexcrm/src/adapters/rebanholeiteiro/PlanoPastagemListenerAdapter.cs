/*
 * Shows the PastagemProduto items of a dairy-herd inspection, one row each with Descricao_Produto,
 * Descricao_IndiceProdutPastagem, Descricao_Talhao and Area, and deletes one after confirmation.
 * Each bound row's delete icon gets an ExcluirClickListener. When confirmed, it walks the manual
 * pasture entries of that PastagemProduto, deleting each one along with the diet-pasture entries
 * that match the inspection, product and that entry's year. It then deletes the PastagemProduto
 * through PastagemProdutoRepository and awaits the host's EventListener with 2. Any exception
 * stops the sequence and only its message is shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;
using Java.Lang;
using com.pelnedex.crm.arquitetura.cm;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.produto;
using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.utils.componentes;
using CRM.Entidades.entidades;
using CRM.Integracao;
using CRM.Regras.regras;
using String = System.String;
using Object = Java.Lang.Object;

namespace com.pelnedex.crm.adapters.rebanholeiteiro
{
    /// <summary>
    /// Count and GetView read itens, so the base adapter's copy must hold the same elements.
    /// </summary>
    public class PlanoPastagemListenerAdapter : ArrayAdapter<PastagemProduto>
    {
        private readonly activities.rebanholeiteiro.VistoriaRebanhoLeiteiroActivity context;
        private readonly EventListener listener;
        /// <summary>
        /// The list instance passed in by the activity, shared with the caller.
        /// </summary>
        private List<PastagemProduto> itens { get; set; }

        public PlanoPastagemListenerAdapter(activities.rebanholeiteiro.VistoriaRebanhoLeiteiroActivity context, List<PastagemProduto> list, EventListener listener)
            : base(context, Android.Resource.Layout.SimpleSpinnerItem, list)
        {
            this.context = context;
            this.itens = list;
            this.listener = listener;
        }

        /// <summary>
        /// Keeps itens aligned with the base adapter. Cast throws on any element that is not a
        /// PastagemProduto, after the base call has already added the collection.
        /// </summary>
        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            itens.AddRange(collection.Cast<PastagemProduto>());
        }

        public override int Count
        {
            get { return itens.Count; }
        }

        /// <summary>
        /// The position doubles as the id, so ids are not stable when rows are removed.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = itens[position];

            ViewHolder holder;
            // On a fresh row, item_lista_plano_pastagem is inflated and its five views are cached
            // in Tag. A recycled row takes its holder back from Tag.
            if (convertView == null)
            {
                holder = new ViewHolder();
                convertView = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.item_lista_plano_pastagem, null);

                holder.ovIV_Excluir = convertView.FindViewById<ImageView>(Resource.Id.ovIV_Excluir);
                holder.ovTXT_ValorCultura = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorCultura);
                holder.ovTXT_ValorIndiceProdutividade = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorIndiceProdutividade);
                holder.ovTXT_ValorAreaAlocacao = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorAreaAlocacao);
              
                holder.ovTXT_ValorArea = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorArea);

                convertView.Tag = holder;
            }
            else
            {
                holder = (ViewHolder)convertView.Tag;
            }

            holder.ovTXT_ValorCultura.Text = item.Descricao_Produto;
            holder.ovTXT_ValorIndiceProdutividade.Text = item.Descricao_IndiceProdutPastagem;
            holder.ovTXT_ValorAreaAlocacao.Text = item.Descricao_Talhao;
            // Area goes through ToNumero with precision 2, unlike the three description fields,
            // which are assigned directly.
            holder.ovTXT_ValorArea.Text = item.Area.ToNumero(precisao: 2);
           
            // Replaces any listener left from the row's previous item, so deletion targets the
            // PastagemProduto now displayed.
            holder.ovIV_Excluir.SetOnClickListener(new ExcluirClickListener(this, context, item, itens, listener));
            return convertView;
        }

        private class ExcluirClickListener : Object, View.IOnClickListener
        {
            private PlanoPastagemListenerAdapter adapter;
            private PastagemProduto item;
            private readonly activities.rebanholeiteiro.VistoriaRebanhoLeiteiroActivity context;
            private List<PastagemProduto> itens { get; set; }
            private readonly EventListener listener;

            private PastagemProdutoRepository pastagemDAO { get { return PastagemProdutoRepository.Instance; } }
            public ExcluirClickListener(PlanoPastagemListenerAdapter adapter, activities.rebanholeiteiro.VistoriaRebanhoLeiteiroActivity context, PastagemProduto item, List<PastagemProduto> itens, EventListener listener)
            {
                this.adapter = adapter;
                this.context = context;
                this.item = item;
                this.itens = itens;
                this.listener = listener;
            }

            public void OnClick(View v)
            {
                                    // The empty second handler means cancelling leaves everything
                                    // untouched.
                                    context.abreConfirmacao(2131558446, Resource.String.excluir_confirmacao,
                                    new EventHandler<DialogClickEventArgs>(async (s1, e1) =>
                                    {
                                        // The dialog covers the whole cascade plus the awaited
                                        // onEvent, and finally dismisses it on success and failure
                                        // alike.
                                        TransparentProgressDialog tpd = new TransparentProgressDialog(context);
                                        tpd.Show();
                                        try
                                        {                                                                                                                
                                            // The pastagem list is fetched once before the loop.
                                            // Each iteration then uses new BO instances for its
                                            // two deletions.
                                            foreach (var pastagemManual in new PastagemManualBO().GetListPastagemManualPorIdPastagemProduto(item.IDPastagemProduto))
                                            {
                                                new PastagemManualBO().Excluir(pastagemManual.IdPastagemProdutoPastagemManual);
                                                // Diet-pasture entries are matched by inspection id,
                                                // product id and the current pastagem entry's year.
                                                // For example, two entries with different years
                                                // trigger two PastagemManualBO deletions and two
                                                // ExcluiPorIdVistoriaProdutoEAno calls, one per
                                                // year.
                                                new DietaPastagemManualBO().ExcluiPorIdVistoriaProdutoEAno(item.IDVistoriaRebanhoLeiteiro, item.IDProduto, pastagemManual.Ano);
                                            }
                                            // Runs only after every dependent entry is removed. An
                                            // exception inside the loop leaves the PastagemProduto
                                            // in place, while earlier iterations stay applied.
                                            pastagemDAO.Excluir(item.IDPastagemProduto);
                                            DCUtils.MostraMensagem("Registro excluído com sucesso!", DCMessagePosition.BOTTOM);
                                            // Awaits the host with 2; an exception from it is
                                            // caught below and shown after the success message.
                                            await listener.onEvent(2);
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
        /// Host callback; this adapter passes 2 after deleting a PastagemProduto.
        /// </summary>
        public interface EventListener
        {
            System.Threading.Tasks.Task onEvent(int data);
        }

        /// <summary>
        /// One row's cached views, kept in the row's Tag.
        /// </summary>
        internal class ViewHolder : Object
        {
            internal TextView ovTXT_ValorCultura;
            internal TextView ovTXT_ValorIndiceProdutividade;
            internal TextView ovTXT_ValorAreaAlocacao;          
            internal TextView ovTXT_ValorArea;
            internal ImageView ovIV_Excluir;
        }
    }
}
