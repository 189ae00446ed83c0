/*
 * Works out how an opportunity box is formatted and labels the entries of an opportunity's
 * history. GetTipoFormatacaoCaixaOportunidade takes a visit interval in days from configuration,
 * or from the partner's segmentation period. VerificarStatusFaixaRecorrencia then rates the done
 * activities and the planned activities against that interval as 1, 2 or 3. The matching
 * formatting type is picked with 4 as the "Qualquer" wildcard. The remaining methods map operation
 * ids to icon names and labels, and prefix a service note with a line break.
 */
using CRM_Mobile.Domain;
using CRM_Mobile.Domain.com.pelnedex.cm.interfaces;
using com.pelnedex.arquitetura.repository.atividade;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.oportunidade;
using com.pelnedex.crm.arquitetura.repository.parceiro;
using com.pelnedex.crm.contracts.oportunidade;
using com.pelnedex.crm.domain.aplicacaoequipamento;
using com.pelnedex.crm.domain.oportunidade;
using com.pelnedex.crm.domain.parceiro;
using com.pelnedex.crm.domain.vistoria;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;

namespace com.pelnedex.arquitetura.regras.oportunidade
{
    public class RegraOportunidade
    {
        /// <summary>
        /// These lists are static, so every caller shares them for as long as the app runs.
        /// </summary>
        public static List<OportunidadeProdutoAplicacaoEquipamento> AplicacoesProdutoOportunidade = new List<OportunidadeProdutoAplicacaoEquipamento>();
        public static List<AplicacaoEquipamento> AplicacaoEquipamento = new List<AplicacaoEquipamento> { };
        public static List<IMultiSeletor> Aplicacoes = new List<IMultiSeletor>();

        public static TipoFormatacaoCaixaOportunidade GetTipoFormatacaoCaixaOportunidade(Oportunidade op)
        {
            IOportunidadeRepository repo = OportunidadeRepository.Instance;
            ConfiguracaoRepository config = ConfiguracaoRepository.Instance;
            long ati_realizada = 4;
            long ati_futura = 4;
            // The opportunity's done activities and its open (planned) ones, sorted by DataHora.
            List<Oportunidade_Atividade> atividades = AtividadeRepository.Instance.GetAtividades(null, IDOportunidade: op.IDOportunidade, Concluida: 1);
            List<Oportunidade_Atividade> atividadesFuturas = AtividadeRepository.Instance.GetAtividades(null, IDOportunidade: op.IDOportunidade, Concluida: 0);
            int faixaRecorrencia = 0;
            // A missing setting leaves the interval at 0. A value that Convert.ToInt32 rejects is
            // swallowed by the empty catch and also leaves 0. With an interval of 0, any later
            // activity date counts as a gap.
            try
            {
                if (config.GetConfiguracao(DCConfiguracao.RECORRENCIA_VISITA)?.valor != null)
                {
                    faixaRecorrencia = Convert.ToInt32(config.GetConfiguracao(DCConfiguracao.RECORRENCIA_VISITA).valor);
                }
            }
            catch (Exception) { }

            List<PeriodoSegmentacao> lstPeriodoSegmentacao = repo.GetPeriodoSegmentacoes().Where(s => s.IDParceiro == op.IDParceiro).ToList();
            // The partner's last segmentation period in list order overrides the setting, using
            // integer division: 30 days over 4 visits gives 7. This code is outside the try, so
            // zero Visitas throws DivideByZeroException.
            if (lstPeriodoSegmentacao.Count > 0)
            {
                PeriodoSegmentacao periodoSegmentacao = lstPeriodoSegmentacao[lstPeriodoSegmentacao.Count - 1];
                faixaRecorrencia = periodoSegmentacao.Dias / periodoSegmentacao.Visitas;
            }

            // Each list yields 1 when empty, 2 when the interval is exceeded and 3 when within it.
            // These codes are matched against IDAtividadeRealizada and IDAtividadeFutura of each
            // formatting type.
            ati_realizada = VerificarStatusFaixaRecorrencia(atividades, faixaRecorrencia, true);
            ati_futura = VerificarStatusFaixaRecorrencia(atividadesFuturas, faixaRecorrencia, false);

            // Returned when no type matches, not even the 4/4 one: a white box with no icon, and
            // both sides set to "Qualquer".
            TipoFormatacaoCaixaOportunidade result = new TipoFormatacaoCaixaOportunidade() { Cor = "#FFFFFF", Icone = "SEM_ICONE", Tipo = "", AtividadeRealizada = "Qualquer", AtividadeFutura = "Qualquer" };
            foreach (TipoFormatacaoCaixaOportunidade t in repo.GetTiposFormatacaoCaixaOportunidade())
            {
                // An exact match on both codes returns at once. The branches below only keep a
                // fallback, and the loop goes on looking for an exact match.
                if (t.IDAtividadeRealizada == ati_realizada && t.IDAtividadeFutura == ati_futura)
                {
                    return new TipoFormatacaoCaixaOportunidade() { Cor = t.Cor, Icone = t.Icone, Tipo = "", AtividadeRealizada = t.AtividadeRealizada, AtividadeFutura = t.AtividadeFutura };
                }

                // This fallback matches the done-activity code and wildcards the future side, and
                // it replaces any earlier fallback. The later branches avoid overwriting it by
                // comparing result.ToString() with the Tipo names.
                if (t.IDAtividadeRealizada == ati_realizada && t.IDAtividadeFutura == 4)
                {
                    result = new TipoFormatacaoCaixaOportunidade() { Cor = t.Cor, Icone = t.Icone, Tipo = "AtividadeRealizada", AtividadeRealizada = t.AtividadeRealizada, AtividadeFutura = "Qualquer" };
                }
                else if (t.IDAtividadeRealizada == 4 && t.IDAtividadeFutura == ati_futura)
                {
                    // The future-only fallback is taken only while result's string form is not
                    // "AtividadeRealizada".
                    if (result.ToString() != "AtividadeRealizada")
                    {
                        result = new TipoFormatacaoCaixaOportunidade() { Cor = t.Cor, Icone = t.Icone, Tipo = "AtividadeFutura", AtividadeRealizada = "Qualquer", AtividadeFutura = t.AtividadeFutura };
                    }
                }
                else if (t.IDAtividadeRealizada == 4 && t.IDAtividadeFutura == 4)
                {
                    // The both-wildcard type is the weakest fallback. It is skipped when result's
                    // string form equals either of the other two Tipo names.
                    if (result.ToString() != "AtividadeRealizada" && result.ToString() != "AtividadeFutura")
                    {
                        result = new TipoFormatacaoCaixaOportunidade() { Cor = t.Cor, Icone = t.Icone, Tipo = "Qualquer", AtividadeRealizada = "Qualquer", AtividadeFutura = "Qualquer" };
                    }
                }
            }
            return result;
        }

        public static TipoExibicaoConteudoCaixaOportunidade GetTipoExibicaoConteudoCaixaOportunidade()
        {
            return OportunidadeRepository.Instance.GetTipoExibicaoConteudoCaixaOportunidade();
        }

        /// <summary>
        /// The branch for two or more activities compares each date only with the next one, so it
        /// depends on the list being in ascending order.
        /// </summary>
        public static int VerificarStatusFaixaRecorrencia(List<Oportunidade_Atividade> atividades, int faixaRecorrencia, bool isAtividadesRealizadas)
        {
            if (atividades.Count == 0)
            {
                return 1;
            }
            else if (atividades.Count == 1)
            {
                // With one done activity, the result stays 3 until the interval has passed since
                // it. For example, with an interval of 7 it gives 3 up to 7 days after the
                // activity and 2 after that.
                if (isAtividadesRealizadas)
                {
                    DateTime first = atividades[0].DataHora;
                    DateTime hoje = Contexto.Instance.DataHoraAtual;
                    var dias = first.AddDays(faixaRecorrencia);
                    if (hoje <= dias)
                    {
                        return 3;
                    }
                    else
                    {
                        return 2;
                    }
                }
                else
                {
                    // With one planned activity, the result is 3 when it falls no later than the
                    // interval from now, and 2 when it lies further ahead.
                    DateTime current = atividades[0].DataHora;
                    DateTime hoje = Contexto.Instance.DataHoraAtual;
                    var dias = hoje.AddDays(faixaRecorrencia);
                    if (current <= dias)
                    {
                        return 3;
                    }
                    else
                    {
                        return 2;
                    }
                }
            }
            else
            {
                // With two or more activities, the result is 2 as soon as any gap between
                // neighbours exceeds the interval, and 3 otherwise. Today's date and
                // isAtividadesRealizadas play no part here. For example, days 1, 5 and 14 with an
                // interval of 7 give 2, because 14 > 5 + 7.
                for (int i = 0; i < atividades.Count - 1; i++)
                {
                    DateTime current = atividades[i].DataHora;
                    DateTime next = atividades[i + 1].DataHora;
                    var dias = current.AddDays(faixaRecorrencia);
                    if (next > dias)
                    {
                        return 2;
                    }
                }
                return 3;
            }
        }

        /// <summary>
        /// Any id not listed, including values that are no enum member, falls through to
        /// "exchange". Several operations share one icon.
        /// </summary>
        public static string GetTipoOperacaoOportunidadeIcone(long id)
        {
            switch ((TipoOperacaoOportunidade)id)
            {
                case TipoOperacaoOportunidade.CRIACAO:
                    return "star-o";
                case TipoOperacaoOportunidade.ATIVIDADE:
                    return "history";
                case TipoOperacaoOportunidade.COMENTARIO:
                    return "comments_o";
                case TipoOperacaoOportunidade.EMAIL:
                    return "FontAwesome_envelope_o";
                case TipoOperacaoOportunidade.PRODUTO_ADICIONADO:
                case TipoOperacaoOportunidade.PRODUTO_ALTERADO:
                case TipoOperacaoOportunidade.PRODUTO_REMOVIDO:
                    return "shopping-cart";
                case TipoOperacaoOportunidade.SERVICO_ASSISTIDO:
                    return "wrench";
                case TipoOperacaoOportunidade.MAQUINA_ADICIONADA:
                case TipoOperacaoOportunidade.MAQUINA_REMOVIDA:
                    return "truck";
                case TipoOperacaoOportunidade.AGENDA:
                    return "calendar";
                default:
                    return "exchange";
            }
        }

        /// <summary>
        /// Unlisted ids give an empty label. Some operations that have a label here, such as
        /// PARCEIRO, have no icon case and so show "exchange".
        /// </summary>
        public static string GetTipoOperacaoOportunidade(long id)
        {
            switch ((TipoOperacaoOportunidade)id)
            {
                case TipoOperacaoOportunidade.CRIACAO:
                    return "Criação Oportunidade";
                case TipoOperacaoOportunidade.PARCEIRO:
                    return "Parceiro";
                case TipoOperacaoOportunidade.CONTATO:
                    return "Contato";
                case TipoOperacaoOportunidade.ETAPA:
                    return "Etapa";
                case TipoOperacaoOportunidade.DESCRICAO:
                    return "Descrição";
                case TipoOperacaoOportunidade.VALOR:
                    return "Valor";
                case TipoOperacaoOportunidade.DTFECHAMENTOESPERADO:
                    return "Data Fechamento Esperada";
                case TipoOperacaoOportunidade.SITUACAO:
                    return "Situação";
                case TipoOperacaoOportunidade.RESPONSAVEL:
                    return "Responsável";
                case TipoOperacaoOportunidade.PROBABILIDADE:
                    return "Probabilidade de Fechamento";
                case TipoOperacaoOportunidade.LOCAL:
                    return "Local";
                case TipoOperacaoOportunidade.MOTIVONAOFECHAMENTO:
                case TipoOperacaoOportunidade.MOTIVONAOFECHAMENTO_OLD:
                    return "Motivo não Fechamento";
                case TipoOperacaoOportunidade.STATUS:
                    return "Status";
                case TipoOperacaoOportunidade.DATASTATUS:
                    return "Data Status";
                case TipoOperacaoOportunidade.PREVISAOFATURAMENTO:
                    return "Previsão de Faturamento";
                case TipoOperacaoOportunidade.FILIAL:
                    return "Filial";
                case TipoOperacaoOportunidade.ATIVIDADE:
                case TipoOperacaoOportunidade.SERVICO_ASSISTIDO:
                    return "Atividade";
                case TipoOperacaoOportunidade.COMENTARIO:
                    return "Nota";
                case TipoOperacaoOportunidade.EMAIL:
                    return "Envio de Email";
                case TipoOperacaoOportunidade.PRODUTO_ADICIONADO:
                    return "Produto Adicionado";
                case TipoOperacaoOportunidade.PRODUTO_ALTERADO:
                    return "Produto Alterado";
                case TipoOperacaoOportunidade.PRODUTO_REMOVIDO:
                    return "Produto Removido";
                case TipoOperacaoOportunidade.CONCORRENTE_ADICIONADO:
                    return "Concorrente Adicionado";
                case TipoOperacaoOportunidade.CONCORRENTE_ALTERADO:
                    return "Concorrente Alterado";
                case TipoOperacaoOportunidade.CONCORRENTE_REMOVIDO:
                    return "Concorrente Removido";
                case TipoOperacaoOportunidade.MAQUINA_ADICIONADA:
                    return "Máquina Adicionada";
                case TipoOperacaoOportunidade.MAQUINA_REMOVIDA:
                    return "Máquina Removida";
                case TipoOperacaoOportunidade.AGENDA:
                    return "Agenda";
                default:
                    return "";
            }
        }

        public static string GetServicoAtendimentoObservacao(long? idObjeto)
        {
            string observacao = OportunidadeRepository.Instance.GetServicoObservacao(idObjeto);
            // The note is prefixed with a line break so callers can append it directly after other
            // text; a null or empty note gives "".
            return (!String.IsNullOrEmpty(observacao)) ? Environment.NewLine+observacao : "";
        }
    }
}
