using System;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.agenda;
using com.pelnedex.crm.arquitetura.repository.agenda;
using com.pelnedex.crm.arquitetura.repository.atendimento;
using com.pelnedex.crm.arquitetura.repository.local;
using com.pelnedex.crm.arquitetura.repository.parceiro;
using com.pelnedex.crm.domain.agenda;
using com.pelnedex.crm.domain.local;
using com.pelnedex.crm.domain.parceiro;
using com.pelnedex.crm.domain.servicoagenda;
using com.pelnedex.crm.utils;
using CRM.DAO;

namespace com.pelnedex.crm.activities.agenda
{
    /// <summary>
    /// One appointment of the user's agenda: a new one (prefilled from the caller's extras: the
    /// day shown in the agenda list, the partner, lead, opportunity, visit request or mandatory
    /// visit service it follows up) or the one named by "idAgenda". Saved through
    /// RegraAgenda.SalvarOuAtualizar; a cancelled appointment asks for its justification.
    /// </summary>
    [Activity(Label = "AgendaActivity", ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class AgendaActivity : CRMActivity
    {
        private EditText ovTXT_Produtor => FindViewById<EditText>(Resource.Id.agenda_TXT_Produtor);
        private EditText ovTXT_Local => FindViewById<EditText>(Resource.Id.agenda_TXT_Local);
        private EditText ovTXT_Data => FindViewById<EditText>(Resource.Id.agenda_TXT_Data);
        private EditText ovTXT_HoraInicio => FindViewById<EditText>(Resource.Id.agenda_TXT_HoraInicio);
        private EditText ovTXT_HoraFim => FindViewById<EditText>(Resource.Id.agenda_TXT_HoraFim);
        private EditText ovTXT_Descricao => FindViewById<EditText>(Resource.Id.agenda_TXT_Descricao);
        private CheckBox ovCB_Particular => FindViewById<CheckBox>(Resource.Id.agenda_CB_Particular);
        private CheckBox ovCB_EnviarEmail => FindViewById<CheckBox>(Resource.Id.agenda_CB_EnviarEmail);
        private CheckBox ovCB_Cancelada => FindViewById<CheckBox>(Resource.Id.agenda_CB_Cancelada);
        private EditText ovTXT_Justificativa => FindViewById<EditText>(Resource.Id.agenda_TXT_JustificativaCancelamento);

        private string nomenclaturaParceiro { get { return MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.default_configuration_nomenclatura_produtor)); } }

        private AgendaRepository agendaDAO = AgendaRepository.Instance;
        private Agenda agenda;

        public AgendaActivity() : base(Resource.String.txt_titulo_agenda, string.Empty, true, false) { }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity()) return;

            SetContentView(Resource.Layout.activity_agenda);

            long idAgenda;
            if (long.TryParse(Intent.GetStringExtra("idAgenda"), out idAgenda) && idAgenda > 0)
                agenda = agendaDAO.GetPorID(idAgenda);

            if (agenda == null)
                agenda = NovaAgenda();

            ovTXT_Data.Click += OvTXT_Data_Click;
            ovTXT_Produtor.Click += OvTXT_Produtor_Click;
            ovTXT_Local.Click += OvTXT_Local_Click;
            ovCB_Cancelada.CheckedChange += (s, e) => ovTXT_Justificativa.Visibility = e.IsChecked ? ViewStates.Visible : ViewStates.Gone;

            PreencheCampos();
        }

        /// <summary>
        /// A new appointment for the logged user, on the day sent in "dataAgenda" (today when
        /// absent), linked to whatever the caller came from.
        /// </summary>
        private Agenda NovaAgenda()
        {
            var nova = new Agenda
            {
                idUsuario = MobileContext.Instance.getIdUsuario(),
                idUsuarioAgendador = MobileContext.Instance.getIdUsuario(),
                idFilial = MobileContext.Instance.getIdFilial(),
                pendente = true
            };

            DateTime data = System.DCExtension.ParseDateTime(Intent.GetStringExtra("dataAgenda")) ?? Contexto.Instance.DataHoraAtual.Date;
            nova.dataHoraInicio = data.Date;

            long? idParceiro = LongExtra("idParceiro") ?? LongExtra("IDParceiro");

            // The follow-up of a visit is scheduled for that visit's partner and location.
            long? idAtendimentoAlerta = LongExtra("IDAtendimento_Alerta");
            if (idAtendimentoAlerta.HasValue)
            {
                var atendimento = AtendimentoRepository.Instance.GetPorID(idAtendimentoAlerta.Value);
                if (atendimento != null)
                {
                    idParceiro = idParceiro ?? atendimento.idParceiro;
                    nova.idLocal = atendimento.idLocal;
                    nova.local_nome = atendimento.LocalDescricao;
                }
            }
            if (idParceiro.HasValue)
            {
                var parceiro = ParceiroRepository.Instance.GetPorID(idParceiro.Value);
                nova.idParceiro = idParceiro;
                nova.parceiro_nome = parceiro?.nome ?? Intent.GetStringExtra("Nome");
            }

            nova.IDLead = LongExtra("IDLead");
            nova.IDSolicitacaoDeVisita = LongExtra("IDSolicitacaoDeVisita");
            // A visit request is scheduled for its partner and farm.
            var solicitacao = nova.IDSolicitacaoDeVisita.HasValue ? new CRM.Regras.regras.SolicitacaoDeVisitaBO().Get(nova.IDSolicitacaoDeVisita.Value) : null;
            if (solicitacao != null)
            {
                nova.idParceiro = solicitacao.IDParceiro;
                nova.parceiro_nome = solicitacao.NomeParceiro;
                nova.idLocal = solicitacao.IDLocal;
                nova.local_nome = solicitacao.IDLocal.HasValue ? LocalRepository.Instance.GetPorID(solicitacao.IDLocal.Value)?.descLocal : null;
            }
            nova.idServico = LongExtra("IDServico");

            // Opportunity screens send the id as an int ("idOportunidade") or, from the alert, as
            // text ("IDOportunidade_Alerta").
            int idOportunidade = Intent.GetIntExtra("idOportunidade", 0);
            nova.idOportunidade = idOportunidade > 0 ? idOportunidade : LongExtra("IDOportunidade_Alerta");

            return nova;
        }

        private long? LongExtra(string nome)
        {
            long valor;
            return long.TryParse(Intent.GetStringExtra(nome), out valor) ? valor : (long?)null;
        }

        private void PreencheCampos()
        {
            ovTXT_Produtor.Hint = nomenclaturaParceiro;
            ovTXT_Produtor.Text = agenda.parceiro_nome;
            ovTXT_Local.Text = agenda.local_nome;
            ovTXT_Data.Text = agenda.dataHoraInicio?.ToShortDateString();
            ovTXT_HoraInicio.Text = agenda.dataHoraInicio.HasValue && agenda.dataHoraInicio.Value.TimeOfDay != TimeSpan.Zero ? agenda.dataHoraInicio.Value.ToString("HH:mm") : string.Empty;
            ovTXT_HoraFim.Text = agenda.dataHoraFim?.ToString("HH:mm");
            ovTXT_Descricao.Text = agenda.descricao;
            ovCB_Particular.Checked = agenda.particular;
            ovCB_EnviarEmail.Checked = agenda.enviarEmail;
            ovCB_Cancelada.Checked = agenda.cancelada;
            ovTXT_Justificativa.Text = agenda.justificativaCancelamento;
            ovTXT_Justificativa.Visibility = agenda.cancelada ? ViewStates.Visible : ViewStates.Gone;

            // A done appointment is shown read-only.
            if (agenda.realizada)
            {
                foreach (var v in new View[] { ovTXT_Produtor, ovTXT_Local, ovTXT_Data, ovTXT_HoraInicio, ovTXT_HoraFim, ovTXT_Descricao, ovCB_Particular, ovCB_EnviarEmail, ovCB_Cancelada })
                    v.Enabled = false;
            }
        }

        private void OvTXT_Data_Click(object sender, EventArgs e)
        {
            DateTime data = System.DCExtension.ParseDateTime(ovTXT_Data.Text) ?? Contexto.Instance.DataHoraAtual;
            var dataPicker = new DatePickerDialog(this, (picker, arg) =>
            {
                ovTXT_Data.Text = arg.Date.ToShortDateString();
            }, data.Year, data.Month - 1, data.Day);
            dataPicker.Show();
        }

        private void OvTXT_Produtor_Click(object sender, EventArgs e)
        {
            var parceiros = ParceiroRepository.Instance.findParceirosDoUsuario(idParceiro: null, nome: "");
            abreSeletorPopupLimitado(nomenclaturaParceiro, parceiros, (View)sender, (s1, e1) =>
            {
                var parceiro = ObjectTypeHelper.Cast<Parceiro>(e1.Parent.GetItemAtPosition(e1.Position));
                // Another partner's location no longer applies.
                if (agenda.idParceiro != parceiro.idParceiro)
                {
                    agenda.idLocal = null;
                    agenda.local_nome = null;
                    ovTXT_Local.Text = string.Empty;
                }
                agenda.idParceiro = parceiro.idParceiro;
                agenda.parceiro_nome = parceiro.nome;
                ovTXT_Produtor.Text = parceiro.nome;
                ovTXT_Produtor.Error = null;
            }, nome => ParceiroRepository.Instance.findParceirosDoUsuario(idParceiro: null, nome: nome));
        }

        private void OvTXT_Local_Click(object sender, EventArgs e)
        {
            if (!agenda.idParceiro.HasValue)
            {
                ovTXT_Produtor.Error = GetString(Resource.String.selecione_parceiro) + ": " + nomenclaturaParceiro;
                return;
            }

            var locais = LocalRepository.Instance.findLocaisPorParceiroAtendimento(agenda.idParceiro.Value);
            abreSeletorPopupLimitado(GetString(Resource.String.agenda_local), locais, (View)sender, (s1, e1) =>
            {
                var local = ObjectTypeHelper.Cast<Local>(e1.Parent.GetItemAtPosition(e1.Position));
                agenda.idLocal = local.idLocal;
                agenda.local_nome = local.descLocal;
                ovTXT_Local.Text = local.descLocal;
            }, eventoLimpar: (s1, e1) =>
            {
                agenda.idLocal = null;
                agenda.local_nome = null;
                ovTXT_Local.Text = string.Empty;
            });
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity()) return false;
            MenuInflater.Inflate(Resource.Menu.menu_salvar, menu);
            foreach (var id in new[] { Resource.Id.m_Salvar, Resource.Id.m_Excluir, Resource.Id.m_Relatorio, Resource.Id.m_Assinatura, Resource.Id.m_Imagem, Resource.Id.action_salvar, Resource.Id.menu_cancelar })
                menu.FindItem(id)?.SetVisible(false);
            menu.FindItem(Resource.Id.menu_salvar)?.SetVisible(!agenda.realizada);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.menu_salvar)
            {
                Salvar();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        private void Salvar()
        {
            if (!agenda.idParceiro.HasValue)
            {
                ovTXT_Produtor.Error = GetString(Resource.String.selecione_parceiro) + ": " + nomenclaturaParceiro;
                ovTXT_Produtor.RequestFocus();
                return;
            }

            DateTime? data = System.DCExtension.ParseDateTime(ovTXT_Data.Text);
            if (!data.HasValue)
            {
                ovTXT_Data.Error = GetString(Resource.String.agenda_data_obrigatoria);
                ovTXT_Data.RequestFocus();
                return;
            }

            TimeSpan horaInicio, horaFim;
            bool temHoraInicio = TimeSpan.TryParse(ovTXT_HoraInicio.Text, out horaInicio);
            bool temHoraFim = TimeSpan.TryParse(ovTXT_HoraFim.Text, out horaFim);
            if (temHoraInicio && temHoraFim && horaFim < horaInicio)
            {
                ovTXT_HoraFim.Error = GetString(Resource.String.agenda_hora_fim_menor);
                ovTXT_HoraFim.RequestFocus();
                return;
            }

            if (ovCB_Cancelada.Checked && string.IsNullOrWhiteSpace(ovTXT_Justificativa.Text))
            {
                ovTXT_Justificativa.Error = GetString(Resource.String.agenda_justificativa_obrigatoria);
                ovTXT_Justificativa.RequestFocus();
                return;
            }

            agenda.dataHoraInicio = data.Value.Date + (temHoraInicio ? horaInicio : TimeSpan.Zero);
            agenda.dataHoraFim = temHoraFim ? data.Value.Date + horaFim : (DateTime?)null;
            agenda.descricao = ovTXT_Descricao.Text;
            agenda.particular = ovCB_Particular.Checked;
            agenda.enviarEmail = ovCB_EnviarEmail.Checked;
            agenda.cancelada = ovCB_Cancelada.Checked;
            agenda.justificativaCancelamento = agenda.cancelada ? ovTXT_Justificativa.Text : null;
            if (agenda.cancelada)
                agenda.pendente = false;
            else if (!agenda.realizada)
                agenda.pendente = true;

            // The appointment of a mandatory visit service carries that service.
            if (agenda.idServico.HasValue && !agenda.ListaAgendaServico.Any(s => s.IDServico == agenda.idServico))
                agenda.ListaAgendaServico.Add(new AgendaServico { IDServico = agenda.idServico.Value });

            var retorno = RegraAgenda.SalvarOuAtualizar(agenda);
            if (retorno.Item1)
            {
                SetResult(Result.Ok);
                Finish();
            }
            else if (!string.IsNullOrEmpty(retorno.Item2))
            {
                DCUtils.MostraMensagem(string.Empty, retorno.Item2, DCMessagePosition.BOTTOM);
            }
        }
    }
}
