/*
 * Feeds an expandable list of planting plans, where each Plantiocolheita record becomes one group
 * header and also the single child under that header. The constructor wraps every record in a
 * PVPedidoDetalhesProdutorPlanoPlantioLista container in the same order. Group count and the child
 * methods read those containers, while GetGroup and GetGroupView index the original list directly.
 * The two lists line up only because of that one-to-one build, so the source list must not change
 * after construction. Group headers show the harvest description, and each child shows it again
 * together with the planted area.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.entidades;
using CRM.Regras.regras;
using System;
using System.Collections.Generic;
using System.Linq;
using Drarator.Commom;

namespace com.pelnedex.crm.adapters.pvpedido
{
    class PVPedidoDetalhesProdutorPlanoPlantioAdapter : BaseExpandableListAdapter
    {
        private readonly Activity context;
        private List<Plantiocolheita> listPlanoSafra { get; set; }
        private List<PVPedidoDetalhesProdutorPlanoPlantioLista> pvPedidoContainerPlanoSafraLista { get; set; }

        public PVPedidoDetalhesProdutorPlanoPlantioAdapter(Activity context, List<Plantiocolheita> listPropriedades)
        {
            this.context = context;

            this.listPlanoSafra = listPropriedades;

            // Select keeps order and produces exactly one container per record, so index i refers
            // to the same record in both lists. For example, three records give three groups, each
            // with one child.
            pvPedidoContainerPlanoSafraLista = listPlanoSafra.Select(s => new PVPedidoDetalhesProdutorPlanoPlantioLista()
            {
                //poulando o cabeçalho da lista
                propriedade = s,

                //populando os itens filhos
                ListPlantio = new List<Plantiocolheita>()
                {
                    s
                }
            }).ToList();
        }

        /// <summary>
        /// Taken from the containers, which are built only in the constructor, so later changes to
        /// the source list are not counted.
        /// </summary>
        public override int GroupCount
        {
            get { return pvPedidoContainerPlanoSafraLista.Count; }
        }

        /// <summary>
        /// Declares stable ids: child ids come from idplantiocolheita and group ids from the
        /// position.
        /// </summary>
        public override bool HasStableIds
        {
            get { return true; }
        }

        /// <summary>
        /// Wraps the record in JavaObject because the adapter API returns Java.Lang.Object; for the
        /// groups built here childPosition can only be 0.
        /// </summary>
        public override Java.Lang.Object GetChild(int groupPosition, int childPosition)
        {
            return new global::com.pelnedex.crm.utils.JavaObject<Plantiocolheita>(pvPedidoContainerPlanoSafraLista[groupPosition].ListPlantio[childPosition]);
        }

        /// <summary>
        /// Uses the record's own idplantiocolheita, so a record with id 57 has child id 57 whatever
        /// group it sits in.
        /// </summary>
        public override long GetChildId(int groupPosition, int childPosition)
        {
            return pvPedidoContainerPlanoSafraLista[groupPosition].ListPlantio[childPosition].idplantiocolheita;
        }

        /// <summary>
        /// This is 1 for every group the constructor builds.
        /// </summary>
        public override int GetChildrenCount(int groupPosition)
        {
            return pvPedidoContainerPlanoSafraLista[groupPosition].ListPlantio.Count;
        }

        /// <summary>
        /// New child rows are inflated once and their four text views cached in Tag, and recycled
        /// rows reuse that holder before every text is overwritten.
        /// </summary>
        public override View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent)
        {
            Plantiocolheita item = pvPedidoContainerPlanoSafraLista[groupPosition].ListPlantio[childPosition];
            ViewHolder holder = null;

            if (convertView == null)
            {
                holder = new PVPedidoDetalhesProdutorPlanoPlantioAdapter.ViewHolder();
                convertView = LayoutInflater.From(context).Inflate(Resource.Layout.PVPedidoDetalhesProdutorPlanoPlantioItem, null, false);

                holder.ovTXT_Safra = (TextView)convertView.FindViewById(Resource.Id.PVPEDIDODETALHESPRODUTORPLANOPLANTIOITEM_TXT_SAFRATITULO);
                holder.ovTXT_ValorSafra = (TextView)convertView.FindViewById(Resource.Id.PVPEDIDODETALHESPRODUTORPLANOPLANTIOITEM_TXT_SAFRAVALOR);
                holder.ovTXT_AreaPlanoSafra = (TextView)convertView.FindViewById(Resource.Id.PVPEDIDODETALHESPRODUTORPLANOPLANTIOITEM_TXT_AREAPLANOSAFRATITULO);
                holder.ovTXT_ValorArea = (TextView)convertView.FindViewById(Resource.Id.PVPEDIDODETALHESPRODUTORPLANOPLANTIOITEM_TXT_AREAPLANOSAFRAVALOR);
                convertView.Tag = holder;
            }
            else
            {
                holder = (ViewHolder)convertView.Tag;
            }

		    holder.ovTXT_Safra.Text = TZ.TXT_PLANTIO();
            // SafraEntidade is read without a null check, so every record shown must have it set.
            holder.ovTXT_ValorSafra.Text = item.SafraEntidade.Descricao;
            holder.ovTXT_AreaPlanoSafra.Text = TZ.TXT_AREA_PLANTIO();
            // ToNumero is called with its default arguments here.
            holder.ovTXT_ValorArea.Text = item.Area.ToNumero();

            return convertView;
        }

        public override Java.Lang.Object GetGroup(int groupPosition)
        {
            // ElementAt on a List returns the same element as the indexer used in GetGroupView.
            return new global::com.pelnedex.crm.utils.JavaObject<Plantiocolheita>(listPlanoSafra.ElementAt(groupPosition));
        }

        public override long GetGroupId(int groupPosition)
        {
            // Offset by one, so group 0 gets id 1 and group 3 gets id 4.
            return (groupPosition+1);
        }

        /// <summary>
        /// Header rows use a separate holder type and layout from the child rows, so a recycled
        /// convertView passed here must come from a group row, or the cast of Tag fails.
        /// </summary>
        public override View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent)
        {
            Plantiocolheita item = listPlanoSafra[groupPosition];
            ViewHolderPVPedido holder = null;

            if (convertView == null)
            {
                holder = new PVPedidoDetalhesProdutorPlanoPlantioAdapter.ViewHolderPVPedido();
                convertView = LayoutInflater.From(context).Inflate(Resource.Layout.PVPedidoDetalhesProdutorPlanoPlantioCabecalho, null, false);

                holder.ovTXT_PlanoSafraCabecalho = (TextView)convertView.FindViewById(Resource.Id.PVPEDIDODETALHESPRODUTORPLANOPLANTIOCABECALHO_TXT_PLANOSAFRATITULO);
                holder.ovTXT_ValorPlanoSafraCabecalho = (TextView)convertView.FindViewById(Resource.Id.PVPEDIDODETALHESPRODUTORPLANOPLANTIOCABECALHO_TXT_PLANOSAFRAVALOR);
                convertView.Tag = holder;
            }
            else
            {
                holder = (ViewHolderPVPedido)convertView.Tag;
            }

            // The header shows the same harvest description as its single child row.
            holder.ovTXT_ValorPlanoSafraCabecalho.Text = item.SafraEntidade.Descricao;

		    // ": " is appended here to separate the label from the value shown beside it.
		    holder.ovTXT_PlanoSafraCabecalho.Text = TZ.TXT_PLANTIO()  + ": ";
            return convertView;
        }

        /// <summary>
        /// Reports every child as selectable, so taps on children are passed to child-click
        /// handling.
        /// </summary>
        public override bool IsChildSelectable(int groupPosition, int childPosition)
        {
            return true;
        }

        /// <summary>
        /// Caches the four text views of a child row.
        /// </summary>
        internal class ViewHolder : Java.Lang.Object
        {
            internal TextView ovTXT_Safra;
            internal TextView ovTXT_AreaPlanoSafra;
            internal TextView ovTXT_ValorSafra;
            internal TextView ovTXT_ValorArea;
        }

        /// <summary>
        /// Caches the two text views of a group header row.
        /// </summary>
        internal class ViewHolderPVPedido : Java.Lang.Object
        {
            internal TextView ovTXT_PlanoSafraCabecalho;
            internal TextView ovTXT_ValorPlanoSafraCabecalho;
        }
    }

    /// <summary>
    /// Pairs a header record with the records listed under it; the adapter fills ListPlantio with a
    /// one-element list containing propriedade itself.
    /// </summary>
    public class PVPedidoDetalhesProdutorPlanoPlantioLista
    {
        public Plantiocolheita propriedade { get; set; }
        public List<Plantiocolheita> ListPlantio { get; set; }
    }

}
