/*
 * Lists forest-control records in an Android list using a custom row layout. The adapter keeps its
 * own items list, and Count and GetView both read from it, so whatever items holds is what the
 * list renders. GetView reuses a recycled row when one is given, fills four text fields from the
 * record with the area shown in hectares, and makes every field bold. AddAll appends new entries
 * to items as well as to the base adapter.
 */
using Android.App;
using Android.Views;
using System.Collections.Generic;
using Android.Widget;
using CRM.Entidades.entidades;
using com.pelnedex.crm.arquitetura.cm;
using System;
using System.Linq;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils.enuns;
using com.pelnedex.crm.utils;

namespace com.pelnedex.crm.adapters
{
    public class CadastrosComplementaresControleFlorestalListViewAdapter : ArrayAdapter<ControleFlorestal>
    {
        private Activity context;
        public List<ControleFlorestal> items { get; set; }

        /// <summary>
        /// SimpleListItem1 is handed to the base adapter, but GetView inflates its own layout for
        /// every row.
        /// </summary>
        public CadastrosComplementaresControleFlorestalListViewAdapter(Activity context, List<ControleFlorestal> list)
            : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            this.items = list;
        }

        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);

            // Keeps items in step with the entries added; an element that is not a
            // ControleFlorestal makes Cast throw InvalidCastException.
            items.AddRange(collection.Cast<ControleFlorestal>());

        }

        /// <summary>
        /// Row count comes from items, not from the base adapter's list.
        /// </summary>
        public override int Count { get { return items.Count; } }

        /// <summary>
        /// The position is used as the id, so ids change when the list changes.
        /// </summary>
        public override long GetItemId(int position) { return position; }


        /// <summary>
        /// Checks the CadastroBemPatrimonialPotencialRebanho permission through
        /// DroidUtils.VerificaMenuPermissaoView and returns that result.
        /// </summary>
        private Boolean GetPermissaoControleFlorestalRebanhoPotencial()
        {
            if (DroidUtils.VerificaMenuPermissaoView(DCPermissao.CadastroBemPatrimonialPotencialRebanho))
            {
                return true;
            }
            return false;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.CadastrosComplementares_ControleFlorestal_ListView_Layout, null);
            var item = items[position];

            var txtDescricaoPropriedade = view.FindViewById<TextView>(Resource.Id.listviewCadastroComplementaresDESCRICAOCONTROLETxtView);
            var txtAreaControle = view.FindViewById<TextView>(Resource.Id.listviewCadastroComplementaresAREACONTROLETxtView);
            var txtDescricaoControle = view.FindViewById<TextView>(Resource.Id.listviewCadastroComplementaresDESCRICAOTxtView);
            var txtFaixaDescricaoControle = view.FindViewById<TextView>(Resource.Id.listviewCadastroComplementaresFAIXADESCRICAOCONTROLETxtView);

            txtDescricaoPropriedade.Text = item.descricaoPropriedade;
            // A null areaControle makes the concatenation produce just " HA", because string
            // concatenation treats null as empty.
            txtAreaControle.Text = item.areaControle?.ToMetros(false) + " HA";
            txtDescricaoControle.Text = item.descricaoControle;
            txtFaixaDescricaoControle.Text = item.faixaDescricaoControle;

            txtDescricaoPropriedade.SetTypeface(Android.Graphics.Typeface.SansSerif, Android.Graphics.TypefaceStyle.Bold);
            txtAreaControle.SetTypeface(Android.Graphics.Typeface.SansSerif, Android.Graphics.TypefaceStyle.Bold);

            txtDescricaoControle.SetTypeface(Android.Graphics.Typeface.SansSerif, Android.Graphics.TypefaceStyle.Bold);

            txtFaixaDescricaoControle.SetTypeface(Android.Graphics.Typeface.SansSerif, Android.Graphics.TypefaceStyle.Bold);
            return view;
        }

    }
}
