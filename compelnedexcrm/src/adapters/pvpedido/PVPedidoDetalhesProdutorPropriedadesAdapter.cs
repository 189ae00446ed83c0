/*
 * Shows the farm properties of an order's producer as a two-level expandable list. Each property
 * becomes a group whose header shows its description and total area, and whose single child is the
 * same property in full detail. Each child view holds a map button and two nested expandable
 * lists, one for the harvest plans and one for the planting/harvest records. Rows are recycled
 * through view holders stored in each view's Tag, so every bind rewrites every field and replaces
 * every listener. Group positions line up between the wrapper list and the original property list
 * because the wrapper is built from it in the same order.
 */
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using CRM.Entidades.entidades;
using com.pelnedex.crm.activities.croqui;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils;
using System;
using System.Collections.Generic;
using System.Linq;
using Drarator.Commom;

namespace com.pelnedex.crm.adapters.pvpedido
{
    /// <summary>
    /// Group data comes from pvPedidoContainerPropriedadeLista and child data from each wrapper's
    /// ListPropriedade, while GetGroup and GetGroupView index listPropriedades directly.
    /// </summary>
    class PVPedidoDetalhesProdutorPropriedadesAdapter : BaseExpandableListAdapter
    {
        Activity context;

        EventListener eventListener;

        List<Propriedade> listPropriedades { get; set; }
        List<PVPedidoDetalhesProdutorPropriedadesLista> pvPedidoContainerPropriedadeLista { get; set; }

        public PVPedidoDetalhesProdutorPropriedadesAdapter(Activity context, List<Propriedade> listPropriedades, EventListener eventListener)
        {
            this.context = context;
            this.listPropriedades = listPropriedades;
            this.eventListener = eventListener;

            // Each property is wrapped with a one-element child list holding itself. With 3
            // properties, GroupCount is 3 and GetChildrenCount is 1 for every group. The wrapper
            // list is built only here, so later changes to the passed list do not change
            // GroupCount.
            pvPedidoContainerPropriedadeLista = listPropriedades.Select(s => new PVPedidoDetalhesProdutorPropriedadesLista
            {
                propriedade = s,
                ListPropriedade = new List<Propriedade> { s }
            })
             .ToList();
        }

        public override int GroupCount
        {
            get
            {
                return pvPedidoContainerPropriedadeLista.Count;
            }
        }

        /// <summary>
        /// Ids are stable because child ids come from IDPropriedade and group ids from the
        /// position.
        /// </summary>
        public override bool HasStableIds
        {
            get
            {
                return true;
            }
        }

        public override Java.Lang.Object GetChild(int groupPosition, int childPosition)
        {
            // Wraps the entity so it can cross into Java as a Java.Lang.Object.
            return new global::com.pelnedex.crm.utils.JavaObject<Propriedade>(pvPedidoContainerPropriedadeLista[groupPosition].ListPropriedade[childPosition]);
        }

        public override long GetChildId(int groupPosition, int childPosition)
        {
            // Child ids are the property's database id, not a position, so two groups holding the
            // same property would report the same child id.
            return pvPedidoContainerPropriedadeLista[groupPosition].ListPropriedade[childPosition].IDPropriedade;
        }

        public override int GetChildrenCount(int groupPosition)
        {
            return pvPedidoContainerPropriedadeLista[groupPosition].ListPropriedade.Count;
        }

        /// <summary>
        /// Binds one property's detail card. Creating the nested adapters on every bind means a
        /// recycled view never keeps the plan lists of the property it last showed.
        /// </summary>
        public override View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent)
        {
            ViewHolder holder;
            var item = pvPedidoContainerPropriedadeLista[groupPosition].ListPropriedade[childPosition];

            // A fresh view is inflated only when there is nothing to recycle. The holder caches
            // the FindViewById lookups and rides on Tag, so a recycled view is cast straight back.
            if (convertView == null)
            {
                holder = new ViewHolder();
                // Inflated with a null root, so the row's own layout params are not taken from the
                // parent.
                convertView = LayoutInflater.From(context).Inflate(Resource.Layout.pvpedido_dados_produtor_propriedades_lv, null);

                holder.ovTXT_Propriedade = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Propriedade);
                holder.ovTXT_AreaTotal = convertView.FindViewById<TextView>(Resource.Id.ovTXT_AreaTotal);
                holder.ovTXT_AreaCultivavel = convertView.FindViewById<TextView>(Resource.Id.ovTXT_AreaCultivavel);
                holder.ovTXT_Arrendada = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Arrendada);

                holder.ovTXT_ValorPropriedade = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorPropriedade);
                holder.ovTXT_ValorAreaTotal = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorAreaTotal);
                holder.ovTXT_ValorAreaCultivavel = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorAreaCultivavel);
                holder.ovTXT_ValorArrendada = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorArrendada);

                holder.empty_safra = convertView.FindViewById<LinearLayout>(Resource.Id.empty_safra);
                holder.empty_plantio = convertView.FindViewById<LinearLayout>(Resource.Id.empty_plantio);

                holder.ovBT_Croqui = convertView.FindViewById<Button>(Resource.Id.ovBT_Croqui);

                holder.ovLV_PlanoSafra = convertView.FindViewById<ExpandableListView>(Resource.Id.ovLV_PlanoSafra);
                holder.ovLV_PlanoPlantio = convertView.FindViewById<ExpandableListView>(Resource.Id.ovLV_PlanoPlantio);

                convertView.Tag = holder;
            }
            else
            {
                holder = (ViewHolder)convertView.Tag;
            }

            // The button label is an icon glyph, which only renders with the Font Awesome typeface
            // set on the next line.
            holder.ovBT_Croqui.Text = FAUtil.GetCheatSheet("map");
            holder.ovBT_Croqui.SetTypeface(Typefaces.get(context, "fonts/fontawesome-webfont.ttf"), Android.Graphics.TypefaceStyle.Normal);
            // A new listener is set on every bind because the recycled button may have belonged to
            // a different property.
            holder.ovBT_Croqui.SetOnClickListener(new CroquiClickListener(this, context, item, eventListener));

            holder.ovTXT_Propriedade.Text = TZ.MENU_PROPRIEDADE();
            holder.ovTXT_AreaTotal.Text = TZ.TXT_AREA_TOTAL() + " HA";
            holder.ovTXT_AreaCultivavel.Text = TZ.TXT_AREA_CULTIVAVEL() + " HA";
            holder.ovTXT_Arrendada.Text = TZ.TXT_ARRENDADA();

            holder.ovTXT_ValorPropriedade.Text = item.descricao;
            holder.ovTXT_ValorAreaTotal.Text = item.areaTotal.ToNumero(2);
            holder.ovTXT_ValorAreaCultivavel.Text = item.vi_areaCultivavel.ToNumero(2);
            // The comparison is exact and case-sensitive. Any other value, including null, shows
            // the "no" text.
            holder.ovTXT_ValorArrendada.Text = item.TipoPropriedade == "ARRENDADA" ? TZ.TXT_SIM() : TZ.TXT_NAO();

            // ToList builds the list handed to the nested adapter from the property's harvest
            // plans.
            PVPedidoDetalhesProdutorPlanoSafraAdapter adapterPlanoSafra = new PVPedidoDetalhesProdutorPlanoSafraAdapter(context, item.ListaPlanoSafra.ToList());

            // Adapter assignment and the empty check are posted to the UI thread. They therefore
            // run after GetChildView has already returned the view.
            context.RunOnUiThread(() =>
            {
                holder.ovLV_PlanoSafra.SetAdapter(adapterPlanoSafra);

                // Both listeners resize this nested list: expanding fixes its height at 800,
                // collapsing sets it back to MatchParent. The 1 is stored by the listeners but not
                // read in their callbacks.
                holder.ovLV_PlanoSafra.SetOnGroupExpandListener(new OnGroupExpandListener(context, 1, holder.ovLV_PlanoSafra));
                holder.ovLV_PlanoSafra.SetOnGroupCollapseListener(new OnGroupCollapseListener(context, 1, holder.ovLV_PlanoSafra));
                // The empty placeholder shows only when the nested list reports zero entries.
                // Otherwise it is hidden, so each bind sets it one way or the other.
                if (holder.ovLV_PlanoSafra.Adapter.Count > 0)
                {
                    holder.empty_safra.Visibility = ViewStates.Gone;
                }
                else
                {
                    holder.empty_safra.Visibility = ViewStates.Visible;
                }
            });

            // Same steps as for the harvest plans, applied to the planting/harvest records and
            // their own empty placeholder.
            PVPedidoDetalhesProdutorPlanoPlantioAdapter adapterPlantio = new PVPedidoDetalhesProdutorPlanoPlantioAdapter(context, item.ListaPlantioColheita.ToList());

            context.RunOnUiThread(() =>
            {
                holder.ovLV_PlanoPlantio.SetAdapter(adapterPlantio);

                holder.ovLV_PlanoPlantio.SetOnGroupExpandListener(new OnGroupExpandListener(context, 1, holder.ovLV_PlanoPlantio));
                holder.ovLV_PlanoPlantio.SetOnGroupCollapseListener(new OnGroupCollapseListener(context, 1, holder.ovLV_PlanoPlantio));
                if (holder.ovLV_PlanoPlantio.Adapter.Count > 0)
                {
                    holder.empty_plantio.Visibility = ViewStates.Gone;
                }
                else
                {
                    holder.empty_plantio.Visibility = ViewStates.Visible;
                }
            });
            return convertView;
        }

        public override Java.Lang.Object GetGroup(int groupPosition)
        {
            // ElementAt on the original list relies on it still matching the wrapper list position
            // for position.
            return new global::com.pelnedex.crm.utils.JavaObject<Propriedade>(listPropriedades.ElementAt(groupPosition));
        }

        public override long GetGroupId(int groupPosition)
        {
            // Group ids are 1-based positions: group 0 gets id 1.
            return groupPosition + 1;
        }

        /// <summary>
        /// Header view for one property: localized labels with a trailing colon, plus the
        /// description and total area of the property at that position.
        /// </summary>
        public override View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent)
        {
            var item = listPropriedades[groupPosition];
            ViewHolderPVPedido holder;

            if (convertView == null)
            {
                holder = new ViewHolderPVPedido();
                convertView = LayoutInflater.From(context).Inflate(Resource.Layout.pvpedido_dados_produtor_propriedades, null);

                holder.ovTXT_PropriedadeCabecalho = convertView.FindViewById<TextView>(Resource.Id.ovTXT_PropriedadeCabecalho);

                holder.ovTXT_AreaCabecalho = convertView.FindViewById<TextView>(Resource.Id.ovTXT_AreaCabecalho);
                holder.ovTXT_ValorPropriedadeCabecalho = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorPropriedadeCabecalho);
                holder.ovTXT_ValorAreaCabecalho = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorAreaCabecalho);
                convertView.Tag = holder;
            }
            else
            {
                holder = (ViewHolderPVPedido)convertView.Tag;
            }

            holder.ovTXT_ValorPropriedadeCabecalho.Text = item.descricao;
            holder.ovTXT_ValorAreaCabecalho.Text = item.areaTotal.ToNumero(2);

            holder.ovTXT_PropriedadeCabecalho.Text = TZ.MENU_PROPRIEDADE() + ":";
            holder.ovTXT_AreaCabecalho.Text = TZ.TXT_AREA_TOTAL() + ":";

            return convertView;
        }

        public override bool IsChildSelectable(int groupPosition, int childPosition)
        {
            return true;
        }

        /// <summary>
        /// Builds a bare expandable list with no dividers or group arrow; its height wraps its
        /// content.
        /// </summary>
        public ExpandableListView getExpandableListView()
        {
            var userList = new ExpandableListView(context);

            ExpandableListView.LayoutParams param = new ExpandableListView.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);

            userList.LayoutParameters = param;

            userList.DividerHeight = 0;
            userList.SetChildDivider(null);
            userList.SetGroupIndicator(null);
            return userList;
        }

        internal class ViewHolder : Java.Lang.Object
        {

            internal Button ovBT_Croqui;
            internal LinearLayout empty_safra;
            internal LinearLayout empty_plantio;

            internal ExpandableListView ovLV_PlanoSafra;
            internal ExpandableListView ovLV_PlanoPlantio;
            internal TextView ovTXT_Propriedade;
            internal TextView ovTXT_AreaTotal;
            internal TextView ovTXT_AreaCultivavel;
            internal TextView ovTXT_Arrendada;
            internal TextView ovTXT_ValorPropriedade;
            internal TextView ovTXT_ValorAreaTotal;
            internal TextView ovTXT_ValorAreaCultivavel;
            internal TextView ovTXT_ValorArrendada;
        }

        internal class ViewHolderPVPedido : Java.Lang.Object
        {
            internal TextView ovTXT_PropriedadeCabecalho;
            internal TextView ovTXT_AreaCabecalho;
            internal TextView ovTXT_ValorPropriedadeCabecalho;

            internal TextView ovTXT_ValorAreaCabecalho;
        }



        /// <summary>
        /// Carries the bound property so a click opens that property's map.
        /// </summary>
        private class CroquiClickListener : Java.Lang.Object, View.IOnClickListener
        {

            private PVPedidoDetalhesProdutorPropriedadesAdapter adapter;

            Propriedade propriedade;
            Activity context;

            EventListener listener;

            public CroquiClickListener(PVPedidoDetalhesProdutorPropriedadesAdapter adapter, Activity context, Propriedade propriedade, EventListener listener)
            {
                this.adapter = adapter;
                this.context = context;
                this.propriedade = propriedade;
                this.listener = listener;
            }


            public void OnClick(View v)
            {
                // The map opens only when the property exists and has at least one point. A null
                // property, a null point list or an empty one all fall through to the "no data"
                // message.
                if (propriedade?.ListaPontos?.Count > 0)
                {
                    var intent = new Intent(context, typeof(VisualizarCroquiMapsActivity));
                    // Every extra is a string, including the id and the area flag, which becomes
                    // "True". The two table-name extras name the tables that hold the property and
                    // its points.
                    intent.PutExtra("idCroqui", propriedade.IDPropriedade.ToString()).PutExtra("tableCroqui", "PROPRIEDADE").PutExtra("tableCroquiPonto", "PROPRIEDADEPONTO").PutExtra("croquiArea", true.ToString());
                    // Started with request code 0, so a result comes back to the hosting activity.
                    context.StartActivityForResult(intent, 0);
                }
                else
                {
                    DCUtils.MostraMensagem(string.Empty, Resource.String.mensagem_componente_sem_dados, DCMessagePosition.TOP);
                }
            }
        }

        private class OnGroupExpandListener : Java.Lang.Object, ExpandableListView.IOnGroupExpandListener
        {
            private Context context;
            private int count;
            private ExpandableListView expandableListView;

            public OnGroupExpandListener(Context context, int count, ExpandableListView expandableListView)
            {
                this.context = context;
                this.count = count;
                this.expandableListView = expandableListView;
            }

            public void OnGroupExpand(int groupPosition)
            {
                // Expanding fixes the nested list at 800 in height, so its expanded content
                // scrolls inside that box instead of pushing the outer row taller.
                LinearLayout.LayoutParams param = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, 800);
                expandableListView.LayoutParameters = param;
            }
        }

        private class OnGroupCollapseListener : Java.Lang.Object, ExpandableListView.IOnGroupCollapseListener
        {
            private Context context;
            private int count;
            private ExpandableListView expandableListView;

            public OnGroupCollapseListener(Context context, int count, ExpandableListView expandableListView)
            {
                this.context = context;
                this.count = count;
                this.expandableListView = expandableListView;
            }

            public void OnGroupCollapse(int groupPosition)
            {
                // Collapsing sets the height back to MatchParent, undoing the fixed height set on
                // expand.
                LinearLayout.LayoutParams param = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
                expandableListView.LayoutParameters = param;
            }
        }
    }

    /// <summary>
    /// Pairs a property with its child list; in this adapter the list always holds just that
    /// property.
    /// </summary>
    public class PVPedidoDetalhesProdutorPropriedadesLista
    {
        public Propriedade propriedade { get; set; }
        public List<Propriedade> ListPropriedade { get; set; }
    }
}
