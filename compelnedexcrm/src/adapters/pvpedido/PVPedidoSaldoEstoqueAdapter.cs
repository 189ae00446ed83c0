/*
 * Lists a product's stock balance per branch (ContainerBuscaSaldoEstoqueFilial): each row always
 * shows the branch description and balance date, plus up to three quantity rows (stock quantity,
 * expected outflow and physical available balance) chosen by the flags of a
 * ConfiguradorGeralDePedido. Count and GetView read the adapter's own list, itens, and rows cache
 * their ten text views in a ViewHolder on Tag. When the configuration object is null, the quantity
 * rows stay hidden.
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
using Java.Lang;

using static CRM.ObjectExtensions;
using static Drarator.Commom.TZ;

using CRM.Entidades.entidades;
using CRM.Entidades.container;

namespace com.pelnedex.crm.adapters.pvpedido
{
    public class PVPedidoSaldoEstoqueAdapter : ArrayAdapter<ContainerBuscaSaldoEstoqueFilial>
    {
        Context context;
        private List<ContainerBuscaSaldoEstoqueFilial> itens { get; set; }

        /// <summary>
        /// Its flags choose which quantity rows appear, and its Nomenclatura properties set their
        /// captions; it may be null.
        /// </summary>
        private ConfiguradorGeralDePedido configuradorGeralDePedido;

        public PVPedidoSaldoEstoqueAdapter(Context context, List<ContainerBuscaSaldoEstoqueFilial> list, ConfiguradorGeralDePedido configuradorGeralDePedido) : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            itens = list;

            this.configuradorGeralDePedido = configuradorGeralDePedido;
        }

        /// <summary>
        /// Count and GetView read only itens, so added elements are appended there as well; an
        /// element of another type makes the cast throw during AddRange.
        /// </summary>
        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            itens.AddRange(collection.Cast<ContainerBuscaSaldoEstoqueFilial>());
        }

        public override int Count
        {
            get { return itens.Count; }
        }

        /// <summary>
        /// The position doubles as the id.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// Reuses the holder from a recycled convertView, otherwise inflates
        /// item_pvpedido_saldoestoque once and caches its views; optional rows are then hidden and
        /// re-shown flag by flag, so their visibility depends only on the current flags.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ContainerBuscaSaldoEstoqueFilial var_ContainerBuscaSaldoEstoqueFilial = itens[position];

            ViewHolder holder;
            if (convertView == null)
            {
                holder = new ViewHolder();

                convertView = LayoutInflater.From(context).Inflate(Resource.Layout.item_pvpedido_saldoestoque, null, false);
                holder.ovTXT_Filial = convertView.FindViewById<TextView>(Resource.Id.pvpedido_saldoestoque_filial);
                holder.ovTXT_SaldoDisponivel = convertView.FindViewById<TextView>(Resource.Id.pvpedido_saldoestoque_saldodisponivel);
                holder.ovTXT_DataPosicaoSaldo = convertView.FindViewById<TextView>(Resource.Id.pvpedido_saldoestoque_datahoraatualizacao);

                holder.ovTXT_ValorFilial = convertView.FindViewById<TextView>(Resource.Id.pvpedido_saldoestoque_filial_value);
                holder.ovTXT_ValorSaldoDisponivel = convertView.FindViewById<TextView>(Resource.Id.pvpedido_saldoestoque_saldodisponivel_value);
                holder.ovTXT_ValorDataPosicaoSaldo = convertView.FindViewById<TextView>(Resource.Id.pvpedido_saldoestoque_datahoraatualizacao_value);

                holder.ovLBL_SaidaPrevista = convertView.FindViewById<TextView>(Resource.Id.pvpedido_saldoestoque_saidaprevista);
                holder.ovLBL_SaldoFisicoDisponivel = convertView.FindViewById<TextView>(Resource.Id.pvpedido_saldoestoque_saldofisicodisponivel);

                holder.ovTXT_SaidaPrevista = convertView.FindViewById<TextView>(Resource.Id.pvpedido_saldoestoque_saidaprevista_value);
                holder.ovTXT_SaldoFisicoDisponivel = convertView.FindViewById<TextView>(Resource.Id.pvpedido_saldoestoque_saldofisicodisponivel_value);

                convertView.Tag = holder;
            }
            else
            {
                holder = (ViewHolder)convertView.Tag;
            }


            holder.ovTXT_Filial.Text = Android.App.Application.Context.Resources.GetString(Resource.String.TXT_FILIAL) + ":";
            holder.ovTXT_DataPosicaoSaldo.Text = Application.Context.Resources.GetString(Resource.String.TXT_DATA)+":";

            // A null Filial or DataHoraAtualizacao gives null text instead of throwing.
            holder.ovTXT_ValorFilial.Text = var_ContainerBuscaSaldoEstoqueFilial.Filial?.LocalEntidade.Descricao;
            holder.ovTXT_ValorDataPosicaoSaldo.Text = var_ContainerBuscaSaldoEstoqueFilial.DataHoraAtualizacao?.ToShortDateString();

            // Escondendo todos os campos
            holder.ovTXT_SaldoDisponivel.Visibility = ViewStates.Gone;
            // The branch and date rows stay visible; only the six optional views are hidden here.
            holder.ovLBL_SaidaPrevista.Visibility = ViewStates.Gone;
            holder.ovLBL_SaldoFisicoDisponivel.Visibility = ViewStates.Gone;

            holder.ovTXT_ValorSaldoDisponivel.Visibility = ViewStates.Gone;
            holder.ovTXT_SaidaPrevista.Visibility = ViewStates.Gone;
            holder.ovTXT_SaldoFisicoDisponivel.Visibility = ViewStates.Gone;

            // Validando configurador
            if (configuradorGeralDePedido != null)
            {
                // The three flags are tested independently, so any combination of the quantity
                // rows can appear.
                if (configuradorGeralDePedido.ExibirQuantidadeEstoque)
                {
                    // Exibindo campo
                    holder.ovTXT_SaldoDisponivel.Visibility = ViewStates.Visible;
                    holder.ovTXT_ValorSaldoDisponivel.Visibility = ViewStates.Visible;

                    // An empty NomenclaturaQuantidadeEstoque falls back to the fixed caption; any
                    // other value, null included, is used as it is.
                    holder.ovTXT_SaldoDisponivel.Text = configuradorGeralDePedido.NomenclaturaQuantidadeEstoque == "" ? "Quantidade Estoque" : configuradorGeralDePedido.NomenclaturaQuantidadeEstoque;
                    // Every quantity row passes 3 to ToNumero: Quantidade here, SaidaPrevista and
                    // SaldoDisponivelFisico below.
                    holder.ovTXT_ValorSaldoDisponivel.Text = (var_ContainerBuscaSaldoEstoqueFilial.Quantidade.ToNumero(3));
                }

                if (configuradorGeralDePedido.ExibirSaidaPrevistaEstoque)
                {
                    // Exibindo campo
                    holder.ovLBL_SaidaPrevista.Visibility = ViewStates.Visible;
                    holder.ovTXT_SaidaPrevista.Visibility = ViewStates.Visible;

                    // Same rule as above: an empty NomenclaturaSaidaPrevistaEstoque gives the
                    // default caption.
                    holder.ovLBL_SaidaPrevista.Text = configuradorGeralDePedido.NomenclaturaSaidaPrevistaEstoque == "" ? "Saída Prevista Estoque" : configuradorGeralDePedido.NomenclaturaSaidaPrevistaEstoque;
                    holder.ovTXT_SaidaPrevista.Text = var_ContainerBuscaSaldoEstoqueFilial.SaidaPrevista.ToNumero(3);
                }
                
                if (configuradorGeralDePedido.ExibirSaldoDisponivelFisico)
                {
                    holder.ovLBL_SaldoFisicoDisponivel.Visibility = ViewStates.Visible;
                    holder.ovTXT_SaldoFisicoDisponivel.Visibility = ViewStates.Visible;

                    holder.ovLBL_SaldoFisicoDisponivel.Text = configuradorGeralDePedido.NomenclaturaSaldoDisponivelFisico == "" ? "Saldo Disponível Físico" : configuradorGeralDePedido.NomenclaturaSaldoDisponivelFisico;
                    holder.ovTXT_SaldoFisicoDisponivel.Text = var_ContainerBuscaSaldoEstoqueFilial.SaldoDisponivelFisico.ToNumero(3);
                }
            }
            return convertView;
        }

        /// <summary>
        /// Extends Java.Lang.Object for View.Tag; the ovLBL_ fields are the captions for
        /// ovTXT_SaidaPrevista and ovTXT_SaldoFisicoDisponivel, while the other pairs follow the
        /// ovTXT_X and ovTXT_ValorX naming.
        /// </summary>
        internal class ViewHolder : Java.Lang.Object
        {
            internal TextView ovTXT_Filial;

            internal TextView ovTXT_SaldoDisponivel;

            internal TextView ovTXT_DataPosicaoSaldo;

            internal TextView ovTXT_ValorFilial;

            internal TextView ovTXT_ValorSaldoDisponivel;

            internal TextView ovTXT_ValorDataPosicaoSaldo;

            internal TextView ovLBL_SaidaPrevista;

            internal TextView ovLBL_SaldoFisicoDisponivel;

            internal TextView ovTXT_SaidaPrevista;

            internal TextView ovTXT_SaldoFisicoDisponivel;
        }

    }
}
