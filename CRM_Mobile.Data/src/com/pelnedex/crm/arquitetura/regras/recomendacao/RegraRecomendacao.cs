/*
 * Provides the business rules for recommendations and the arithmetic for application quantities.
 * Saves, deletes and lookups go either to the shared RecomendacaoRepository or, when emMemoria is
 * set, to the recommendation list of the attendance held in RegraAtendimento.atendimento. Most
 * operations catch exceptions, report them through DCUtils.EnviaInsights and return a tuple of
 * success flag and message, with a null message on success. The calculation helpers return 0 for
 * any non-positive input instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.recomendacao;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.repository.recomendacao;

namespace com.pelnedex.crm.arquitetura.regras.recomendacao
{
    public class RegraRecomendacao
    {
        /// <summary>
        /// Single repository instance shared by every persisted operation in this class.
        /// </summary>
        private static RecomendacaoRepository _recomendacaoRep = RecomendacaoRepository.Instance;

        public static domain.recomendacao.Recomendacao recomendacao;

        /// <summary>
        /// Returns (true, null) on success, or false with either a fixed message or the exception
        /// text; emMemoria chooses between the repository and the cached attendance list.
        /// </summary>
        public static Tuple<bool, string> SalvarOuAtualizar(domain.recomendacao.Recomendacao recomendacao, bool emMemoria = false, bool? novo = null)
        {
            try
            {
                if (!emMemoria)
                {
                    if (!_recomendacaoRep.Salvar(recomendacao, novo))
                        return new Tuple<bool, string>(false, "Não foi possível salvar o registro.");
                }
                else
                {
                    // Both 0 and -1 count as "no id yet", so the record gets a fresh id from the
                    // RECOMENDACAO sequence and is flagged as new.
                    if (recomendacao.idRecomendacao == 0 || recomendacao.idRecomendacao == -1)
                    {
                        recomendacao.idRecomendacao = DralaTra.getInstance().getNextID("RECOMENDACAO");
                        recomendacao.novo = true;

                        // The list is created on the first in-memory insert; later inserts append
                        // to it.
                        if (RegraAtendimento.atendimento.listRecomendacoes == null)
                        {
                            RegraAtendimento.atendimento.listRecomendacoes = new List<domain.recomendacao.Recomendacao>() { recomendacao };
                        }
                        else
                        {
                            RegraAtendimento.atendimento.listRecomendacoes.Add(recomendacao);
                        }
                    }
                    else
                    {
                        // An existing id is replaced, not merged. For ids [3, 7], updating 7
                        // removes the old 7, appends the new one and re-sorts to [3, 7]. If no
                        // entry matches, Remove(null) removes nothing and the record is simply
                        // added. A null list throws, and the catch turns that into a failed
                        // result.
                        recomendacao.alterado = true;
                        RegraAtendimento.atendimento.listRecomendacoes.Remove(RegraAtendimento.atendimento.listRecomendacoes.Where(s => s.idRecomendacao == recomendacao.idRecomendacao)?.FirstOrDefault());
                        RegraAtendimento.atendimento.listRecomendacoes.Add(recomendacao);
                        RegraAtendimento.atendimento.listRecomendacoes = RegraAtendimento.atendimento.listRecomendacoes.OrderBy(s => s.idRecomendacao).ToList();
                    }
                }
            }
            catch (Exception e)
            {
                DCUtils.EnviaInsights(e, "Erro no método SalvarOuAtualizar");
                return new Tuple<bool, string>(false, e.Message);
            }
            return new Tuple<bool, string>(true, null);
        }

        /// <summary>
        /// Has no try/catch, so repository exceptions reach the caller; novo defaults to true here.
        /// </summary>
        public static bool SalvarOuAtualizarViaFluxoDeAtividade(domain.recomendacao.Recomendacao recomendacao, bool? novo = true)
        {
            return _recomendacaoRep.Salvar(recomendacao, novo);
        }

        /// <summary>
        /// A false result from the repository is reported as "not found".
        /// </summary>
        public static Tuple<bool, string> Excluir(long idRecomendacao)
        {
            string erroNaoEncontrado = "Registro não encontrado";
            bool result = false;
            try
            {
                result = _recomendacaoRep.Excluir(idRecomendacao);
            }
            catch (Exception e)
            {
                DCUtils.EnviaInsights(e, "Erro no método Excluir");
                return new Tuple<bool, string>(false, e.Message);
            }
            return new Tuple<bool, string>(result, result ? null : erroNaoEncontrado);
        }

        /// <summary>
        /// Deletes every recommendation in the same group as the given one. The returned flag comes
        /// from the last deletion, while the message shows whether any deletion failed. An empty
        /// group leaves result false and returns (false, "Registro não encontrado").
        /// </summary>
        public static Tuple<bool, string> ExcluirAgrupamento(domain.recomendacao.Recomendacao recomendacao)
        {
            string erroNaoEncontrado = "Registro não encontrado";
            bool result = false;
            bool falhou = false;
            try
            {
                var lstRecEXCLUIR = GetListRecomendacoes(recomendacao);
                foreach (var item in lstRecEXCLUIR)
                {
                    // Value throws when an id is null; the catch below reports that as a failure.
                    result = Excluir(item.idRecomendacao.Value).Item1;
                    if (!result)
                    {
                        erroNaoEncontrado = "Não foi possível excluir um ou mais registros.";
                        falhou = true;
                    }
                }
            }

            catch (Exception e)
            {
                DCUtils.EnviaInsights(e, "Erro no método Excluir");
                return new Tuple<bool, string>(false, e.Message);
            }
            return new Tuple<bool, string>(result, result && !falhou ? null : erroNaoEncontrado);
        }

        /// <summary>
        /// Groups by attendance, safra, vínculo imobiliário, talhão, talhão físico and variedade,
        /// and passes null for the fifth filter. idAtendimento must be set, because .Value throws
        /// when it is null.
        /// </summary>
        public static List<domain.recomendacao.Recomendacao> GetListRecomendacoes(domain.recomendacao.Recomendacao recomendacao)
        {
            return _recomendacaoRep.findRecomendacoes_ConsultaRecomendacoesAtendimentoAgrupado(recomendacao.idAtendimento.Value, recomendacao.idSafra,
                                                                recomendacao.idVinculoImobiliario, recomendacao.idTalhao,
                                                                null, recomendacao.idTalhaoFisico, recomendacao.idVariedade);
        }

        /// <summary>
        /// Only flags records as excluido and never removes them from the cached list.
        /// </summary>
        public static Tuple<bool, string> Excluir_PelaOcorrenciaIdentificada(long idRecomendacao, bool emMemoria = false)
        {
            string erroNaoEncontrado = "Registro não encontrado";
            var result = false;
            try
            {
                if (!emMemoria)
                {
                    // The persisted path also flags the matching cached entry so the in-memory
                    // attendance stays consistent, but the result comes only from the repository.
                    result = _recomendacaoRep.Excluir(idRecomendacao);
                    domain.recomendacao.Recomendacao removed = RegraAtendimento.atendimento.listRecomendacoes?.Where(s => s.idRecomendacao == idRecomendacao).FirstOrDefault();
                    if (removed != null)
                        removed.excluido = true;
                }
                else
                {
                    // A null cached list leaves result false, which is reported as "not found".
                    if (RegraAtendimento.atendimento.listRecomendacoes != null)
                    {
                        domain.recomendacao.Recomendacao removed = RegraAtendimento.atendimento.listRecomendacoes.Where(s => s.idRecomendacao == idRecomendacao).FirstOrDefault();
                        result = removed != null;
                        if (result)
                            removed.excluido = true;
                    }
                }
            }
            catch (Exception e)
            {
                DCUtils.EnviaInsights(e, "Erro no método Excluir");
                return new Tuple<bool, string>(false, e.Message);
            }
            return new Tuple<bool, string>(result, result ? null : erroNaoEncontrado);
        }

        /// <summary>
        /// Returns (record, found, message); the record is null when nothing matches or an
        /// exception occurs.
        /// </summary>
        public static Tuple<domain.recomendacao.Recomendacao, bool, string> FindRecomendacao(long idRecomendacao)
        {
            string erroNaoEncontrado = "Registro não encontrado";
            domain.recomendacao.Recomendacao result = null;
            try
            {
                result = _recomendacaoRep.findRecomendacao(idRecomendacao);
            }
            catch (Exception e)
            {
                DCUtils.EnviaInsights(e, "Erro no método FindRecomendacao");
                return new Tuple<domain.recomendacao.Recomendacao, bool, string>(result, false, e.Message);
            }
            return new Tuple<domain.recomendacao.Recomendacao, bool, string>(result, result != null, result != null ? null : erroNaoEncontrado);
        }

        /// <summary>
        /// Calculo padrão para area
        /// </summary>
        public static decimal CalculaTotal(decimal area, decimal dosagem, bool porTanque = false, decimal capacidadeTanque = 0, decimal vazao = 0)
        {
            // Per-area mode: total = area × dosagem. For example, 10 × 2.5 gives 25.
            if (!porTanque)
            {
                if (area <= 0 || dosagem <= 0)
                    return 0;
                return area * dosagem;
            }

            // Per-tank mode: total = capacidadeTanque × dosagem ÷ vazao. For example, 2000 × 1.5 ÷
            // 100 gives 30. Checking vazao first avoids division by zero.
            if (dosagem <= 0 || capacidadeTanque <= 0 || vazao <= 0)
                return 0;
            return (capacidadeTanque * dosagem) / vazao;
        }

        /// <summary>
        /// Area covered by one tank. For example, 2000 ÷ 100 gives 20.
        /// </summary>
        public static decimal CalculaAreaPorTanque(decimal capacidadeTanque, decimal vazao)
        {
            if (capacidadeTanque <= 0 || vazao <= 0)
                return 0;

            return capacidadeTanque / vazao;
        }

        /// <summary>
        /// Calcula quantidade de tanques necessários
        /// </summary>
        public static decimal CalculaTanquesNecessarios(decimal capacidadeTanque, decimal vazao, decimal area)
        {
            // These guards also make areaPorTanque positive, so the division below cannot be by
            // zero.
            if (capacidadeTanque <= 0 || vazao <= 0 || area <= 0)
                return 0;

            decimal areaPorTanque = CalculaAreaPorTanque(capacidadeTanque, vazao);

            // The result is not rounded. For example, an area of 50 with 20 per tank needs 2.5
            // tanks.
            return area / areaPorTanque;
        }
    }
}
