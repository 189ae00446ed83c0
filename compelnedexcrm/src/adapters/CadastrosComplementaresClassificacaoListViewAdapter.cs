/*
 * Binds ParceiroClassificacao rows to an Android list and inflates
 * CadastrosComplementaresListClassificacaoView for each one. Each row is filled with the
 * classification item, the classification type and the validity start and end dates, all in bold.
 * No group header is drawn, so each row depends only on its own item. Count and GetView read the
 * items list given to the constructor.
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
using System.Linq;
using Drarator.Commom;
using CRM.Entidades.entidades;

namespace com.pelnedex.crm.adapters
{
    public class CadastrosComplementaresClassificacaoListViewAdapter : ArrayAdapter<ParceiroClassificacao>
    {
        Activity context;
        public List<ParceiroClassificacao> items { get; set; }

        /// <summary>
        /// The same list goes to the base ArrayAdapter and to items. The SimpleListItem1 layout is
        /// only handed to the base, because GetView inflates its own.
        /// </summary>
        public CadastrosComplementaresClassificacaoListViewAdapter(Activity context, List<ParceiroClassificacao> list) : base(context, Android.Resource.Layout.SimpleListItem1, list)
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
            items.AddRange(collection.Cast<ParceiroClassificacao>());
        }
        public override int Count
        {
            get
            {
                return items.Count;
            }
        }

        /// <summary>
        /// Ids are row positions and shift when rows before them change.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        private bool GetPermissaoParceiroClassificacaoRebanhoPotencial()
        {
            if (DroidUtils.VerificaMenuPermissaoView(DCPermissao.RebanhoPotencial))
                return true;

            return false;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.CadastrosComplementaresListClassificacaoView, null);

            ParceiroClassificacao item = items[position];

            TextView ovLBL_ClassificacaoItem = view.FindViewById<TextView>(Resource.Id.ovLBL_ClassificacaoItem);
            TextView ovLBL_TipoClassificacao = view.FindViewById<TextView>(Resource.Id.ovLBL_TipoClassificacao);
            TextView ovLBL_DataInicioVigencia = view.FindViewById<TextView>(Resource.Id.ovLBL_DataInicioVigencia);
            TextView ovLBL_DataFinalVigencia = view.FindViewById<TextView>(Resource.Id.ovLBL_DataFinalVigencia);

            // Both nested entities are dereferenced without a check, so every row needs
            // ItemClassificacaoParceiroEntidade and ClassificacaoParceiroEntidade loaded.
            ovLBL_ClassificacaoItem.Text = item.ItemClassificacaoParceiroEntidade.Descricao;
            ovLBL_TipoClassificacao.Text = item.ClassificacaoParceiroEntidade.Descricao;
            // The end date is nullable: with no end date, the null-conditional gives null instead
            // of a formatted date. The start date is always formatted as two-digit day, two-digit
            // month and four-digit year.
            ovLBL_DataFinalVigencia.Text = item.DataFimVigencia?.ToString("dd/MM/yyyy");
            ovLBL_DataInicioVigencia.Text = item.DataInicioVigencia.ToString("dd/MM/yyyy");

            ovLBL_DataFinalVigencia.SetTypeface(Typeface.SansSerif, TypefaceStyle.Bold);
            ovLBL_ClassificacaoItem.SetTypeface(Typeface.SansSerif, TypefaceStyle.Bold);
            ovLBL_TipoClassificacao.SetTypeface(Typeface.SansSerif, TypefaceStyle.Bold);
            ovLBL_DataInicioVigencia.SetTypeface(Typeface.SansSerif, TypefaceStyle.Bold);

            return view;
        }
        #endregion
    }
}
