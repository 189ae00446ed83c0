/*
 * Shows the used machinery entries attached to a pedido (PVPedidoMaquinarioUsado) as rows of
 * machine description and amount, and deletes one after the user confirms a tap on its icon. itens
 * is the caller's list, and Count and GetView read only it. Every bind attaches a new
 * ExcluirClickListener for the row's entry. That listener deletes through
 * PVPedidoMaquinarioUsadoBO and then awaits the host's EventListener, which has to reload the data
 * because the adapter does not remove the entry from itens.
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
using static com.pelnedex.crm.adapters.pvpedido.PVPedidoDadoMaquinarioUsadoAdapter;

namespace com.pelnedex.crm.adapters.pvpedido
{
    /// <summary>
    /// Rows use the PVPedidoDadoMaquinarioUsado_Lista layout inflated in GetView, not the layout
    /// resource given to the base constructor.
    /// </summary>
    public class PVPedidoDadoMaquinarioUsadoAdapter : ArrayAdapter<PVPedidoMaquinarioUsado>
    {
        private readonly ConsultaPVPedidoDadoMaquinarioUsadoActivity context;
        private EventListener listener;
        /// <summary>
        /// This is the caller's list, not a copy, and it is the only source for Count and GetView.
        /// </summary>
        private List<PVPedidoMaquinarioUsado> itens { get; set; }
  
        public PVPedidoDadoMaquinarioUsadoAdapter(ConsultaPVPedidoDadoMaquinarioUsadoActivity context, List<PVPedidoMaquinarioUsado> list, EventListener listener) : base(context, Android.Resource.Layout.SimpleSpinnerDropDownItem, list)
        {
            this.context = context;
            this.itens = list;
            this.listener = listener;
        }

        /// <summary>
        /// Appends to itens after the base call because Count and GetView read itens; every element
        /// must be a PVPedidoMaquinarioUsado, or Cast throws.
        /// </summary>
        public override void AddAll(ICollection collection)
        {
            base.AddAll(collection);
            this.itens.AddRange(collection.Cast<PVPedidoMaquinarioUsado>());
        }

        /// <summary>
        /// Matches the row count to itens so GetView is never asked for an index outside it.
        /// </summary>
        public override int Count
        {
            get { return this.itens.Count; }
        }

        /// <summary>
        /// The id is the position, so it identifies a row slot and not a particular machine.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// Inflates and caches the three text views and the icon once per new row in a Tag-held
        /// ViewHolder, and on reuse reads the holder back and rebinds everything.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            PVPedidoMaquinarioUsado myHolder = itens[position];
            ViewHolder holder = null;
            if (convertView == null)
            {
                holder = new PVPedidoDadoMaquinarioUsadoAdapter.ViewHolder();
                convertView = LayoutInflater.From(context).Inflate(Resource.Layout.PVPedidoDadoMaquinarioUsado_Lista, null, false);
                holder.ovIV_Excluir = (ImageView)convertView.FindViewById(Resource.Id.PVPedido_ovIV_Excluir);
                holder.ovTXT_MaquinaDescricao = (TextView)convertView.FindViewById(Resource.Id.PVPedido_ovTXT_MaquinaDescricao);
                holder.ovTXT_ValorMaquina = (TextView)convertView.FindViewById(Resource.Id.PVPedido_ovTXT_ValorMaquina);
                holder.ovTXT_ValorValorMaquina = (TextView)convertView.FindViewById(Resource.Id.PVPedido_ovTXT_ValorValorMaquina);

                convertView.Tag = holder;
            }
            else
            {
                holder = (ViewHolder)convertView.Tag;
            }

            // Both null-conditional steps matter: a missing machine, or a machine without a
            // product, gives null text instead of a NullReferenceException.
            holder.ovTXT_MaquinaDescricao.Text = myHolder.MaquinaEntidade?.ProdutoEntidade?.Descricao;
            holder.ovTXT_ValorMaquina.Text = Application.Context.Resources.GetString(Resource.String.GLB_Valor) + ":";
            // A null Valor shows as an empty string; otherwise the value goes through ToNumero
            // with the argument 2.
            holder.ovTXT_ValorValorMaquina.Text = myHolder.Valor != null ? myHolder.Valor.Value.ToNumero(2) : "";
            // Rebinding the listener on every call keeps a recycled row from deleting the entry it
            // showed earlier.
            holder.ovIV_Excluir.SetOnClickListener(new ExcluirClickListener(this, this.context, myHolder, this.itens, this.listener));

            // In view mode the delete icon is set to Gone.
            if (PVPedidoController.ModoVisualizacao)
            {
                holder.ovIV_Excluir.Visibility = ViewStates.Gone;
            }

            return convertView;
        }

        /// <summary>
        /// Awaited after a delete succeeds; it always receives 0 and is where the host refreshes
        /// the list.
        /// </summary>
        public interface EventListener
        {
            Task onEvent(int data);
        }

        internal class ViewHolder : Java.Lang.Object
        {
            internal TextView ovTXT_MaquinaDescricao;
            internal TextView ovTXT_ValorMaquina;
            internal TextView ovTXT_ValorValorMaquina;
            internal ImageView ovIV_Excluir;
        }

        /// <summary>
        /// Delete-icon handler tied to the entry captured when the row was bound.
        /// </summary>
        class ExcluirClickListener : Java.Lang.Object, View.IOnClickListener
        {
            PVPedidoDadoMaquinarioUsadoAdapter adapter;
            PVPedidoMaquinarioUsado item;
            ConsultaPVPedidoDadoMaquinarioUsadoActivity context;
            List<PVPedidoMaquinarioUsado> itens;
            EventListener listener;

            public ExcluirClickListener(PVPedidoDadoMaquinarioUsadoAdapter adapter, ConsultaPVPedidoDadoMaquinarioUsadoActivity context, PVPedidoMaquinarioUsado item, List<PVPedidoMaquinarioUsado> itens, EventListener listener)
            {
                this.adapter = adapter;
                this.context = context;
                this.item = item;
                this.itens = itens;
                this.listener = listener;
            }

            public void OnClick(View v)
            {
                // The deletion happens only in the confirm callback; the cancel callback does
                // nothing.
                context.abreConfirmacao(Resource.String.GLB_Warning, Resource.String.GLB_Confirma_Excluir, async (s1, e1) =>
                {
                    TransparentProgressDialog tpd = new TransparentProgressDialog(this.context, Resource.Drawable.iconload);
                    tpd.Show();
                    try
                    {
                        // Deletes by IDPVPedidoMaquinarioUsado and then awaits the host refresh,
                        // which is what removes the row from view.
                        new PVPedidoMaquinarioUsadoBO(null, null).Excluir(item.IDPVPedidoMaquinarioUsado);
                        await listener.onEvent(0);
                    }
                    catch (Exception ex)
                    {
                        // Errors from the delete or the refresh are shown at the bottom of the
                        // screen, and the finally block still closes the progress dialog.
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
