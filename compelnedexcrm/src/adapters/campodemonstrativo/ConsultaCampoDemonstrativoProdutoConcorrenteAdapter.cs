/*
 * Lists the CampoDemonstrativoProdutoConcorrente entries, one row each with product, Dose, its
 * stages, its registrant and a heading label. The heading defaults to TZ.TXT_PRODUTO(). On the
 * first bind it is replaced by the DescricaoNomenclatura of the Observacao6 nomenclature, loaded
 * for the configurador held in CampoDemonstrativoController.ConfiguradorCampoDemonstrativo, so
 * that configurador must already be set. Count and GetView read the adapter's own itens list,
 * which AddAll extends. Rows are recycled through a ViewHolder in Tag.
 */
using Android.Content;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities.campodemonstrativo;
using CRM.Entidades.entidades;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using Drarator.Commom;
using CRM.Entidades.enums;
using CRM.Regras.regras;

namespace com.pelnedex.crm.adapters.campodemonstrativo
{
    internal class ConsultaCampoDemonstrativoProdutoConcorrenteAdapter : ArrayAdapter<CampoDemonstrativoProdutoConcorrente>
    {

        ConsultaCampoDemonstrativoProdutoConcorrenteActivity context;
        List<CampoDemonstrativoProdutoConcorrente> itens { get; set; }
        /// <summary>
        /// Heading shown on every row, starting as the default product text.
        /// </summary>
        string Titulo_ProdutoBlocoConcorrentes = TZ.TXT_PRODUTO();
        /// <summary>
        /// Nomenclature cache, filled on the first bind.
        /// </summary>
        List<ConfiguradorCampoDemonstrativoNomenclatura> _listNomenclatura = new List<ConfiguradorCampoDemonstrativoNomenclatura>();
        CampoDemonstrativoProdutoConcorrente GetEstagioFabricante;

        public ConsultaCampoDemonstrativoProdutoConcorrenteAdapter(ConsultaCampoDemonstrativoProdutoConcorrenteActivity context, List<CampoDemonstrativoProdutoConcorrente> list) : base(context, Android.Resource.Layout.SimpleSpinnerItem, list)
        {
            this.context = context;
            itens = list;
        }

        public override void AddAll(ICollection collection)
        {
            base.AddAll(collection);
            // Keeps itens in step with the base adapter, because only itens is counted and bound.
            itens.AddRange(collection.Cast<CampoDemonstrativoProdutoConcorrente>());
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

            // Loads only while the cache is empty. An empty result leaves it empty, so the load
            // repeats on each later bind.
            if (_listNomenclatura.Count == 0)
            {
                _listNomenclatura = new ConfiguradorCampoDemonstrativoNomenclaturaBO().GetListPorConfigurador(CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.IDConfiguradorCampoDemonstrativo);

                if (_listNomenclatura != null && _listNomenclatura.Count > 0)
                {
                    // When any entry has Nomenclatura Observacao6, the first such entry's
                    // DescricaoNomenclatura becomes the heading. Otherwise it keeps the default.
                    foreach (var item2 in _listNomenclatura)
                    {
                        if (_listNomenclatura.Any(x => x.Nomenclatura == CampoDemonstrativoNomenclatura.Observacao6))
                        {
                            if (_listNomenclatura.Any(x => x.Nomenclatura == CampoDemonstrativoNomenclatura.Observacao6))
                                Titulo_ProdutoBlocoConcorrentes = _listNomenclatura.Where(x => x.Nomenclatura == CampoDemonstrativoNomenclatura.Observacao6).First().DescricaoNomenclatura;
                            else
                                Titulo_ProdutoBlocoConcorrentes = TZ.TXT_PRODUTO();
                        }
                    }
                }
            }


            if (convertView == null)
            { //Check to see if the View is null (if a formerly occurrence is in the desired position,
              //we call it to be convertView because it is probably going to be converted for use in this new occurrence).

                holder = new ViewHolder();
        
                // Inflated without attaching to a parent, since the list attaches the row.
                convertView = LayoutInflater.From(context).Inflate(Resource.Layout.campodemonstrativo_produto_concorrente_item, null, false);

                holder.ovTXT_Produto = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Produto);
                holder.ovTXT_Dose = convertView?.FindViewById<TextView>(Resource.Id.ovTXT_Dose);
                holder.ovTXT_Estagio = convertView?.FindViewById<TextView>(Resource.Id.ovTXT_Estagio);
                holder.ovTXT_Fribrante = convertView?.FindViewById<TextView>(Resource.Id.ovTXT_Fribrante);
                holder.ovLBL_Produto = convertView?.FindViewById<TextView>(Resource.Id.ovLBL_Produto);
                convertView.Tag = holder; //When view is inflated, you place the views in the holder 

            }
            else // View isn't new, already got all views so no need to inflate
            {
                holder = (ViewHolder)convertView.Tag;

            }

            // Falls back to the raw Produto text when no ProdutoEntidade is linked.
            holder.ovTXT_Produto.Text = item.ProdutoEntidade?.Descricao ?? item.Produto;
            // A null Dose sets a null text, clearing any value from a recycled row.
            holder.ovTXT_Dose.Text = item.Dose?.ToNumero() ?? null;

            // Stage descriptions are joined with " - " in list order, so stages V4 and R1 show as
            // "V4 - R1", and an empty ListEstagio gives an empty text.
            holder.ovTXT_Estagio.Text = string.Join(" - ", item.ListEstagio.Select(x => x.Descricao).ToList());

            // Uses the linked RegistranteEntidade description, or DESCRICAO_REGISTRANTE when none
            // is linked.
            holder.ovTXT_Fribrante.Text = item.RegistranteEntidade?.Descricao ?? item.DESCRICAO_REGISTRANTE;
            // Every row shows the same heading.
            holder.ovLBL_Produto.Text = Titulo_ProdutoBlocoConcorrentes;

            return convertView;
        }


        /// <summary>
        /// Derives from Java.Lang.Object so it can be kept in View.Tag.
        /// </summary>
        class ViewHolder : Java.Lang.Object
        {


            public TextView ovTXT_Produto;
            public TextView ovTXT_Dose;
            public TextView ovTXT_Estagio;
            public TextView ovTXT_Fribrante;
            public TextView ovLBL_Produto;

        }
    }
}
