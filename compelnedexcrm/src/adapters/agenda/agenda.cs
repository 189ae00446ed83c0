using System;
using System.Collections.Generic;

using Android.App;
using Android.Widget;
using Android.Views;
using Android.Content;
using com.pelnedex.crm.domain.agenda;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.activities.agenda;
using com.pelnedex.crm.activities.parceiro;
using com.pelnedex.crm.domain.parceiro;
using System.Linq;
using com.pelnedex.crm;
using Drarator.Commom;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.arquitetura.repository;
using Android.OS;
using com.pelnedex.crm.utils.enuns;
using com.pelnedex.crm.domain.servicoagenda;

using CRM.Entidades.entidades;
using Agenda = com.pelnedex.crm.domain.agenda.Agenda;
using Parceiro = com.pelnedex.crm.domain.parceiro.Parceiro;

namespace com.pelnedex.crm.adapters.agenda
{
    #region [Agenda Area de Negócio]

    public class AgendaAreaDeNegocioAdapter : BaseAdapter<Parceiro.AreaNegocioParceiro>
    {
        private Activity context;
        public List<Parceiro.AreaNegocioParceiro> items { get; set; }

        public AgendaAreaDeNegocioAdapter(Activity context, List<Parceiro.AreaNegocioParceiro> list)
        {
            this.context = context;
            this.items = list;
        }

        public override Parceiro.AreaNegocioParceiro this[int position]
        {
            get
            {
                return items[position];
            }
        }

        public override int Count
        {
            get
            {
                return items.Count;
            }
        }
        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            Parceiro.AreaNegocioParceiro item = this[position];
            View view = convertView;

            if (view == null)
            {
                view = context.LayoutInflater.Inflate(Resource.Layout.area_negocio_item_adapter, null);
            }

            TextView item_txtArea = view.FindViewById<TextView>(Resource.Id.item_txtArea);
            TextView item_txtSituacao = view.FindViewById<TextView>(Resource.Id.item_txtSituacao);
            TextView item_txtInicio = view.FindViewById<TextView>(Resource.Id.item_txtInicio);
            TextView item_txtFim = view.FindViewById<TextView>(Resource.Id.item_txtFim);

            item_txtArea.Text = item.AreaNegocio_Descricao;
            item_txtSituacao.Text = item.SituacaoAreaNegocio;
            item_txtInicio.Text = Application.Context.Resources.GetString(Resource.String.Inicio) + ": " + (item.DataInicioVigencia != null ? item.DataInicioVigencia.Value.ToString("dd/MM/yyyy") : "<Não Informado>");
            item_txtFim.Text = Application.Context.Resources.GetString(Resource.String.Fim) + ": " + (item.DataFimVigencia != null ? item.DataFimVigencia.Value.ToString("dd/MM/yyyy") : "<Não Informado>");
            return view;
        }
    }

    #endregion
    #region [Consulta Agenda]

    public class ConsultaAgendaAdapter : BaseAdapter<Agenda>
    {
        private Activity context;
        private DCEnums.TipoBuscaAgenda tipoBuscaAgenda;
        private List<Agenda> items { get; set; }

        public ConsultaAgendaAdapter(Activity context, List<Agenda> list, DCEnums.TipoBuscaAgenda tipoBuscaAgenda)
        {
            this.context = context;
            this.tipoBuscaAgenda = tipoBuscaAgenda;
            this.items = list;
        }

        public override Agenda this[int position]
        {
            get
            {
                return items[position];
            }
        }

        public override int Count
        {
            get
            {
                return items.Count;
            }
        }
        public override long GetItemId(int position)
        {
            return items[position].idAgenda;
        }

        public override View GetView(int position, View view, ViewGroup parent)
        {
            Agenda item = items[position];
            view = view ?? context.LayoutInflater.Inflate(Resource.Layout.item_consulta_agenda, null);

            TextView txtNomeParceiro = view.FindViewById<TextView>(Resource.Id.ovCAI_txtNomeParceiro);
            TextView txtData = view.FindViewById<TextView>(Resource.Id.ovCAI_txt_Data);
            TextView txtEstadoAgenda = view.FindViewById<TextView>(Resource.Id.ovCAI_txtEstadoAgenda);
            TextView txtAssuntoEvento = view.FindViewById<TextView>(Resource.Id.ovCAI_txtAssuntoEvento);
            TextView txtServico = view.FindViewById<TextView>(Resource.Id.ovCAI_txtServico);
            TextView txtLocal = view.FindViewById<TextView>(Resource.Id.ovCAI_txtLocal);
            TextView txtAgendador = view.FindViewById<TextView>(Resource.Id.ovCAI_txtAgendador);
            TextView txtQuestionarioPosVenda = view.FindViewById<TextView>(Resource.Id.ovCAI_txtQuestionarioPosVenda);
            ImageView imgEstadoClock = view.FindViewById<ImageView>(Resource.Id.ovCAI_img);

            txtAssuntoEvento.Text = item.descricao;
            txtData.Text = item.dataHoraInicio != null ? item.dataHoraInicio.Value.ToString("d") : "";

            if (item.IDAgendaParticipante != null)
            {
                if (item.cancelada)
                {
                    imgEstadoClock.SetImageResource(Resource.Drawable.img_clock_rejected);
                    txtEstadoAgenda.Text = context.GetString(Resource.String.status_agenda_recusada);
                }
                else
                {
                    imgEstadoClock.SetImageResource(Resource.Drawable.img_clock_confirmed);
                    txtEstadoAgenda.Text = context.GetString(Resource.String.status_agenda_confirmada);
                }
            }
            else if (item.pendente)
            {
                imgEstadoClock.SetImageResource(Resource.Drawable.img_clock_pendet);
                txtEstadoAgenda.Text = context.GetString(Resource.String.status_agenda_pendente);
            }
            else if (item.realizada)
            {
                imgEstadoClock.SetImageResource(Resource.Drawable.img_clock);
                txtEstadoAgenda.Text = context.GetString(Resource.String.status_agenda_realizada);
            }
            else if (item.cancelada)
            {
                imgEstadoClock.SetImageResource(Resource.Drawable.img_clock_rejected);
                txtEstadoAgenda.Text = context.GetString(Resource.String.status_agenda_recusada);
            }

            if (tipoBuscaAgenda == DCEnums.TipoBuscaAgenda.agendamentoProdutor)
            {
                txtServico.Visibility = ViewStates.Gone;
            }

            if (tipoBuscaAgenda == DCEnums.TipoBuscaAgenda.servicoAgenda)
            {
                if (item.ListaAgendaServico.Count > 0)
                {
                    txtServico.Text = "Serviço(s): ";
                    txtServico.Visibility = ViewStates.Visible;
                }
                else
                {
                    txtServico.Text = "";
                    txtServico.Visibility = ViewStates.Gone;
                }

                IList<string> descricoes = new List<string>();
                foreach (var servico in item.ListaAgendaServico)
                {
                    descricoes.Add(servico.Descricao);
                }
                txtServico.Text += string.Join(";", descricoes);
            }

            txtNomeParceiro.Text = "";
            txtNomeParceiro.Visibility = ViewStates.Gone;
            if (!string.IsNullOrEmpty(item.parceiro_nome))
            {
                txtNomeParceiro.Text = MobileContext.Instance.getNomenclaturaProdutor(context.GetString(Resource.String.Produtor)) + ": " + item.parceiro_nome;
                txtNomeParceiro.Visibility = ViewStates.Visible;
            }

            txtLocal.Text = item.local == null ? item.local_nome : item.local;
            txtAgendador.Text = context.GetString(Resource.String.txt_label_agendado_por) + ": " + item.usuarioAgendador_nome;

            txtQuestionarioPosVenda.Text = "";
            txtQuestionarioPosVenda.Visibility = ViewStates.Gone;
            if (item.IdQuestionarioPosVenda != null)
            {
                txtQuestionarioPosVenda.Text = item.QuestionarioPosVenda;
                txtQuestionarioPosVenda.Visibility = ViewStates.Visible;
            }

            return view;
        }
    }

    #endregion
}
