/*
 * Fills list rows from credit-summary containers, each row showing ValorTitulosAPagar,
 * ValorTitulosAReceber and ValorDisponivelVenda as currency values under their captions. It
 * follows the same structure as the purchase adapter: items holds the caller's list, the currency
 * symbol is read once at construction from PVPedidoController.pvPedido, and GetView rewrites all
 * six text views on every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using CRM.Entidades.container;
using Trdz = CRM.Entidades;
using Drarator.Commom;
using com.pelnedex.crm.activities.pvpedido;

namespace com.pelnedex.crm.adapters.pvpedido
{
    class PVPedidoDetalhesProdutorCreditoAdapter : ArrayAdapter<ContainerPVPedidoDetalheProdutorCreditos>
    {
        Activity context;
        private List<ContainerPVPedidoDetalheProdutorCreditos> items { get; set; }

        private string prefixo;

        public PVPedidoDetalhesProdutorCreditoAdapter(Activity context, List<ContainerPVPedidoDetalheProdutorCreditos> list) : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            items = list;
            // Throws if pvPedido or its PVMoedaEntidade is null at construction; the symbol is not
            // reread later.
            prefixo = PVPedidoController.pvPedido.PVMoedaEntidade.Simbolo;
        }

        /// <summary>
        /// items is the list Count and GetView use, so it has to grow alongside the base; each
        /// element is cast, so a foreign type throws.
        /// </summary>
        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            items.AddRange(collection.Cast<ContainerPVPedidoDetalheProdutorCreditos>());
        }

        public override int Count
        {
            get { return items.Count; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var obj = items[position];
            var view = convertView;

            // Inflates LineSpaceCredit only when no recycled row is offered.
            view = view ?? context.LayoutInflater.Inflate(Resource.Layout.LineSpaceCredit, null);

            var viewTitulosPagar = view.FindViewById<TextView>(Resource.Id.line_space_credit_titles_payable);
            var dataTitulosPagar = view.FindViewById<TextView>(Resource.Id.line_space_credit_txt_titles_payable);
            var viewTitulosReceber = view.FindViewById<TextView>(Resource.Id.line_space_credit_titles_receivable);
            var dataTitulosReceber = view.FindViewById<TextView>(Resource.Id.line_space_credit_txt_titles_receivable);
            var viewAvailableForSale = view.FindViewById<TextView>(Resource.Id.line_space_credit_available_for_sale_tittle);
            var dataAvailableForSale = view.FindViewById<TextView>(Resource.Id.line_space_credit_available_for_sale);

            viewTitulosPagar.Text = TZ.TXT_PROPOSTADECREDITO_TITULOSAPAGAR() + ": ";
            viewTitulosReceber.Text = TZ.TXT_PROPOSTADECREDITO_TITULOSARECEBER() + ": ";
            viewAvailableForSale.Text = TZ.TXT_DISPONIVEL_PARA_VENDA() + ": ";
            // A null amount shows as "0" after the symbol, e.g. "$ 0"; otherwise the ToNumero
            // result follows the symbol and a space.
            dataTitulosPagar.Text = prefixo + " "+(obj.ValorTitulosAPagar != null ? obj.ValorTitulosAPagar.ToNumero(null,false,false) : "0");
            dataTitulosReceber.Text = prefixo + " "+(obj.ValorTitulosAReceber != null ? obj.ValorTitulosAReceber.ToNumero(null,false,false) : "0");
            dataAvailableForSale.Text = prefixo+" "+(obj.ValorDisponivelVenda != null ? obj.ValorDisponivelVenda.ToNumero(null,false,false) : "0");

            return view;
        }
    }
}
