/*
 * Lists the cheques recorded for a pedido (PVPedidoDadoCheque), one row each showing bank, cheque
 * number, amount, due date and origin, and deletes a cheque after the user confirms a tap on its
 * delete icon. Count and GetView read only itens, which is the caller's list kept by reference.
 * Each row bind attaches a new ExcluirClickListener bound to that row's cheque. The listener
 * deletes through PVPedidoDadoChequeBO and then awaits the host's EventListener, which is expected
 * to reload the data because the adapter leaves itens unchanged.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using CRM.Entidades.entidades;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CRM.Regras.regras;
using com.pelnedex.crm.activities.pvpedido;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils.componentes;
using CRM;
using static com.pelnedex.crm.adapters.pvpedido.PVPedidoDadoChequeAdapter;

namespace com.pelnedex.crm.adapters.pvpedido
{
    /// <summary>
    /// GetView inflates PVPedidoDadoCheque_Lista for the rows, so GetView never uses the layout
    /// resource passed to the base constructor.
    /// </summary>
    public class PVPedidoDadoChequeAdapter : ArrayAdapter<PVPedidoDadoCheque>
    {
        private readonly ConsultaPVPedidoDadoChequeActivity context;
        private EventListener listener;
        /// <summary>
        /// Holds the caller's own list; whatever the caller adds or removes there changes the count
        /// and content of the rows on the next redraw.
        /// </summary>
        private List<PVPedidoDadoCheque> itens { get; set; }
  
        public PVPedidoDadoChequeAdapter(ConsultaPVPedidoDadoChequeActivity context, List<PVPedidoDadoCheque> list, EventListener listener) : base(context, Android.Resource.Layout.SimpleSpinnerDropDownItem, list)
        {
            this.context = context;
            this.itens = list;
            this.listener = listener;
        }

        /// <summary>
        /// Besides forwarding to the base adapter, this appends to itens, which is the list Count
        /// and GetView read. Any element that is not a PVPedidoDadoCheque makes Cast throw while
        /// enumerating.
        /// </summary>
        public override void AddAll(ICollection collection)
        {
            base.AddAll(collection);
            this.itens.AddRange(collection.Cast<PVPedidoDadoCheque>());
        }

        /// <summary>
        /// Overridden so the number of rows equals the size of itens, keeping every position
        /// GetView receives within range.
        /// </summary>
        public override int Count
        {
            get { return this.itens.Count; }
        }

        /// <summary>
        /// Uses the position as the id, so ids are not tied to a particular cheque and change after
        /// a deletion shifts the rows.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// New rows are inflated once and their child views cached in a ViewHolder stored in Tag,
        /// while recycled rows take the holder back from Tag. Each bind then overwrites every text
        /// and the delete listener, so nothing from a previous cheque remains.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            PVPedidoDadoCheque myHolder = itens[position];
            ViewHolder holder = null;
            if (convertView == null)
            {
                holder = new PVPedidoDadoChequeAdapter.ViewHolder();
                convertView = LayoutInflater.From(context).Inflate(Resource.Layout.PVPedidoDadoCheque_Lista, null, false);
                holder.ovIV_Excluir = (ImageView)convertView.FindViewById(Resource.Id.PVPedido_ovIV_Excluir);
                holder.PVPedido_ovTXT_BancoDescricao = (TextView)convertView.FindViewById(Resource.Id.PVPedido_ovTXT_BancoDescricao);
                holder.PVPedido_ovTXT_NumeroCheque = (TextView)convertView.FindViewById(Resource.Id.PVPedido_ovTXT_NumeroCheque);
                holder.PVPedido_ovTXT_ValorNumeroCheque = (TextView)convertView.FindViewById(Resource.Id.PVPedido_ovTXT_ValorNumeroCheque);
                holder.PVPedido_ovTXT_ValorDadoCheque = (TextView)convertView.FindViewById(Resource.Id.PVPedido_ovTXT_ValorDadoCheque);
                holder.PVPedido_ovTXT_ValorValorDadoCheque = (TextView)convertView.FindViewById(Resource.Id.PVPedido_ovTXT_ValorValorDadoCheque);
                holder.PVPedido_ovTXT_Vencimento = (TextView)convertView.FindViewById(Resource.Id.PVPedido_ovTXT_Vencimento);
                holder.PVPedido_ovTXT_ValorVencimento = (TextView)convertView.FindViewById(Resource.Id.PVPedido_ovTXT_ValorVencimento);
                holder.PVPedido_ovTXT_OrigemCheque = (TextView)convertView.FindViewById(Resource.Id.PVPedido_ovTXT_OrigemCheque);
                holder.PVPedido_ovTXT_ValorOrigemCheque = (TextView)convertView.FindViewById(Resource.Id.PVPedido_ovTXT_ValorOrigemCheque);

                convertView.Tag = holder;
            }
            else
            {
                holder = (ViewHolder)convertView.Tag;
            }

            // A missing bank entity leaves the description null instead of throwing.
            holder.PVPedido_ovTXT_BancoDescricao.Text = myHolder.BancoCooperativaEntidade?.Descricao;
            holder.PVPedido_ovTXT_NumeroCheque.Text = Application.Context.Resources.GetString(Resource.String.PVPEDIDODADOCHEQUE_NUMERO_CHEQUE) + ":";
            holder.PVPedido_ovTXT_ValorNumeroCheque.Text = myHolder.NumeroCheque;
            holder.PVPedido_ovTXT_ValorDadoCheque.Text = Application.Context.Resources.GetString(Resource.String.GLB_Valor) + ":";
            // Unlike the optional values in the other rows, Valor is formatted directly with
            // ToNumero(2) and has no null branch.
            holder.PVPedido_ovTXT_ValorValorDadoCheque.Text = myHolder.Valor.ToNumero(2);
            holder.PVPedido_ovTXT_Vencimento.Text = Application.Context.Resources.GetString(Resource.String.PVPEDIDODADOCHEQUE_VENCIMENTO) + ":";
            // The due date is shown with ToShortDateString, so its format follows the current
            // culture.
            holder.PVPedido_ovTXT_ValorVencimento.Text = myHolder.Vencimento.ToShortDateString();
            holder.PVPedido_ovTXT_OrigemCheque.Text = Application.Context.Resources.GetString(Resource.String.PVPEDIDODADOCHEQUE_ORIGEM) + ":";
            // Shows the Origem enum value through GetEnumDescription rather than its raw name.
            holder.PVPedido_ovTXT_ValorOrigemCheque.Text = myHolder.Origem.GetEnumDescription();
            // Replaced on every bind, so a recycled row's icon targets the cheque currently shown
            // in it.
            holder.ovIV_Excluir.SetOnClickListener(new ExcluirClickListener(this, this.context, myHolder, this.itens, this.listener));

            // In view mode the delete icon is hidden with Gone and takes no space in the row.
            if (PVPedidoController.ModoVisualizacao)
            {
                holder.ovIV_Excluir.Visibility = ViewStates.Gone;
            }

            return convertView;
        }

        /// <summary>
        /// Called and awaited after a successful delete so the host can reload; the argument is
        /// always 0.
        /// </summary>
        public interface EventListener
        {
            Task onEvent(int data);
        }

        internal class ViewHolder : Java.Lang.Object
        {
            internal TextView PVPedido_ovTXT_BancoDescricao;
            internal TextView PVPedido_ovTXT_NumeroCheque;
            internal TextView PVPedido_ovTXT_ValorNumeroCheque;
            internal TextView PVPedido_ovTXT_ValorDadoCheque;
            internal TextView PVPedido_ovTXT_ValorValorDadoCheque;
            internal TextView PVPedido_ovTXT_Vencimento;
            internal TextView PVPedido_ovTXT_ValorVencimento;
            internal TextView PVPedido_ovTXT_OrigemCheque;
            internal TextView PVPedido_ovTXT_ValorOrigemCheque;
            internal ImageView ovIV_Excluir;
        }

        /// <summary>
        /// Click handler for one row's delete icon, carrying the cheque captured at bind time.
        /// </summary>
        class ExcluirClickListener : Java.Lang.Object, View.IOnClickListener
        {
            PVPedidoDadoChequeAdapter adapter;
            PVPedidoDadoCheque item;
            ConsultaPVPedidoDadoChequeActivity context;
            List<PVPedidoDadoCheque> itens;
            EventListener listener;

            public ExcluirClickListener(PVPedidoDadoChequeAdapter adapter, ConsultaPVPedidoDadoChequeActivity context, PVPedidoDadoCheque item, List<PVPedidoDadoCheque> itens, EventListener listener)
            {
                this.adapter = adapter;
                this.context = context;
                this.item = item;
                this.itens = itens;
                this.listener = listener;
            }

            public void OnClick(View v)
            {
                // Nothing is deleted until the user confirms; the cancel callback is empty.
                context.abreConfirmacao(Resource.String.GLB_Warning, Resource.String.GLB_Confirma_Excluir, async (s1, e1) =>
                {
                    // The progress dialog stays up across both the delete and the awaited refresh,
                    // and the finally block dismisses it on success and on failure.
                    TransparentProgressDialog tpd = new TransparentProgressDialog(this.context, Resource.Drawable.iconload);
                    tpd.Show();
                    try
                    {
                        // Removes the stored cheque by its IDPVPedidoDadoCheque; the adapter's
                        // list still contains the item until the host reloads it.
                        new PVPedidoDadoChequeBO(null, null).Excluir(item.IDPVPedidoDadoCheque);
                        await listener.onEvent(0);
                    }
                    catch (Exception ex)
                    {
                        // An exception from the delete or from the refresh is shown as a bottom
                        // message, so it does not escape the async callback.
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
