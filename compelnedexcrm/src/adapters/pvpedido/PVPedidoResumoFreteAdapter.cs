/*
 * Presents a freight calculation summary as an expandable list: each group is one
 * ContainerResumoCalculaFrete and its children are the entries of that container's
 * ListContainerResumoCalculaFreteItem, one per product. Group headers reuse a fixed set of
 * caption/value text rows whose captions, values and visibility change with the container's
 * TipoFreteItem, so the same row can hold a branch, a freight modality or a TXT_UNIDADEFEDERATIVA
 * value depending on the freight type. Child rows show product description, weight, volume and
 * item freight, and for KmPorUf only the description. Group views cache their text views in a
 * ViewHolder on Tag; child views look theirs up on every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using CRM.Entidades;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using Java.Lang;
using static CRM.ObjectExtensions;
using static Drarator.Commom.TZ;

namespace com.pelnedex.crm.adapters.pvpedido
{
    class PVPedidoResumoFreteAdapter : BaseExpandableListAdapter
    {
        private Activity context;
        /// <summary>
        /// Every group and child lookup indexes into this list, so it and each container's item
        /// list must be non-null.
        /// </summary>
        private List<CRM.Entidades.container.ContainerResumoCalculaFrete> listContainerResumoCalculaFrete { get; set; }
        private List<CRM.Entidades.container.ContainerResumoCalculaFreteItem> listContainerResumoCalculaFreteItem { get; set; }

        public PVPedidoResumoFreteAdapter(Activity context, List<CRM.Entidades.container.ContainerResumoCalculaFrete> fretes)
        {
            this.context = context;
            this.listContainerResumoCalculaFrete = fretes;
        }

        /// <summary>
        /// One group per container; an empty list gives no groups.
        /// </summary>
        public override int GroupCount
        {
            get { return this.listContainerResumoCalculaFrete.Count; }
        }

        /// <summary>
        /// Declares ids stable; the ids reported are GetGroupId's position-based value and
        /// GetChildId's product id.
        /// </summary>
        public override bool HasStableIds
        {
            get { return true; }
        }

        /// <summary>
        /// The item is wrapped in the project's JavaObject type because the override must return a
        /// Java.Lang.Object.
        /// </summary>
        public override Java.Lang.Object GetChild(int groupPosition, int childPosition)
        {
            return new global::com.pelnedex.crm.utils.JavaObject<ContainerResumoCalculaFreteItem>(listContainerResumoCalculaFrete[groupPosition].ListContainerResumoCalculaFreteItem[childPosition]);
        }

        /// <summary>
        /// The child id is the item's IDProduto, so two items of the same product in one group
        /// report the same id.
        /// </summary>
        public override long GetChildId(int groupPosition, int childPosition)
        {
            return listContainerResumoCalculaFrete[groupPosition].ListContainerResumoCalculaFreteItem[childPosition].IDProduto;
        }

        public override int GetChildrenCount(int groupPosition)
        {
            return listContainerResumoCalculaFrete[groupPosition].ListContainerResumoCalculaFreteItem.Count;
        }
        

        /// <summary>
        /// Builds a product row, reusing convertView when given and otherwise inflating
        /// item_pvpedido_itenfrete; the five text views are looked up on each call since no holder
        /// is kept here.
        /// </summary>
        public override View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent)
        {

            ContainerResumoCalculaFreteItem var_ContainerResumoCalculaFreteItem = listContainerResumoCalculaFrete[groupPosition].ListContainerResumoCalculaFreteItem[childPosition];
            // The parent container decides which fields show, because TipoFreteItem is stored per
            // group, not per item.
            ContainerResumoCalculaFrete container = listContainerResumoCalculaFrete[groupPosition];

            View view = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.item_pvpedido_itenfrete, null);
            TextView ovTXT_Descricao = view.FindViewById<TextView>(Resource.Id.pvpedido_resumocalculafrete_produto);
            TextView ovTXT_PesoEmKg = view.FindViewById<TextView>(Resource.Id.pvpedido_resumocalculafrete_peso);
            TextView ovTXT_VolumeCubico = view.FindViewById<TextView>(Resource.Id.pvpedido_resumocalculafrete_volume);
            TextView ovTXT_ValorFreteItem = view.FindViewById<TextView>(Resource.Id.pvpedido_resumocalculafrete_valor_value);
            // Caption of the item freight value; it is filled before the visibility check, so it
            // gets text even when later hidden.
            TextView ovTXT_LabelPesoVolume = view.FindViewById<TextView>(Resource.Id.pvpedido_resumocalculafrete_valor);
            ovTXT_LabelPesoVolume.Text = Android.App.Application.Context.Resources.GetString(Resource.String.TXT_VALORFRETEMINUSCULOMAIUSCULA) + ":";
            
            

            ovTXT_Descricao.Text = var_ContainerResumoCalculaFreteItem.DescricaoProduto;
            // Weight and volume pass 3 to ToNumero and append their unit, kg or m³, while the item
            // freight below passes 2.
            ovTXT_PesoEmKg.Text = string.Format("{0} kg", var_ContainerResumoCalculaFreteItem.PesoEmQuilos.ToNumero(3));
            ovTXT_VolumeCubico.Text = string.Format("{0} m³", var_ContainerResumoCalculaFreteItem.VolumeCubico.ToNumero(3));
            ovTXT_ValorFreteItem.Text = var_ContainerResumoCalculaFreteItem.ValorFreteItem.ToNumero(2);

            // For KmPorUf only the product description stays visible; weight, volume and the item
            // freight caption and value are hidden.
            if (container.TipoFreteItem == TabelaPrecoTipoFrete.KmPorUf)
            {
                ovTXT_PesoEmKg.Visibility = ViewStates.Gone;
                ovTXT_VolumeCubico.Visibility = ViewStates.Gone;
                ovTXT_LabelPesoVolume.Visibility = ViewStates.Gone;
                ovTXT_ValorFreteItem.Visibility = ViewStates.Gone;
            }
            else
            {
                // Restored explicitly because a recycled row may come from a KmPorUf group where
                // these four views were hidden.
                ovTXT_PesoEmKg.Visibility = ViewStates.Visible;
                ovTXT_VolumeCubico.Visibility = ViewStates.Visible;
                ovTXT_LabelPesoVolume.Visibility = ViewStates.Visible;
                ovTXT_ValorFreteItem.Visibility = ViewStates.Visible;
            }

            return view;
        }

        /// <summary>
        /// Returns the same container the indexer would, wrapped in JavaObject to satisfy the
        /// Java.Lang.Object return type.
        /// </summary>
        public override Java.Lang.Object GetGroup(int groupPosition)
        {
            return new global::com.pelnedex.crm.utils.JavaObject<ContainerResumoCalculaFrete>(listContainerResumoCalculaFrete.ElementAt(groupPosition));
        }

        /// <summary>
        /// Group ids start at 1: group 0 gets id 1, group 4 gets id 5.
        /// </summary>
        public override long GetGroupId(int groupPosition)
        {
            return groupPosition + 1;
        }

        /// <summary>
        /// Builds a group header: a new view is inflated and its thirteen text views cached in a
        /// ViewHolder on Tag, while a recycled view reuses them, so captions, values and visibility
        /// are rewritten on every call.
        /// </summary>
        public override View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent)
        {
            ContainerResumoCalculaFrete var_ContainerResumoCalculaFrete = listContainerResumoCalculaFrete[groupPosition];

            ViewHolder holder = null;
            if (convertView == null)
            {
                holder = new ViewHolder();
                convertView = LayoutInflater.From(context).Inflate(Resource.Layout.item_pvpedido_resumocalculafrete, null, false);

                holder.ovTXT_Descricao = convertView.FindViewById<TextView>(Resource.Id.pvpedido_resumocalculafrete_descricao);

                holder.ovTXT_Rota = convertView.FindViewById<TextView>(Resource.Id.pvpedido_resumocalculafrete_rota);
                holder.ovTXT_ValorRota = convertView.FindViewById<TextView>(Resource.Id.pvpedido_resumocalculafrete_rota_value);

                holder.ovTXT_Valor = convertView.FindViewById<TextView>(Resource.Id.pvpedido_resumocalculafrete_valor);
                holder.ovTXT_ValorValor = convertView.FindViewById<TextView>(Resource.Id.pvpedido_resumocalculafrete_valor_value);

                holder.ovTXT_Data = convertView.FindViewById<TextView>(Resource.Id.pvpedido_resumocalculafrete_data);
                holder.ovTXT_ValorData = convertView.FindViewById<TextView>(Resource.Id.pvpedido_resumocalculafrete_data_value);

                holder.ovTXT_Distancia = convertView.FindViewById<TextView>(Resource.Id.pvpedido_resumocalculafrete_distancia);
                holder.ovTXT_ValorDistancia = convertView.FindViewById<TextView>(Resource.Id.pvpedido_resumocalculafrete_distancia_value);

                holder.ovTXT_FabricanteRegistrante = convertView.FindViewById<TextView>(Resource.Id.pvpedido_resumocalculafrete_fabricanteregistrante);
                holder.ovTXT_ValorFabricanteRegistrante = convertView.FindViewById<TextView>(Resource.Id.pvpedido_resumocalculafrete_fabricanteregistrante_value);

                holder.ovTXT_CidadeDestino = convertView.FindViewById<TextView>(Resource.Id.pvpedido_resumocalculafrete_cidadedestino);
                holder.ovTXT_ValorCidadeDestino = convertView.FindViewById<TextView>(Resource.Id.pvpedido_resumocalculafrete_cidadedestino_value);

                convertView.Tag = holder;
            }
            else
                holder = (ViewHolder)convertView.Tag;

            // Each of the three branches sets the visibility of all ten optional views
            // (registrant, destination city, route, distance and date, each with its value), so a
            // recycled header never keeps rows from another freight type; the total caption and
            // value, ovTXT_Valor and ovTXT_ValorValor, are never hidden.
            if (var_ContainerResumoCalculaFrete.TipoFreteItem == TabelaPrecoTipoFrete.KmXFilialEntrega)
            {
                // KmXFilialEntrega shows registrant, destination city and total freight; route,
                // distance and date are hidden and their texts left untouched.
                holder.ovTXT_FabricanteRegistrante.Visibility = ViewStates.Visible;
                holder.ovTXT_ValorFabricanteRegistrante.Visibility = ViewStates.Visible;
                holder.ovTXT_CidadeDestino.Visibility = ViewStates.Visible;
                holder.ovTXT_ValorCidadeDestino.Visibility = ViewStates.Visible;

                holder.ovTXT_Rota.Visibility = ViewStates.Gone;
                holder.ovTXT_ValorRota.Visibility = ViewStates.Gone;
                holder.ovTXT_Distancia.Visibility = ViewStates.Gone;
                holder.ovTXT_ValorDistancia.Visibility = ViewStates.Gone;
                holder.ovTXT_Data.Visibility = ViewStates.Gone;
                holder.ovTXT_ValorData.Visibility = ViewStates.Gone;

                holder.ovTXT_FabricanteRegistrante.Text = Application.Context.Resources.GetString(Resource.String.TXT_FABRICANTEREGISTRANTE) + ":";
                holder.ovTXT_ValorFabricanteRegistrante.Text = var_ContainerResumoCalculaFrete.DescricaoRegistrante;
                holder.ovTXT_CidadeDestino.Text = Application.Context.Resources.GetString(Resource.String.TXT_CIDADEDESTINO)+":";
                holder.ovTXT_ValorCidadeDestino.Text = var_ContainerResumoCalculaFrete.DescricaoCidadeDestino;

                holder.ovTXT_Valor.Text = Drarator.Commom.TZ.TXT_TOTALFRETE() + ":";
                holder.ovTXT_ValorValor.Text = var_ContainerResumoCalculaFrete.ValorTotalFrete.ToNumero(2);
            }
            else if (var_ContainerResumoCalculaFrete.TipoFreteItem == TabelaPrecoTipoFrete.KmPorUf || var_ContainerResumoCalculaFrete.TipoFreteItem == TabelaPrecoTipoFrete.TonelPorVeiculoUfUf)
            {
                // KmPorUf and TonelPorVeiculoUfUf repurpose the rows: the registrant row holds
                // TXT_UNIDADEFEDERATIVA with the freight type's enum description, the route row
                // the freight modality, the date row Distancia under
                // TXT_QUANTIDADEPORUNIDADEFRETE, the distance row ValorTotalFrete, and the total
                // row ValorTotalFreteNegociado.
                holder.ovTXT_FabricanteRegistrante.Visibility = ViewStates.Visible;
                holder.ovTXT_ValorFabricanteRegistrante.Visibility = ViewStates.Visible;
                holder.ovTXT_CidadeDestino.Visibility = ViewStates.Gone;
                holder.ovTXT_ValorCidadeDestino.Visibility = ViewStates.Gone;
                holder.ovTXT_Data.Visibility = ViewStates.Visible;
                holder.ovTXT_ValorData.Visibility = ViewStates.Visible;

                holder.ovTXT_Rota.Visibility = ViewStates.Visible;
                holder.ovTXT_ValorRota.Visibility = ViewStates.Visible;
                holder.ovTXT_Distancia.Visibility = ViewStates.Visible;
                holder.ovTXT_ValorDistancia.Visibility = ViewStates.Visible;



                holder.ovTXT_FabricanteRegistrante.Text = Application.Context.Resources.GetString(Resource.String.TXT_UNIDADEFEDERATIVA) + ":";
                holder.ovTXT_ValorFabricanteRegistrante.Text = var_ContainerResumoCalculaFrete.TipoFreteItem.GetEnumDescription();

                holder.ovTXT_Rota.Text = Application.Context.Resources.GetString(Resource.String.TXT_MODALIDADEFRETE) + ":";
                holder.ovTXT_ValorRota.Text = var_ContainerResumoCalculaFrete.PVFreteModalidade.GetEnumDescription();

                holder.ovTXT_Data.Text = Application.Context.Resources.GetString(Resource.String.TXT_QUANTIDADEPORUNIDADEFRETE) + ":";
                // Distancia is printed with plain ToString here, whereas the last branch formats
                // it through ToNumero(3).
                holder.ovTXT_ValorData.Text = var_ContainerResumoCalculaFrete.Distancia.ToString();
                
                holder.ovTXT_Distancia.Text = Application.Context.Resources.GetString(Resource.String.TXT_VALORFRETE) + ":";
                holder.ovTXT_ValorDistancia.Text = var_ContainerResumoCalculaFrete.ValorTotalFrete.ToNumero(2);

                holder.ovTXT_Valor.Text = Application.Context.Resources.GetString(Resource.String.TXT_VALORCONSIDERADOMINUSCULOMAIUSCULA) + ":";
                holder.ovTXT_ValorValor.Text = var_ContainerResumoCalculaFrete.ValorTotalFreteNegociado.ToNumero(2);
            }
            else
            {
                // Every other type, Padrao included, shows DescricaoFilial, distance, delivery
                // date and total freight, and hides the registrant and destination city rows.
                holder.ovTXT_FabricanteRegistrante.Visibility = ViewStates.Gone;
                holder.ovTXT_ValorFabricanteRegistrante.Visibility = ViewStates.Gone;
                holder.ovTXT_CidadeDestino.Visibility = ViewStates.Gone;
                holder.ovTXT_ValorCidadeDestino.Visibility = ViewStates.Gone;
                holder.ovTXT_Rota.Visibility = ViewStates.Visible;
                holder.ovTXT_ValorRota.Visibility = ViewStates.Visible;
                holder.ovTXT_Distancia.Visibility = ViewStates.Visible;
                holder.ovTXT_ValorDistancia.Visibility = ViewStates.Visible;

                holder.ovTXT_Data.Visibility = ViewStates.Visible;
                holder.ovTXT_ValorData.Visibility = ViewStates.Visible;

                holder.ovTXT_Rota.Text = Android.App.Application.Context.Resources.GetString(Resource.String.TXT_FILIAL) + ":";
                holder.ovTXT_ValorRota.Text = var_ContainerResumoCalculaFrete.DescricaoFilial;
                holder.ovTXT_Distancia.Text = Android.App.Application.Context.Resources.GetString(Resource.String.TXT_DISTANCIAMINUSCULOMAIUSCULA) + ":";
                holder.ovTXT_ValorDistancia.Text = var_ContainerResumoCalculaFrete.Distancia.ToNumero(3);

                holder.ovTXT_Data.Text = Android.App.Application.Context.Resources.GetString(Resource.String.TXT_DATAMINUSCULOMAIUSCULA) + ":";
                // A null DataEntrega gives null text instead of throwing.
                holder.ovTXT_ValorData.Text = var_ContainerResumoCalculaFrete.DataEntrega?.ToShortDateString();

                holder.ovTXT_Valor.Text = Drarator.Commom.TZ.TXT_TOTALFRETE() + ":";
                holder.ovTXT_ValorValor.Text = var_ContainerResumoCalculaFrete.ValorTotalFrete.ToNumero(2);

            }

            // The header title follows TipoFreteItem: Padrao and KmXFilialEntrega take resource
            // strings, four types take TZ texts, and any other value falls back to
            // TXT_TABELAPRECOREDESPACHO.
            if (var_ContainerResumoCalculaFrete.TipoFreteItem == TabelaPrecoTipoFrete.Padrao)
            {
                holder.ovTXT_Descricao.Text = Android.App.Application.Context.Resources.GetString(Resource.String.TXT_TABELAPRECOFILIAL) ?? "";
            }
            else if (var_ContainerResumoCalculaFrete.TipoFreteItem == TabelaPrecoTipoFrete.KmXFilialEntrega)
            {
                holder.ovTXT_Descricao.Text = Android.App.Application.Context.Resources.GetString(Resource.String.TXT_LABELFRETEKMXMERCADORIA) ?? "";
            }
            else if (var_ContainerResumoCalculaFrete.TipoFreteItem == TabelaPrecoTipoFrete.KmPorUf)
            {
                holder.ovTXT_Descricao.Text = Drarator.Commom.TZ.TXT_PEDIDO_TIPOFRETEKMPORUFORIGEMAUFDESTINO();
            }
            else if (var_ContainerResumoCalculaFrete.TipoFreteItem == TabelaPrecoTipoFrete.TonelPorVeiculoUfUf)
            {
                holder.ovTXT_Descricao.Text = Drarator.Commom.TZ.TXT_PEDIDO_TIPOFRETETNXTIPOVEICULOXCIDADEORIGEMXDESTINO();
            }
            else if (var_ContainerResumoCalculaFrete.TipoFreteItem == TabelaPrecoTipoFrete.TipoVeiculoPorDistanciaMaisValorMinimo)
            {
                holder.ovTXT_Descricao.Text = Drarator.Commom.TZ.TXT_PEDIDO_TIPOFRETETIPOVEICULOPORDISTANCIAPORVALORMINIMO();
            }
            else if (var_ContainerResumoCalculaFrete.TipoFreteItem == TabelaPrecoTipoFrete.TipoVeiculoDistanciaBonificacao)
            {
                holder.ovTXT_Descricao.Text = Drarator.Commom.TZ.TXT_PEDIDO_TIPOFRETETIPOVEICULOPORDISTANCIAPORBONIFICACAO();
            }
            else
            {
                holder.ovTXT_Descricao.Text = Android.App.Application.Context.Resources.GetString(Resource.String.TXT_TABELAPRECOREDESPACHO) ?? "";
            }

            return convertView;
        }
        /// <summary>
        /// Every child row can be selected.
        /// </summary>
        public override bool IsChildSelectable(int groupPosition, int childPosition)
        {
            return true;
        }

        /// <summary>
        /// Extends Java.Lang.Object so it can sit in View.Tag; apart from ovTXT_Descricao, the
        /// header title, the fields pair a caption view with its value view.
        /// </summary>
        internal class ViewHolder : Java.Lang.Object
        {
            internal TextView ovTXT_Descricao;

            internal TextView ovTXT_Rota;

            internal TextView ovTXT_ValorRota;

            internal TextView ovTXT_Valor;

            internal TextView ovTXT_ValorValor;

            internal TextView ovTXT_Data;

            internal TextView ovTXT_ValorData;

            internal TextView ovTXT_Distancia;

            internal TextView ovTXT_ValorDistancia;

            internal TextView ovTXT_FabricanteRegistrante;

            internal TextView ovTXT_ValorFabricanteRegistrante;

            internal TextView ovTXT_CidadeDestino;

            internal TextView ovTXT_ValorCidadeDestino;
        }
    }
}
