using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.domain.pedidovenda;
using com.pelnedex.crm.activities.pedidovenda;
using com.pelnedex.crm.arquitetura.regras.pedidovenda;
using System;
using System.Globalization;
using System.Collections;
using System.Linq;
using com.pelnedex.crm.utils;

namespace com.pelnedex.crm.adapters.pedidovenda
{
    public class PedidoVendaAdapter : ArrayAdapter<PedidoVenda>
    {

        ConsultaPedidoVendaNegociacaoActivity context;
        string simboloMonetario;
        NumberFormatInfo configMonetaria;

        List<PedidoVenda> itens { get; set; }

        bool PEDIDO_FINALIZAR_DIGITACAO
        {
            get
            {
                return DataUtils.GetParameterValue("PEDIDO_FINALIZAR_DIGITACAO").Equals("1");
            }
        }
        public PedidoVendaAdapter(ConsultaPedidoVendaNegociacaoActivity context, List<PedidoVenda> list) : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            itens = list;
        }

        public override void AddAll(ICollection collection)
        {

            base.AddAll(collection);
            itens.AddRange(collection.Cast<PedidoVenda>());
        }

        public override int Count
        {
            get { return itens.Count; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }



        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = itens[position];

            ViewHolder holder;

            if (convertView == null)
            {
                holder = new ViewHolder();
                convertView = context.LayoutInflater.Inflate(Resource.Layout.PedidoVendaAdapterLayout, null);

                holder.ovLL_Finalizado = convertView.FindViewById<LinearLayout>(Resource.Id.ovLL_Finalizado);
                holder.ovTXT_Codigo = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Codigo);
                holder.ovTXT_Status = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Status);
                holder.ovTXT_Valor = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Valor);
                holder.ovTXT_Data = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Data);
                holder.ovTXT_Integrado = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Integrado);
                holder.ovTXT_StatusERP = convertView.FindViewById<TextView>(Resource.Id.ovTXT_StatusERP);
                holder.ovTXT_Finalizado = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Finalizado);
                holder.ovTXT_ValorStatus = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorStatus);
                holder.ovTXT_ValorValor = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorValor);
                holder.ovTXT_ValorData = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorData);
                holder.ovTXT_ValorIntegrado = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorIntegrado);
                holder.ovTXT_ValorStatusERP = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorStatusERP);
                holder.ovTXT_ValorFinalizado = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorFinalizado);

                if (!PEDIDO_FINALIZAR_DIGITACAO)
                    holder.ovLL_Finalizado.Visibility = ViewStates.Gone;

                convertView.Tag = holder;
            }
            else
                holder = (ViewHolder)convertView.Tag;

            holder.ovTXT_Codigo.Text = item.codigo;
            holder.ovTXT_Status.Text = Application.Context.Resources.GetString(Resource.String.pedidovenda_title_status) + ":";
            holder.ovTXT_ValorStatus.Text = item.status;

            if (item.troca)
            {
                holder.ovTXT_Valor.Text = Application.Context.Resources.GetString(Resource.String.ValorTotalItem).Split('(')[0] + " (SC):";
                holder.ovTXT_ValorValor.Text = item.valorTotal.ToNumero(2);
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
                
                holder.ovTXT_Valor.Text = Application.Context.Resources.GetString(Resource.String.ValorTotalItem).Split('(')[0] + " (" + simboloMonetario + "):";
                holder.ovTXT_ValorValor.Text = string.Format(configMonetaria, "{0:C}", item.valorTotal);
            }

            holder.ovTXT_Data.Text = Application.Context.Resources.GetString(Resource.String.Data) + ":";
            holder.ovTXT_ValorData.Text = item.dataCadastro.ToShortDateString();

            holder.ovTXT_Integrado.Text = Application.Context.Resources.GetString(Resource.String.Integrado) + ":";
            holder.ovTXT_ValorIntegrado.Text = item.integrado ? Application.Context.Resources.GetString(Resource.String.Sim) : Application.Context.Resources.GetString(Resource.String.Nao);

            holder.ovTXT_StatusERP.Text = Application.Context.Resources.GetString(Resource.String.statusERP) + ":";
            holder.ovTXT_ValorStatusERP.Text = item.statusERP;

            holder.ovTXT_Finalizado.Text = Application.Context.Resources.GetString(Resource.String.Finalizado) + ":";
            holder.ovTXT_ValorFinalizado.Text = item.finalizado ? Application.Context.Resources.GetString(Resource.String.Sim) : Application.Context.Resources.GetString(Resource.String.Nao);


            return convertView;





        }



        internal class ViewHolder : Java.Lang.Object
        {
            internal LinearLayout ovLL_Finalizado;
            internal TextView ovTXT_Codigo;
            internal TextView ovTXT_Status;
            internal TextView ovTXT_Valor;
            internal TextView ovTXT_Data;
            internal TextView ovTXT_Integrado;
            internal TextView ovTXT_StatusERP;
            internal TextView ovTXT_Finalizado;
            internal TextView ovTXT_ValorStatus;
            internal TextView ovTXT_ValorValor;
            internal TextView ovTXT_ValorData;
            internal TextView ovTXT_ValorIntegrado;
            internal TextView ovTXT_ValorStatusERP;
            internal TextView ovTXT_ValorFinalizado;
        }


    }
}
