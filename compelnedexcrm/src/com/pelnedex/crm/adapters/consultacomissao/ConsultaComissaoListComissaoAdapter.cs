/*
 * Lists the commissions of one branch, one row for each entry of the given container's
 * ListComissao; ConsultaComissaoAdapter builds one of these in its GetView for each branch row.
 * The constructor hands ListComissao to the base ArrayAdapter, while Count and GetView read the
 * list directly. AddAll appends to both. Each row shows invoice, installment, client name, order,
 * due date and days overdue, then six money values. Each money value is formatted with the
 * currency prefix and decimal count from the monetary settings, and the two commission values get
 * a separate green text.
 */
using System.Collections.Generic;
using System;
using Android.Widget;
using static Android.Views.View;
using Android.Views;
using Android.Content;
using Android.App;
using System.Linq;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using com.pelnedex.crm.arquitetura.cm.geral;
using Drarator.Commom;

namespace com.pelnedex.crm.com.pelnedex.crm.adapters.consultacomissao
{

    /// <summary>
    /// Adapter for the commissions of one branch; its rows are the ListComissao of the container
    /// passed in.
    /// </summary>
    class ConsultaComissaoListComissaoAdapter : ArrayAdapter<Comissao>
    {
        /// <summary>
        /// The activity whose LayoutInflater inflates each commission row.
        /// </summary>
        Activity context;

        /// <summary>
        /// The branch whose ListComissao supplies every row of this adapter.
        /// </summary>
        ContainerConsultaComissaoUsuarioFilial ContainerConsultaComissaoUsuario { get; set; }

        /// <summary>
        /// ContainerConsultaComissaoUsuario must not be null, since its ListComissao is read while
        /// the base constructor is called.
        /// </summary>
        public ConsultaComissaoListComissaoAdapter(Activity context, ContainerConsultaComissaoUsuarioFilial ContainerConsultaComissaoUsuario) : base(context, Android.Resource.Layout.SimpleListItem1, ContainerConsultaComissaoUsuario.ListComissao)
        {
            this.context = context;
            this.ContainerConsultaComissaoUsuario = ContainerConsultaComissaoUsuario;
        }

        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            // Count and GetView read the container's ListComissao, so added items must be appended
            // there too.
            ContainerConsultaComissaoUsuario.ListComissao.AddRange(collection.Cast<Comissao>());
        }

        /// <summary>
        /// When this is zero, the outer adapter shows its no-records panel in place of any rows.
        /// </summary>
        public override int Count => ContainerConsultaComissaoUsuario.ListComissao.Count;

        /// <summary>
        /// The position serves as the id, so ids follow list order and not any commission field.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // position must lie within ListComissao, or the List indexer throws
            // ArgumentOutOfRangeException.
            var item = ContainerConsultaComissaoUsuario.ListComissao[position];

            var view = convertView;

            // A recycled row is reused without reset; every TextView below is rewritten, so no old
            // commission data remains.
            if (view == null)
                view = context.LayoutInflater.Inflate(Resource.Layout.ConsultaComissaoLineItem, null);

            // The decimal count is built into a fixed-point format, so a value of 2 gives "F2" and
            // 1234.5 shows as 1234.50.
            var QtdCasasDecimais = (decimal)DCConfiguracoesMonetarias.GetQtdeCasasDecimais(TipoMonetario.Dinheiro);
            // Its Prefixo goes in front of every money value, followed by a space.
            var MoedaPadrao = DCConfiguracoesMonetarias.GetMoedaPadrao(TipoMonetario.Dinheiro);

            // The translated invoice text goes after "Nº " and before the colon, then NumeroNota
            // as it formats.
            view.FindViewById<TextView>(Resource.Id.txtCCNF).Text = string.Format("Nº {0}: {1}", TZ.TXT_NF(), item.NumeroNota);
            view.FindViewById<TextView>(Resource.Id.txtCCParcela).Text = TZ.TXT_CONSULTACOMISSAO_NPARCELA().ToUpper() + ": " + item.NumeroParcela;
            view.FindViewById<TextView>(Resource.Id.txtCCCli).Text = TZ.TXT_RAZAO_SOCIAL().ToUpper() + ": " + item.RazaoSocial;
            view.FindViewById<TextView>(Resource.Id.txtCCPedido).Text = TZ.TXT_CONSULTACOMISSAO_NPEDIDO().ToUpper() + ": " + item.NumeroPedido;
            // A null due date leaves the value empty after the label.
            view.FindViewById<TextView>(Resource.Id.txtCCVenc).Text = TZ.TXT_VENCIMENTO().ToUpper() + ": " + (item.DataVencimento != null ? item.DataVencimento.Value.ToShortDateString() : "");
            // Days overdue is printed as the number formats, with no sign or unit added.
            view.FindViewById<TextView>(Resource.Id.txtCCDias).Text = string.Format("{0}: {1}", TZ.TXT_CONSULTACOMISSAO_DIASATRASO().ToUpper(), item.DiasAtrasoVencimentoParcela);
            // Each money line is the uppercased label, a colon, the prefix, a space, then the
            // value in "{0:F<n>}" with n from QtdCasasDecimais.
            view.FindViewById<TextView>(Resource.Id.txtCCTotalNF).Text = TZ.TXT_CONSULTACOMISSA_VALORNF().ToUpper() + ": " + MoedaPadrao.Prefixo + " " + string.Format("{0:F" + QtdCasasDecimais.ToString() + "}", item.ValorNotaFiscal);
            // Only the installment word is uppercased here; the first translated text is used as
            // returned.
            view.FindViewById<TextView>(Resource.Id.txtCCValorParc).Text = TZ.TXT_VALOR() + " " + TZ.TXT_PARCELA().ToUpper() + ": " + MoedaPadrao.Prefixo + " " + string.Format("{0:F" + QtdCasasDecimais.ToString() + "}", item.ValorParcela);
            view.FindViewById<TextView>(Resource.Id.txtCCBase).Text = TZ.TXT_CONSULTACOMISSAO_BASECOMISSAO().ToUpper() + ": " + MoedaPadrao.Prefixo + " " + string.Format("{0:F" + QtdCasasDecimais.ToString() + "}", item.BaseComissao);
            view.FindViewById<TextView>(Resource.Id.txtCCDevol).Text = TZ.TXT_CONSULTACOMISSAO_DEVOLUCOES().ToUpper() + ": " + MoedaPadrao.Prefixo + " " + string.Format("{0:F" + QtdCasasDecimais.ToString() + "}", item.ValorDevolucao);
            view.FindViewById<TextView>(Resource.Id.txtCCReceb).Text = TZ.TXT_CONSULTACOMISSAO_RECEBIMENTOS().ToUpper() + ": " + MoedaPadrao.Prefixo + " " + string.Format("{0:F" + QtdCasasDecimais.ToString() + "}", item.ValorRecebimento);
            // The commission label and its value are separate TextViews, so the green colour
            // touches only the value.
            view.FindViewById<TextView>(Resource.Id.txtCCComisAtingido).Text = TZ.TXT_COMISSAO().ToUpper() + ": ";
            view.FindViewById<TextView>(Resource.Id.txtCCComisAtingidoValor).Text = MoedaPadrao.Prefixo + " " + string.Format("{0:F" + QtdCasasDecimais.ToString() + "}", item.ValorComissao);
            // The same green, #639353, is used for the branch totals in ConsultaComissaoAdapter.
            view.FindViewById<TextView>(Resource.Id.txtCCComisAtingidoValor).SetTextColor(Android.Graphics.Color.ParseColor("#639353"));
            view.FindViewById<TextView>(Resource.Id.txtCCComisPrevista).Text = TZ.TXT_CONSULTACOMISSAO_COMISSAOPREVISTA().ToUpper() + ": ";
            view.FindViewById<TextView>(Resource.Id.txtCCComisPrevistaValor).Text = MoedaPadrao.Prefixo + " " + string.Format("{0:F" + QtdCasasDecimais.ToString() + "}", item.ValorPrevistoComissao);
            view.FindViewById<TextView>(Resource.Id.txtCCComisPrevistaValor).SetTextColor(Android.Graphics.Color.ParseColor("#639353"));

            // The filled row goes back to the inner ListView of the branch row that created this
            // adapter.
            return view;
        }
    }
}
