/*
 * Supplies partner suggestions to an autocomplete field. Typed text of at least two characters is
 * lowercased and passed to ParceiroRepository. Each match is wrapped as a Java object to fit in
 * FilterResults, then unwrapped again in PublishResults. PublishResults then replaces itens and
 * refills the base adapter with the same matches. Count and GetView read itens, so the dropdown
 * always shows the latest published matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.repository.parceiro;
using com.pelnedex.crm.domain.parceiro;
using com.pelnedex.crm.utils;

namespace com.pelnedex.crm.adapters
{
    public class ParceiroCompleteAdapter : ArrayAdapter<Parceiro>
    {
        /// <summary>
        /// Backing list for Count and GetView; PublishResults replaces it with each non-empty match
        /// set.
        /// </summary>
        List<Parceiro> itens;
        Context mContext;
        /// <summary>
        /// Row layout id from the caller; it must contain the nomeParceiroCompleteView TextView
        /// that GetView fills.
        /// </summary>
        int itemLayout;
        ListFilter listFilter;

        public ParceiroCompleteAdapter(Context context, int resource, List<Parceiro> listItens) : base(context, resource, listItens)
        {
            itens = listItens;
            mContext = context;
            itemLayout = resource;
            // One filter instance for the adapter's lifetime, returned by the Filter property.
            listFilter = new ListFilter(this);
        }

        public override int Count => itens.Count;

        public override long GetItemId(int position) 
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            Parceiro item = itens[position];

            if (convertView == null)
            {
                // Inflates against the parent without attaching, so the parent's layout parameters
                // apply to the new row.
                convertView = LayoutInflater.From(parent.Context).Inflate(itemLayout, parent, false);
            }

            TextView nome = convertView.FindViewById<TextView>(Resource.Id.nomeParceiroCompleteView);
            nome.Text = item.nome;

            return convertView;
        }

        public override Android.Widget.Filter Filter => listFilter;

        class ListFilter : Android.Widget.Filter
        {
            ParceiroCompleteAdapter _adapter;
            /// <summary>
            /// A single FilterResults object is reused and overwritten on each call to
            /// PerformFiltering.
            /// </summary>
            FilterResults results = new FilterResults();
            public ListFilter(ParceiroCompleteAdapter adapter)
            {
                _adapter = adapter;
            }

            protected override FilterResults PerformFiltering(Java.Lang.ICharSequence prefix)
            {
                try
                {

                    // Text such as "a" (length 1) yields an empty result, which PublishResults
                    // treats as nothing to show; "ab" triggers the repository search.
                    if (prefix == null || prefix.Length() < 2)
                    {
                        results.Values = Java.Lang.Object.FromArray(new List<Parceiro>().Select(r => r.ToJavaObject()).ToArray());
                        results.Count = 0;
                    }
                    else
                    {
                        string constraintString = prefix.ToString().ToLower();
                        var autocomplete = ParceiroRepository.Instance.findParceirosDoUsuarioSuperior(null, constraintString, true, null,100);

                        // FilterResults.Values holds a Java.Lang.Object, so each Parceiro is
                        // wrapped with ToJavaObject and the whole set packed into a Java array.
                        results.Values = Java.Lang.Object.FromArray(autocomplete.Select(r => r.ToJavaObject()).ToArray());
                        results.Count = autocomplete.Count;
                    }

                }
                catch (Java.Lang.Exception e)
                {

                }

                return results;
            }

            protected override void PublishResults(Java.Lang.ICharSequence constraint, FilterResults results)
            {
                try
                {
                    // Only a non-empty result replaces the list; otherwise itens keeps its
                    // previous contents.
                    if (results != null && results.Count > 0 && results.Values != null)
                    {
                        // Reverses the wrapping done in PerformFiltering, turning each Java object
                        // back into a Parceiro.
                        var autocomplete = results.Values.ToArray().Select(r => r.Cast<Parceiro>()).ToList();

                        // itens is replaced first, so GetView indexes the new results; the base
                        // adapter's list is then cleared and refilled with the same results.
                        _adapter.itens = autocomplete;

                        _adapter.Clear();
                        _adapter.AddAll(autocomplete);
                        _adapter.NotifyDataSetChanged();
                    }
                    else
                    {
                        // Signals the list views that the current data is no longer valid, without
                        // changing itens.
                        _adapter.NotifyDataSetInvalidated();
                    }
                }
                catch (Java.Lang.Exception e)
                {
 
                }
                

            }
        }
    }
}
