/*
 * Shows a producer's history as an expandable list with two fixed groups: delivered production
 * first, then acquired inputs. The constructor wraps each source list as the single child of its
 * group. The list's runtime element type picks the group header text, the child id and the nested
 * adapter. Each child row holds its own ListView, filled with a new per-list adapter and paired
 * with an empty-state layout that shows when that list has no rows.
 */
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.utils;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using Drarator.Commom;

namespace com.pelnedex.crm.adapters.pvpedido
{
    class PVPedidoDetalhesProdutorHistoricoAdapter : BaseExpandableListAdapter
    {
        /// <summary>
        /// Used both to inflate layouts and to marshal adapter assignment onto the UI thread.
        /// </summary>
        Activity context;
        /// <summary>
        /// Holds the two container lists in fixed order; GetGroupView reads headers from here by
        /// position, so the order must match the wrapper list below.
        /// </summary>
        List<dynamic> listExpandableList { get; set; }
        /// <summary>
        /// One wrapper per group, built by Select in the same order as listExpandableList, each
        /// wrapping its whole source list as one child.
        /// </summary>
        List<PVPedidoDetalhesProdutorHistoricoLista> pvPedidoDetalhesProdutorHistoricoLista { get; set; }

        public PVPedidoDetalhesProdutorHistoricoAdapter(Activity context, ContainerPVPedidoDetalheProdutor container)
        {
            this.context = context;
            this.listExpandableList = new List<dynamic>()
            {
                container.listProducaoEntregue,
                container.listInsumoAdquirido
            };

            this.pvPedidoDetalhesProdutorHistoricoLista = this.listExpandableList.Select(s => new PVPedidoDetalhesProdutorHistoricoLista()
            {
                propriedade = s,
                ListData = new List<object>()
                {
                    s
                }
            }).ToList();
        }

        /// <summary>
        /// Always 2, because the constructor always adds exactly two lists.
        /// </summary>
        public override int GroupCount => this.pvPedidoDetalhesProdutorHistoricoLista.Count;

        public override bool HasStableIds => true;

        public override Java.Lang.Object GetChild(int groupPosition, int childPosition)
        {
            // The child is a whole list, wrapped in JavaObject typed by its runtime list type so
            // it can be handed across as a Java object.
            var obj = this.pvPedidoDetalhesProdutorHistoricoLista[groupPosition].ListData[childPosition];

            if (obj is List<ContainerPVPedidoDetalheProdutorProducaoEntregue>)
                return new JavaObject<List<ContainerPVPedidoDetalheProdutorProducaoEntregue>>((List<ContainerPVPedidoDetalheProdutorProducaoEntregue>)obj);
            else if (obj is List<ContainerPVPedidoDetalheProdutorInsumoAdquirido>)
                return new JavaObject<List<ContainerPVPedidoDetalheProdutorInsumoAdquirido>>((List<ContainerPVPedidoDetalheProdutorInsumoAdquirido>)obj);
            return new JavaObject<List<object>>((List<object>)obj);
        }

        /// <summary>
        /// Ids follow the list type: 1 for delivered production, 2 for acquired inputs, 3 for
        /// anything else; with one child per group this keeps child ids distinct across the two
        /// groups.
        /// </summary>
        public override long GetChildId(int groupPosition, int childPosition)
        {
            var obj = this.pvPedidoDetalhesProdutorHistoricoLista[groupPosition].ListData[childPosition];

            if (obj is List<ContainerPVPedidoDetalheProdutorProducaoEntregue>)
                return 1;
            else if (obj is List<ContainerPVPedidoDetalheProdutorInsumoAdquirido>)
                return 2;
            return 3;
        }

        public override int GetChildrenCount(int groupPosition)
        {
            // Always 1, since each group's ListData holds only its source list.
            return this.pvPedidoDetalhesProdutorHistoricoLista[groupPosition].ListData.Count;
        }

        public override View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent)
        {
            ViewHolder vh;
            var obj = this.pvPedidoDetalhesProdutorHistoricoLista[groupPosition].ListData[childPosition];

            // Recycled rows reuse the ViewHolder stored in Tag, which avoids repeated FindViewById
            // lookups.
            if (convertView == null)
            {
                vh = new ViewHolder();
                convertView = LayoutInflater.From(this.context).Inflate(Resource.Layout.pvpedido_detalhes_produtor_historico_safra_info, null);
                vh.ovLV_Historico = convertView.FindViewById<ListView>(Resource.Id.ovLV_Historico);
                vh.ovLinearLayout_empty = convertView.FindViewById<LinearLayout>(Resource.Id.layoutEmpty);
                convertView.Tag = vh;
            }
            else
                vh = (ViewHolder)convertView.Tag;

            // A fresh nested adapter is created on every call, so rebinding a recycled row
            // replaces whatever list it showed before.
            if (obj is List<ContainerPVPedidoDetalheProdutorProducaoEntregue>)
            {
                PVPedidoDetalhesProdutorProducaoEntregueAdapter adapterProducaoEntregue = new PVPedidoDetalhesProdutorProducaoEntregueAdapter(this.context, (List<ContainerPVPedidoDetalheProdutorProducaoEntregue>)obj);
                // Activity.RunOnUiThread runs the action at once when already on the UI thread.
                // The empty layout is hidden when the nested adapter has rows and shown when it
                // has none, e.g. an empty delivery list gives Count 0 and a visible empty layout.
                this.context.RunOnUiThread(() =>
                {
                    vh.ovLV_Historico.Adapter = adapterProducaoEntregue;

                    if (vh.ovLV_Historico.Adapter.Count > 0)
                        vh.ovLinearLayout_empty.Visibility = ViewStates.Gone;
                    else
                        vh.ovLinearLayout_empty.Visibility = ViewStates.Visible;
                });
            }
            else if (obj is List<ContainerPVPedidoDetalheProdutorInsumoAdquirido>)
            {
                PVPedidoDetalhesProdutorInsumoAdquiridoAdapter adapterInsumoAdiquirido = new PVPedidoDetalhesProdutorInsumoAdquiridoAdapter(this.context, (List<ContainerPVPedidoDetalheProdutorInsumoAdquirido>)obj);
                this.context.RunOnUiThread(() =>
                {
                    vh.ovLV_Historico.Adapter = adapterInsumoAdiquirido;

                    if (vh.ovLV_Historico.Adapter.Count > 0)
                        vh.ovLinearLayout_empty.Visibility = ViewStates.Gone;
                    else
                        vh.ovLinearLayout_empty.Visibility = ViewStates.Visible;
                });
            }

            return convertView;
        }

        public override Java.Lang.Object GetGroup(int groupPosition)
        {
            return new JavaObject<Propriedade>(this.listExpandableList.ElementAt(groupPosition + 1));
        }

        public override long GetGroupId(int groupPosition)
        {
            // Group ids are 1-based positions, stable because the group list is fixed at
            // construction.
            return (groupPosition + 1);
        }

        public override View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent)
        {
            // Read from listExpandableList rather than the wrapper list; both share the same
            // order, so the position selects the same list.
            object obj = this.listExpandableList[groupPosition];

            ViewHolderPVPedido vh;
            if (convertView == null)
            {
                vh = new ViewHolderPVPedido();
                convertView = LayoutInflater.From(this.context).Inflate(Resource.Layout.pvpedido_detalhes_produtor_historico_header, null);
                vh.ovTXT_HistoricoCabecalho = convertView.FindViewById<TextView>(Resource.Id.ovTXT_HistoricoCabecalho);
                convertView.Tag = vh;
            }
            else
                vh = (ViewHolderPVPedido)convertView.Tag;

            // If the list matches neither type, the header keeps the text of the recycled view or
            // the layout default.
            if (obj is List<ContainerPVPedidoDetalheProdutorProducaoEntregue>)
                vh.ovTXT_HistoricoCabecalho.Text = TZ.TXT_PRODUCAO_ENTREGUE();
            else if (obj is List<ContainerPVPedidoDetalheProdutorInsumoAdquirido>)
                vh.ovTXT_HistoricoCabecalho.Text = TZ.TXT_INSUMOS_ADQUIRIDOS();

            return convertView;
        }

        public override bool IsChildSelectable(int groupPosition, int childPosition)
        {
            return true;
        }

        /// <summary>
        /// Derives from Java.Lang.Object because View.Tag stores Java objects.
        /// </summary>
        internal class ViewHolder : Java.Lang.Object
        {
            internal ListView ovLV_Historico;
            internal LinearLayout ovLinearLayout_empty;
        }

        internal class ViewHolderPVPedido : Java.Lang.Object
        {
            internal TextView ovTXT_HistoricoCabecalho;
        }
    }

    /// <summary>
    /// Pairs a source object with the list shown as its children.
    /// </summary>
    public class PVPedidoDetalhesProdutorHistoricoLista
    {
        public object propriedade { get; set; }
        public List<object> ListData { get; set; }
    }
}
