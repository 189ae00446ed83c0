/*
 * Binds CadastroComplementarAtividade rows to an Android list, where each row carries a Receita, a
 * Custo or both, and inflates CadastrosComplementaresListAtividadeView for each row. GetView fills
 * the activity, description, validity years and value from whichever part is set, in bold. It
 * compares each row with the one before it so that the ovLBL_TipoVinculo header, whose text
 * ExibeTipoCadastroComplementarAtividade sets, appears on the first row and where a row starts
 * carrying a part the previous row lacked. Count and GetView read the items list given to the
 * constructor, so rows of one kind must be contiguous for that kind to get a single header.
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
    public class CadastrosComplementaresAtividadelListViewAdapter : ArrayAdapter<CadastroComplementarAtividade>
    {
        /// <summary>
        /// Supplies the LayoutInflater used when the list has no recycled row view to pass in.
        /// </summary>
        Activity context;
        public List<CadastroComplementarAtividade> items { get; set; }

        /// <summary>
        /// Built once per adapter. It is used both as the format provider and as the source of the
        /// currency symbol in the value label.
        /// </summary>
        NumberFormatInfo configMonetaria = DCConfiguracoesMonetarias.GetNumberFormatter(true);

        /// <summary>
        /// The same list goes to the base ArrayAdapter and to items. SimpleListItem1 is only handed
        /// to the base, because GetView inflates its own layout.
        /// </summary>
        public CadastrosComplementaresAtividadelListViewAdapter(Activity context, List<CadastroComplementarAtividade> list) : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            this.items = list;
        }

        #region implemented abstract members of BaseAdapter

        /// <summary>
        /// Appends through the base adapter and also to items, which is the list Count and GetView
        /// read.
        /// </summary>
        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            items.AddRange(collection.Cast<CadastroComplementarAtividade>());
        }
        public override int Count
        {
            get
            {
                return items.Count;
            }
        }

        /// <summary>
        /// Ids are just row positions, so an id changes whenever rows before it are inserted or
        /// removed.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        private bool GetPermissaoCadastroComplementarAtividadeRebanhoPotencial()
        {
            if (DroidUtils.VerificaMenuPermissaoView(DCPermissao.RebanhoPotencial))
                return true;

            return false;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // A recycled view keeps the header visibility and texts of the row it last showed, so
            // each of them is set again below.
            View view = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.CadastrosComplementaresListAtividadeView, null);

            CadastroComplementarAtividade item = items[position];

            CadastroComplementarAtividade prevItem = null;

            if (position > 0)
                prevItem = items[position - 1];

            TextView ovLBL_TipoVinculo = view.FindViewById<TextView>(Resource.Id.ovLBL_TipoVinculo);

            if (prevItem == null)
                ExibeTipoCadastroComplementarAtividade(item, view, ovLBL_TipoVinculo);
            else
            {
                // The header is hidden first because a recycled view may still show one, and the
                // checks below show it again only where the kind changes. Example: Receita,
                // Receita, Custo gives headers at positions 0 and 2 only.
                ovLBL_TipoVinculo.Visibility = ViewStates.Gone;

                if (prevItem.Receita == null && item.Receita != null)
                    ExibeTipoCadastroComplementarAtividade(item, view, ovLBL_TipoVinculo);

                if (prevItem.Custo == null && item.Custo != null)
                    ExibeTipoCadastroComplementarAtividade(item, view, ovLBL_TipoVinculo);
            }

            TextView ovLBL_Atividade1 = view.FindViewById<TextView>(Resource.Id.ovLBL_Atividade);
            TextView ovLBL_Descricao1 = view.FindViewById<TextView>(Resource.Id.ovLBL_Descricao);
            TextView ovLBL_AnoInicioVigencia1 = view.FindViewById<TextView>(Resource.Id.ovLBL_AnoInicioVigencia);
            TextView ovLBL_AnoFimVigencia1 = view.FindViewById<TextView>(Resource.Id.ovLBL_AnoFimVigencia);
            TextView ovLBL_Valor1 = view.FindViewById<TextView>(Resource.Id.ovLBL_Valor);

            if (item.Receita != null)
            {
                ovLBL_Atividade1.Text = item.Receita.AtividadeEconomica_descricao;
                ovLBL_Descricao1.Text = item.Receita.Descricao;
                ovLBL_AnoInicioVigencia1.Text = item.Receita.anoInicioVigencia.ToString();
                ovLBL_AnoFimVigencia1.Text = item.Receita.anoFimVigencia.ToString();
                // The currency symbol argument is placed first, followed by the value formatted
                // with the C specifier under the same NumberFormatInfo.
                ovLBL_Valor1.Text = string.Format(configMonetaria, "{1} {0:C}", item.Receita.valor, configMonetaria.CurrencySymbol);
            }
            // This runs after the Receita branch, so a row with both parts ends up showing the
            // Custo values.
            if (item.Custo != null)
            {
                ovLBL_Atividade1.Text = item.Custo.AtividadeEconomica_descricao;
                ovLBL_Descricao1.Text = item.Custo.Descricao;
                ovLBL_AnoInicioVigencia1.Text = item.Custo.anoInicioVigencia.ToString();
                ovLBL_AnoFimVigencia1.Text = item.Custo.anoFimVigencia.ToString();
                ovLBL_Valor1.Text = string.Format(configMonetaria, "{1} {0:C}", item.Custo.valor, configMonetaria.CurrencySymbol);
            }

            ovLBL_Atividade1.SetTypeface(Typeface.SansSerif, TypefaceStyle.Bold);
            ovLBL_Descricao1.SetTypeface(Typeface.SansSerif, TypefaceStyle.Bold);
            ovLBL_AnoInicioVigencia1.SetTypeface(Typeface.SansSerif, TypefaceStyle.Bold);
            ovLBL_AnoFimVigencia1.SetTypeface(Typeface.SansSerif, TypefaceStyle.Bold);
            ovLBL_Valor1.SetTypeface(Typeface.SansSerif, TypefaceStyle.Bold);

            return view;
        }
        #endregion

        private void ExibeTipoCadastroComplementarAtividade(CadastroComplementarAtividade item, View view, TextView ovLBL_TipoVinculo)
        {
            ovLBL_TipoVinculo.Visibility = ViewStates.Visible;

            if (item.Receita != null)
            {
                ovLBL_TipoVinculo.Text = TZ.TXT_RECEITAS();
            }
            if (item.Custo != null)
            {
                // Checked after Receita, so the Custo heading text wins when both parts are set.
                ovLBL_TipoVinculo.Text = TZ.TXT_DESPESAS();
            }
        }
    }
}
