using Android.App;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.arquitetura.regras.pedidovenda;
using com.pelnedex.crm.domain.pedidovenda;
using com.pelnedex.crm.utils;
using Java.Lang;
using System.Collections.Generic;
using Math = System.Math;
using R = Android.Resource;
using System;
using Android.Content;
using SkiaSharp;
using com.pelnedex.crm.arquitetura.cm.geral;
using CRM.Entidades.entidades;
using PedidoVendaAtendido = com.pelnedex.crm.domain.pedidovenda.PedidoVendaAtendido;
using CRM.DAO.dao;
using CRM.DAO.interfaces;

namespace com.pelnedex.crm.adapters.pedido
{
    public class PedidoVendaAtendidoAdapter : BaseAdapter<PedidoVendaAtendido>
    {
        Activity context = null;
        private string simboloMonetario;
        private System.Globalization.NumberFormatInfo configMonetaria;

        List<PedidoVendaAtendido> itens { get; set; }

        public PedidoVendaAtendidoAdapter(Activity context, List<PedidoVendaAtendido> list)
        {
            this.context = context;
            this.itens = list;
        }

        public override PedidoVendaAtendido this[int position]
        {
            get { return itens[position]; }
        }

        public override int Count
        {
            get { return itens.Count; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        internal class ViewHolder : Java.Lang.Object
        {
            internal TextView ovTXT_Codigo;
            internal TextView ovTXT_Total;
            internal TextView ovTXT_NumeroNota;
            internal TextView ovTXT_ValorTotal;
            internal TextView ovTXT_ValorNumeroNota;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = this[position];
            ViewHolder holder;

            if (convertView == null)
            {
                holder = new ViewHolder();

                convertView = context.LayoutInflater.Inflate(Resource.Layout.linha_pedidovendaatendido, null);
                holder.ovTXT_Codigo = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Codigo);
                holder.ovTXT_Total = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Total);
                holder.ovTXT_NumeroNota = convertView.FindViewById<TextView>(Resource.Id.ovTXT_NumeroNota);
                holder.ovTXT_ValorTotal = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorTotal);
                holder.ovTXT_ValorNumeroNota = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorNumeroNota);

                convertView.Tag = holder;
            }
            else
            {
                holder = (ViewHolder)convertView.Tag;
            }

            if(item.troca)
            {
                holder.ovTXT_Total.Text = Application.Context.Resources.GetString(Resource.String.pedidovenda_valortotalatendido).Split('(')[0] + " " + "(SC):";
                holder.ovTXT_ValorTotal.Text = item.valorTotal.ToNumero(2);
            }
            else
            {
                if (item.dolar)
                {
                    simboloMonetario = RegraPedidoVendaNegociacao.simboloMonetarioDolar;
                    configMonetaria = RegraPedidoVendaNegociacao.configMonetariaDolar;
                }
                else
                {
                    simboloMonetario = RegraPedidoVendaNegociacao.simboloMonetarioReal;
                    configMonetaria = RegraPedidoVendaNegociacao.configMonetariaReal;
                }

                holder.ovTXT_Total.Text = Application.Context.Resources.GetString(Resource.String.pedidovenda_valortotalatendido).Split('(')[0] + "(" + simboloMonetario + "):";
                holder.ovTXT_ValorTotal.Text = string.Format(configMonetaria, "{0:C}", item.valorTotal);
            }

            

            holder.ovTXT_Codigo.Text = item.chavePedidoErp;
            holder.ovTXT_NumeroNota.Text = Application.Context.Resources.GetString(Resource.String.sincronizacao_notafiscal) + ":";
            holder.ovTXT_ValorNumeroNota.Text = item.numeroNotaFiscal;

            return convertView;
        }
    }
}
