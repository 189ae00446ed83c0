/*
 * Lists the CampoDemonstrativoProduto entries, one row each with product, Dose, Quantidade,
 * NumeroAplicacao and a heading label. The heading defaults to TZ.TXT_PRODUTO(). On the first bind
 * it is replaced by the DescricaoNomenclatura of the Observacao5 nomenclature, taken from the
 * configurador currently held in CampoDemonstrativoController.ConfiguradorCampoDemonstrativo, so
 * that configurador must be set before the list is shown. Count and GetView read the adapter's own
 * itens list, which AddAll extends, and rows are recycled through a ViewHolder in Tag.
 */
using Android.Content;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities.campodemonstrativo;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras.regras;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using Drarator.Commom;

namespace com.pelnedex.crm.adapters.campodemonstrativo
{
    internal class ConsultaCampoDemonstrativoProdutoAdapter : ArrayAdapter<CampoDemonstrativoProduto>
    {

        ConsultaCampoDemonstrativoProdutoActivity context;
        List<CampoDemonstrativoProduto> itens { get; set; }
        /// <summary>
        /// Heading shown on every row. It starts as the default text and may be replaced once the
        /// nomenclatures are loaded.
        /// </summary>
        string Titulo_ProdutoBlocoProdutos = TZ.TXT_PRODUTO();
        /// <summary>
        /// Nomenclature cache, empty until the first GetView fills it.
        /// </summary>
        List<ConfiguradorCampoDemonstrativoNomenclatura> _listNomenclatura = new List<ConfiguradorCampoDemonstrativoNomenclatura>();

        public ConsultaCampoDemonstrativoProdutoAdapter(ConsultaCampoDemonstrativoProdutoActivity context, List<CampoDemonstrativoProduto> list) : base(context, Android.Resource.Layout.SimpleSpinnerItem, list)
        {
            this.context = context;
            itens = list;
        }

        public override void AddAll(ICollection collection)
        {
            base.AddAll(collection);
            // Count and GetView read only itens, so new entries are appended there as well as to
            // the base adapter.
            itens.AddRange(collection.Cast<CampoDemonstrativoProduto>());
        }

        public override int Count
        {

            get
            {
                return itens.Count;
            }
        }

        public override long GetItemId(int position)
        {
            // The position is the row id.
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {


            var item = itens[position];
            ViewHolder holder;

            // The load runs only while the cache is empty. If the configurador has no
            // nomenclatures, the query runs again on every later bind.
            if (_listNomenclatura.Count == 0)
            {
                _listNomenclatura = new ConfiguradorCampoDemonstrativoNomenclaturaBO().GetListPorConfigurador(CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.IDConfiguradorCampoDemonstrativo);

                if (_listNomenclatura != null && _listNomenclatura.Count > 0)
                {
                    // When any entry has Nomenclatura Observacao5, the first such entry's
                    // DescricaoNomenclatura becomes the heading. Otherwise the default heading
                    // stays.
                    foreach (var item2 in _listNomenclatura)
                    {
                        if (_listNomenclatura.Any(x => x.Nomenclatura == CampoDemonstrativoNomenclatura.Observacao5))
                        {
                            if (_listNomenclatura.Any(x => x.Nomenclatura == CampoDemonstrativoNomenclatura.Observacao5))
                                Titulo_ProdutoBlocoProdutos = _listNomenclatura.Where(x => x.Nomenclatura == CampoDemonstrativoNomenclatura.Observacao5).First().DescricaoNomenclatura;
                            else
                                Titulo_ProdutoBlocoProdutos = TZ.TXT_PRODUTO();
                        }
                    }
                }
            }


            if (convertView == null)
            { //Check to see if the View is null (if a formerly occurrence is in the desired position,
              //we call it to be convertView because it is probably going to be converted for use in this new occurrence).

                holder = new ViewHolder();
        
                // Inflates without attaching to a parent, since the list attaches the row itself.
                convertView = LayoutInflater.From(context).Inflate(Resource.Layout.campodemonstrativo_produto_item, null, false);

                holder.ovTXT_Produto = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Produto);
                holder.ovTXT_Dose = convertView?.FindViewById<TextView>(Resource.Id.ovTXT_Dose);
                holder.ovTXT_Quantidade = convertView?.FindViewById<TextView>(Resource.Id.ovTXT_Quantidade);
                holder.ovTXT_NumeroAplicacao = convertView?.FindViewById<TextView>(Resource.Id.ovTXT_NumeroAplicacao);
                holder.ovLBL_Produto = convertView?.FindViewById<TextView>(Resource.Id.ovLBL_Produto);
                convertView.Tag = holder; //When view is inflated, you place the views in the holder 

            }
            else // View isn't new, already got all views so no need to inflate
            {
                holder = (ViewHolder)convertView.Tag;

            }

            // Falls back to the raw Produto text when no ProdutoEntidade is linked.
            holder.ovTXT_Produto.Text = item.ProdutoEntidade?.Descricao ?? item.Produto;
            // A null Dose sets the text to null, which also clears any value left in a recycled
            // row.
            holder.ovTXT_Dose.Text = item.Dose?.ToNumero() ?? null;
            // N2 shows two decimals, e.g. 12.5 as 12.50. Null values clear the field.
            holder.ovTXT_Quantidade.Text = item.Quantidade?.ToString("N2") ?? null;
            holder.ovTXT_NumeroAplicacao.Text = item.NumeroAplicacao?.ToString("N2") ?? null;
            // Every row shows the same heading, taken from the cached nomenclature.
            holder.ovLBL_Produto.Text = Titulo_ProdutoBlocoProdutos;

            return convertView;
        }


        /// <summary>
        /// Derives from Java.Lang.Object so it fits in View.Tag.
        /// </summary>
        class ViewHolder : Java.Lang.Object
        {


            public TextView ovTXT_Produto;
            public TextView ovTXT_Dose;
            public TextView ovTXT_Quantidade;
            public TextView ovTXT_NumeroAplicacao;
            public TextView ovLBL_Produto;

        }
    }
}
