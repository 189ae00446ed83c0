/*
 * Shows a pedido's bank data entries (PVPedidoDadoBancario) as list rows and deletes an entry when
 * the user taps its delete icon and confirms. The adapter keeps the list it was given in itens,
 * and Count and GetView read only that list, so the rows reflect whatever it holds. Each time a
 * row is bound it gets a fresh ExcluirClickListener for that row's item. On confirmation that
 * listener deletes the record through PVPedidoDadoBancarioBO and then awaits the host's
 * EventListener. The adapter never removes the item from itens itself, so that callback is the
 * only route for refreshing the list after a delete.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities.pvpedido;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils.componentes;
using CRM;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using CRM.Regras.regras;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static com.pelnedex.crm.adapters.pvpedido.PVPedidoDadoBancarioAdapter;

namespace com.pelnedex.crm.adapters.pvpedido
{
    /// <summary>
    /// Rows are drawn from a custom layout that GetView inflates, so GetView never uses the
    /// SimpleSpinnerDropDownItem resource passed to the base constructor.
    /// </summary>
    public class PVPedidoDadoBancarioAdapter : ArrayAdapter<PVPedidoDadoBancario>
    {
        private readonly ConsultaPVPedidoDadoBancarioActivity context;
        private EventListener listener;
        /// <summary>
        /// This is the same list instance the caller passed in, and Count and GetView index into
        /// it, so changes the caller makes to that list appear the next time the list is redrawn.
        /// </summary>
        private List<PVPedidoDadoBancario> itens { get; set; }
  
        public PVPedidoDadoBancarioAdapter(ConsultaPVPedidoDadoBancarioActivity context, List<PVPedidoDadoBancario> list, EventListener listener) : base(context, Android.Resource.Layout.SimpleSpinnerDropDownItem, list)
        {
            this.context = context;
            this.itens = list;
            this.listener = listener;
        }

        /// <summary>
        /// Forwards to the base adapter and also appends to itens, because Count and GetView read
        /// itens; without the AddRange the new entries would be neither counted nor drawn. Every
        /// element must be a PVPedidoDadoBancario, otherwise Cast throws InvalidCastException
        /// during enumeration.
        /// </summary>
        public override void AddAll(ICollection collection)
        {
            base.AddAll(collection);
            this.itens.AddRange(collection.Cast<PVPedidoDadoBancario>());
        }

        /// <summary>
        /// Reports the size of itens rather than the base adapter's count, so the row count always
        /// matches what GetView can index.
        /// </summary>
        public override int Count
        {
            get { return this.itens.Count; }
        }

        /// <summary>
        /// The id is just the row position, so an entry's id shifts when an earlier entry is
        /// removed.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// Uses the view-holder pattern: a new row is inflated and its child views are looked up
        /// once and stored in Tag, while a recycled convertView reuses the cached holder and only
        /// has its texts and listener reset. position must be a valid index into itens, or the
        /// indexer throws.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            PVPedidoDadoBancario myHolder = itens[position];
            ViewHolder holder = null;
            if (convertView == null)
            {
                holder = new PVPedidoDadoBancarioAdapter.ViewHolder();
                // Inflating with a null root means the root's layout parameters are not resolved
                // against parent.
                convertView = LayoutInflater.From(context).Inflate(Resource.Layout.PVPedidoDadoBancario_Lista, null, false);
                holder.ovIV_Excluir = (ImageView)convertView.FindViewById(Resource.Id.PVPedido_ovIV_Excluir);
                holder.PVPedido_ovTXT_BancoDescricao = (TextView)convertView.FindViewById(Resource.Id.PVPedido_ovTXT_BancoDescricao);
                holder.PVPedido_ovTXT_Agencia = (TextView)convertView.FindViewById(Resource.Id.PVPedido_ovTXT_Agencia);
                holder.PVPedido_ovTXT_ValorAgencia = (TextView)convertView.FindViewById(Resource.Id.PVPedido_ovTXT_ValorAgencia);
                holder.PVPedido_ovTXT_Conta = (TextView)convertView.FindViewById(Resource.Id.PVPedido_ovTXT_Conta);
                holder.PVPedido_ovTXT_ValorConta = (TextView)convertView.FindViewById(Resource.Id.PVPedido_ovTXT_ValorConta);
                holder.PVPedido_ovTXT_ValorDadoBanco = (TextView)convertView.FindViewById(Resource.Id.PVPedido_ovTXT_ValorDadoBanco);
                holder.PVPedido_ovTXT_ValorValorDadoBanco = (TextView)convertView.FindViewById(Resource.Id.PVPedido_ovTXT_ValorValorDadoBanco);
                holder.PVPedido_ovTXT_ModalidadeFinanciamento = (TextView)convertView.FindViewById(Resource.Id.PVPedido_ovTXT_ModalidadeFinanciamento);
                holder.PVPedido_ovTXT_ValorModalidadeFinanciamento = (TextView)convertView.FindViewById(Resource.Id.PVPedido_ovTXT_ValorModalidadeFinanciamento);

                convertView.Tag = holder;
            }
            else
            {
                holder = (ViewHolder)convertView.Tag;
            }

            // The null-conditional access means a missing bank entity gives null text instead of
            // throwing.
            holder.PVPedido_ovTXT_BancoDescricao.Text = myHolder.BancoCooperativaEntidade?.Descricao;
            holder.PVPedido_ovTXT_Agencia.Text = Application.Context.Resources.GetString(Resource.String.PVDADOBANCARIO_AGENCIA) + ":";
            holder.PVPedido_ovTXT_ValorAgencia.Text = myHolder.Agencia;
            holder.PVPedido_ovTXT_Conta.Text = Application.Context.Resources.GetString(Resource.String.PVDADOBANCARIO_CONTA) + ":";
            holder.PVPedido_ovTXT_ValorConta.Text = myHolder.ContaBancaria;
            holder.PVPedido_ovTXT_ValorDadoBanco.Text = Application.Context.Resources.GetString(Resource.String.GLB_Valor) + ":";
            // Valor is nullable: null shows as an empty string, and any other value is formatted
            // by ToNumero with the argument 2.
            holder.PVPedido_ovTXT_ValorValorDadoBanco.Text = myHolder.Valor != null ? myHolder.Valor.Value.ToNumero(2) : "";
            holder.PVPedido_ovTXT_ModalidadeFinanciamento.Text = Application.Context.Resources.GetString(Resource.String.PVDADOBANCARIO_MODALIDADE) + ":";
            holder.PVPedido_ovTXT_ValorModalidadeFinanciamento.Text = myHolder.ModalidadeFinanciamentoEntidade?.Descricao;
            // A new listener is attached on every bind, so a recycled row's icon always deletes
            // the item currently shown in that row and not the one it showed before.
            holder.ovIV_Excluir.SetOnClickListener(new ExcluirClickListener(this, this.context, myHolder, this.itens, this.listener));

            // In view mode the delete icon is set to Gone, which also removes its space from the
            // row.
            if(PVPedidoController.ModoVisualizacao)
            {
                holder.ovIV_Excluir.Visibility = ViewStates.Gone;
            }

            return convertView;
        }

        /// <summary>
        /// The host implements this callback to reload after a successful delete; the adapter
        /// always passes 0.
        /// </summary>
        public interface EventListener
        {
            Task onEvent(int data);
        }

        internal class ViewHolder : Java.Lang.Object
        {
            internal TextView PVPedido_ovTXT_BancoDescricao;
            internal TextView PVPedido_ovTXT_Agencia;
            internal TextView PVPedido_ovTXT_ValorAgencia;
            internal TextView PVPedido_ovTXT_ValorDadoBanco;
            internal TextView PVPedido_ovTXT_ValorValorDadoBanco;
            internal TextView PVPedido_ovTXT_Conta;
            internal TextView PVPedido_ovTXT_ValorConta;
            internal TextView PVPedido_ovTXT_ModalidadeFinanciamento;
            internal TextView PVPedido_ovTXT_ValorModalidadeFinanciamento;
            internal ImageView ovIV_Excluir;
        }

        /// <summary>
        /// Handles a tap on one row's delete icon for the item captured when that row was bound.
        /// </summary>
        class ExcluirClickListener : Java.Lang.Object, View.IOnClickListener
        {
            PVPedidoDadoBancarioAdapter adapter;
            PVPedidoDadoBancario item;
            ConsultaPVPedidoDadoBancarioActivity context;
            List<PVPedidoDadoBancario> itens;
            EventListener listener;

            public ExcluirClickListener(PVPedidoDadoBancarioAdapter adapter, ConsultaPVPedidoDadoBancarioActivity context, PVPedidoDadoBancario item, List<PVPedidoDadoBancario> itens, EventListener listener)
            {
                this.adapter = adapter;
                this.context = context;
                this.item = item;
                this.itens = itens;
                this.listener = listener;
            }

            public void OnClick(View v)
            {
                // Asks for confirmation first. The delete runs only in the first callback, and the
                // second callback is empty, so cancelling changes nothing.
                context.abreConfirmacao(Resource.String.GLB_Warning, Resource.String.GLB_Confirma_Excluir, async (s1, e1) =>
                {
                    // The progress dialog covers both the deletion and the host refresh, and the
                    // finally block dismisses it whether they succeed or throw.
                    TransparentProgressDialog tpd = new TransparentProgressDialog(this.context, Resource.Drawable.iconload);
                    tpd.Show();
                    try
                    {
                        // Deletes by the item's id through a business object constructed with two
                        // null arguments. Nothing is removed from the adapter's list here, so the
                        // listener's refresh has to reload it.
                        new PVPedidoDadoBancarioBO(null, null).Excluir(item.IDPVPedidoDadoBancario);
                        await listener.onEvent(0);
                    }
                    catch (Exception ex)
                    {
                        // Any exception from the delete or from the host's refresh is shown as a
                        // message at the bottom instead of escaping the async callback.
                        DCUtils.MostraMensagem(ex.Message, DCMessagePosition.Bottom);
                    }
                    finally
                    {
                        tpd.Dismiss();
                    }
                }, (s2, e2) =>
                {

                }, false);
            }
        }
    }
}
