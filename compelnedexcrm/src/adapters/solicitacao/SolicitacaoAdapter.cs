/*
 * Turns a list of Solicitacao records into list rows. Each row shows a partner heading and
 * labelled department, type, origin, registration date, status, days-without-change and follower
 * fields. The adapter keeps its own reference to the list it was built with, and Count, GetView
 * and AddAll all work from that list rather than from the base adapter's storage. GetView inflates
 * ItemLVSolicitacao only when no recycled row is offered and caches the looked-up TextViews in a
 * ViewHolder stored on the row's Tag. It then rewrites every label and value on each call, so a
 * recycled row never keeps data from its previous position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.domain.solicitacao;
using com.pelnedex.crm.utils;
using CRM.DAO;

namespace com.pelnedex.crm.adapters.solicitacao
{
    public class SolicitacaoAdapter : ArrayAdapter<Solicitacao>
    {
        /// <summary>
        /// Used only to get a LayoutInflater when a new row is inflated; the label strings come
        /// from Application.Context instead.
        /// </summary>
        Context context;

        /// <summary>
        /// Same List object the constructor received, since nothing copies it here, so changes the
        /// caller makes to that list later are seen by Count and GetView.
        /// </summary>
        private List<Solicitacao> itens { get; set; }

        /// <summary>
        /// The base adapter is handed SimpleSpinnerItem, but GetView is overridden and builds its
        /// own row layout instead.
        /// </summary>
        public SolicitacaoAdapter(Context context, List<Solicitacao> list) : base(context, Android.Resource.Layout.SimpleSpinnerItem, list)
        {
            this.context = context;
            this.itens = list;
        }

        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection); 
            // Items go both to the base adapter and to itens; Count and GetView read only itens,
            // so without this AddRange new items would not appear. An element that is not a
            // Solicitacao makes Cast throw while AddRange enumerates, after base.AddAll has
            // already run.
            this.itens.AddRange(collection.Cast<Solicitacao>());
        }

        public override int Count
        {
            get
            {
                // The row count comes from itens, not from the base adapter's copy.
                return this.itens.Count;
            }
        }

        public override long GetItemId(int position)
        {
            // The id is just the position, so a row's id changes when items are inserted or
            // removed ahead of it.
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {

            // position indexes itens directly, so it must lie in 0..Count-1; anything else throws
            // ArgumentOutOfRangeException.
            var item = this.itens[position];  

            ViewHolder holder;

            // A null convertView means no recycled row is available, so the layout is inflated and
            // every view is looked up once. Otherwise the ViewHolder saved on Tag is reused and
            // FindViewById is skipped entirely.
            if (convertView == null)
            {
                holder = new ViewHolder();

                convertView = LayoutInflater.From(context).Inflate(Resource.Layout.ItemLVSolicitacao, null, false);

                // INI -  Linha 1
                holder.ovTXT_Parceiro = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Parceiro);
                // FIM -  Linha 1

                // INI -  Linha 2,3,4
                holder.ovTXT_Departamento = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Departamento);
                holder.ovTXT_Tipo = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Tipo);
                holder.ovTXT_Origem = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Origem);

                holder.ovTXT_DataHora = convertView.FindViewById<TextView>(Resource.Id.ovTXT_DataHora);
                holder.ovTXT_Status = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Status);
                holder.ovTXT_QtdeDiasSemAlteracao = convertView.FindViewById<TextView>(Resource.Id.ovTXT_QtdeDiasSemAlteracao);
                holder.ovTXT_Seguidor = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Seguidor);

                                        
                holder.ovTXT_ValorDepartamento = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorDepartamento);
                holder.ovTXT_ValorTipo = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorTipo);
                holder.ovTXT_ValorOrigem = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorOrigem);

                holder.ovTXT_ValorDataHora = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorDataHora);
                holder.ovTXT_ValorStatus = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorStatus);
                // The status value colour is set only at inflation: every row uses the same colour
                // and a recycled row keeps it.
                holder.ovTXT_ValorStatus.SetTextColor(Android.Graphics.Color.ParseColor("#00334d"));
                holder.ovTXT_ValorQtdeDiasSemAlteracao = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorQtdeDiasSemAlteracao);
                holder.ovTXT_ValorSeguidor = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorSeguidor);
                // FIM -  Linha 2,3,4


                convertView.Tag = holder;
            }
            else
            {
                // The cast relies on the recycled row having been built by the branch above, which
                // stored a ViewHolder on Tag.
                holder = (ViewHolder)convertView.Tag;
            }

            // INI -  Linha 1
            var parceiro = item.Codigo + "$" + item.NomeParceiro;
            // Code and partner name are joined with '$', split again with empty parts dropped, and
            // rejoined with " - ". Example: a code rendering as 123 and a name X gives "123$X",
            // which becomes "123 - X". An empty code gives "$X", which becomes just "X". A '$'
            // inside the name is also treated as a separator.
            holder.ovTXT_Parceiro.Text = String.Join(" - ", parceiro.Split(new char[] { '$' }, StringSplitOptions.RemoveEmptyEntries));
  
           // FIM -  Linha 1

           // INI -  Linha 2,3,4
           holder.ovTXT_Departamento.Text = Application.Context.Resources.GetString(Resource.String.departamento) + ":";
           holder.ovTXT_Tipo.Text = Application.Context.Resources.GetString(Resource.String.tipo) + ":";
           holder.ovTXT_Origem.Text = Application.Context.Resources.GetString(Resource.String.origem) + ":";

           holder.ovTXT_DataHora.Text = Application.Context.Resources.GetString(Resource.String.datahora) + ":";
           holder.ovTXT_Status.Text = Application.Context.Resources.GetString(Resource.String.status) + ":";
           holder.ovTXT_QtdeDiasSemAlteracao.Text = Application.Context.Resources.GetString(Resource.String.qtdedias) + ":";
           holder.ovTXT_Seguidor.Text = Application.Context.Resources.GetString(Resource.String.seguidor) + ":";

                                                      
           holder.ovTXT_ValorDepartamento.Text = item.DescricaoAreaDeNegocio;
           holder.ovTXT_ValorTipo.Text = item.DescricaoTipoSolicitacao;
           holder.ovTXT_ValorOrigem.Text = item.DescricaoSolicitacaoOrigem;

           // ToShortDateString uses the current culture's short date pattern and drops the time.
           holder.ovTXT_ValorDataHora.Text = item.DataHoraCadastro.ToShortDateString();
           holder.ovTXT_ValorStatus.Text = item.DescricaoSolicitacaoStatus.Traduz();
           // Counts whole calendar days from registration to the last update, or to
           // Contexto.Instance.DataHoraAtual when there has been no update. Times are cut off
           // first, so a registration on day 3 at 18:00 and an update on day 10 at 08:00 give 7.
           var qtdDias = (int)((item.DataUltimaAtualizacao ?? Contexto.Instance.DataHoraAtual).Date - (item.DataHoraCadastro.Date)).TotalDays;
           // A negative difference (last update or current time before the registration date) is
           // shown as 0.
           holder.ovTXT_ValorQtdeDiasSemAlteracao.Text = (qtdDias > 0 ? qtdDias : 0) .ToString();
           // The Seguidor flag picks one of two resource strings; it is re-set on every call, so
           // recycled rows stay correct.
           holder.ovTXT_ValorSeguidor.Text = item.Seguidor ? Application.Context.Resources.GetString(Resource.String.participa) : Application.Context.Resources.GetString(Resource.String.participa_nao);
            // FIM -  Linha 2,3,4


            return convertView;
        }

        /// <summary>
        /// Derives from Java.Lang.Object because View.Tag holds Java objects; it lets GetView skip
        /// FindViewById on recycled rows.
        /// </summary>
        internal class ViewHolder : Java.Lang.Object
        {
            // INI -  Linha 1
            internal TextView ovTXT_Parceiro;
            // FIM -  Linha 1

            // INI -  Linha 2
            internal TextView ovTXT_Departamento;
            internal TextView ovTXT_Tipo;
            internal TextView ovTXT_Origem;

            internal TextView ovTXT_DataHora;
            internal TextView ovTXT_Status;
            internal TextView ovTXT_QtdeDiasSemAlteracao;
            internal TextView ovTXT_Seguidor;

     
       
            internal TextView ovTXT_ValorDepartamento;
            internal TextView ovTXT_ValorTipo;
            internal TextView ovTXT_ValorOrigem;

            internal TextView ovTXT_ValorDataHora;
            internal TextView ovTXT_ValorStatus;
            internal TextView ovTXT_ValorQtdeDiasSemAlteracao;
            internal TextView ovTXT_ValorSeguidor;

            // FIM -  Linha 2
        }
    }
}
