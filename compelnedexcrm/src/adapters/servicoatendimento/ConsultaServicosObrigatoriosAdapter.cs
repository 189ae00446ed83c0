using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities.agenda;
using com.pelnedex.crm.activities.atendimento;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.servicoatendimento;
using com.pelnedex.crm.utils;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.atendimento;
using System;
using System.Collections.Generic;
using System.Linq;

namespace com.pelnedex.crm.adapters.servicoatendimento
{
    public class ConsultaServicosObrigatoriosAdapter : BaseExpandableListAdapter
    {
        Activity context;
        List<ServicoAtendimento> listServicoAtendimento { get; set; }
        List<VisitasObrigatorias> listVisitasObrigatorias { get; set; }
        public ConsultaServicosObrigatoriosAdapter(Activity context, List<ServicoAtendimento> servicoAtendimento)
        {
            this.context = context;
            this.listServicoAtendimento = servicoAtendimento;
        }

        public override int GroupCount => listServicoAtendimento.Count();

        public override bool HasStableIds => true;

        public override Java.Lang.Object GetChild(int groupPosition, int childPosition)
        {
            return new JavaObject<VisitasObrigatorias>(listServicoAtendimento[groupPosition].listServicosVisitasObrigatorias[childPosition]);
        }

        public override long GetChildId(int groupPosition, int childPosition)
        {
            return listServicoAtendimento[groupPosition].listServicosVisitasObrigatorias[childPosition].IDServico;
        }

        public override int GetChildrenCount(int groupPosition)
        {
            return listServicoAtendimento[groupPosition].listServicosVisitasObrigatorias.Count;
        }

        public override View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent)
        {
            VisitasObrigatorias visitas = listServicoAtendimento[groupPosition].listServicosVisitasObrigatorias[childPosition];

            ViewHolder holder;

            if (convertView == null)
            {
                holder = new ViewHolder();

                convertView = LayoutInflater.From(context).Inflate(Resource.Layout.item_servicos_visitas_obrigatorias, null, false);

                holder.ovTXT_ValorServico = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorServico);
                holder.ovTXT_ValorProximaVisita = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorProximaVisita);
                holder.ovTXT_Servico = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Servico);
                holder.ovTXT_ProximaVisita = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ProximaVisita);
                holder.ovLL_Icones = convertView.FindViewById<LinearLayout>(Resource.Id.ovLL_Icones);
                holder.ovBTN_Opcoes = convertView.FindViewById<ImageView>(Resource.Id.ovBTN_Opcoes);
                convertView.LongClick += delegate (object sender, View.LongClickEventArgs e) { ConvertView_LongClick(sender, visitas); };
                holder.ovBTN_Opcoes.Click += delegate (object sender, EventArgs e) { ConvertView_LongClick(sender, visitas); };
                convertView.Tag = holder;
            }
            else
            {
                holder = (ViewHolder)convertView.Tag;
            }

            holder.ovTXT_Servico.Text = Application.Context.Resources.GetString(Resource.String.servico) ?? "";
            holder.ovTXT_ValorServico.Text = visitas.descricao;
            holder.ovTXT_ProximaVisita.Text = Application.Context.Resources.GetString(Resource.String.proxima_visita) ?? "";

            List<string> ListaDatas = new List<string>();

            if (visitas.listDataHoraInicio != null)
            {
                foreach (var item in visitas.listDataHoraInicio)
                {
                    if (item.HasValue)
                    {
                        ListaDatas.Add(item.HasValue ? item.Value.ToString("dd/MM/yyyy") : null);
                    }

                }

            }

            holder.ovTXT_ValorProximaVisita.Text = ListaDatas
                .DefaultIfEmpty("")
                .Aggregate((x, y) => (x?.ToString() + "" + System.Environment.NewLine + y?.ToString()));

            holder.ovLL_Icones.RemoveAllViews();

            var quantidade = visitas.quantidadeAtendimento;
            for (int i = 0; i < visitas.numeroVisitas; i++)
            {
                ImageView iv = new ImageView(context);
                iv.Id = (int)(visitas.IDServico);
                iv.LayoutParameters = new ViewGroup.LayoutParams(38, 38);
                iv.SetImageResource(Resource.Drawable.ic_lens_black_24dp);
                iv.ImageAlpha = 20;
                if(quantidade > 0)
                {
                    iv.ImageAlpha = 150;
                    quantidade -= 1; 
                }
            
                holder.ovLL_Icones.AddView(iv);
            }

            return convertView;
        }

        private void ConvertView_LongClick(object sender, VisitasObrigatorias visitasObrigatorias)
        {
            EventHandler<Android.Content.DialogClickEventArgs> evento = delegate (object acao, Android.Content.DialogClickEventArgs args)
            {
                var radioButton_Agendar = (RadioButton)((AlertDialog)acao).FindViewById(Resource.Id.ovRBT_Opcao_Agendar);
                var radioButton_AtenderProdutor = (RadioButton)((AlertDialog)acao).FindViewById(Resource.Id.ovRBT_Opcao_AtenderProdutor);

                if (radioButton_Agendar.Checked)
                {
                    if(visitasObrigatorias == null)
                    {
                        DCUtils.MostraMensagem(string.Empty, Application.Context.Resources.GetString(Resource.String.servicos_nao_encontrados), DCMessagePosition.Bottom);

                    }
                    else
                    {
                        Intent agendaIntent = new Intent(context, typeof(AgendaActivity));
                        agendaIntent.PutExtra("IDServicoVisitasObrigatorias", visitasObrigatorias.IDServicoVisitasObrigatorias.ToString());
                        agendaIntent.PutExtra("IDServico", visitasObrigatorias.IDServico.ToString());
                        agendaIntent.PutExtra("IDParceiro", visitasObrigatorias.IDParceiro.ToString());
                        context.StartActivityForResult(agendaIntent, 0);
                    }
                }

                if (radioButton_AtenderProdutor.Checked)
                {
                    Intent agendaIntent = new Intent(context, typeof(AtendimentoProdutorActivity));
                    agendaIntent.PutExtra("IDServicoVisitasObrigatorias", visitasObrigatorias.IDServicoVisitasObrigatorias.ToString());
                    agendaIntent.PutExtra("IDParceiro", visitasObrigatorias.IDParceiro.ToString());
                    agendaIntent.PutExtra("IDServico", visitasObrigatorias.IDServico.ToString());
                    context.StartActivityForResult(agendaIntent, 0);
                }
            };

            EventHandler<Android.Content.DialogClickEventArgs> eventoAbortar = null;

            abreConfirmacaoCustom(Application.Context.Resources.GetString(Resource.String.titulo_janela_agendar_visita), evento, eventoAbortar);
        }

        public void abreConfirmacaoCustom(string Title, EventHandler<Android.Content.DialogClickEventArgs> eventoSim, EventHandler<Android.Content.DialogClickEventArgs> eventoNao)
        {
            var alertBuilder = new AlertDialog.Builder(activities.Start.currentActivity);

            alertBuilder.SetCancelable(true);
            alertBuilder.SetTitle(Resource.String.titulo_janela_agendar_visita);


            using (View confirmDialog = LayoutInflater.From(context).Inflate(Resource.Layout.vwJanelaOpcaoAtendimento, null))
            {
                alertBuilder.SetView(confirmDialog);
                alertBuilder.SetPositiveButton(Resource.String.btn_enviar, delegate (object acao, Android.Content.DialogClickEventArgs arg)
                {
                    ((AlertDialog)acao).Dismiss();
                    alertBuilder = null;
                } + eventoNao);
                alertBuilder.SetNeutralButton(Resource.String.btn_abortar, delegate (object acao, Android.Content.DialogClickEventArgs args)
                {
                    ((AlertDialog)acao).Dismiss();
                    alertBuilder = null;
                });
                alertBuilder.SetPositiveButton(Resource.String.btn_talvezDepois, delegate (object acao, Android.Content.DialogClickEventArgs args)
                {
                    (((AlertDialog)acao).GetButton((int)DialogButtonType.Negative)).Enabled = false;
                    ((AlertDialog)acao).Dismiss();
                    alertBuilder = null;
                } + eventoSim);

                alertBuilder.Create().Show();
            }
        }

        public override Java.Lang.Object GetGroup(int groupPosition)
        {
            return new JavaObject<ServicoAtendimento>(listServicoAtendimento.ElementAt(groupPosition));
        }

        public override long GetGroupId(int groupPosition)
        {
            return groupPosition + 1;
        }

        public override View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent)
        {
            ServicoAtendimento servico = listServicoAtendimento[groupPosition];

            ViewHolderPVPedido holder;

            if (convertView == null)
            {
                holder = new ViewHolderPVPedido();

                convertView = LayoutInflater.From(context).Inflate(Resource.Layout.item_servicos_responsavel_principal, null, false);

                holder.ovTXT_ValorProdutor = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorProdutor);
                holder.ovTXT_ValorTipoProdutor = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorTipoProdutor);

                convertView.Tag = holder;
            }
            else
            {
                holder = (ViewHolderPVPedido)convertView.Tag;
            }

            holder.ovTXT_ValorProdutor.Text = servico.parceiro_nome.ToString();
            holder.ovTXT_ValorTipoProdutor.Text = servico.TipoParceiroDescricao;
               


            return convertView;
        }

        public override bool IsChildSelectable(int groupPosition, int childPosition)
        {
            return true;
        }


        internal class ViewHolder : Java.Lang.Object
        {
            internal TextView ovTXT_ValorServico;
            internal TextView ovTXT_ValorProximaVisita;
            internal TextView ovTXT_Servico;
            internal TextView ovTXT_ProximaVisita;
            internal LinearLayout ovLL_Icones;
            internal ImageView ovBTN_Opcoes;
        }
        internal class ViewHolderPVPedido : Java.Lang.Object
        {
            internal TextView ovTXT_ValorProdutor;
            internal TextView ovTXT_ValorTipoProdutor;
        }
    }
}
