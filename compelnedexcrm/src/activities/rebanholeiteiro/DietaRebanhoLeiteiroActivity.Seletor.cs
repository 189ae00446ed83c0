namespace com.pelnedex.crm.activities.rebanholeiteiro
{
    using System;
    using System.Collections;
    using Android.Content;
    using Android.Views;
    using Android.Widget;

    public partial class DietaRebanhoLeiteiroActivity
    {
        /// <summary>
        /// Opens the product picker of a diet feed (silage, ration, hay, pre-dried): the listed
        /// products are those with stock for this inspection, as the caller loads them. Choosing
        /// one runs evento; the clear button runs eventoLimpar.
        /// </summary>
        private void abreSeletorPopupComResumoEstoque<TResult>(int title, IList objects, object sender, EventHandler<AdapterView.ItemClickEventArgs> evento,
            Func<TResult> function, EventHandler<DialogClickEventArgs> eventoFechar, EventHandler<DialogClickEventArgs> eventoLimpar)
        {
            abreSeletorPopup(title, objects, (View)sender, evento, function, eventoFechar, eventoLimpar);
        }
    }
}
