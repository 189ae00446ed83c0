using System;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.utils;
using CRM.DAO;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras.regras;

namespace com.pelnedex.crm.activities.execucaodeservicos
{
    /// <summary>
    /// One time entry of a service of a service request ("IDSSServico"): the entry named by
    /// "IDSSServicoLancamento", else the entry still running, else a new one. "Iniciar" and
    /// "Finalizar" stamp the current time; the times can be typed while the request is open
    /// ("Situacao" not finished or cancelled).
    /// </summary>
    [Activity(Label = "ExecucaoDeServicosLancamentoHorasActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class ExecucaoDeServicosLancamentoHorasActivity : CRMActivity
    {
        private TextView ovTXT_Servico => FindViewById<TextView>(Resource.Id.lancamentohoras_TXT_Servico);
        private EditText ovTXT_Inicio => FindViewById<EditText>(Resource.Id.lancamentohoras_TXT_Inicio);
        private EditText ovTXT_Fim => FindViewById<EditText>(Resource.Id.lancamentohoras_TXT_Fim);
        private Button ovBTN_Iniciar => FindViewById<Button>(Resource.Id.lancamentohoras_BTN_Iniciar);
        private Button ovBTN_Finalizar => FindViewById<Button>(Resource.Id.lancamentohoras_BTN_Finalizar);

        private const string FORMATO = "dd/MM/yyyy HH:mm";
        private SSServico servico;
        private SSServicoLancamento lancamento;
        private bool somenteLeitura;

        public ExecucaoDeServicosLancamentoHorasActivity() : base(Resource.String.lancamentohoras_titulo, string.Empty, true, false) { }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity()) return;

            SetContentView(Resource.Layout.activity_execucao_servicos_lancamento_horas);

            long.TryParse(Intent.GetStringExtra("IDSSServico"), out long idSSServico);
            long.TryParse(Intent.GetStringExtra("IDSSServicoLancamento"), out long idLancamento);
            int.TryParse(Intent.GetStringExtra("Situacao"), out int situacao);

            servico = new SSServicoBO().Get(idSSServico);
            var lancamentos = servico?.listLancamentos ?? new System.Collections.Generic.List<SSServicoLancamento>();
            lancamento = lancamentos.FirstOrDefault(l => idLancamento > 0 && l.IDSSServicoLancamento == idLancamento)
                         ?? (idLancamento > 0 ? null : lancamentos.FirstOrDefault(l => !l.DataHoraFim.HasValue))
                         ?? new SSServicoLancamento { IDSSServicoLancamento = -1, IDSSServico = idSSServico, DataHoraInicio = Contexto.Instance.DataHoraAtual };

            somenteLeitura = (SSSolicitacao_Situacao)situacao == SSSolicitacao_Situacao.Finalizada || (SSSolicitacao_Situacao)situacao == SSSolicitacao_Situacao.Cancelada;

            ovTXT_Servico.Text = servico?.ServicoEntidade?.Descricao;
            ovTXT_Inicio.Text = lancamento.DataHoraInicio.ToString(FORMATO);
            ovTXT_Fim.Text = lancamento.DataHoraFim?.ToString(FORMATO);
            ovTXT_Inicio.Enabled = ovTXT_Fim.Enabled = ovBTN_Iniciar.Enabled = ovBTN_Finalizar.Enabled = !somenteLeitura;

            ovBTN_Iniciar.Click += (s, e) => ovTXT_Inicio.Text = Contexto.Instance.DataHoraAtual.ToString(FORMATO);
            ovBTN_Finalizar.Click += (s, e) =>
            {
                ovTXT_Fim.Text = Contexto.Instance.DataHoraAtual.ToString(FORMATO);
                Salvar();
            };
        }

        private static DateTime? LeData(string texto)
        {
            return DateTime.TryParseExact(texto, FORMATO, null, System.Globalization.DateTimeStyles.None, out var data) ? data : (DateTime?)null;
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity()) return false;
            MenuInflater.Inflate(Resource.Menu.menu_salvar, menu);
            foreach (var id in new[] { Resource.Id.m_Salvar, Resource.Id.m_Excluir, Resource.Id.m_Relatorio, Resource.Id.m_Assinatura, Resource.Id.m_Imagem, Resource.Id.action_salvar, Resource.Id.menu_cancelar })
                menu.FindItem(id)?.SetVisible(false);
            menu.FindItem(Resource.Id.menu_salvar)?.SetVisible(!somenteLeitura);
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

        private async void Salvar()
        {
            var inicio = LeData(ovTXT_Inicio.Text);
            if (!inicio.HasValue)
            {
                ovTXT_Inicio.Error = GetString(Resource.String.lancamentohoras_data_invalida);
                ovTXT_Inicio.RequestFocus();
                return;
            }

            var fim = LeData(ovTXT_Fim.Text);
            if (!string.IsNullOrWhiteSpace(ovTXT_Fim.Text) && !fim.HasValue)
            {
                ovTXT_Fim.Error = GetString(Resource.String.lancamentohoras_data_invalida);
                ovTXT_Fim.RequestFocus();
                return;
            }
            if (fim.HasValue && fim.Value < inicio.Value)
            {
                ovTXT_Fim.Error = GetString(Resource.String.lancamentohoras_fim_antes_inicio);
                ovTXT_Fim.RequestFocus();
                return;
            }

            lancamento.DataHoraInicio = inicio.Value;
            lancamento.DataHoraFim = fim;
            await new SSServicoLancamentoBO().SalvarAsync(lancamento);

            SetResult(Result.Ok);
            Finish();
        }
    }
}
