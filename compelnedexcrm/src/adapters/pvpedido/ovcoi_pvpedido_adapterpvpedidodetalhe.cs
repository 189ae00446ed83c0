using System;
using System.Collections.Generic;
using System.Linq;

using CRM.Regras.regras;
using CRM.Entidades.entidades;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Android.Views;

using Java.Lang;

using com.pelnedex.crm.activities.pvpedido;
using com.pelnedex.crm.arquitetura.repository;
using com.pelnedex.crm.domain.pedido;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.enuns;

using CRM.Entidades.container;

using Drarator.Commom;
using Android.Graphics;
using Android.Graphics.Drawables;
using com.pelnedex.crm.com.pelnedex.crm.activities.pvpedido;
using com.pelnedex.crm.arquitetura.repository.pedido;
using com.pelnedex.crm.arquitetura.cm.geral;
using CRM.DAO;
using CRM.DAO.interfaces;
using System.Collections;
using System.Xml.XPath;
using com.pelnedex.crm.domain.parceiro;

namespace com.pelnedex.crm.adapters.pvpedido
{
	internal class PVPedidoAcompanhamentoItemEntregaDetalhadaItemAdapter : ArrayAdapter<ContainerAcompanhamentoDePedidoItemEntregaDetalhada> //“Item” da fonte de dados
	{
	    private global::com.pelnedex.crm.com.pelnedex.crm.activities.pvpedido.ConsultaPVPedidoAcompanhamentoEntregaDetalhadaActivity context;
        private List<ContainerAcompanhamentoDePedidoItemEntregaDetalhada> itens { get; set; }

	    public PVPedidoAcompanhamentoItemEntregaDetalhadaItemAdapter(global::com.pelnedex.crm.com.pelnedex.crm.activities.pvpedido.ConsultaPVPedidoAcompanhamentoEntregaDetalhadaActivity context, List<ContainerAcompanhamentoDePedidoItemEntregaDetalhada> list) : base(context, Android.Resource.Layout.SimpleListItem1, list)
	    {
			this.context = context;
			itens = list;
		}

	    public override void AddAll (System.Collections.ICollection collection)
		{
			base.AddAll (collection);
			itens.AddRange (collection.Cast<ContainerAcompanhamentoDePedidoItemEntregaDetalhada> ());
		}
		
        public override  int Count
		{//Temos que informar a quantidade de “linhas” na fonte de dados
			get
			{
				return itens.Count;
			}
		}

	    public override long GetItemId (int position)
		{
			return position;
		}
		
        public override Android.Views.View GetView (int position, View convertView, ViewGroup parent) 
        {
            ContainerAcompanhamentoDePedidoItemEntregaDetalhada linha = itens[position];
            ViewHolder holder;

            if (convertView == null)
            {
                holder = new ViewHolder();
                convertView = LayoutInflater.From(context).Inflate(Resource.Layout.pvacompanhentregadetalhadaitemadapter, null, false);

                holder.PVPedido_ovTXT_Quantidade = convertView.FindViewById<TextView>(Resource.Id.pvpedido_pvacompanhentregadetalhadaitemadapter_ovTXT_Quantidade);
                holder.PVPedido_ovTXT_DataPrevisao = convertView.FindViewById<TextView>(Resource.Id.pvpedido_pvacompanhentregadetalhadaitemadapter_ovTXT_DataPrevisao);
                holder.PVPedido_ovTXT_Observacao = convertView.FindViewById<TextView>(Resource.Id.pvpedido_pvacompanhentregadetalhadaitemadapter_ovTXT_Observacao);
               
                convertView.Tag = holder;
            }
            else
            {
                holder = (ViewHolder)convertView.Tag;
            }

            holder.PVPedido_ovTXT_Quantidade.Text = linha.Quantidade.ToNumero(3);
            holder.PVPedido_ovTXT_DataPrevisao.Text = linha.PrevisaoDeEntrega?.ToShortDateString();
            holder.PVPedido_ovTXT_Observacao.Text = linha.Observacao;

            return convertView;

		}
        
        internal class ViewHolder : Java.Lang.Object
        {
            internal TextView PVPedido_ovTXT_Quantidade;
            internal TextView PVPedido_ovTXT_DataPrevisao;
            internal TextView PVPedido_ovTXT_Observacao;
        }
    }

    internal class PVPedidoDetalhesProdutorPedidoAdapter : ArrayAdapter<ContainerPVPedidoDetalheProdutorPedidos>
    {
        private Activity context;
        private string prefixo;
        private List<ContainerPVPedidoDetalheProdutorPedidos> items { get; set; }
        public PVPedidoDetalhesProdutorPedidoAdapter(Activity context, List<ContainerPVPedidoDetalheProdutorPedidos> list) : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            this.items = list;
            this.prefixo = PVPedidoController.pvPedido.PVMoedaEntidade.Simbolo;
        }

        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            items.AddRange(collection.Cast<ContainerPVPedidoDetalheProdutorPedidos>());
        }

        public override int Count
        {//Temos que informar a quantidade de “linhas” na fonte de dados
            get
            {
                return items.Count;
            }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override Android.Views.View GetView(int position, View convertView, ViewGroup parent)
        {
            ContainerPVPedidoDetalheProdutorPedidos item = items[position];
            var view = convertView;
            if (view == null)
                view = context.LayoutInflater.Inflate(Resource.Layout.pvpedidodetalheedit_produtorpedido_item_adapter, null);

            TextView ovPVPedidoDetalheEdit_ProdutorPedido_ovTXTLabel_DataPrimeiroPedido = view.FindViewById<TextView>(Resource.Id.ovPVPedidoDetalheEdit_ProdutorPedido_ovTXTLabel_DataPrimeiroPedido);
            TextView ovPVPedidoDetalheEdit_ProdutorPedido_ovTXTValor_DataPrimeiroPedido = view.FindViewById<TextView>(Resource.Id.ovPVPedidoDetalheEdit_ProdutorPedido_ovTXTValor_DataPrimeiroPedido);
            TextView ovPVPedidoDetalheEdit_ProdutorPedido_ovTXTLabel_DataUltimoPedido = view.FindViewById<TextView>(Resource.Id.ovPVPedidoDetalheEdit_ProdutorPedido_ovTXTLabel_DataUltimoPedido);
            TextView ovPVPedidoDetalheEdit_ProdutorPedido_ovTXTValor_DataUltimoPedido = view.FindViewById<TextView>(Resource.Id.ovPVPedidoDetalheEdit_ProdutorPedido_ovTXTValor_DataUltimoPedido);
            TextView ovPVPedidoDetalheEdit_ProdutorPedido_ovTXTLabel_DataPenultimoPedido = view.FindViewById<TextView>(Resource.Id.ovPVPedidoDetalheEdit_ProdutorPedido_ovTXTLabel_DataPenultimoPedido);
            TextView ovPVPedidoDetalheEdit_ProdutorPedido_ovTXTValor_DataPenultimoPedido = view.FindViewById<TextView>(Resource.Id.ovPVPedidoDetalheEdit_ProdutorPedido_ovTXTValor_DataPenultimoPedido);
            TextView ovPVPedidoDetalheEdit_ProdutorPedido_ovTXTLabel_DataMaiorPedido = view.FindViewById<TextView>(Resource.Id.ovPVPedidoDetalheEdit_ProdutorPedido_ovTXTLabel_DataMaiorPedido);
            TextView ovPVPedidoDetalheEdit_ProdutorPedido_ovTXTValor_DataMaiorPedido = view.FindViewById<TextView>(Resource.Id.ovPVPedidoDetalheEdit_ProdutorPedido_ovTXTValor_DataMaiorPedido);
            TextView ovPVPedidoDetalheEdit_ProdutorPedido_ovTXTLabel_ValorPrimeiroPedido = view.FindViewById<TextView>(Resource.Id.ovPVPedidoDetalheEdit_ProdutorPedido_ovTXTLabel_ValorPrimeiroPedido);
            TextView ovPVPedidoDetalheEdit_ProdutorPedido_ovTXTValor_ValorPrimeiroPedido = view.FindViewById<TextView>(Resource.Id.ovPVPedidoDetalheEdit_ProdutorPedido_ovTXTValor_ValorPrimeiroPedido);
            TextView ovPVPedidoDetalheEdit_ProdutorPedido_ovTXTLabel_ValorUltimoPedido = view.FindViewById<TextView>(Resource.Id.ovPVPedidoDetalheEdit_ProdutorPedido_ovTXTLabel_ValorUltimoPedido);
            TextView ovPVPedidoDetalheEdit_ProdutorPedido_ovTXTValor_ValorUltimoPedido = view.FindViewById<TextView>(Resource.Id.ovPVPedidoDetalheEdit_ProdutorPedido_ovTXTValor_ValorUltimoPedido);
            TextView ovPVPedidoDetalheEdit_ProdutorPedido_ovTXTLabel_ValorPenultimoPedido = view.FindViewById<TextView>(Resource.Id.ovPVPedidoDetalheEdit_ProdutorPedido_ovTXTLabel_ValorPenultimoPedido);
            TextView ovPVPedidoDetalheEdit_ProdutorPedido_ovTXTValor_ValorPenultimoPedido = view.FindViewById<TextView>(Resource.Id.ovPVPedidoDetalheEdit_ProdutorPedido_ovTXTValor_ValorPenultimoPedido);
            TextView ovPVPedidoDetalheEdit_ProdutorPedido_ovTXTLabel_ValorMaiorPedido = view.FindViewById<TextView>(Resource.Id.ovPVPedidoDetalheEdit_ProdutorPedido_ovTXTLabel_ValorMaiorPedido);
            TextView ovPVPedidoDetalheEdit_ProdutorPedido_ovTXTValor_ValorMaiorPedido = view.FindViewById<TextView>(Resource.Id.ovPVPedidoDetalheEdit_ProdutorPedido_ovTXTValor_ValorMaiorPedido);

            ovPVPedidoDetalheEdit_ProdutorPedido_ovTXTLabel_DataPrimeiroPedido.Text = Drarator.Commom.TZ.TXT_PVPEDIDO_DATAPRIMEIROPEDIDO() + ": ";
            ovPVPedidoDetalheEdit_ProdutorPedido_ovTXTValor_DataPrimeiroPedido.Text = item.DataPrimeiroPedido?.ToShortDateString();
            ovPVPedidoDetalheEdit_ProdutorPedido_ovTXTLabel_DataUltimoPedido.Text = Drarator.Commom.TZ.TXT_PVPEDIDO_DATAULTIMOPEDIDO() + ": ";
            ovPVPedidoDetalheEdit_ProdutorPedido_ovTXTValor_DataUltimoPedido.Text = item.DataUltimoPedido?.ToShortDateString();
            ovPVPedidoDetalheEdit_ProdutorPedido_ovTXTLabel_DataPenultimoPedido.Text = Drarator.Commom.TZ.TXT_PVPEDIDO_DATAPENULTIMOPEDIDO() + ": ";
            ovPVPedidoDetalheEdit_ProdutorPedido_ovTXTValor_DataPenultimoPedido.Text = item.DataPenultimoPedido?.ToShortDateString();
            ovPVPedidoDetalheEdit_ProdutorPedido_ovTXTLabel_DataMaiorPedido.Text = Drarator.Commom.TZ.TXT_PVPEDIDO_MAIORPEDIDO() + ": ";
            ovPVPedidoDetalheEdit_ProdutorPedido_ovTXTValor_DataMaiorPedido.Text = item.DataMaiorPedido?.ToShortDateString();
            ovPVPedidoDetalheEdit_ProdutorPedido_ovTXTLabel_ValorPrimeiroPedido.Text = Drarator.Commom.TZ.TXT_PVPEDIDO_VALORPRIMEIROPEDIDO() + " " + Drarator.Commom.TZ.TXT_COMPRA() + ": ";
            ovPVPedidoDetalheEdit_ProdutorPedido_ovTXTValor_ValorPrimeiroPedido.Text = this.prefixo + " " +
                 (item.ValorPrimeiroPedido != null ? item.ValorPrimeiroPedido.Value.ToNumero() : "0");
            ovPVPedidoDetalheEdit_ProdutorPedido_ovTXTLabel_ValorUltimoPedido.Text = Drarator.Commom.TZ.TXT_PVPEDIDO_VALORULTIMAPEDIDO() + ": ";
            ovPVPedidoDetalheEdit_ProdutorPedido_ovTXTValor_ValorUltimoPedido.Text = this.prefixo + " " +
                 (item.ValorUltimoPedido != null ? item.ValorUltimoPedido.Value.ToNumero() : "0");
            ovPVPedidoDetalheEdit_ProdutorPedido_ovTXTLabel_ValorPenultimoPedido.Text = Drarator.Commom.TZ.TXT_PVPEDIDO_VALORPENULTIMOPEDIDO() + ": ";
            ovPVPedidoDetalheEdit_ProdutorPedido_ovTXTValor_ValorPenultimoPedido.Text = this.prefixo + " " +
                 (item.ValorPenultimoPedido != null ? item.ValorPenultimoPedido.Value.ToNumero() : "0");
            ovPVPedidoDetalheEdit_ProdutorPedido_ovTXTLabel_ValorMaiorPedido.Text = Drarator.Commom.TZ.TXT_PVPEDIDO_VALORMAIORPEDIDO() + ": ";
            ovPVPedidoDetalheEdit_ProdutorPedido_ovTXTValor_ValorMaiorPedido.Text = this.prefixo + " " +
                 (item.ValorMaiorPedido != null ? item.ValorMaiorPedido.Value.ToNumero() : "0");

            return view;
        }

    }
}
