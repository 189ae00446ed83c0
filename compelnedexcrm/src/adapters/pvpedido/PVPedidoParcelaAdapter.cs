/*
 * Binds a list of order installments (PVPedidoParcela) to list rows, each pairing fixed resource
 * captions with the installment's number, down-payment selector text, charge document type id, due
 * date and value. Count and GetView read the adapter's own list, itens, rather than the base
 * adapter's storage, so new items must go through AddAll to appear. GetView inflates a row only
 * when no view is offered for reuse and caches its ten text views in a ViewHolder stored on the
 * view's Tag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using CRM.Entidades;
using Java.Lang;

using static CRM.ObjectExtensions;
using static Drarator.Commom.TZ;

using CRM.Entidades.entidades;

namespace com.pelnedex.crm.adapters.pvpedido
{
    class PVPedidoParcelaAdapter : ArrayAdapter<PVPedidoParcela>
    {
        #region Variaveis

        Context context;
        /// <summary>
        /// Holds the caller's list by reference; position n on screen is itens[n].
        /// </summary>
        private List<PVPedidoParcela> itens { get; set; }

        #endregion

        #region Construtor

        /// <summary>
        /// SimpleListItem1 only satisfies the base constructor; rows are actually built by GetView
        /// from item_pvpedido_parcela.
        /// </summary>
        public PVPedidoParcelaAdapter(Context context, List<PVPedidoParcela> list) : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            itens = list;
        }

        #endregion

        #region Propriedades

        /// <summary>
        /// Count and GetView read only itens, so added elements are also appended there; an element
        /// that is not a PVPedidoParcela makes Cast throw once AddRange enumerates it.
        /// </summary>
        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            itens.AddRange(collection.Cast<PVPedidoParcela>());
        }

        #endregion

        #region Métodos

        public override int Count
        {
            get { return itens.Count; }
        }

        /// <summary>
        /// The id is the position itself, so the row at position 3 has id 3 whatever installment it
        /// holds.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// A recycled convertView keeps its holder in Tag, so the layout is inflated and the views
        /// looked up only once per row view; captions and values are still written on every call
        /// because a reused row still shows the previous installment.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            PVPedidoParcela var_PVPedidoParcela = itens[position];

            ViewHolder holder;
            if (convertView == null)
            {
                holder = new ViewHolder();

                // Inflated without a parent and not attached; the list view attaches the returned
                // row itself.
                convertView = LayoutInflater.From(context).Inflate(Resource.Layout.item_pvpedido_parcela, null, false);
                holder.ovTXT_ValorNumeroParcela = convertView.FindViewById<TextView>(Resource.Id.pvpedido_parcela_numeroparcela_value);
                holder.ovTXT_ValorCompoeValorEntrada = convertView.FindViewById<TextView>(Resource.Id.pvpedido_parcela_compoevalorentrada_value);
                holder.ovTXT_ValorTipoDocumentoCobranca = convertView.FindViewById<TextView>(Resource.Id.pvpedido_parcela_tipodocumentocobranca_value);
                holder.ovTXT_ValorVencimento = convertView.FindViewById<TextView>(Resource.Id.pvpedido_parcela_vencimento_value);
                holder.ovTXT_ValorValorParcela = convertView.FindViewById<TextView>(Resource.Id.pvpedido_parcela_valorparcela_value);

                holder.ovTXT_NumeroParcela = convertView.FindViewById<TextView>(Resource.Id.pvpedido_parcela_numeroparcela);
                holder.ovTXT_CompoeValorEntrada = convertView.FindViewById<TextView>(Resource.Id.pvpedido_parcela_compoevalorentrada);
                holder.ovTXT_TipoDocumentoCobranca = convertView.FindViewById<TextView>(Resource.Id.pvpedido_parcela_tipodocumentocobranca);
                holder.ovTXT_Vencimento = convertView.FindViewById<TextView>(Resource.Id.pvpedido_parcela_vencimento);
                holder.ovTXT_ValorParcela = convertView.FindViewById<TextView>(Resource.Id.pvpedido_parcela_valorparcela);

                convertView.Tag = holder;
            }
            else
            {
                holder = (ViewHolder)convertView.Tag;
            }


            // Captions come from the application context's resources, each with a colon appended.
            holder.ovTXT_NumeroParcela.Text = Android.App.Application.Context.Resources.GetString(Resource.String.TXT_NUMEROPARCELA) + ":";
            holder.ovTXT_CompoeValorEntrada.Text = Android.App.Application.Context.Resources.GetString(Resource.String.TXT_COMPOEENTRADA) + ":";
            holder.ovTXT_TipoDocumentoCobranca.Text = Android.App.Application.Context.Resources.GetString(Resource.String.TXT_TIPODOCUMENTOCOBRANCA) + ":";
            holder.ovTXT_Vencimento.Text = Android.App.Application.Context.Resources.GetString(Resource.String.TXT_VENCIMENTOMINUSCULOMAIUSCULA) + ":";
            holder.ovTXT_ValorParcela.Text = Android.App.Application.Context.Resources.GetString(Resource.String.TXT_VALORPARCELA) + ":";

            holder.ovTXT_ValorNumeroParcela.Text = var_PVPedidoParcela.Numero.ToString();
            holder.ovTXT_ValorCompoeValorEntrada.Text = var_PVPedidoParcela.CompoeValorEntradaSeletor.ChaveString;
            // Shows the raw charge document type id, not a description.
            holder.ovTXT_ValorTipoDocumentoCobranca.Text = var_PVPedidoParcela.IDPVTipoDocumentoCobranca.ToString();
            // Uses the current culture's short date pattern.
            holder.ovTXT_ValorVencimento.Text = var_PVPedidoParcela.Vencimento.ToShortDateString();
            holder.ovTXT_ValorValorParcela.Text = var_PVPedidoParcela.Valor.ToNumero(2);

            return convertView;
        }

        #endregion

        #region Classe Interna

        /// <summary>
        /// Extends Java.Lang.Object because View.Tag holds Java objects; keeps the five value views
        /// and the five caption views of one row.
        /// </summary>
        internal class ViewHolder : Java.Lang.Object
        {
            internal TextView ovTXT_ValorNumeroParcela;

            internal TextView ovTXT_ValorCompoeValorEntrada;

            internal TextView ovTXT_ValorTipoDocumentoCobranca;

            internal TextView ovTXT_ValorVencimento;

            internal TextView ovTXT_ValorValorParcela;

            internal TextView ovTXT_NumeroParcela;

            internal TextView ovTXT_CompoeValorEntrada;

            internal TextView ovTXT_TipoDocumentoCobranca;

            internal TextView ovTXT_Vencimento;

            internal TextView ovTXT_ValorParcela;
        }

        #endregion
    }
}
