/*
 * Shows a producer's financial summary as an expandable list with four groups in fixed order:
 * credits, titles, purchases and orders. The constructor takes the four lists from the container
 * and wraps each as a single child, so each group's one child is the whole list. GetGroupView and
 * GetChildView both choose by the list's runtime type. The header gets a translated title, and the
 * child gets a nested ListView with the matching detail adapter plus an empty-state panel. The
 * ViewHolder classes cache each recycled row's looked-up views on its Tag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using CRM.Entidades.container;
using CRM.Entidades.entidades;


namespace com.pelnedex.crm.adapters.pvpedido
{
    class PVPedidoDetalhesProdutorResumoFinanceiroAdapter : BaseExpandableListAdapter
    {
        private Activity context;
        /// <summary>
        /// Holds the raw group lists in the order the constructor adds them. GetGroupView indexes
        /// this list directly, while the other members use the wrapper list, which has the same
        /// order and count.
        /// </summary>
        List<dynamic> listExpandableList { get; set; }
        List<PVPedidoDetalhesProdutorResumoFinanceiroLista> pvPedidoDetalhesProdutorResumoFinanceiroLista { get; set; }

        public PVPedidoDetalhesProdutorResumoFinanceiroAdapter(Activity context, ContainerPVPedidoDetalheProdutor container)
        {
            this.context = context;

            listExpandableList = new List<dynamic>
            {
                container.listCreditos,
                container.listTitulos,
                container.listCompras,
                container.listPedidos,
            };

            // Each group's ListData holds the list itself as its only element, so each child
            // position in a group is 0. For example, a listCompras with 7 rows becomes group 2
            // with one child that carries all 7 rows.
            pvPedidoDetalhesProdutorResumoFinanceiroLista = listExpandableList.Select(s => new PVPedidoDetalhesProdutorResumoFinanceiroLista
            {
                data = s,
                ListData = new List<object> { s },
            }).ToList();
        }

        public override int GroupCount
        {
            get
            {
                return this.pvPedidoDetalhesProdutorResumoFinanceiroLista.Count;
            }
        }

        public override bool HasStableIds
        {
            get
            {
                return true;
            }
        }

        public override Java.Lang.Object GetChild(int groupPosition, int childPosition)
        {
            // Declaring this as dynamic lets the wrapper constructors accept the child whatever
            // its static type. The type tests pick the generic argument so the wrapper carries the
            // concrete list type, with List<object> as the fallback.
            dynamic objectchild = pvPedidoDetalhesProdutorResumoFinanceiroLista[groupPosition].ListData[childPosition];

            if (objectchild is List<ContainerPVPedidoDetalheProdutorCreditos>)
            {
                return new global::com.pelnedex.crm.utils.JavaObject<List<ContainerPVPedidoDetalheProdutorCreditos>>(objectchild);
            }
            else if (objectchild is List<ContainerPVPedidoDetalheProdutorTitulos>)
            {
                return new global::com.pelnedex.crm.utils.JavaObject<List<ContainerPVPedidoDetalheProdutorTitulos>>(objectchild);
            }
            else if (objectchild is List<ContainerPVPedidoDetalheProdutorCompras>)
            {
                return new global::com.pelnedex.crm.utils.JavaObject<List<ContainerPVPedidoDetalheProdutorCompras>>(objectchild);
            }
            else if (objectchild is List<ContainerPVPedidoDetalheProdutorPedidos>)
            {
                return new global::com.pelnedex.crm.utils.JavaObject<List<ContainerPVPedidoDetalheProdutorPedidos>>(objectchild);
            }

            return new global::com.pelnedex.crm.utils.JavaObject<List<object>>(objectchild);
        }

        public override long GetChildId(int groupPosition, int childPosition)
        {
            // Maps the four list types to ids 1 to 4 and anything else to 5. Since each group
            // holds one list type, the four groups' children get distinct ids, in line with
            // HasStableIds returning true.
            object objectchild = this.pvPedidoDetalhesProdutorResumoFinanceiroLista[groupPosition].ListData[childPosition];

            if (objectchild is List<ContainerPVPedidoDetalheProdutorCreditos>)
            {
                return 1;
            }
            else if (objectchild is List<ContainerPVPedidoDetalheProdutorTitulos>)
            {
                return 2;
            }
            else if (objectchild is List<ContainerPVPedidoDetalheProdutorCompras>)
            {
                return 3;
            }
            else if (objectchild is List<ContainerPVPedidoDetalheProdutorPedidos>)
            {
                return 4;
            }
            else return 5;
        }

        public override int GetChildrenCount(int groupPosition)
        {
            // Returns 1 for each group built by the constructor, because ListData always wraps
            // exactly one list.
            return this.pvPedidoDetalhesProdutorResumoFinanceiroLista[groupPosition].ListData.Count;
        }

        public override View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent)
        {
            object model = this.pvPedidoDetalhesProdutorResumoFinanceiroLista[groupPosition].ListData[childPosition];

            ViewHolder holder = null;
            // On first use the card is inflated, and its ListView and empty panel are looked up
            // once and stored on the Tag. A recycled view gets the holder back from the Tag
            // instead.
            if (convertView == null)
            {
                holder = new ViewHolder();
                convertView = LayoutInflater.From(context).Inflate(Resource.Layout.layout_cardview_listview_expandable_2, null);

                holder.ovLV_Historico = convertView.FindViewById<ListView>(Resource.Id.ovLV_Historico);
                holder.ovLinearLayout_empty = convertView.FindViewById<LinearLayout>(Resource.Id.ovLinearLayout_empty);

                convertView.Tag = holder;
            }
            else
                holder = (ViewHolder)convertView.Tag;

            // A new nested adapter is built on every call, so the inner ListView shows this
            // group's list even when the row view was recycled from another group.
            if (model is List<ContainerPVPedidoDetalheProdutorCreditos>)
            {
                PVPedidoDetalhesProdutorCreditoAdapter adapterProducaoEntregue = new PVPedidoDetalhesProdutorCreditoAdapter(context, model as List<ContainerPVPedidoDetalheProdutorCreditos>);
                // Setting the adapter and toggling the empty panel happen in the same
                // RunOnUiThread action, so the count is read from the adapter just set. A list
                // with 0 rows shows the empty panel, and 1 or more rows hide it.
                context.RunOnUiThread(() =>
                {
                    holder.ovLV_Historico.Adapter = adapterProducaoEntregue;

                    if (holder.ovLV_Historico.Adapter.Count > 0)
                        holder.ovLinearLayout_empty.Visibility = ViewStates.Gone;
                    else
                        holder.ovLinearLayout_empty.Visibility = ViewStates.Visible;
                });
            }
            else if (model is List<ContainerPVPedidoDetalheProdutorTitulos>)
            {
                PVPedidoDetalhesProdutorTituloAdapter adapterInsumoAdiquirido = new PVPedidoDetalhesProdutorTituloAdapter(context, model as List<ContainerPVPedidoDetalheProdutorTitulos>);
                context.RunOnUiThread(() =>
                {
                    holder.ovLV_Historico.Adapter = adapterInsumoAdiquirido;

                    if (holder.ovLV_Historico.Adapter.Count > 0)
                        holder.ovLinearLayout_empty.Visibility = ViewStates.Gone;
                    else
                        holder.ovLinearLayout_empty.Visibility = ViewStates.Visible;
                });
            }
            else if (model is List<ContainerPVPedidoDetalheProdutorCompras>)
            {
                PVPedidoDetalhesProdutorCompraAdapter adapterInsumoAdiquirido = new PVPedidoDetalhesProdutorCompraAdapter(context, model as List<ContainerPVPedidoDetalheProdutorCompras>);
                context.RunOnUiThread(() =>
                {
                    holder.ovLV_Historico.Adapter = adapterInsumoAdiquirido;

                    if (holder.ovLV_Historico.Adapter.Count > 0)
                        holder.ovLinearLayout_empty.Visibility = ViewStates.Gone;
                    else
                        holder.ovLinearLayout_empty.Visibility = ViewStates.Visible;
                });
            }
            else if (model is List<ContainerPVPedidoDetalheProdutorPedidos>)
            {
                PVPedidoDetalhesProdutorPedidoAdapter adapterInsumoAdiquirido = new PVPedidoDetalhesProdutorPedidoAdapter(context, model as List<ContainerPVPedidoDetalheProdutorPedidos>);
                context.RunOnUiThread(() =>
                {
                    holder.ovLV_Historico.Adapter = adapterInsumoAdiquirido;

                    if (holder.ovLV_Historico.Adapter.Count > 0)
                        holder.ovLinearLayout_empty.Visibility = ViewStates.Gone;
                    else
                        holder.ovLinearLayout_empty.Visibility = ViewStates.Visible;
                });
            }

            return convertView;
        }

        /// <summary>
        /// Extends Java.Lang.Object because View.Tag holds a Java object. Keeping the child card's
        /// views here means FindViewById runs only when the card is inflated.
        /// </summary>
        internal class ViewHolder : Java.Lang.Object
        {
            internal ListView ovLV_Historico;
            internal LinearLayout ovLinearLayout_empty;
        }

        public override Java.Lang.Object GetGroup(int groupPosition)
        {
            return new global::com.pelnedex.crm.utils.JavaObject<Propriedade>(listExpandableList.ElementAt(groupPosition + 1));
        }

        public override long GetGroupId(int groupPosition)
        {
            // Group ids run from 1 to 4 for the four groups.
            return groupPosition + 1;
        }

        public override View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent)
        {
            object model = listExpandableList[groupPosition];
            ViewHolderPVPedido holder = null;

            if (convertView == null)
            {
                holder = new ViewHolderPVPedido();
                convertView = LayoutInflater.From(context).Inflate(Resource.Layout.layout_cardview_listview_expandable_2_cabecalho, null);
                holder.ovTXT_HistoricoCabecalho = convertView.FindViewById<TextView>(Resource.Id.ovTXT_HistoricoCabecalho);
                convertView.Tag = holder;
            }
            else
                holder = (ViewHolderPVPedido)convertView.Tag;

            // A list of none of the four types leaves the header text unchanged, which on a
            // recycled view is the previous group's title.
            if (model is List<ContainerPVPedidoDetalheProdutorCreditos>)
            {
                holder.ovTXT_HistoricoCabecalho.Text = Drarator.Commom.TZ.TXT_CREDITOS();
            }
            else if (model is List<ContainerPVPedidoDetalheProdutorTitulos>)
            {
                holder.ovTXT_HistoricoCabecalho.Text = Drarator.Commom.TZ.TXT_TITULOS();
            }
            else if (model is List<ContainerPVPedidoDetalheProdutorCompras>)
            {
                holder.ovTXT_HistoricoCabecalho.Text = Drarator.Commom.TZ.TXT_COMPRAS();
            }
            else if (model is List<ContainerPVPedidoDetalheProdutorPedidos>)
            {
                holder.ovTXT_HistoricoCabecalho.Text = Drarator.Commom.TZ.TXT_PEDIDOS();
            }

            return convertView;
        }

        internal class ViewHolderPVPedido : Java.Lang.Object
        {
            internal TextView ovTXT_HistoricoCabecalho;
        }

        public override bool IsChildSelectable(int groupPosition, int childPosition)
        {
            return true;
        }
    }

    /// <summary>
    /// Wrapper for one group: data holds the raw list, and ListData holds that same list as the
    /// group's single child.
    /// </summary>
    public class PVPedidoDetalhesProdutorResumoFinanceiroLista
    {
        public object data { get; set; }
        public List<object> ListData { get; set; }
    }
}
