using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.parceiro;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.agendatrabalho;
using com.pelnedex.crm.arquitetura.repository.parceiro;
using com.pelnedex.crm.arquitetura.repository.servicoatendimento;
using com.pelnedex.crm.domain.parceiro;
using com.pelnedex.crm.domain.servicoatendimento;
using com.pelnedex.crm.utils;

namespace com.pelnedex.crm.activities.agendatrabalho
{
    /// <summary>
    /// Work schedule: one pending appointment for each chosen partner on the chosen day, within
    /// the configured working hours, with the chosen services (RegraAgendaTrabalho). A tap on a
    /// listed partner takes it off the list.
    /// </summary>
    [Activity(Label = "AgendaTrabalhoActivity", ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class AgendaTrabalhoActivity : CRMActivity
    {
        private EditText ovTXT_Data => FindViewById<EditText>(Resource.Id.ovTXT_DataAgendaTrabalho);
        private EditText ovTXT_Descricao => FindViewById<EditText>(Resource.Id.ovTXT_DescricaoAgendaTrabalho);
        private EditText ovTXT_Servicos => FindViewById<EditText>(Resource.Id.ovTXT_ServicosAgendaTrabalho);
        private EditText ovTXT_Parceiro => FindViewById<EditText>(Resource.Id.ovTXT_ParceiroAgendaTrabalho);
        private ListView ovLV_Parceiros => FindViewById<ListView>(Resource.Id.ovLV_ParceirosAgendaTrabalho);

        private DateTime dataAgenda = DateTime.Today;
        private List<Parceiro> parceirosSelecionados = new List<Parceiro>();
        private List<ServicoAtendimento> servicosSelecionados = new List<ServicoAtendimento>();

        public AgendaTrabalhoActivity() : base(Resource.String.agenda_trabalho_titulo, string.Empty, true, false) { }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity()) return;

            SetContentView(Resource.Layout.agenda_trabalho);

            ovTXT_Data.Text = dataAgenda.ToShortDateString();
            ovTXT_Data.Click += OvTXT_Data_Click;
            ovTXT_Servicos.Click += OvTXT_Servicos_Click;
            ovTXT_Parceiro.Click += OvTXT_Parceiro_Click;
            ovLV_Parceiros.ItemClick += (sender, e) =>
            {
                parceirosSelecionados.RemoveAt(e.Position);
                AtualizaParceiros();
            };
            AtualizaParceiros();
        }

        private void OvTXT_Data_Click(object sender, EventArgs e)
        {
            var dataPicker = new DatePickerDialog(this, (picker, arg) =>
            {
                dataAgenda = arg.Date;
                ovTXT_Data.Text = dataAgenda.ToShortDateString();
            }, dataAgenda.Year, dataAgenda.Month - 1, dataAgenda.Day);
            dataPicker.Show();
        }

        private void OvTXT_Servicos_Click(object sender, EventArgs e)
        {
            var servicos = ServicoAtendimentoRepository.Instance.findServicosDoGrupo()
                .Where(s => !servicosSelecionados.Any(x => x.idServico == s.idServico)).ToList();
            abreSeletorPopupLimitado(GetString(Resource.String.agenda_trabalho_servicos), servicos, (View)sender, (s1, e1) =>
            {
                servicosSelecionados.Add(ObjectTypeHelper.Cast<ServicoAtendimento>(e1.Parent.GetItemAtPosition(e1.Position)));
                ovTXT_Servicos.Text = string.Join(", ", servicosSelecionados.Select(x => x.servico_descricao));
            }, eventoLimpar: (s1, e1) =>
            {
                servicosSelecionados.Clear();
                ovTXT_Servicos.Text = string.Empty;
            });
        }

        private void OvTXT_Parceiro_Click(object sender, EventArgs e)
        {
            var parceiros = ParceiroRepository.Instance.findParceirosDoUsuario(idParceiro: null, nome: "")
                .Where(p => !parceirosSelecionados.Any(x => x.idParceiro == p.idParceiro)).ToList();
            abreSeletorPopupLimitado(MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.parceiro)), parceiros, (View)sender, (s1, e1) =>
            {
                parceirosSelecionados.Add(ObjectTypeHelper.Cast<Parceiro>(e1.Parent.GetItemAtPosition(e1.Position)));
                AtualizaParceiros();
            }, nome => ParceiroRepository.Instance.findParceirosDoUsuario(idParceiro: null, nome: nome)
                .Where(p => !parceirosSelecionados.Any(x => x.idParceiro == p.idParceiro)).ToList());
        }

        private void AtualizaParceiros()
        {
            ovLV_Parceiros.Adapter = new ParceiroAdapter(this, parceirosSelecionados.ToList());
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity()) return false;
            MenuInflater.Inflate(Resource.Menu.mnu_agenda_trabalho, menu);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.mnu_agenda_trabalho_salvar)
            {
                Salvar();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        private void Salvar()
        {
            if (parceirosSelecionados.Count == 0)
            {
                DroidUtils.MostraMensagem(GetString(Resource.String.agenda_trabalho_sem_parceiro));
                return;
            }
            if (servicosSelecionados.Count == 0)
            {
                DroidUtils.MostraMensagem(GetString(Resource.String.agenda_trabalho_sem_servico));
                return;
            }

            // The rule joins the day with the working hours and parses it in the current culture,
            // so the day goes in that culture's short date form.
            var retorno = RegraAgendaTrabalho.SalvarAgendaTrabalho(parceirosSelecionados, servicosSelecionados, dataAgenda.ToShortDateString(), ovTXT_Descricao.Text);
            if (retorno.Item1)
            {
                DroidUtils.MostraMensagem(GetString(Resource.String.agenda_trabalho_salva));
                Finish();
            }
            else
            {
                DroidUtils.MostraMensagem(retorno.Item2);
            }
        }
    }
}
