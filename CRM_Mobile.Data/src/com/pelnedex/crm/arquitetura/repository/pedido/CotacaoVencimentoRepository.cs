/*
 * Reads and writes PEDIDOVENCIMENTO rows through one shared repository instance. GetPorIDPedido
 * loads every row of one order, joined to the order and its payment condition. Missing dates and
 * terms are derived in SQL, and the rows are then numbered in memory. Rows with no linked term get
 * a term and date worked out from the last term of the order's payment condition, read from
 * PrazoCondicaoDePagamentoRepository. Salvar validates the row, then inserts or updates it
 * depending on whether its id already exists; the other methods check, patch or delete rows by id.
 */
using com.pelnedex.crm.arquitetura.regras.geral;
using com.pelnedex.crm.arquitetura.repository.pedido;
using com.pelnedex.crm.arquitetura.repository.prazocondicaodepagamento;
using com.pelnedex.crm.contracts.pedido;
using com.pelnedex.crm.domain.pedido;
using CRM_Mobile.Domain;
using System;
using System.Collections.Generic;
using System.Linq;

namespace com.pelnedex.crm.arquitetura.repository.pedido
{
    public class CotacaoVencimentoRepository : Repository<PedidoVencimento>, IPedidoVencimentoRepository, com.pelnedex.crm.contracts.IRepository<PedidoVencimento>
    {
        /// <summary>
        /// Built on the first read of Instance and reused for every later call.
        /// </summary>
        private static CotacaoVencimentoRepository _Instance = null;
        public static CotacaoVencimentoRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new CotacaoVencimentoRepository();
                }
                return _Instance;
            }
        }


        /// <summary>
        /// Rows with no matching order or payment condition drop out because of the inner joins.
        /// </summary>
        public List<PedidoVencimento> GetPorIDPedido(long IDPedido)
        {
            // When DATA is null, the due date is the order's registration day plus PRAZO + 1 days,
            // so PRAZO 29 gives registration + 30. When PRAZO is null, it is the day difference
            // between DATA and registration plus one, so DATA 30 days later gives 31. If both are
            // null, both stay null.
            String sql = @"SELECT PV.IDPEDIDOVENCIMENTO, 
                                  P.IDPEDIDO AS IDPEDIDO,
                                  P.DATACADASTRO AS DATACADASTRO,
                                  PV.VALOR AS VALOR, 
                                  COALESCE(PV.VALORVENDEDOR, PV.VALOR) AS VALORVENDEDOR, 
                                  PV.VALORTOTAL AS VALORTOTAL, 
                                  DATE(COALESCE(PV.DATA, DATE(P.DATACADASTRO, CAST('+' || CAST(PV.PRAZO + 1 AS TEXT) || ' DAY' AS TEXT)))) DATAVENCIMENTO,
                                  COALESCE(PV.PRAZO, CAST(JULIANDAY(DATE(PV.DATA)) - JULIANDAY(DATE(P.DATACADASTRO)) AS INTEGER) + 1) PRAZO,
                                  CP.IDCONDICAODEPAGAMENTO AS IDCONDICAODEPAGAMENTO,
                                  PCP.IDPRAZOCONDICAODEPAGAMENTO AS IDPRAZOCONDICAODEPAGAMENTO,
                                  PCP.DIASDEVENCIMENTO AS DIASDEVENCIMENTO_PCP,
                                  PCP.DATAVENCIMENTO AS DATAVENCIMENTO_PCP
                             FROM PEDIDOVENCIMENTO PV
                            INNER JOIN PEDIDO P USING(IDPEDIDO)
                            INNER JOIN CONDICAODEPAGAMENTO CP USING(IDCONDICAODEPAGAMENTO) 
                             LEFT JOIN PRAZOCONDICAODEPAGAMENTO PCP USING(IDPRAZOCONDICAODEPAGAMENTO)
                            WHERE P.IDPEDIDO = ? 
                            ORDER BY PV.DATA, 
                                     PV.PRAZO";

            List<PedidoVencimento> vns = Select<PedidoVencimento>(sql, IDPedido);
            // A null or empty result is returned unchanged, so the lookups below never run without
            // a first row.
            if (vns == null || vns.Count == 0)
            {
                return vns;
            }

            // The second OrderBy becomes the main key, and the sort is stable. Rows with a term
            // therefore come before rows without one, and each group stays ordered by due date.
            vns = vns.OrderBy(s => s.dataVencimento).OrderBy(s => s.prazo == null).ToList();

            PrazoCondicaoDePagamentoRepository pcpRepo = PrazoCondicaoDePagamentoRepository.Instance;
            // A null condition id is looked up as -1. The last term of the condition, if there is
            // one, is used for every unlinked row.
            List<com.pelnedex.crm.domain.prazocondicaodepagamento.
                 PrazoCondicaoDePagamento> pcps = pcpRepo.findPrazoCondicaoDePagamento(vns[0].idCondicaoDePagamento ?? -1);
            com.pelnedex.crm.domain.prazocondicaodepagamento.PrazoCondicaoDePagamento pcp = pcps.Count > 0 ? pcps[pcps.Count - 1] : null;

            // Numbering follows the sorted order and starts at 1. Every row gets a number,
            // including those skipped below.
            int parcela = 1;
            foreach (PedidoVencimento pv in vns)
            {
                pv.parcela = parcela++;

                // Rows already linked to a term keep their SQL values. If the condition has no
                // terms, nothing is derived for any row.
                if (pv.idPrazoCondicaoDePagamento != null || pcp == null)
                {
                    continue;
                }

                decimal? prazo = null;
                DateTime? dataVencimento = null;
                // With no day count, the term's fixed date is used. The term becomes the whole
                // days from the registration timestamp to that date. A registration at 10:00 and a
                // date 30 days later at midnight give 29, because TimeSpan.Days drops the partial
                // day.
                if (pcp.diasDeVencimento == null)
                {
                    dataVencimento = pcp.dataVencimento.Value;
                    prazo = (decimal)(dataVencimento - pv.dataCadastro.Value).Value.Days;
                }
                else
                {
                    // With a day count, the date is the registration timestamp plus that many
                    // days, keeping its time of day: 30 days after registration at 10:00 gives
                    // 10:00 thirty days later.
                    prazo = (decimal)pcp.diasDeVencimento;
                    dataVencimento = pv.dataCadastro.Value.AddDays(Convert.ToDouble(prazo.Value));
                }
                // Results go only into the PCP-specific properties, so prazo and dataVencimento
                // from SQL stay as read.
                pv.prazoPCP = prazo;
                pv.dataVencimentoPCP = dataVencimento;
            }

            return vns;
        }

        /// <summary>
        /// Uses the same SQL derivation as GetPorIDPedido for a single row, but takes the term link
        /// from PV. It sets neither parcela nor the PCP-derived fields, and returns null when no
        /// row matches.
        /// </summary>
        public PedidoVencimento GetPorID(long IDPedidoVencimento)
        {
            String sql = @"SELECT PV.IDPEDIDOVENCIMENTO, 
                                  PV.IDPEDIDO AS IDPEDIDO,
                                  PV.VALOR AS VALOR, 
                                  COALESCE(PV.VALORVENDEDOR, PV.VALOR) AS VALORVENDEDOR, 
                                  PV.VALORTOTAL AS VALORTOTAL, 
                                  DATE(COALESCE(PV.DATA, DATE(P.DATACADASTRO, CAST('+' || CAST(PV.PRAZO + 1 AS TEXT) || ' DAY' AS TEXT)))) DATAVENCIMENTO,
                                  COALESCE(PV.PRAZO, CAST(JULIANDAY(DATE(PV.DATA)) - JULIANDAY(DATE(P.DATACADASTRO)) AS INTEGER) + 1) PRAZO,
                                  PV.IDPRAZOCONDICAODEPAGAMENTO AS IDPRAZOCONDICAODEPAGAMENTO,
                                  PCP.DIASDEVENCIMENTO AS DIASDEVENCIMENTO_PCP,
                                  PCP.DATAVENCIMENTO AS DATAVENCIMENTO_PCP
                             FROM PEDIDOVENCIMENTO PV
                            INNER JOIN PEDIDO P USING(IDPEDIDO)
                            INNER JOIN CONDICAODEPAGAMENTO CP USING(IDCONDICAODEPAGAMENTO) 
                             LEFT JOIN PRAZOCONDICAODEPAGAMENTO PCP USING(IDPRAZOCONDICAODEPAGAMENTO)
                            WHERE PV.IDPEDIDOVENCIMENTO = ? 
                            ORDER BY PV.DATA, 
                                     PV.PRAZO";

            return Select<PedidoVencimento>(sql, IDPedidoVencimento).FirstOrDefault();
        }

        public Boolean ExistePedidoVencimento(Int64 idPedido, String idsPedidoVencimento)
        {
            List<String> ids = new List<String>();
            // Each comma-separated piece is trimmed of spaces and single quotes. Only pieces that
            // parse as long are kept, and they are re-printed in invariant form, so only digits
            // and commas reach the IN list. For example, "'12', 7,x" becomes "12,7".
            foreach (String parte in (idsPedidoVencimento ?? String.Empty).Split(','))
            {
                long id;
                if (long.TryParse(parte.Trim().Trim('\'').Trim(), out id))
                {
                    ids.Add(id.ToString(System.Globalization.CultureInfo.InvariantCulture));
                }
            }

            String sql = @"SELECT 1
                             FROM PEDIDOVENCIMENTO
                            WHERE IDPEDIDO = ?
                              AND IDPEDIDOVENCIMENTO IN (" + String.Join(",", ids) + @")";

            // True when the query yields 1, that is, when at least one listed id belongs to the
            // order.
            return ExecuteScalar<int>(sql, idPedido) > 0;
        }

        public Boolean Salvar(PedidoVencimento pedidoVencimento)
        {
            /// Regras de Validacao
            if (pedidoVencimento.prazo < 0m)
            {
                RegraGeral.AddMensagemValidacao("O prazo da parcela não pode ser negativo!");
                return false;
            }
            // Only the day of the context's current time is compared, so a due date of today is
            // accepted.
            if (pedidoVencimento.dataVencimento < Contexto.Instance.DataHoraAtual.Date)
            {
                RegraGeral.AddMensagemValidacao("A Data de Vencimento da parcela não pode ser anterior à data de hoje.");
                return false;
            }

            com.pelnedex.crm.utils.enuns.DCTipoOperacao operacao = utils.enuns.DCTipoOperacao.ALTERAR;
            // The existence of the id decides insert versus update. The id itself comes from the
            // caller and is not generated here.
            if (ExecuteScalar<int>("SELECT 1 FROM PEDIDOVENCIMENTO WHERE IDPEDIDOVENCIMENTO = ?", pedidoVencimento.idPedidoVencimento) == 0)
            {
                operacao = utils.enuns.DCTipoOperacao.INCLUIR;
            }

            List<object> lstParametros = new List<object>();
            switch (operacao)
            {
                case utils.enuns.DCTipoOperacao.INCLUIR:
                    // The parameter order must match the column list. valor is added twice because
                    // VALORVENDEDOR is always saved equal to VALOR.
                    lstParametros.Add(pedidoVencimento.idPedidoVencimento);
                    lstParametros.Add(pedidoVencimento.prazo);
                    lstParametros.Add(pedidoVencimento.dataVencimento);
                    lstParametros.Add(pedidoVencimento.valor);
                    lstParametros.Add(pedidoVencimento.valor);
                    lstParametros.Add(pedidoVencimento.valorTotal);
                    lstParametros.Add(pedidoVencimento.idPedido);
                    lstParametros.Add(pedidoVencimento.idPrazoCondicaoDePagamento);
                    // Succeeds only when exactly one row is inserted.
                    return Insert(@"INSERT 
                                      INTO PEDIDOVENCIMENTO(IDPEDIDOVENCIMENTO, 
                                                            PRAZO, 
                                                            DATA, 
                                                            VALOR, 
                                                            VALORVENDEDOR, 
                                                            VALORTOTAL, 
                                                            IDPEDIDO, 
                                                            IDPRAZOCONDICAODEPAGAMENTO)
                                    VALUES (?,?,?,?,?,?,?,?)", lstParametros.ToArray()) == 1;

                case utils.enuns.DCTipoOperacao.ALTERAR:
                    lstParametros = new List<object>();
                    // The SET values come first and the id comes last for the WHERE clause. A
                    // different order would write values into the wrong columns.
                    lstParametros.Add(pedidoVencimento.prazo);
                    lstParametros.Add(pedidoVencimento.dataVencimento);
                    lstParametros.Add(pedidoVencimento.valor);
                    lstParametros.Add(pedidoVencimento.valor);
                    lstParametros.Add(pedidoVencimento.valorTotal);
                    lstParametros.Add(pedidoVencimento.idPedido);
                    lstParametros.Add(pedidoVencimento.idPrazoCondicaoDePagamento);
                    lstParametros.Add(pedidoVencimento.idPedidoVencimento);
                    return Execute(@"UPDATE PEDIDOVENCIMENTO
                                        SET PRAZO = ?, 
                                            DATA = ?, 
                                            VALOR = ?, 
                                            VALORVENDEDOR = ?, 
                                            VALORTOTAL = ?, 
                                            IDPEDIDO = ?, 
                                            IDPRAZOCONDICAODEPAGAMENTO = ?
                                      WHERE IDPEDIDOVENCIMENTO = ?", lstParametros.ToArray()) == 1;
            }

            return false;
        }

        /// <summary>
        /// Changes only VALORTOTAL. It returns true only when exactly one row matches the id, and a
        /// null total is passed through as a parameter.
        /// </summary>
        public Boolean UpdateValorTotal(Int64 idPedidoVencimento, decimal? valorTotal)
        {
            return Execute(@"UPDATE PEDIDOVENCIMENTO
                                SET VALORTOTAL = ?
                              WHERE IDPEDIDOVENCIMENTO = ?", valorTotal, idPedidoVencimento) == 1;
        }

        /// <summary>
        /// Deletes by key through the base Delete, passing the table name, key column and id.
        /// </summary>
        public Boolean Excluir(Int64 ID)
        {
            return Delete("PEDIDOVENCIMENTO", "IDPEDIDOVENCIMENTO", ID);
        }
    }
}
