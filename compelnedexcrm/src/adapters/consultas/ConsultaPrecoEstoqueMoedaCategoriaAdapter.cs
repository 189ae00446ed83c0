/*
 * Lists product stock per category, with available and physical balances in dollars and reais for
 * each row. The category label and its colour arrive packed in one string on the item. The band
 * behind the label is tinted only when the text, the colour and the category id are all present.
 * The branch name comes from the static query parameters of
 * ConsultaEstoqueUnidadeMedidaMoedaController, not from the item, so every row shows the same
 * branch.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities.consultas;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;

namespace com.pelnedex.crm.adapters.consultas
{
    public class ConsultaPrecoEstoqueMoedaCategoriaAdapter : BaseAdapter<ContainerBuscaEstoqueMoedaCategoria>
    {

        private Activity context;

        private List<ContainerBuscaEstoqueMoedaCategoria> items { get; set; }
        private int NumeroDeCasasDecimais { get; set; }

        public ConsultaPrecoEstoqueMoedaCategoriaAdapter(Activity context, List<ContainerBuscaEstoqueMoedaCategoria> list, int NumeroDeCasasDecimais)
        {
            this.context = context;
            this.items = list;
            this.NumeroDeCasasDecimais = NumeroDeCasasDecimais;
        }
        /// <summary>
        /// Count and the indexer both read items, the same list object the caller passed to the
        /// constructor.
        /// </summary>
        public override int Count => items.Count;

        public override ContainerBuscaEstoqueMoedaCategoria this[int position] => items[position];

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = this[position];

            convertView = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.listitem_consultaestoqueunimedmoeda, null);
            TextView categoriaTxt = convertView.FindViewById<TextView>(Resource.Id.OvTXTCategoria);
            LinearLayout categoriallay = convertView.FindViewById<LinearLayout>(Resource.Id.OVCORCATEGORIA);
            TextView produtoTxt = convertView.FindViewById<TextView>(Resource.Id.OvTXTProduto);
            TextView filialTxt = convertView.FindViewById<TextView>(Resource.Id.OvTXTFilial);
            TextView unidadeMedidaTxt = convertView.FindViewById<TextView>(Resource.Id.OvTXTUnidadeMedida);
            TextView saldoDisponivelDolar = convertView.FindViewById<TextView>(Resource.Id.OvTXTSaldoDisponivelDolar);
            TextView saldoDisponivelReal = convertView.FindViewById<TextView>(Resource.Id.OvTXTSaldoDisponivelReal);
            TextView saldoFisicoDolar = convertView.FindViewById<TextView>(Resource.Id.OvTXTSaldoFisicoDolar);
            TextView saldoFisicoReal = convertView.FindViewById<TextView>(Resource.Id.OvTXTSaldoFisicoReal);

            // CategoriaCorDescricao holds the colour before the "|" and the description after it.
            // For example, "#2E7D32|Seeds" tints the band with #2E7D32 and shows "Seeds". A null
            // string leaves both split and the label null.
            string[] split = item.CategoriaCorDescricao?.Split("|");
            categoriaTxt.Text = split?[1];

            // Every path that applies no colour tints the background transparent, so a reused view
            // never keeps the previous row's colour. Color.ParseColor runs only when the label,
            // the colour part and IDCategoriaProduto are all set.
            if (!string.IsNullOrEmpty(categoriaTxt.Text))
            {
                if (!string.IsNullOrEmpty(split?[0]))
                {
                    if (item.IDCategoriaProduto != null)
                    {
                        categoriallay.Background.SetTint(Color.ParseColor(split?[0]));
                    }
                    else
                    {
                        categoriallay.Background.SetTint(Color.Transparent);
                    }
                }
                else
                {
                    categoriallay.Background.SetTint(Color.Transparent);
                }
            }
            else
            {
                categoriallay.Background.SetTint(Color.Transparent);
            }

            produtoTxt.Text = item.Produto;
            // ConsultaEstoqueUnidadeMedidaMoedaController.parametros and its branch filter must be
            // set before the list is bound.
            filialTxt.Text = ConsultaEstoqueUnidadeMedidaMoedaController.parametros.FiltroFilialEntidade.Descricao;
            unidadeMedidaTxt.Text = item.UnidadeMedida;

            // F6 gives six fixed decimals with no group separators, so 1234.5 becomes
            // "1234.500000" with the culture's decimal mark. NumeroDeCasasDecimais is not used for
            // these balances.
            saldoDisponivelDolar.Text = item.SaldoDisponivelDolar.ToString("F6");
            saldoDisponivelReal.Text = item.SaldoDisponivelReal.ToString("F6");
            saldoFisicoDolar.Text = item.SaldoFisicoDolar.ToString("F6");
            saldoFisicoReal.Text = item.SaldoFisicoReal.ToString("F6");

            return convertView;
        }
    }
}
