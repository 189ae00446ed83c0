using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using com.pelnedex.crm.activities.agenda;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.repository.agenda;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.domain.agenda;

namespace com.pelnedex.crm.activities.atendimento
{
    /// <summary>Whether the visit's involved parties are confirmed together with its activities.</summary>
    public enum UtilizaAtividade
    {
        Nao = 0,
        Sim = 1
    }

    /// <summary>The user signed in on the device and what the profile allows.</summary>
    public class UsuarioLogado
    {
        public long IDUsuario { get; set; }
        public string nome { get; set; }
        public DCPerfil perfil { get; set; }
    }

    /// <summary>
    /// The signed-in user (MobileContext) with the profile's visit settings, read for that user
    /// from the settings table; a setting not given keeps the profile's default.
    /// </summary>
    public class UsuarioLogadoRepository
    {
        public UsuarioLogado GetUsuarioLogado()
        {
            long idUsuario = MobileContext.Instance.getIdUsuario();
            var configuracao = ConfiguracaoRepository.Instance;
            var perfil = new DCPerfil();

            int valor;
            if (int.TryParse(configuracao.GetValorConfiguracao(DCConfiguracao.PERFIL_PERMITEEDICAOATENDIMENTO, idUsuario), out valor))
                perfil.permiterEdicaoAtendimento = valor;
            if (int.TryParse(configuracao.GetValorConfiguracao(DCConfiguracao.PERFIL_ORIGEMATIVIDADE, idUsuario), out valor) && Enum.IsDefined(typeof(DCOrigemAtividade), valor))
                perfil.OrigemAtividade = (DCOrigemAtividade)valor;

            return new UsuarioLogado
            {
                IDUsuario = idUsuario,
                nome = MobileContext.Instance.getUsuarioNome(),
                perfil = perfil
            };
        }
    }

    /// <summary>The signed-in user, or null while nobody is signed in.</summary>
    public class UsuarioLogadoHelper
    {
        public static UsuarioLogadoHelper Instance { get; } = new UsuarioLogadoHelper();

        public UsuarioLogado GetUsuarioLogado()
        {
            if (MobileContext.Instance.getIdUsuario() <= 0)
                return null;
            return new UsuarioLogadoRepository().GetUsuarioLogado();
        }
    }

    /// <summary>
    /// Checks made on the device's own data before a visit is finished.
    /// </summary>
    public class OfflineBO
    {
        public static OfflineBO Instance { get; } = new OfflineBO();

        /// <summary>
        /// Whether the visit being edited must first deal with the partner's pending appointments:
        /// true when the visit is tied to no appointment and the user has pending ones for its
        /// partner (or lead) within AGENDA_LIMITEDIASVINCULARATENDIMENTO days (30 when not set).
        /// The text is left empty for the caller's own message.
        /// </summary>
        public Task<Tuple<bool, string>> consultaAntecipadoExigeAgenda
        {
            get
            {
                return Task.Run(() =>
                {
                    var atendimento = RegraAtendimento.atendimento;
                    if (atendimento == null || atendimento.idAgenda.HasValue)
                        return new Tuple<bool, string>(false, null);

                    var configuracao = ConfiguracaoRepository.Instance.GetValorConfiguracao(DCConfiguracao.AGENDA_LIMITEDIASVINCULARATENDIMENTO);
                    int dias = !string.IsNullOrEmpty(configuracao) ? Convert.ToInt32(configuracao) : 30;
                    var agendas = AgendaRepository.Instance.GetAgendasPendentesPorDias(atendimento.idParceiro, dias, global::CRM.DAO.Contexto.Instance.DataHoraAtual, atendimento.IDLead);
                    return new Tuple<bool, string>(agendas.Count > 0, null);
                });
            }
        }
    }

    /// <summary>A confirmation dialog with two named buttons.</summary>
    public static class DCMensagem
    {
        /// <summary>
        /// Asks on the given screen; the positive button runs eventoPositivo with the message
        /// shown, the negative one eventoNegativo with the dialog and the button pressed.
        /// </summary>
        public static void Confirm(Activity activity, int titulo, string mensagem, Action<string> eventoPositivo, Action<IDialogInterface, int> eventoNegativo, int textoNegativo, int textoPositivo)
        {
            activity.RunOnUiThread(() =>
            {
                AlertDialog dialog = null;
                var builder = new AlertDialog.Builder(activity);
                builder.SetTitle(titulo);
                builder.SetMessage(mensagem);
                builder.SetCancelable(false);
                builder.SetPositiveButton(textoPositivo, (s, e) => eventoPositivo?.Invoke(mensagem));
                builder.SetNegativeButton(textoNegativo, (s, e) => eventoNegativo?.Invoke(dialog, e.Which));
                dialog = builder.Create();
                dialog.Show();
            });
        }
    }

    /// <summary>
    /// The user's pending appointments as the visit is closed.
    /// </summary>
    public class AgendaAlertaHelper
    {
        /// <summary>Opens the list of the user's appointments still to be carried out.</summary>
        public void ShowAgendasPendentes()
        {
            var activity = Start.currentActivity;
            var intent = new Intent(activity, typeof(ConsultaAgendaActivity));
            intent.PutExtra("tipoConsulta", (int)global::com.pelnedex.crm.utils.enuns.DCEnums.TipoBuscaAgenda.REALIZAR);
            activity.StartActivity(intent);
        }

        /// <summary>
        /// When the visit's partner still has appointments of the user scheduled from today on
        /// (other than the one the visit carries out), they are shown (date and description) and
        /// true is returned; otherwise nothing is shown and false comes back.
        /// </summary>
        public Task<bool> ImprimirAlertaAgendadoNoFechamento(long? idAtendimento)
        {
            var atendimento = RegraAtendimento.atendimento;
            if (atendimento == null || !idAtendimento.HasValue || atendimento.idAtendimento != idAtendimento.Value)
                return Task.FromResult(false);

            var hoje = global::CRM.DAO.Contexto.Instance.DataHoraAtual.Date;
            var configuracao = ConfiguracaoRepository.Instance.GetValorConfiguracao(DCConfiguracao.AGENDA_LIMITEDIASVINCULARATENDIMENTO);
            int dias = !string.IsNullOrEmpty(configuracao) ? Convert.ToInt32(configuracao) : 30;
            List<Agenda> agendas = AgendaRepository.Instance.GetAgendasPendentesPorDias(atendimento.idParceiro, dias, hoje, atendimento.IDLead)
                .Where(x => x.idAgenda != atendimento.idAgenda && x.dataHoraInicio.HasValue && x.dataHoraInicio.Value.Date >= hoje)
                .ToList();
            if (agendas.Count == 0)
                return Task.FromResult(false);

            var mensagem = string.Join("\n", agendas.Select(x => $"{x.dataHoraInicio.Value:dd/MM/yyyy HH:mm} - {x.descricao}"));
            DCUtils.MostraMensagem(Start.currentActivity.GetString(Resource.String.atendimento_agendas), mensagem, DCMessagePosition.Top);
            return Task.FromResult(true);
        }
    }

    /// <summary>Packs the fields of an event parameter into one text.</summary>
    public static class PersistenceHelper
    {
        public const string SEPARADOR = "|";
    }

    /// <summary>The moments of a visit's save that have follow-up actions.</summary>
    public enum AtendimentoPostActionsType
    {
        SavingFinishEvent = 1
    }

    /// <summary>What a follow-up action needs to know about the save that raised it.</summary>
    public class AtendimentoPostActionDto
    {
        /// <summary>Event code, visit id, partner id, "0"/"1" for new/existing and the new-appointment flag, joined by PersistenceHelper.SEPARADOR.</summary>
        public string parametroDoEvento { get; set; }
        public bool IsAgendaConcluida { get; set; }
        public bool NovoRegistro { get; set; }
        public bool SalvaAntecipado { get; set; }
    }

    /// <summary>
    /// The follow-up actions of a finished visit: the appointment it carried out is marked done,
    /// and, when asked, the appointment screen opens for the partner's next visit.
    /// </summary>
    public class AtendimentoPostActionsService
    {
        /// <summary>
        /// Runs the actions of the event when the screen lists it among its premises; an early
        /// save (the visit still being edited) runs none.
        /// </summary>
        public Task Process(AtendimentoPostActionsType tipo, ICollection<AtendimentoPostActionsType> premissas, AtendimentoPostActionDto dto)
        {
            if (dto == null || dto.SalvaAntecipado || premissas == null || !premissas.Contains(tipo))
                return Task.CompletedTask;

            var campos = (dto.parametroDoEvento ?? string.Empty).Split(new[] { PersistenceHelper.SEPARADOR }, StringSplitOptions.None);
            if (tipo != AtendimentoPostActionsType.SavingFinishEvent || campos.Length < 5 || campos[0] != ((int)tipo).ToString())
                return Task.CompletedTask;

            long idAtendimento;
            long.TryParse(campos[1], out idAtendimento);
            bool criarAgenda;
            bool.TryParse(campos[4], out criarAgenda);

            var atendimento = RegraAtendimento.atendimento;
            if (dto.IsAgendaConcluida && atendimento?.idAgenda != null)
                AgendaRepository.Instance.updateStatusAgendaRealizada(atendimento.idAgenda.Value);

            if (criarAgenda && idAtendimento > 0)
            {
                var activity = Start.currentActivity;
                var intent = new Intent(activity, typeof(AgendaActivity));
                intent.PutExtra("IDAtendimento_Alerta", idAtendimento.ToString());
                if (!string.IsNullOrEmpty(campos[2]))
                    intent.PutExtra("idParceiro", campos[2]);
                activity.StartActivity(intent);
            }
            return Task.CompletedTask;
        }
    }
}
