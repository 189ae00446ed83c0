using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using ViewPager = Android.Support.V4.View.ViewPager;

namespace com.pelnedex.crm.activities.atendimento
{
    /// <summary>
    /// What the closing of a visit (FinalizaAtendimento) reads from the screen: the rules from
    /// the settings, the involved parties' check, the read-only visit sheet and the follow-up
    /// actions' inputs.
    /// </summary>
    public partial class AtendimentoActivity
    {
        /// <summary>The product the caller opened the visit for ("idProduto" extra); 0 for none.</summary>
        long idProduto => Intent?.GetLongExtra("idProduto", 0) ?? 0;

        /// <summary>The visit's tabs; the products are on tab 1.</summary>
        ViewPager tabAtendimento => FindViewById<ViewPager>(Resource.Id.tabAtendimento);

        /// <summary>Whether the caller asked for the partner's next appointment once the visit is finished ("criarAgenda" extra).</summary>
        bool criarAgenda => Intent?.GetBooleanExtra("criarAgenda", false) ?? false;

        /// <summary>The save events of this screen that have follow-up actions.</summary>
        readonly List<AtendimentoPostActionsType> premissas = new List<AtendimentoPostActionsType> { AtendimentoPostActionsType.SavingFinishEvent };

        /// <summary>A finished visit carries out (concludes) the appointment it came from.</summary>
        bool isAgendaConcluida => RegraAtendimento.atendimento?.idAgenda != null && RegraAtendimento.atendimento.dataFim.HasValue;

        /// <summary>
        /// The setting that lets visits be finished: no value when it is "0" (the visit types
        /// only record visits); otherwise its value, "1" when it is not set.
        /// </summary>
        string regraConfiguracaoPermiteFinalizarAndamento()
        {
            var valor = configuracaoDAO.GetValorConfiguracao(DCConfiguracao.ATENDIMENTO_PERMITEFINALIZARANDAMENTO);
            if ("0".Equals(valor))
                return DCUtils.nenhumValor;
            return string.IsNullOrEmpty(valor) ? DCConstantes.PARAMETRO_SIM : valor;
        }

        /// <summary>Whether the involved parties are confirmed with the visit's activities (setting "1").</summary>
        UtilizaAtividade regraUtilizaAtividade()
        {
            return DCConstantes.PARAMETRO_SIM.Equals(configuracaoDAO.GetValorConfiguracao(DCConfiguracao.ATENDIMENTO_UTILIZAATIVIDADE))
                ? UtilizaAtividade.Sim
                : UtilizaAtividade.Nao;
        }

        /// <summary>
        /// The visit's involved parties are confirmed when it names its contact and, when
        /// activities are used, holds at least one activity; otherwise the user is told and false
        /// comes back.
        /// </summary>
        bool VerificarConfirmacaoEnvolvidos(bool utilizaAtividade)
        {
            if (string.IsNullOrWhiteSpace(ovTXT_Contato?.Text) && string.IsNullOrWhiteSpace(RegraAtendimento.atendimento?.contato))
            {
                DCUtils.MostraMensagem(Resource.String.TituloAtencao, GetString(Resource.String.atendimento_envolvidos_contato), DCMessagePosition.Top);
                return false;
            }
            if (utilizaAtividade && !RegraAtendimento.ExisteAtividades(false))
            {
                DCUtils.MostraMensagem(Resource.String.TituloAtencao, GetString(Resource.String.COL_21__VALIDACAO__OBRIGATORIEDADE_ATIVIDADE_ATENDIMENTO), DCMessagePosition.Top);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Shows the saved visit read-only (partner, type, start and end, contact, address and
        /// activities) and ends when the user closes it.
        /// </summary>
        Task OpenFichaAtendimento()
        {
            var fechou = new TaskCompletionSource<bool>();
            var atendimento = RegraAtendimento.atendimento;
            if (atendimento == null && idAtendimento.HasValue)
                atendimento = arquitetura.repository.atendimento.AtendimentoRepository.Instance.GetPorID(idAtendimento.Value);
            if (atendimento == null)
            {
                fechou.SetResult(false);
                return fechou.Task;
            }

            var texto = new StringBuilder();
            texto.AppendLine($"{nomenclaturaParceiro}: {parceiroSelecionado?.nome}");
            texto.AppendLine($"{GetString(Resource.String.atendimento_ficha_tipo)}: {atendimento.tipo_atendimento_descricao}");
            texto.AppendLine($"{GetString(Resource.String.atendimento_ficha_inicio)}: {atendimento.dataInicio:dd/MM/yyyy} {atendimento.horaInicio}");
            if (atendimento.dataFim.HasValue)
                texto.AppendLine($"{GetString(Resource.String.atendimento_ficha_fim)}: {atendimento.dataFim:dd/MM/yyyy} {atendimento.horaFim}");
            texto.AppendLine($"{GetString(Resource.String.atendimento_ficha_contato)}: {atendimento.contato}");
            texto.AppendLine($"{GetString(Resource.String.atendimento_ficha_endereco)}: {atendimento.endereco}");
            var servicos = atendimento.listServicoAtendimentoSalvos ?? atendimento.listServicoAtendimento;
            if (servicos != null && servicos.Count > 0)
                texto.AppendLine($"{GetString(Resource.String.atendimento_ficha_atividades)}: {string.Join(", ", servicos.Select(x => x.servico_descricao))}");

            RunOnUiThread(() =>
            {
                var builder = new AlertDialog.Builder(this);
                builder.SetTitle(Resource.String.atendimento_ficha_titulo);
                builder.SetMessage(texto.ToString());
                builder.SetCancelable(false);
                builder.SetPositiveButton(Resource.String.fechar_new, (s, e) => fechou.TrySetResult(true));
                builder.Create().Show();
            });
            return fechou.Task;
        }
    }
}
