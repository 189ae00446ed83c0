/*
 * Lists used-machine evaluations found by a search, showing code, stage, partner, requester,
 * status, machine and evaluation date, plus up to three stage icons. Each icon is green or plain
 * depending on where the evaluation's current stage sits in its stage list and on its situation.
 * Rows are recycled through a ViewHolder kept in the row's Tag. AddAll keeps the adapter's own
 * list, which Count and GetView read, in step with the base adapter.
 */
namespace com.pelnedex.crm.adapters.avaliacaodemaquinausada
{
    using CRM.Entidades.container;
    using CRM.Entidades.entidades;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Android.App;
    using Android.Content;
    using Android.Graphics;
    using Android.Graphics.Drawables;
    using Android.OS;
    using Android.Views;
    using Android.Widget;
    using Android.Views.InputMethods;

    using global::com.pelnedex.crm.activities.avaliacaodemaquinausada;
    using CRM.Entidades.enums;

    class ConsultaAvaliacaoDeMaquinaUsadaPrincipalAdapter : ArrayAdapter<ContainerBuscaAvaliacaoAplicada>
    {
        /// <summary>
        ///CONTEXTO DA ACTIVITY
        /// </summary>
        private ConsultaAvaliacaoDeMaquinaUsadaActivity context;

        /// <summary>
        /// LISTA DE ITENS
        /// </summary>
        private List<ContainerBuscaAvaliacaoAplicada> itens { get; set; }

        /// <summary>
        /// VIEW HOLDER
        /// </summary>
        internal class ViewHolder : Java.Lang.Object
        {
            
            internal TextView ovTXT_Codigo;
            internal TextView ovTXT_Etapa;
            internal TextView ovTXT_Parceiro;
            internal TextView ovTXT_Solicitante;
            internal TextView ovTXT_Status;
            internal TextView ovTXT_Maquina;
            internal TextView ovTXT_DataAvaliacao;

            internal TextView ovTXT_ValorCodigo;
            internal TextView ovTXT_ValorEtapa;
            internal TextView ovTXT_ValorParceiro;
            internal TextView ovTXT_ValorSolicitante;
            internal TextView ovTXT_ValorStatus;
            internal TextView ovTXT_ValorMaquina;
            internal TextView ovTXT_ValorDataAvaliacao;
            /// <summary>
            /// Filled in the order imgEtapa1, imgetapa2, imgetapa3, so index i is the icon for the
            /// i-th entry of an evaluation's ListEtapa.
            /// </summary>
            internal List<ImageView> ListImagensEtapa=new List<ImageView>();
        }
        /// <summary>
        /// CONTRUTOR
        /// </summary>
        /// <param name="context"></param>
        /// <param name="list"></param>
        public ConsultaAvaliacaoDeMaquinaUsadaPrincipalAdapter(ConsultaAvaliacaoDeMaquinaUsadaActivity context, List<ContainerBuscaAvaliacaoAplicada> list)
            : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            this.itens = list;
        }

        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            // Appends to the own list too; without it Count and GetView would not see the added
            // evaluations.
            itens.AddRange(collection.Cast<ContainerBuscaAvaliacaoAplicada>());
        }

        /// <summary>
        /// CONTAGEM DOS ITENS
        /// </summary>
        public override int Count
        {
            get
            {
                return itens.Count;
            }
        }

        /// <summary>
        /// RETORNA A POSIÇÃO DO ITEM
        /// </summary>
        /// <param name="position"></param>
        /// <returns></returns>
        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// MONTA A VIEW DOS ITENS
        /// </summary>
        /// <param name="position"></param>
        /// <param name="convertView"></param>
        /// <param name="parent"></param>
        /// <returns></returns>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ContainerBuscaAvaliacaoAplicada item = itens[position];

            ViewHolder holder;

            if (convertView == null)
            {
                holder = new ViewHolder();
                convertView = LayoutInflater.From(context).Inflate(Resource.Layout.item_busca_avaliacao, null, false);
                holder.ovTXT_Codigo = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Codigo);
                holder.ovTXT_ValorCodigo = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorCodigo);

                holder.ovTXT_Etapa = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Etapa);
                holder.ovTXT_ValorEtapa = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorEtapa);

                holder.ovTXT_Parceiro = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Parceiro);
                holder.ovTXT_ValorParceiro = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorParceiro);

                holder.ovTXT_Solicitante = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Solicitante);
                holder.ovTXT_ValorSolicitante = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorSolicitante);

                holder.ovTXT_Status = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Status);
                holder.ovTXT_ValorStatus = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorStatus);

                holder.ovTXT_Maquina = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Maquina);
                holder.ovTXT_ValorMaquina = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorMaquina);

                holder.ovTXT_DataAvaliacao = convertView.FindViewById<TextView>(Resource.Id.ovTXT_DataAvaliacao);
                holder.ovTXT_ValorDataAvaliacao = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorDataAvaliacao);

                // Only three stage icons exist, so GetView needs ListEtapa to hold at most three
                // entries, or indexing this list fails.
                holder.ListImagensEtapa.Add(convertView.FindViewById<ImageView>(Resource.Id.imgEtapa1));
                holder.ListImagensEtapa.Add(convertView.FindViewById<ImageView>(Resource.Id.imgetapa2));
                holder.ListImagensEtapa.Add(convertView.FindViewById<ImageView>(Resource.Id.imgetapa3));

                convertView.Tag = holder;
            }
            else
            {
                holder = (ViewHolder)convertView.Tag;
            }

           
            // FindIndex yields -1 when the current Etapa is not in ListEtapa; taking the Min with
            // Count leaves a found index unchanged.
            int etapaIndex= Math.Min(item.ListEtapa.FindIndex(x=>x.Etapa==item.Etapa), item.ListEtapa.Count);
            for (int i=0; i<item.ListEtapa.Count;i++)
            {
                // && binds tighter than ||, so an icon is green when the situation is Aguardando,
                // when i lies before the current stage, or when the situation is not Ativa and i
                // is at or before it. Take stages Lead, Orcamento, Venda with current stage
                // Orcamento (index 1): Ativa greens only Lead, other situations green Lead and
                // Orcamento, and Aguardando greens all three. With index -1, GetRange takes zero
                // items and only Aguardando turns icons green.
                bool isAtiva=item.ListEtapa.GetRange(0,Math.Max(etapaIndex, 0)).Contains(item.ListEtapa[i]) && item.Situacao != AvaliacaoMaquinaSituacao.Ativa || item.Situacao == AvaliacaoMaquinaSituacao.Aguardando || i == etapaIndex && item.Situacao != AvaliacaoMaquinaSituacao.Ativa || i<etapaIndex;
                // The drawable name is built from a fixed base per stage, plus "_green" when
                // active, and looked up by name at run time, so both variants must exist as
                // drawables; GetIdentifier returns 0 for a missing name. Other stage values leave
                // the icon as it was, which on a recycled row is the previous evaluation's icon.
                switch(item.ListEtapa[i].Etapa)
                {
                    case AvaliacaoMaquinaEtapa.Lead:
                        holder.ListImagensEtapa[i].SetImageResource(context.Resources.GetIdentifier(string.Format("ic_action_assignment_turned_in{0}",isAtiva?"_green":string.Empty), "drawable", context.PackageName));
                        break;
                    case AvaliacaoMaquinaEtapa.Orcamento:
                        holder.ListImagensEtapa[i].SetImageResource(context.Resources.GetIdentifier(string.Format("ic_action_add_shopping_cart{0}",isAtiva?"_green":string.Empty), "drawable", context.PackageName));
                        break;
                    case AvaliacaoMaquinaEtapa.Venda:
                        holder.ListImagensEtapa[i].SetImageResource(context.Resources.GetIdentifier(string.Format("ic_action_attach_money{0}",isAtiva?"_green":string.Empty), "drawable", context.PackageName));
                        break;
                    default:
                        break;
                }
            }
            holder.ovTXT_ValorCodigo.Text = item.Codigo.ToString();
            holder.ovTXT_ValorEtapa.Text = item.DescricaoEtapa;
            holder.ovTXT_ValorParceiro.Text = item.DescricaoParceiro;
            holder.ovTXT_ValorSolicitante.Text = item.DescricaoSolicitante;
            holder.ovTXT_ValorStatus.Text = item.DescricaoSituacao;
            holder.ovTXT_ValorMaquina.Text = item.DescricaoMaquina;
            // The date is turned into text, parsed back with Convert.ToDateTime and shown as a
            // short date, with both steps using the current culture.
            holder.ovTXT_ValorDataAvaliacao.Text = Convert.ToDateTime(item.DataAvaliacao.ToString()).ToShortDateString();

            return convertView;
        }
    }
}
