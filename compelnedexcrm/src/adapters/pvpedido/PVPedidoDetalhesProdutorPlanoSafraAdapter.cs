/*
 * Shows crop plans as an expandable list, one group per plan, each with one child that is the same
 * plan. The constructor pairs each plan with a one-item list, so every group has exactly one
 * child. The group header shows a label and the plan's description. The child row shows the
 * description and the plan's area formatted by ToNumero. Group ids are 1-based positions and child
 * ids come from IDPlanoSafra.
 */
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.utils;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using Drarator.Commom;

namespace com.pelnedex.crm.adapters.pvpedido
{
    class PVPedidoDetalhesProdutorPlanoSafraAdapter : BaseExpandableListAdapter
    {
        Activity context;
        List<PlanoSafra> listPlanoSafra { get; set; }
        List<PVPedidoDetalhesProdutorPlanoSafraLista> pvPedidoContainerPlanoSafraLista { get; set; }

        public PVPedidoDetalhesProdutorPlanoSafraAdapter(Activity context, List<PlanoSafra> listPropriedades)
        {
            this.context = context;
            // Keeps the caller's list reference; GroupCount comes from the wrapper list built
            // next, so items added to the caller's list later do not add groups.
            this.listPlanoSafra = listPropriedades;

            // Select keeps the input order, so wrapper position N and listPlanoSafra position N
            // refer to the same plan.
            this.pvPedidoContainerPlanoSafraLista = this.listPlanoSafra.Select(s => new PVPedidoDetalhesProdutorPlanoSafraLista()
            {
                planoSafra = s,
                ListPlanoSafra = new List<PlanoSafra>() { s }
            }).ToList();
        }

        public override int GroupCount => this.pvPedidoContainerPlanoSafraLista.Count;

        public override bool HasStableIds => true;

        public override Java.Lang.Object GetChild(int groupPosition, int childPosition)
        {
            return new JavaObject<PlanoSafra>(this.pvPedidoContainerPlanoSafraLista[groupPosition].ListPlanoSafra[childPosition]);
        }

        public override long GetChildId(int groupPosition, int childPosition)
        {
            // Child id is the plan's own id; since each group holds one plan, two groups share a
            // child id only if their plans share IDPlanoSafra.
            return this.pvPedidoContainerPlanoSafraLista[groupPosition].ListPlanoSafra[childPosition].IDPlanoSafra;
        }

        public override int GetChildrenCount(int groupPosition)
        {
            // Always 1 for every group, given the one-item lists built in the constructor.
            return this.pvPedidoContainerPlanoSafraLista[groupPosition].ListPlanoSafra.Count;
        }

        public override View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent)
        {
            var obj = this.pvPedidoContainerPlanoSafraLista[groupPosition].ListPlanoSafra[childPosition];

            ViewHolder vh;
            // Inflate and cache the four TextViews once, then reuse them through Tag when the row
            // is recycled.
            if (convertView == null)
            {
                vh = new ViewHolder();
                convertView = LayoutInflater.From(this.context).Inflate(Resource.Layout.pvpedido_detalhes_produtor_plano_safra_info, null);
                vh.ovTXT_Safra = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Safra);
                vh.ovTXT_ValorSafra = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorPlanoSafra);
                vh.ovTXT_AreaPlanoSafra = convertView.FindViewById<TextView>(Resource.Id.ovTXT_AreaPlanoSafra);
                vh.ovTXT_ValorArea = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorArea);
                convertView.Tag = vh;
            }
            else
                vh = (ViewHolder)convertView.Tag;

            // Label text is set on every bind because recycled rows may have been used for any
            // group.
            vh.ovTXT_Safra.Text = TZ.TXT_PLANO_SAFRA();
            vh.ovTXT_ValorSafra.Text = obj.SafraDescricao;
            vh.ovTXT_AreaPlanoSafra.Text = TZ.TXT_AREA_DO_PLANO_SAFRA();
            vh.ovTXT_ValorArea.Text = obj.Area.ToNumero();

            return convertView;
        }

        public override Java.Lang.Object GetGroup(int groupPosition)
        {
            // Reads the plan directly by position from the stored list.
            return new JavaObject<PlanoSafra>(this.listPlanoSafra.ElementAt(groupPosition));
        }

        public override long GetGroupId(int groupPosition)
        {
            // 1-based position, e.g. group 0 gets id 1, which stays stable while the group list is
            // unchanged.
            return (groupPosition + 1);
        }

        public override View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent)
        {
            // Indexed straight from listPlanoSafra, which lines up with the wrapper list built by
            // Select.
            var obj = this.listPlanoSafra[groupPosition];

            ViewHolderPVPedido vh;
            if (convertView == null)
            {
                vh = new ViewHolderPVPedido();
                convertView = LayoutInflater.From(this.context).Inflate(Resource.Layout.pvpedido_detalhes_produtor_plano_safra_header, null);
                vh.ovTXT_PlanoSafraCabecalho = convertView.FindViewById<TextView>(Resource.Id.ovTXT_PlanoSafraCabecalho);
                vh.ovTXT_ValorPlanoSafraCabecalho = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorPlanoSafraCabecalho);
                convertView.Tag = vh;
            }
            else
                vh = (ViewHolderPVPedido)convertView.Tag;
            vh.ovTXT_ValorPlanoSafraCabecalho.Text = obj.SafraDescricao;
            // Label ends with a colon and space so it reads as a prefix to the description in the
            // other TextView.
            vh.ovTXT_PlanoSafraCabecalho.Text = TZ.TXT_PLANO_SAFRA() + ": ";

            return convertView;
        }

        public override bool IsChildSelectable(int groupPosition, int childPosition)
        {
            return true;
        }

        /// <summary>
        /// Holds the child row's TextViews; derives from Java.Lang.Object so it can sit in
        /// View.Tag.
        /// </summary>
        internal class ViewHolder : Java.Lang.Object
        {
            internal TextView ovTXT_Safra;
            internal TextView ovTXT_AreaPlanoSafra;
            internal TextView ovTXT_ValorSafra;
            internal TextView ovTXT_ValorArea;
        }

        internal class ViewHolderPVPedido : Java.Lang.Object
        {
            internal TextView ovTXT_PlanoSafraCabecalho;
            internal TextView ovTXT_ValorPlanoSafraCabecalho;
        }
    }

    /// <summary>
    /// Wraps one plan with the list used as its children.
    /// </summary>
    public class PVPedidoDetalhesProdutorPlanoSafraLista
    {
        public PlanoSafra planoSafra { get; set; }
        public List<PlanoSafra> ListPlanoSafra { get; set; }
    }
}
