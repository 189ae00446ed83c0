/*
 * Shows a list of patrimonial assets in an Android list, one row per item, through a custom row
 * layout. The adapter keeps its own items list, and Count and GetView both read from it, so
 * whatever items holds is what the list renders. GetView reuses a recycled row when one is given,
 * fills seven text fields from the item (formatting the value as currency and showing "N/D" for an
 * empty chassis), and sets bold typefaces on most fields. AddAll appends new entries to items as
 * well as to the base adapter.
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
    public class CadastrosComplementaresBensListViewAdapter : ArrayAdapter<BemPatrimonial>
    {
        private Activity context;
        public List<BemPatrimonial> items { get; set; }
        /// <summary>
        /// Number format from DCConfiguracoesMonetarias, built once per adapter and used by the "C"
        /// (currency) format in GetView, so symbol and separators follow that configuration.
        /// </summary>
        private System.Globalization.NumberFormatInfo configMonetaria = DCConfiguracoesMonetarias.GetNumberFormatter();

        /// <summary>
        /// The base layout id SimpleListItem1 plays no part in drawing rows, because GetView
        /// inflates its own layout.
        /// </summary>
        public CadastrosComplementaresBensListViewAdapter(Activity context, List<BemPatrimonial> list)
            : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            this.items = list;
        }

        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);

            // Appends to items, which Count and GetView read; Cast throws InvalidCastException if
            // any element is not a BemPatrimonial.
            items.AddRange(collection.Cast<BemPatrimonial>());

        }

        /// <summary>
        /// Row count comes from items, not from the base adapter's list.
        /// </summary>
        public override int Count { get { return items.Count; } }

        /// <summary>
        /// The id is just the row position, so a given asset's id changes when the list changes.
        /// </summary>
        public override long GetItemId(int position) { return position; }

        
        /// <summary>
        /// Returns the result of DroidUtils.VerificaMenuPermissaoView for the
        /// CadastroBemPatrimonialPotencialRebanho permission.
        /// </summary>
        private  Boolean GetPermissaoBemPatrimonialRebanhoPotencial()
        {
            if (DroidUtils.VerificaMenuPermissaoView(DCPermissao.CadastroBemPatrimonialPotencialRebanho))
            {
                return true;
            }
            return false;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // Inflating with a null parent means the layout's root layout parameters are not
            // applied from a parent.
            View view = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.CadastrosComplementares_Bens_ListView_Layout, null);
            var item = items[position];
         
            var txtBemPatrimonial = view.FindViewById<TextView>(Resource.Id.listviewCadastroComplementaresBEMPATRIMONIALTxtView);
            var txtTipoDescricao = view.FindViewById<TextView>(Resource.Id.listviewCadastroComplementaresTipoDescricaoTxtView);
            var txtSituacaoDescricao = view.FindViewById<TextView>(Resource.Id.listviewCadastroComplementaresSituacaoDescricaoTxtView);
            var txtValor = view.FindViewById<TextView>(Resource.Id.listviewCadastroComplementaresValorTxtView);
            var txtCidade = view.FindViewById<TextView>(Resource.Id.listviewCadastroComplementaresCidadeTxtView);
            var txtAno = view.FindViewById<TextView>(Resource.Id.listviewCadastroComplementaresAnoTxtView);
            var txtChassi = view.FindViewById<TextView>(Resource.Id.listviewCadastroComplementaresChassiTxtView);

            txtBemPatrimonial.Text = item.descricao;
            txtTipoDescricao.Text = item.tipo_descricao;
            txtSituacaoDescricao.Text = item.situacao_descricao;
            // A null valor leaves the text null, so the field shows empty instead of a formatted
            // amount.
            txtValor.Text = item.valor?.ToString("C", configMonetaria);
            txtCidade.Text = item.cidade_descricao;
            txtAno.Text = item.ano.ToString();
            // Both null and "" show "N/D".
            txtChassi.Text = item.chassi.IsNullOrEmpty() ? "N/D" : item.chassi;

            // txtAno and txtChassi get no typeface here and keep the style from the layout.
            txtBemPatrimonial.SetTypeface(Android.Graphics.Typeface.SansSerif, Android.Graphics.TypefaceStyle.Bold);
            txtTipoDescricao.SetTypeface(Android.Graphics.Typeface.SansSerif, Android.Graphics.TypefaceStyle.Bold);
            txtSituacaoDescricao.SetTypeface(Android.Graphics.Typeface.SansSerif, Android.Graphics.TypefaceStyle.Bold);
            txtValor.SetTypeface(Android.Graphics.Typeface.SansSerif, Android.Graphics.TypefaceStyle.Bold);

            txtCidade.SetTypeface(Android.Graphics.Typeface.SansSerif, Android.Graphics.TypefaceStyle.Bold);

            txtSituacaoDescricao.SetTypeface(Android.Graphics.Typeface.SansSerif, Android.Graphics.TypefaceStyle.Bold);
            txtValor.SetTypeface(Android.Graphics.Typeface.SansSerif, Android.Graphics.TypefaceStyle.Bold);

            return view;
        }

    }
}
