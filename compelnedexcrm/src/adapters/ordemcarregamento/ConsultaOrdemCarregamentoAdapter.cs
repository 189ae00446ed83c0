using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Views;
using Android.Widget;
using CRM.Entidades.container;
using CRM.Entidades.enums;
using com.pelnedex.crm.activities.ordemcarregamento;
using Java.Lang;

namespace com.pelnedex.crm.adapters.ordemcarregamento
{
    class ConsultaOrdemCarregamentoAdapter : ArrayAdapter<ContainerBuscaOrdemCarregamento>
    {
        ConsultaOrdemCarregamentoActivity context = null;

        List<ContainerBuscaOrdemCarregamento> itens { get; set; }

        public ConsultaOrdemCarregamentoAdapter(ConsultaOrdemCarregamentoActivity context, List<ContainerBuscaOrdemCarregamento> list) : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            this.itens = list;
        }

        public override void AddAll(ICollection collection)
        {
            base.AddAll(collection);
            itens.AddRange(collection.Cast<ContainerBuscaOrdemCarregamento>());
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
            internal TextView ovTXT_Situacao;
            internal TextView ovTXT_Parceiro;
            internal TextView ovTXT_DataMovimento;
            internal TextView ovIC_Imprimir;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ContainerBuscaOrdemCarregamento item = itens[position];

            ViewHolder holder;
            if (convertView == null)
            {
                holder = new ViewHolder();
                convertView = Android.Views.LayoutInflater.From(context).Inflate(Resource.Layout.ordemcarregamento_itm_pesquisa, null, false);
                holder.ovTXT_Codigo = convertView.FindViewById<TextView>(Resource.Id.ordemcarregamento_Botao_OrdemCaregamentoGrupo_Codigo);
                holder.ovTXT_Situacao = convertView.FindViewById<TextView>(Resource.Id.ordemcarregamento_Botao_OrdemCaregamentoGrupo_Situacao);
                holder.ovTXT_Parceiro = convertView.FindViewById<TextView>(Resource.Id.ordemcarregamento_Botao_OrdemCaregamentoGrupo_Parceiro);
                holder.ovTXT_DataMovimento = convertView.FindViewById<TextView>(Resource.Id.ordemcarregamento_Botao_OrdemCaregamentoGrupo_DataMovimento);

                convertView.Tag = holder;
            }
            else
            {
                holder = (ViewHolder)convertView.Tag;
            }

            holder.ovTXT_Codigo.Text = item.Codigo.ToString();

            switch (item.Status)
            {
                case OrdemCarregamentoStatus.Autorizado:
                    holder.ovTXT_Situacao.Text = context.GetString(Resource.String.OrdemCarregamentoStatus_Liberado);
                    break;

                case OrdemCarregamentoStatus.Bloqueado:
                    holder.ovTXT_Situacao.Text = context.GetString(Resource.String.OrdemCarregamentoStatus_Bloqueado);
                    break;

                case OrdemCarregamentoStatus.Cancelado:
                    holder.ovTXT_Situacao.Text = context.GetString(Resource.String.OrdemCarregamentoStatus_Cancelado);
                    break;

                default:
                    holder.ovTXT_Situacao.Text = "[ND]";
                    break;
            }

            holder.ovTXT_Parceiro.Text = item.Parceiro;
            holder.ovTXT_DataMovimento.Text = Convert.ToDateTime(item.DataMovimento.ToString()).ToShortDateString();

            return convertView;
        }
    }
}
