/*
 * Shows commission totals per branch, one row for each entry of the container's
 * ListUsuariosComissao, which the constructor also hands to the base ArrayAdapter. Count and
 * GetView index that list directly, and AddAll appends to it as well as to the base adapter.
 * GetView fills the branch label and the two totals, formatted with the currency prefix and
 * decimal count from the monetary settings. It also sizes and shows or hides the nested panels
 * from the branch's commission count. Last, it attaches a new ConsultaComissaoListComissaoAdapter,
 * built from the same row item, to the inner ListView, and shows the no-records panel when that
 * adapter has no rows.
 */
using System.Collections.Generic;
using System;
using Android.Widget;
using static Android.Views.View;
using Android.Views;
using Android.Content;
using Android.App;
using CRM.Entidades.container;
using System.Linq;
using com.pelnedex.crm.arquitetura.cm.geral;
using Drarator.Commom;

namespace com.pelnedex.crm.com.pelnedex.crm.adapters.consultacomissao
{

    /// <summary>
    /// Adapter for commission totals per branch; each row nests its own list of that branch's
    /// commissions.
    /// </summary>
    class ConsultaComissaoAdapter : ArrayAdapter<ContainerConsultaComissaoUsuarioFilial>
    {
        /// <summary>
        /// The activity whose LayoutInflater inflates each row and which is passed on to every
        /// inner adapter.
        /// </summary>
        Activity context;

        /// <summary>
        /// Owns the row list, so rows must be added through ListUsuariosComissao or AddAll to be
        /// counted and drawn.
        /// </summary>
        ContainerConsultaComissao ContainerConsultaComissao { get; set; }

        /// <summary>
        /// ContainerConsultaComissao must not be null, because its ListUsuariosComissao is read
        /// while the base constructor is called.
        /// </summary>
        public ConsultaComissaoAdapter(Activity context, ContainerConsultaComissao ContainerConsultaComissao) : base(context, Android.Resource.Layout.SimpleListItem1, ContainerConsultaComissao.ListUsuariosComissao)
        {
            this.context = context;
            this.ContainerConsultaComissao = ContainerConsultaComissao;
        }

        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            // Count and GetView read ListUsuariosComissao, so added items must be appended there
            // too.
            ContainerConsultaComissao.ListUsuariosComissao.AddRange(collection.Cast<ContainerConsultaComissaoUsuarioFilial>());
        }

        public override int Count => ContainerConsultaComissao.ListUsuariosComissao.Count;

        /// <summary>
        /// The id is just the position, so a row's id changes if items before it are added or
        /// removed.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // position must lie within ListUsuariosComissao, or the List indexer throws
            // ArgumentOutOfRangeException.
            var item = ContainerConsultaComissao.ListUsuariosComissao[position];

            var view = convertView;

            // A recycled view is reused as is, which works only because every text, height and
            // visibility below is set again on each call.
            if (view == null)
                view = context.LayoutInflater.Inflate(Resource.Layout.ConsultaComissaoTotalizadorKpiFilialLineItem, null);

            // The settings are read again for each row, and the decimal count becomes the "F"
            // precision of both totals.
            var QtdCasasDecimais = (decimal)DCConfiguracoesMonetarias.GetQtdeCasasDecimais(TipoMonetario.Dinheiro);
            var MoedaPadrao = DCConfiguracoesMonetarias.GetMoedaPadrao(TipoMonetario.Dinheiro);

            // The label is the uppercased translated text, a colon and a space, then item.Filial
            // as it formats.
            view.FindViewById<TextView>(Resource.Id.txtCCFilialCodigo).Text = TZ.TXT_FILIAL().ToUpper() + ": " + item.Filial;

            // The nested list's height is set by hand: 700 per commission when there is more than
            // one, so 3 commissions give 2100, and 80 for one or none.
            var containerHeight = item.ListComissao.Count > 1 ? item.ListComissao.Count * 700 : 80;
            // LayoutParameters.Height is in pixels, so the fixed 700 and 80 do not scale with
            // screen density.
            view.FindViewById<LinearLayout>(Resource.Id.linLayout_CCFiliaisEExpandable).LayoutParameters.Height = containerHeight;

            // A branch with no commissions hides its title, totals and list.
            var visibility = item.ListComissao.Count > 0 ? ViewStates.Visible : ViewStates.Gone;

            view.FindViewById<LinearLayout>(Resource.Id.linLayoutCCContainerTitleDier).Visibility = visibility;
            view.FindViewById<LinearLayout>(Resource.Id.PnlTotalizadoresCCFilial).Visibility = visibility;

            view.FindViewById<LinearLayout>(Resource.Id.linLayoutCCContainerListview).Visibility = visibility;
            view.FindViewById<TextView>(Resource.Id.txtTotalizadores).Visibility = visibility;
            // The totals header always gets its text, even when the visibility above hides it.
            view.FindViewById<TextView>(Resource.Id.txtTotalizadores).Text = TZ.TXT_TOTALIZADORES();
            view.FindViewById<TextView>(Resource.Id.txtCCQTDRegistrosLBL).Text = TZ.TXT_CONSULTACOMISSAO_QTDREGISTROS().ToUpper() + ": ";
            view.FindViewById<TextView>(Resource.Id.txtCCQTDRegistrosValor).Text = item.QTDRegistros.ToString();
            // The same green, #639353, colours all three values in this row.
            view.FindViewById<TextView>(Resource.Id.txtCCQTDRegistrosValor).SetTextColor(Android.Graphics.Color.ParseColor("#639353"));
            view.FindViewById<TextView>(Resource.Id.txtCCComisAtingidoLBL).Text = TZ.TXT_COMISSAO().ToUpper() + ": ";
            // Each total is the currency prefix, a space, then the value in fixed-point form; with
            // 2 decimals, 1500 becomes 1500.00.
            view.FindViewById<TextView>(Resource.Id.txtCCComisAtingidoValor).Text = MoedaPadrao.Prefixo + " " + item.TotalComissao.ToString("F" + QtdCasasDecimais.ToString());
            view.FindViewById<TextView>(Resource.Id.txtCCComisAtingidoValor).SetTextColor(Android.Graphics.Color.ParseColor("#639353"));
            view.FindViewById<TextView>(Resource.Id.txtCCComisPrevistaLBL).Text = TZ.TXT_CONSULTACOMISSAO_COMISSAOPREVISTA().ToUpper() + ": ";
            view.FindViewById<TextView>(Resource.Id.txtCCComisPrevistaValor).Text = MoedaPadrao.Prefixo + " " + item.TotalComissaoPrevista.ToString("F" + QtdCasasDecimais.ToString());
            view.FindViewById<TextView>(Resource.Id.txtCCComisPrevistaValor).SetTextColor(Android.Graphics.Color.ParseColor("#639353"));

            // A new inner adapter is built on every call, so a recycled row always shows the
            // current branch's commissions.
            var adpListComissao = new ConsultaComissaoListComissaoAdapter(context, item);
            // The ListView gets the new adapter before the check below reads the adapter's Count.
            view.FindViewById<ListView>(Resource.Id.lstComissao).Adapter = adpListComissao;

            //Msg não há registro de comissao
            if (view.FindViewById<ListView>(Resource.Id.lstComissao).Adapter.Count > 0)
                view.FindViewById<LinearLayout>(Resource.Id.linLayoutNenhumRegistroComissao).Visibility = ViewStates.Gone;
            else
                view.FindViewById<LinearLayout>(Resource.Id.linLayoutNenhumRegistroComissao).Visibility = ViewStates.Visible;

            // The row is returned with the nested list already bound to this branch's commissions.
            return view;
        }
    }
}
