/*
 * Binds Referencia rows to an Android list. A row is a bank reference when referenciabancaria is
 * set, a commercial reference when referenciacomercial is set, and is labelled personal when
 * neither is set. GetView always fills the name, phone and fax. It then switches between two field
 * groups in CadastrosComplementaresListReferenciaView: bank, agency and account for bank rows, and
 * purchase dates and amounts for commercial rows, with neither group shown for personal rows.
 * Comparing each row with the previous one decides whether the ovLBL_TipoReferencia header, whose
 * text ExibeTipoReferencia picks, appears. Because views are recycled, every branch sets the
 * visibility of both groups.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.domain.referencia;
using com.pelnedex.crm.utils.enuns;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Drarator.Commom;

namespace com.pelnedex.crm.adapters
{
    public class CadastrosComplementaresReferenciaListViewAdapter : ArrayAdapter<Referencia>
    {
        /// <summary>
        /// Supplies the LayoutInflater used when no recycled row view is passed in.
        /// </summary>
        Activity context;
        public List<Referencia> items { get; set; }

        /// <summary>
        /// Built once per adapter and used both as the format provider and as the currency symbol
        /// source for the purchase amounts.
        /// </summary>
        NumberFormatInfo configMonetaria = DCConfiguracoesMonetarias.GetNumberFormatter(true);

        /// <summary>
        /// The same list goes to the base ArrayAdapter and to items. SimpleListItem1 only reaches
        /// the base, because GetView inflates its own layout.
        /// </summary>
        public CadastrosComplementaresReferenciaListViewAdapter(Activity context, List<Referencia> list) : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            this.items = list;
        }

        #region implemented abstract members of BaseAdapter

        /// <summary>
        /// Appends through the base adapter and also to items, the list Count and GetView read.
        /// </summary>
        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            items.AddRange(collection.Cast<Referencia>());
        }
        public override int Count
        {
            get
            {
                return items.Count;
            }
        }

        /// <summary>
        /// Ids are positions and change when rows before them are added or removed.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        private bool GetPermissaoReferenciaRebanhoPotencial()
        {
            if (DroidUtils.VerificaMenuPermissaoView(DCPermissao.RebanhoPotencial))
                return true;

            return false;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // A recycled view still holds the header, texts and group visibility of its last row,
            // so all of them are set again below.
            View view = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.CadastrosComplementaresListReferenciaView, null);

            Referencia item = items[position];
            Referencia prevItem = null;

            if (position > 0)
                prevItem = items[position - 1];

            TextView ovLBL_TipoReferencia = view.FindViewById<TextView>(Resource.Id.ovLBL_TipoReferencia);

            if (prevItem == null)
                ExibeTipoReferencia(item, view, ovLBL_TipoReferencia);
            else
            {
                // The header is hidden, then shown again for three transitions: into a bank row,
                // into a commercial row, and from a commercial row into a personal one. A personal
                // row that directly follows a bank row gets no header. Example: bank, commercial,
                // personal, personal gives headers at positions 0, 1 and 2.
                ovLBL_TipoReferencia.Visibility = ViewStates.Gone;

                if (prevItem.referenciabancaria == null && item.referenciabancaria != null)
                    ExibeTipoReferencia(item, view, ovLBL_TipoReferencia);

                if (prevItem.referenciacomercial == null && item.referenciacomercial != null)
                    ExibeTipoReferencia(item, view, ovLBL_TipoReferencia);

                if (prevItem.referenciacomercial != null && item.referenciacomercial == null && item.referenciabancaria == null)
                    ExibeTipoReferencia(item, view, ovLBL_TipoReferencia);
            }

            TextView ovLBL_Nome1 = view.FindViewById<TextView>(Resource.Id.ovLBL_Nome);
            TextView ovLBL_Operacao1 = view.FindViewById<TextView>(Resource.Id.ovLBL_Operacao);
            TextView ovLBL_Fax1 = view.FindViewById<TextView>(Resource.Id.ovLBL_Fax);
            TextView ovLBL_Banco1 = view.FindViewById<TextView>(Resource.Id.ovLBL_Banco);
            TextView ovLBL_Agencia1 = view.FindViewById<TextView>(Resource.Id.ovLBL_Agencia);
            TextView ovLBL_Conta1 = view.FindViewById<TextView>(Resource.Id.ovLBL_Conta);
            TextView ovLBL_PrimeiraCompra1 = view.FindViewById<TextView>(Resource.Id.ovLBL_PrimeiraCompra);
            TextView ovLBL_UltimaCompra1 = view.FindViewById<TextView>(Resource.Id.ovLBL_UltimaCompra);
            TextView ovLBL_MaiorCompra1 = view.FindViewById<TextView>(Resource.Id.ovLBL_MaiorCompra);
            TextView ovLBL_UltimaCompra2 = view.FindViewById<TextView>(Resource.Id.ovLBL_UltimaCompra2);

            // These captions are only reached by generic ids. The branches below pair 1, 3 and 5
            // with the bank fields and 6, 7, 8 and 10 with the commercial fields.
            TextView txtTitulo_1 = view.FindViewById<TextView>(Resource.Id.ovLBL_2);
            TextView txtTitulo_3 = view.FindViewById<TextView>(Resource.Id.ovLBL_1_2);
            TextView txtTitulo_5 = view.FindViewById<TextView>(Resource.Id.ovLBL_3_2);
            TextView txtTitulo_6 = view.FindViewById<TextView>(Resource.Id.ovLBL_3_3);
            TextView txtTitulo_7 = view.FindViewById<TextView>(Resource.Id.ovLBL_3_4);
            TextView txtTitulo_8 = view.FindViewById<TextView>(Resource.Id.ovLBL_3_5);
            TextView txtTitulo_10 = view.FindViewById<TextView>(Resource.Id.ovLBL_5);

            // Shows the bank group and hides the commercial group, so that a view recycled from a
            // commercial row does not keep showing purchase fields.
            if (item.referenciabancaria != null)
            {
                ovLBL_Banco1.Text = item.referenciabancaria.Banco;
                ovLBL_Agencia1.Text = item.referenciabancaria.Agencia;
                ovLBL_Conta1.Text = item.referenciabancaria.Conta;
                ovLBL_Banco1.Visibility = ViewStates.Visible;
                ovLBL_Agencia1.Visibility = ViewStates.Visible;
                ovLBL_Conta1.Visibility = ViewStates.Visible;
                txtTitulo_1.Visibility = ViewStates.Visible;
                txtTitulo_3.Visibility = ViewStates.Visible;
                txtTitulo_5.Visibility = ViewStates.Visible;
                ovLBL_PrimeiraCompra1.Visibility = ViewStates.Gone;
                ovLBL_UltimaCompra1.Visibility = ViewStates.Gone;
                ovLBL_MaiorCompra1.Visibility = ViewStates.Gone;
                ovLBL_UltimaCompra2.Visibility = ViewStates.Gone;
                txtTitulo_6.Visibility = ViewStates.Gone;
                txtTitulo_7.Visibility = ViewStates.Gone;
                txtTitulo_8.Visibility = ViewStates.Gone;
                txtTitulo_10.Visibility = ViewStates.Gone;
                ovLBL_Banco1.SetTypeface(Typeface.SansSerif, TypefaceStyle.Bold);
                ovLBL_Agencia1.SetTypeface(Typeface.SansSerif, TypefaceStyle.Bold);
                ovLBL_Conta1.SetTypeface(Typeface.SansSerif, TypefaceStyle.Bold);
            }

            // This runs after the bank branch, so a row with both parts ends with the commercial
            // group visible and the bank group hidden.
            if (item.referenciacomercial != null)
            {
                // The purchase dates are nullable, and a missing one sets null as the text instead
                // of a formatted date.
                ovLBL_PrimeiraCompra1.Text = item.referenciacomercial.Dataprimeiracompra?.ToString("dd/MM/yyyy");
                ovLBL_UltimaCompra1.Text = item.referenciacomercial.Dataultimacompra?.ToString("dd/MM/yyyy");
                // Each amount is written as the currency symbol followed by the value formatted
                // with the C specifier under configMonetaria.
                ovLBL_MaiorCompra1.Text = string.Format(configMonetaria, "{1} {0:C}", item.referenciacomercial.Valormaiorcompra, configMonetaria.CurrencySymbol);
                ovLBL_UltimaCompra2.Text = string.Format(configMonetaria, "{1} {0:C}", item.referenciacomercial.Valorultimacompra, configMonetaria.CurrencySymbol);
                ovLBL_Banco1.Visibility = ViewStates.Gone;
                ovLBL_Agencia1.Visibility = ViewStates.Gone;
                ovLBL_Conta1.Visibility = ViewStates.Gone;
                txtTitulo_1.Visibility = ViewStates.Gone;
                txtTitulo_3.Visibility = ViewStates.Gone;
                txtTitulo_5.Visibility = ViewStates.Gone;
                ovLBL_PrimeiraCompra1.Visibility = ViewStates.Visible;
                ovLBL_UltimaCompra1.Visibility = ViewStates.Visible;
                ovLBL_MaiorCompra1.Visibility = ViewStates.Visible;
                ovLBL_UltimaCompra2.Visibility = ViewStates.Visible;
                txtTitulo_6.Visibility = ViewStates.Visible;
                txtTitulo_7.Visibility = ViewStates.Visible;
                txtTitulo_8.Visibility = ViewStates.Visible;
                txtTitulo_10.Visibility = ViewStates.Visible;
                ovLBL_PrimeiraCompra1.SetTypeface(Typeface.SansSerif, TypefaceStyle.Bold);
                ovLBL_UltimaCompra1.SetTypeface(Typeface.SansSerif, TypefaceStyle.Bold);
                ovLBL_MaiorCompra1.SetTypeface(Typeface.SansSerif, TypefaceStyle.Bold);
                ovLBL_UltimaCompra2.SetTypeface(Typeface.SansSerif, TypefaceStyle.Bold);
            }

            // For a personal reference both groups are hidden, leaving only the name, phone and
            // fax.
            if (item.referenciacomercial == null && item.referenciabancaria == null)
            {
                ovLBL_Banco1.Visibility = ViewStates.Gone;
                ovLBL_Agencia1.Visibility = ViewStates.Gone;
                ovLBL_Conta1.Visibility = ViewStates.Gone;
                txtTitulo_1.Visibility = ViewStates.Gone;
                txtTitulo_3.Visibility = ViewStates.Gone;
                txtTitulo_5.Visibility = ViewStates.Gone;
                ovLBL_PrimeiraCompra1.Visibility = ViewStates.Gone;
                ovLBL_UltimaCompra1.Visibility = ViewStates.Gone;
                ovLBL_MaiorCompra1.Visibility = ViewStates.Gone;
                ovLBL_UltimaCompra2.Visibility = ViewStates.Gone;
                txtTitulo_6.Visibility = ViewStates.Gone;
                txtTitulo_7.Visibility = ViewStates.Gone;
                txtTitulo_8.Visibility = ViewStates.Gone;
                txtTitulo_10.Visibility = ViewStates.Gone;
            }
            // These three fields are common to every kind, so they are filled after the branches
            // whatever the row type.
            ovLBL_Operacao1.Text = item.Telefone;
            ovLBL_Fax1.Text = item.Fax;
            ovLBL_Nome1.Text = item.Nome;

            ovLBL_Operacao1.SetTypeface(Typeface.SansSerif, TypefaceStyle.Bold);
            ovLBL_Fax1.SetTypeface(Typeface.SansSerif, TypefaceStyle.Bold);
            ovLBL_Nome1.SetTypeface(Typeface.SansSerif, TypefaceStyle.Bold);
            return view;
        }
        #endregion

        /// <summary>
        /// The checks run in order, so later ones override earlier ones: the commercial text
        /// replaces the bank text when both parts are set. The personal text is used only when
        /// neither part is set.
        /// </summary>
        private void ExibeTipoReferencia(Referencia item, View view, TextView ovLBL_TipoReferencia)
        {
            ovLBL_TipoReferencia.Visibility = ViewStates.Visible;

            if (item.referenciabancaria != null)
            {
                ovLBL_TipoReferencia.Text = TZ.TXT_BANCARIA();
            }
            if (item.referenciacomercial != null)
            {
                ovLBL_TipoReferencia.Text = TZ.TXT_COMERCIAL();
            }
            if (item.referenciacomercial == null && item.referenciabancaria == null)
            {
                ovLBL_TipoReferencia.Text = TZ.TXT_PESSOAL();
            }
        }
    }
}
