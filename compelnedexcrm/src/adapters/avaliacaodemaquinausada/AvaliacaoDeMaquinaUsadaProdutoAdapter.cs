/*
 * Lists the products applied in a used-machine evaluation questionnaire, showing description,
 * quantity, unit value and total per row, with a delete icon. Deleting goes through
 * ExcluirClickListener: after a confirmation dialog, the item is removed by id inside a database
 * transaction and the activity's list is reloaded through RecarregaLista. The delete icon depends
 * on the constructor's edit flag and on the shared evaluation in
 * AvaliacaoDeMaquinaUsadaController.avaliacaoMaquinaAplicada, which is read on every bind. Count
 * and GetView use the caller's list, which AddAll extends alongside the base storage.
 */
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using CRM.DAO;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using CRM.Regras.regras;
using com.pelnedex.crm.activities.avaliacaodemaquinausada;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils.componentes;
using Java.Lang;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace com.pelnedex.crm.adapters.avaliacaodemaquinausada
{
    public class AvaliacaoDeMaquinaUsadaProdutoAdapter : ArrayAdapter<AvaliacaoTecnicaItemProdutoAplicado>
    {
        EventListener listener;
        AvaliacaoDeMaquinaUsadaQuestionarioActivity context;
        private List<AvaliacaoTecnicaItemProdutoAplicado> itens { get; set; }

        /// <summary>
        /// Starts as true, but the only constructor always overwrites it with its argument.
        /// </summary>
        private bool PermiteEditar = true;

        public AvaliacaoDeMaquinaUsadaProdutoAdapter(AvaliacaoDeMaquinaUsadaQuestionarioActivity context, List<AvaliacaoTecnicaItemProdutoAplicado> list, bool PermitirEditar) : base(context, Resource.Layout.support_simple_spinner_dropdown_item, list)
        {
            this.context = context;
            this.itens = list;
            this.PermiteEditar = PermitirEditar;
        }
        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);

            this.itens.AddRange(collection.Cast<AvaliacaoTecnicaItemProdutoAplicado>());
        }
        public override int Count
        {
            get { return this.itens.Count; }
        }

        public override long GetItemId(int position)
        {
            // The id is the position, so ids follow row order rather than the product's database
            // id.
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = itens[position];
            ViewHolder holder;

            if (convertView == null)
            {
                holder = new ViewHolder();
                convertView = LayoutInflater.From(context).Inflate(Resource.Layout.avaliacaodemaquinausadaprodutolistitem, null);

                holder.ovIV_Excluir = convertView.FindViewById<ImageView>(Resource.Id.ovIV_Excluir);

                holder.ovTXT_Descricao = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Descricao);
                holder.ovTXT_Quantidade = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Quantidade);
                holder.ovTXT_Unitario = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Unitario);
                holder.ovTXT_Total = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Total);

                holder.ovTXT_ValorQuantidade = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorQuantidade);
                holder.ovTXT_ValorUnitario = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorUnitario);
                holder.ovTXT_ValorTotal = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorTotal);

                // The edit flag is applied once per inflated view, not on each bind.
                if (PermiteEditar ==  false )
                {
                    holder.ovIV_Excluir.Visibility = ViewStates.Gone;
                }
                else
                {
                    holder.ovIV_Excluir.Visibility = ViewStates.Visible;
                }
                convertView.Tag = holder;
            }
            else
            {
                holder = (ViewHolder)convertView.Tag;
            }


            // A linked product takes its description from ProdutoBO by IDProduto; a free item uses
            // DescricaoProduto. Example: IDProduto null and DescricaoProduto null gives an empty
            // text, not a null one.
            holder.ovTXT_Descricao.Text = item.IDProduto != null ? new ProdutoBO().Get((long)item.IDProduto, true).Descricao : (string.IsNullOrEmpty(item.DescricaoProduto) ? string.Empty : item.DescricaoProduto);

            // Quantity is formatted by ToNumero with a null first argument, while the unit and
            // total values pass 2.
            holder.ovTXT_ValorQuantidade.Text = item.Quantidade.ToNumero(null, false);
            holder.ovTXT_ValorUnitario.Text = item.ValorUnitario.ToNumero(2, false);
            holder.ovTXT_ValorTotal.Text = item.ValorTotal.ToNumero(2, false);

            // A new listener is attached on each bind so a click deletes the item now shown in
            // this recycled view, not the one the view was first created for.
            holder.ovIV_Excluir.SetOnClickListener(new ExcluirClickListener(this, context, item, itens, listener));

            // Hides the delete icon whenever the shared evaluation is awaiting validation or its
            // stage is anything other than AvaliacaoAberta, whatever PermiteEditar says. Example:
            // stage AvaliacaoAberta with a situation other than AguardandoValidacao leaves the
            // icon as set at inflation.
            if ((AvaliacaoDeMaquinaUsadaController.avaliacaoMaquinaAplicada.Situacao == AvaliacaoMaquinaSituacao.AguardandoValidacao) || (AvaliacaoDeMaquinaUsadaController.avaliacaoMaquinaAplicada.IDEtapa != (long)EtapaAvaliacaoTecnica.AvaliacaoAberta))
            {
                holder.ovIV_Excluir.Visibility = ViewStates.Gone;
            }

            return convertView;
        }

        internal class ViewHolder : Java.Lang.Object
        {
            internal TextView ovTXT_Descricao;
            internal TextView ovTXT_Quantidade;
            internal TextView ovTXT_Unitario;
            internal TextView ovTXT_Total;
            internal TextView ovTXT_ValorQuantidade;
            internal TextView ovTXT_ValorUnitario;
            internal TextView ovTXT_ValorTotal;
            internal ImageView ovIV_Excluir;
        }
        /// <summary>
        /// Holds the row's item and the activity, so a click can confirm, delete and refresh
        /// without going back through the adapter.
        /// </summary>
        private class ExcluirClickListener : Java.Lang.Object, View.IOnClickListener
        {
            AvaliacaoDeMaquinaUsadaProdutoAdapter adapter;
            AvaliacaoTecnicaItemProdutoAplicado ProdutoItem;
            AvaliacaoDeMaquinaUsadaQuestionarioActivity context;
            EventListener listener;
            private List<AvaliacaoTecnicaItemProdutoAplicado> itens;

            public ExcluirClickListener(AvaliacaoDeMaquinaUsadaProdutoAdapter adapter, AvaliacaoDeMaquinaUsadaQuestionarioActivity context,
                AvaliacaoTecnicaItemProdutoAplicado produtoItem, List<AvaliacaoTecnicaItemProdutoAplicado> itens, EventListener listener)
            {
                this.adapter = adapter;
                this.context = context;
                this.ProdutoItem = produtoItem;
                this.itens = itens;
                this.listener = listener;
            }

            /// <summary>
            /// Only the first handler does any work; the second, for declining, returns at once.
            /// </summary>
            public void OnClick(View v)
            {
                context.abreConfirmacao(Resource.String.alerta, Resource.String.str_produto_confimar_exclusao,
            new EventHandler<DialogClickEventArgs>(async (s1, e1) =>
            {
                // The progress dialog is shown before the transaction and dismissed in finally.
                TransparentProgressDialog tpd = new TransparentProgressDialog(context, Resource.Drawable.loading);
                tpd.Show();

                using (var transactionDB = Contexto.Util.TransactionDBNewInstance())
                {
                    try
                    {
                        // The delete runs between BeginTransaction and Commit; if Excluir or
                        // Commit throws, the catch rolls back and shows the exception message
                        // instead of rethrowing.
                        transactionDB.BeginTransaction();
                        new AvaliacaoTecnicaItemProdutoAplicadoBO(transactionDB).Excluir(ProdutoItem.IDAvaliacaoTecnicaItemProdutoAplicado);
                        transactionDB.Commit();
                    }
                    catch (System.Exception ex)
                    {
                        transactionDB.Rollback();
                        DCUtils.MostraMensagem(ex.Message);
                    }
                    finally
                    {
                        // The reload sits in finally, so the list is read again after a failed
                        // delete too, and the dialog closes only after RecarregaLista completes.
                        await context.RecarregaLista();

                        tpd.Dismiss();
                    }
                }
            }),
            new EventHandler<DialogClickEventArgs>((s1, e1) => { return; }), false);
            }
        }

        /// <summary>
        /// Callback contract whose onEvent takes an int and returns a Task, so implementations can
        /// be awaited.
        /// </summary>
        public interface EventListener
        {
            Task onEvent(int data);
        }
    }
}
