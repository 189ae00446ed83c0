/*
 * Fills list rows from title-summary containers, each row pairing ten captions with values: six
 * title counts, the two balances SaldoDeTitulosAReceber and SaldoDeTitulosVencidos, and
 * MaiorAntecipacao and MaiorAtrasoDeTitulo. Like the other detail adapters, it keeps the caller's
 * list in items, reads the currency symbol once at construction from PVPedidoController.pvPedido,
 * and answers Count and GetView from items. Only the two balances carry the currency symbol; the
 * counts and the two largest-figure fields are shown bare.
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
    class PVPedidoDetalhesProdutorTituloAdapter : ArrayAdapter<ContainerPVPedidoDetalheProdutorTitulos>
    {
        Activity context;
        private List<ContainerPVPedidoDetalheProdutorTitulos> items { get; set; }

        /// <summary>
        /// Currency symbol for the two balance fields only; it is read once at construction, so
        /// later currency changes are not reflected.
        /// </summary>
        private string prefixo;

        public PVPedidoDetalhesProdutorTituloAdapter(Activity context, List<ContainerPVPedidoDetalheProdutorTitulos> list) : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            items = list;
            // A null pvPedido or PVMoedaEntidade throws here, so the order must be loaded before
            // this adapter is built.
            prefixo = PVPedidoController.pvPedido.PVMoedaEntidade.Simbolo;
        }

        /// <summary>
        /// Count and GetView read items, so new rows must be added to it as well as to the base;
        /// each element is cast to the container type and any other type throws
        /// InvalidCastException.
        /// </summary>
        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            items.AddRange(collection.Cast<ContainerPVPedidoDetalheProdutorTitulos>());
        }

        public override int Count
        {
            get { return items.Count; }
        }

        public override long GetItemId(int position)
        {
            // Ids equal positions and shift when earlier rows change.
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var obj = items[position];
            var view = convertView;

            // A recycled row is reused; LineSpaceForeignTitles is inflated only when none is
            // offered, and every field below is reassigned so no earlier item's values remain.
            view = view ?? context.LayoutInflater.Inflate(Resource.Layout.LineSpaceForeignTitles, null);

            var viewTitulosAntecipados = view.FindViewById<TextView>(Resource.Id.line_space_foreign_titles_Titulos_Antecipados);
            var dataTitulosAntecipados = view.FindViewById<TextView>(Resource.Id.line_space_foreign_titles_txt_Titulos_Antecipados);
            var viewTitulosAtrasados = view.FindViewById<TextView>(Resource.Id.line_space_foreign_titles_Titulos_Atrasados);
            var dataTitulosAtrasados = view.FindViewById<TextView>(Resource.Id.line_space_foreign_titles_txt_Titulos_Atrasados);
            var viewTitulosPontuais = view.FindViewById<TextView>(Resource.Id.line_space_foreign_titles_Titulos_Pontuais);
            var dataTitulosPontuais = view.FindViewById<TextView>(Resource.Id.line_space_foreign_titles_txt_Titulos_Pontuais);
            var viewTitulosPendentes = view.FindViewById<TextView>(Resource.Id.line_space_foreign_titles_Titulos_Pendentes);
            var dataTitulosPendentes = view.FindViewById<TextView>(Resource.Id.line_space_foreign_titles_txt_Titulos_Pendentes);
            var viewTitulosVencidos = view.FindViewById<TextView>(Resource.Id.line_space_foreign_titles_Titulos_Vencidos);
            var dataTitulosVencidos = view.FindViewById<TextView>(Resource.Id.line_space_foreign_titles_txt_Titulos_Vencidos);
            var viewTitulosDevolvidos = view.FindViewById<TextView>(Resource.Id.line_space_foreign_titles_Titulos_Devolvidos);
            var dataTitulosDevolvidos = view.FindViewById<TextView>(Resource.Id.line_space_foreign_titles_txt_Titulos_Devolvidos);
            var viewSaldoReceber = view.FindViewById<TextView>(Resource.Id.line_space_foreign_titles_Saldo_Receber);
            var dataSaldoReceber = view.FindViewById<TextView>(Resource.Id.line_space_foreign_titles_txt_Saldo_Receber);
            var viewSaldoVencido = view.FindViewById<TextView>(Resource.Id.line_space_foreign_titles_Saldo_Vencido);
            var dataSaldoVencido = view.FindViewById<TextView>(Resource.Id.line_space_foreign_titles_txt_Saldo_Vencido);
            var viewMaiorAntecipacao = view.FindViewById<TextView>(Resource.Id.line_space_foreign_titles_Antecipacao_Maior);
            var dataMaiorAntecipacao = view.FindViewById<TextView>(Resource.Id.line_space_foreign_titles_txt_Antecipacao_Maior);
            var viewAtrasoMaior = view.FindViewById<TextView>(Resource.Id.line_space_foreign_titles_Atraso_Maior);
            var dataAtrasoMaior = view.FindViewById<TextView>(Resource.Id.line_space_foreign_titles_txt_Atraso_Maior);
            
            viewTitulosAntecipados.Text = TZ.TXT_ANTECIPADOS() + ": ";
            // Counts are printed as plain numbers with no symbol: NumeroTitulosAtrasados 3 gives
            // "3" and null gives "0".
            dataTitulosAntecipados.Text = (obj.NumeroTitulosAntecipados != null ? obj.NumeroTitulosAntecipados.ToString() : "0")??"";
            viewTitulosAtrasados.Text = TZ.TXT_ATRASADOS() + ": ";
            dataTitulosAtrasados.Text = (obj.NumeroTitulosAtrasados != null ? obj.NumeroTitulosAtrasados.ToString() : "0")??"";
            viewTitulosPontuais.Text = TZ.TXT_PONTUAIS() + ": ";
            dataTitulosPontuais.Text = (obj.NumeroTitulosPontuais != null ? obj.NumeroTitulosPontuais.ToString() : "0")??"";
            viewTitulosPendentes.Text = TZ.TXT_TRDZ_PENDENTES() + ": ";
            dataTitulosPendentes.Text = (obj.NumeroTitulosPendentes != null ? obj.NumeroTitulosPendentes.ToString() : "0")??"";
            viewTitulosVencidos.Text = TZ.TXT_VENCIDOS() + ": ";
            dataTitulosVencidos.Text = (obj.NumeroTitulosVencidos != null ? obj.NumeroTitulosVencidos.ToString() : "0")??"";
            // The NumeroTitulosDevolvidos count is shown under the TXT_CHEQUES_DEVOLVIDOS caption.
            viewTitulosDevolvidos.Text = TZ.TXT_CHEQUES_DEVOLVIDOS() + ": ";
            dataTitulosDevolvidos.Text = (obj.NumeroTitulosDevolvidos != null ? obj.NumeroTitulosDevolvidos.ToString() : "0")??"";
            viewSaldoReceber.Text = TZ.TXT_SALDO_RECEBER() + ": ";
            // Balances get the symbol and a space before the ToNumero result, or before "0" when
            // null, e.g. "$ 0".
            dataSaldoReceber.Text = prefixo +" "+(obj.SaldoDeTitulosAReceber != null ? obj.SaldoDeTitulosAReceber.ToNumero(null,false,false) : "0");
            viewSaldoVencido.Text = TZ.TXT_SALDO_VENCIDO() + ": ";
            dataSaldoVencido.Text = prefixo+" "+(obj.SaldoDeTitulosVencidos != null ? obj.SaldoDeTitulosVencidos.ToNumero(null,false,false) : "0");
            viewMaiorAntecipacao.Text = TZ.TXT_ANTECIPACAO_MAIOR() + ": ";
            // These two figures go through ToNumero like the balances but carry no currency
            // symbol; null shows as "0".
            dataMaiorAntecipacao.Text = (obj.MaiorAntecipacao != null ? obj.MaiorAntecipacao.ToNumero(null,false,false) : "0")??"";
            viewAtrasoMaior.Text = TZ.TXT_ATRASO_MAIOR() + ": ";
            dataAtrasoMaior.Text = (obj.MaiorAtrasoDeTitulo != null ? obj.MaiorAtrasoDeTitulo.ToNumero(null,false,false) : "0")??"";

            return view;
        }


    }
}
