/*
 * Manages billing requests for a partner input plan and their item rows through the inherited SQL
 * helpers, reached through one shared instance. The read queries join each request to its branch
 * and location and aggregate its items into product count, quantity and value. Salvar chooses
 * between insert and update by first calling GetPorID, so whether a request is treated as existing
 * depends on that query returning a row. A separate summary query sets the plan's totals against
 * what was billed through requests and what was billed directly, then moves any leftover value
 * when no quantity is pending.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.planoinsumos;
using com.pelnedex.crm.contracts;
using com.pelnedex.crm.utils.enuns;
using Newtonsoft.Json;

namespace com.pelnedex.crm.arquitetura.repository.planoinsumos
{
    public class SolicitacaoFaturamentoRepository : Repository<SolicitacaoFaturamento>, IRepository<SolicitacaoFaturamento>
    {
        #region Singleton

        private static SolicitacaoFaturamentoRepository instance;

        /// <summary>
        /// The instance is created on the first read of Instance, and every later read returns that
        /// same object.
        /// </summary>
        public static SolicitacaoFaturamentoRepository Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new SolicitacaoFaturamentoRepository();
                }

                return instance;
            }
        }

        #endregion Singleton

        /// <summary>
        /// Deletes a billing request together with its items inside one transaction and returns
        /// true once Commit returns.
        /// </summary>
        public bool Excluir(long IDSolicitacaoFaturamento)
        {
            BeginTransaction();
            {
                // Item rows go first, so no ITEMSOLICITACAOFATURAMENTO row is left pointing at a
                // request that has already been removed.
                Delete("ITEMSOLICITACAOFATURAMENTO", "IDSOLICITACAOFATURAMENTO", IDSolicitacaoFaturamento, true);
                Delete("SOLICITACAOFATURAMENTO", IDSolicitacaoFaturamento, true);
            }
            Commit(true);

            return true;
        }

        /// <summary>
        /// Returns one aggregated row for the request, or null. Because FILIAL and LOCAL are joined
        /// with INNER JOIN, a request whose branch or location row is missing also yields null.
        /// </summary>
        public SolicitacaoFaturamento GetPorID(long IDSolicitacaoFaturamento)
        {
            // The item, plan-item and product joins are LEFT JOINs, so a request with no items
            // still appears. Its SUMs are NULL and become 0 through COALESCE. QUANTIDADEPRODUTOS
            // counts only items whose product row is found.
            String sql = @"SELECT SF.IDSOLICITACAOFATURAMENTO AS IDSOLICITACAOFATURAMENTO,
                                  SF.IDPLANODEINSUMOPARCEIRO AS IDPLANODEINSUMOPARCEIRO,
                                  F.IDFILIAL AS IDFILIALSOLICITACAO,
                                  LF.DESCRICAO AS FILIALSOLICITACAO,
                                  SF.DATAHORACADASTRO AS DATAHORACADASTRO,
                                  SF.DATAHORAEXPORTACAO AS DATAHORAEXPORTACAO,
                                  SF.OBSERVACAO AS OBSERVACAO,
                                  COALESCE(COUNT(P.IDPRODUTO), 0) AS QUANTIDADEPRODUTOS,
                                  COALESCE(SUM(ISF.QUANTIDADEATENDIDA), 0) AS QUANTIDADEITENS,
                                  COALESCE(SUM(ISF.VALORATENDIDO), 0) AS VALOR 
                             FROM SOLICITACAOFATURAMENTO SF
                            INNER JOIN FILIAL F ON F.IDFILIAL = SF.IDFILIALSOLICITACAO
                            INNER JOIN LOCAL LF ON LF.IDLOCAL = F.IDLOCAL
                             LEFT JOIN ITEMSOLICITACAOFATURAMENTO ISF ON ISF.IDSOLICITACAOFATURAMENTO = SF.IDSOLICITACAOFATURAMENTO
                             LEFT JOIN ITEMPLANODEINSUMOPARCEIRO IPIP ON IPIP.IDITEMPLANODEINSUMOPARCEIRO = ISF.IDITEMPLANODEINSUMOPARCEIRO
                             LEFT JOIN PRODUTO P ON P.IDPRODUTO = IPIP.IDPRODUTO
                            WHERE SF.IDSOLICITACAOFATURAMENTO = ?
                            GROUP BY SF.IDSOLICITACAOFATURAMENTO, 
                                     SF.IDPLANODEINSUMOPARCEIRO, 
                                     F.IDFILIAL, 
                                     LF.IDLOCAL";

            return Select<SolicitacaoFaturamento>(sql, IDSolicitacaoFaturamento, "").FirstOrDefault();
        }

        /// <summary>
        /// Returns one aggregated row per request of the plan, built with the same projection and
        /// joins as GetPorID. A plan with no requests gives an empty list.
        /// </summary>
        public List<SolicitacaoFaturamento> GetPorIDPlanoDeInsumoParceiro(long IDPlanoDeInsumoParceiro)
        {
            String sql = @"SELECT SF.IDSOLICITACAOFATURAMENTO AS IDSOLICITACAOFATURAMENTO,
                                  SF.IDPLANODEINSUMOPARCEIRO AS IDPLANODEINSUMOPARCEIRO,
                                  F.IDFILIAL AS IDFILIALSOLICITACAO,
                                  LF.DESCRICAO AS FILIALSOLICITACAO,
                                  SF.DATAHORACADASTRO AS DATAHORACADASTRO,
                                  SF.DATAHORAEXPORTACAO AS DATAHORAEXPORTACAO,
                                  SF.OBSERVACAO AS OBSERVACAO,
                                  COALESCE(COUNT(P.IDPRODUTO), 0) AS QUANTIDADEPRODUTOS,
                                  COALESCE(SUM(ISF.QUANTIDADEATENDIDA), 0) AS QUANTIDADEITENS,
                                  COALESCE(SUM(ISF.VALORATENDIDO), 0) AS VALOR 
                             FROM SOLICITACAOFATURAMENTO SF
                            INNER JOIN FILIAL F ON F.IDFILIAL = SF.IDFILIALSOLICITACAO
                            INNER JOIN LOCAL LF ON LF.IDLOCAL = F.IDLOCAL
                             LEFT JOIN ITEMSOLICITACAOFATURAMENTO ISF ON ISF.IDSOLICITACAOFATURAMENTO = SF.IDSOLICITACAOFATURAMENTO
                             LEFT JOIN ITEMPLANODEINSUMOPARCEIRO IPIP ON IPIP.IDITEMPLANODEINSUMOPARCEIRO = ISF.IDITEMPLANODEINSUMOPARCEIRO
                             LEFT JOIN PRODUTO P ON P.IDPRODUTO = IPIP.IDPRODUTO
                            WHERE SF.IDPLANODEINSUMOPARCEIRO = ?
                            GROUP BY SF.IDSOLICITACAOFATURAMENTO, 
                                     SF.IDPLANODEINSUMOPARCEIRO, 
                                     F.IDFILIAL, 
                                     LF.IDLOCAL";

            return Select<SolicitacaoFaturamento>(sql, IDPlanoDeInsumoParceiro, "");
        }

        /// <summary>
        /// Builds the plan's billing summary. The result is null when the plan does not exist or
        /// has no items, because the plan items are joined with INNER JOIN.
        /// </summary>
        public ResumoSolicitacaoFaturamento getDadosDeSolicitacaoFaturamentoDoPlanoDeInsumoParceiro(long IDPlanoDeInsumoParceiro)
        {
            // S sums what was billed through request items. F sums plan items marked FATURADO that
            // have no request item, found by the LEFT JOIN … IS NULL anti-join, so nothing is
            // counted twice. Both are aggregated per plan before joining, so the per-item rows of
            // IPIP do not multiply them. Example: net 1000, item quantities 10 and 5, S = 400/6, F
            // = 200/3 gives attended 600/9 and pending 400/6.
            String sql = @"SELECT PIP.IDPLANODEINSUMOPARCEIRO AS IDPLANODEINSUMOPARCEIRO,
                                  PIP.VALORTOTALLIQUIDO AS VALORTOTALPLANO,
                                  SUM(IPIP.QUANTIDADE) AS QUANTIDADETOTALPLANO,
                                  COALESCE(S.VALORATENDIDO, 0) + COALESCE(F.VALORATENDIDO, 0) AS VALORATENDIDO,
                                  COALESCE(S.QUANTIDADEATENDIDA, 0) + COALESCE(F.QUANTIDADEATENDIDA, 0) AS QUANTIDADEATENDIDA,
                                  PIP.VALORTOTALLIQUIDO - (COALESCE(S.VALORATENDIDO, 0) + COALESCE(F.VALORATENDIDO, 0)) AS VALORPENDENTE,
                                  SUM(COALESCE(IPIP.QUANTIDADE, 0)) - (COALESCE(S.QUANTIDADEATENDIDA, 0) + COALESCE(F.QUANTIDADEATENDIDA, 0)) AS QUANTIDADEPENDENTE
                             FROM PLANODEINSUMOPARCEIRO PIP
                            INNER JOIN ITEMPLANODEINSUMOPARCEIRO IPIP ON IPIP.IDPLANODEINSUMOPARCEIRO = PIP.IDPLANODEINSUMOPARCEIRO
                             LEFT JOIN (SELECT SF.IDPLANODEINSUMOPARCEIRO,
                                               SUM(ISF.VALORATENDIDO) VALORATENDIDO,
                                               SUM(ISF.QUANTIDADEATENDIDA) QUANTIDADEATENDIDA
                                          FROM SOLICITACAOFATURAMENTO SF
                                         INNER JOIN ITEMSOLICITACAOFATURAMENTO ISF ON ISF.IDSOLICITACAOFATURAMENTO = SF.IDSOLICITACAOFATURAMENTO
                                         INNER JOIN ITEMPLANODEINSUMOPARCEIRO IPIP ON IPIP.IDITEMPLANODEINSUMOPARCEIRO = ISF.IDITEMPLANODEINSUMOPARCEIRO
                                         GROUP BY SF.IDPLANODEINSUMOPARCEIRO) S ON S.IDPLANODEINSUMOPARCEIRO = PIP.IDPLANODEINSUMOPARCEIRO
                             LEFT JOIN (SELECT IPDIP.IDPLANODEINSUMOPARCEIRO,
                                               SUM(IPDIP.VALORTOTALLIQUIDO) AS VALORATENDIDO,
                                               SUM(IPDIP.QUANTIDADE) AS QUANTIDADEATENDIDA
                                          FROM ITEMPLANODEINSUMOPARCEIRO IPDIP
                                          LEFT JOIN ITEMSOLICITACAOFATURAMENTO ISF ON ISF.IDITEMPLANODEINSUMOPARCEIRO = IPDIP.IDITEMPLANODEINSUMOPARCEIRO
                                         WHERE ISF.IDITEMSOLICITACAOFATURAMENTO IS NULL
                                           AND IPDIP.SITUACAO = 'FATURADO'
                                         GROUP BY IPDIP.IDPLANODEINSUMOPARCEIRO) F ON F.IDPLANODEINSUMOPARCEIRO = PIP.IDPLANODEINSUMOPARCEIRO
                            WHERE PIP.IDPLANODEINSUMOPARCEIRO = ?
                            GROUP BY PIP.IDPLANODEINSUMOPARCEIRO, 
                                     S.IDPLANODEINSUMOPARCEIRO, 
                                     S.VALORATENDIDO, 
                                     S.QUANTIDADEATENDIDA, 
                                     F.IDPLANODEINSUMOPARCEIRO, 
                                     F.VALORATENDIDO, 
                                     F.QUANTIDADEATENDIDA";

            ResumoSolicitacaoFaturamento resumo = Select<ResumoSolicitacaoFaturamento>(sql, IDPlanoDeInsumoParceiro, "").FirstOrDefault();

            if (resumo == null)
                return null;

            // When every unit is attended but value remains, as in net 1000 with 950 attended, the
            // 50 left over is added to ValorEmPedido and ValorPendente becomes 0. This happens
            // whatever ValorEmPedido held before.
            if (resumo.QuantidadePendente == 0)
            {
                resumo.ValorEmPedido = resumo.ValorEmPedido + resumo.ValorPendente;
                resumo.ValorPendente = 0;
            }

            return resumo;
        }

        /// <summary>
        /// Returns true only when the insert or update reports exactly one affected row.
        /// </summary>
        public bool Salvar(SolicitacaoFaturamento solicitacaoFaturamento)
        {
            List<Object> parametros = new List<object>();

            DCTipoOperacao operacao = DCTipoOperacao.Add;

            // Existence is decided by GetPorID. A request whose branch or location join fails
            // looks new and takes the insert path even if its row exists.
            if (GetPorID(solicitacaoFaturamento.IDSolicitacaoFaturamento) != null)
                operacao = DCTipoOperacao.Update;

            switch (operacao)
            {
                case DCTipoOperacao.Add:

                    // The id comes from the caller and is not generated here. The five values
                    // follow the column order of the INSERT below.
                    parametros.Add(solicitacaoFaturamento.IDSolicitacaoFaturamento);
                    parametros.Add(solicitacaoFaturamento.IDPlanoDeInsumoParceiro);
                    parametros.Add(solicitacaoFaturamento.IDFilialSolicitacao);                    
                    parametros.Add(solicitacaoFaturamento.Observacao);
                    parametros.Add(solicitacaoFaturamento.DataHoraCadastro);

                    return Insert(@"INSERT 
                                       INTO SOLICITACAOFATURAMENTO(IDSOLICITACAOFATURAMENTO, 
                                                                   IDPLANODEINSUMOPARCEIRO, 
                                                                   IDFILIALSOLICITACAO, 
                                                                   OBSERVACAO, 
                                                                   DATAHORACADASTRO)
                                     VALUES (?, ?, ?, ?, ?)", parametros.ToArray(), true, true) == 1;

                // The update changes plan, branch and observation only. DATAHORACADASTRO keeps its
                // inserted value, and the id is added last to match the WHERE placeholder.
                case DCTipoOperacao.Update:

                    parametros.Add(solicitacaoFaturamento.IDPlanoDeInsumoParceiro);
                    parametros.Add(solicitacaoFaturamento.IDFilialSolicitacao);
                    parametros.Add(solicitacaoFaturamento.Observacao);
                    parametros.Add(solicitacaoFaturamento.IDSolicitacaoFaturamento);

                    return Execute(@"UPDATE SOLICITACAOFATURAMENTO
                                        SET IDPLANODEINSUMOPARCEIRO = ?, 
                                            IDFILIALSOLICITACAO = ?,
                                            OBSERVACAO = ?
                                      WHERE IDSOLICITACAOFATURAMENTO = ?", parametros.ToArray(), true) == 1;
            }

            // Reached only if operacao were neither Add nor Update, which the code above never
            // sets.
            return false;
        }

        /// <summary>
        /// Delegates to GetPorID, so a request is reported as existing only if its branch and
        /// location rows join as well.
        /// </summary>
        public bool existe(long IDSolicitacaoFaturamento)
        {
            return GetPorID(IDSolicitacaoFaturamento) != null;
        }
    }
}
