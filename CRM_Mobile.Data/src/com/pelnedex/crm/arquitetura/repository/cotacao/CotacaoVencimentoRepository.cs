/*
 * Loads and stores the installments of a quotation in COTACAOVENCIMENTO. GetVencimentos joins each
 * installment with its quotation, payment condition and optional payment term, and fills in a
 * missing due date or term length. It then numbers the rows and derives term values for rows with
 * no linked term from the condition's last term. Salvar validates a row, then inserts it under a
 * fresh id when its id is -1 and updates it otherwise. The remaining methods read one row, check
 * ids against a quotation, update the total or delete.
 */
using CRM_Mobile.Domain;
using com.pelnedex.crm.domain.pedido;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.cotacao;
using com.pelnedex.crm.arquitetura.repository.prazocondicaodepagamento;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.geral;
using com.pelnedex.crm.domain.prazocondicaodepagamento;
using com.pelnedex.crm.utils.enuns;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace com.pelnedex.crm.arquitetura.repository.cotacao
{
    public class CotacaoVencimentoRepository : Repository<PedidoVencimento>
    {
        private static CotacaoVencimentoRepository _Instance;

        /// <summary>
        /// Created on first access and reused afterwards, so every caller shares one repository.
        /// </summary>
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

        public List<CotacaoVencimento> GetVencimentos(long IDCotacao)
        {
            // When DATA is null, the due date is DATACADASTRO plus PRAZO + 1 days. When PRAZO is
            // null, it is the day difference between DATA and DATACADASTRO plus 1. For example,
            // PRAZO 29 with no DATA gives a due date 30 days after registration, and a DATA 30
            // days after registration with no PRAZO gives PRAZO 31. The LEFT JOIN keeps
            // installments that have no term row, leaving their _PCP columns null.
            String Sql = @"SELECT CV.IDCOTACAOVENCIMENTO, 
                                  COT.IDCOTACAO AS IDCOTACAO,
                                  COT.DATACADASTRO AS DATACADASTRO,
                                  CV.VALOR AS VALOR, 
                                  COALESCE(CV.VALORFINANCEIRO, CV.VALOR) AS VALORFINANCEIRO, 
                                  CV.VALORTOTAL AS VALORTOTAL, 
                                  DATE(COALESCE(CV.DATA, DATE(COT.DATACADASTRO, CAST('+' || CAST(CV.PRAZO + 1 AS TEXT) || ' DAY' AS TEXT)))) DATAVENCIMENTO,
                                  COALESCE(CV.PRAZO, CAST(JULIANDAY(DATE(CV.DATA)) - JULIANDAY(DATE(COT.DATACADASTRO)) AS INTEGER) + 1) PRAZO,
                                  CP.IDCONDICAODEPAGAMENTO AS IDCONDICAODEPAGAMENTO,
                                  PCP.IDPRAZOCONDICAODEPAGAMENTO AS IDPRAZOCONDICAODEPAGAMENTO,
                                  PCP.DIASDEVENCIMENTO AS DIASDEVENCIMENTO_PCP,
                                  PCP.DATAVENCIMENTO AS DATAVENCIMENTO_PCP
                             FROM COTACAOVENCIMENTO CV
                            INNER JOIN COTACAO COT USING(IDCOTACAO)
                            INNER JOIN CONDICAODEPAGAMENTO CP USING(IDCONDICAODEPAGAMENTO) 
                             LEFT JOIN PRAZOCONDICAODEPAGAMENTO PCP USING(IDPRAZOCONDICAODEPAGAMENTO)
                            WHERE COT.IDCOTACAO = ? 
                            ORDER BY CV.DATA, 
                                     CV.PRAZO";
            List<CotacaoVencimento> dbList = Select<CotacaoVencimento>(Sql, IDCotacao);
            // A null or empty result is returned unchanged, which also keeps the dbList[0] lookup
            // below from running on an empty list.
            if (dbList == null || dbList.Count == 0)
            {
                return dbList;
            }
            //AS DATAS COM PRAZO VÃO PRIMEIRO
            dbList = dbList
                .OrderBy(s => s.Datavencimento)
                .OrderBy(s => s.Prazo == null)
                .ToList();

            //VERIFICAR SE A PARCELA POSSUI UM PRAZO(PCP), SE [NÃO POSSUIR] ATUALIZAR O PRAZO(PCP)E DATA(PCP)
            PrazoCondicaoDePagamentoRepository pcpRepository = PrazoCondicaoDePagamentoRepository.Instance;
            // Every installment uses the payment condition of the first sorted row, and a null id
            // is sent as -1. With no terms there is no fallback and unlinked rows keep null PCP
            // values.
            PrazoCondicaoDePagamento lastPCP = pcpRepository.findPrazoCondicaoDePagamento(dbList[0].IdCondicaoDePagamento ?? -1, -1).LastOrDefault();
            // LINQ OrderBy is a stable sort, so the second OrderBy puts rows with a term before
            // rows without one while keeping due-date order within each group. Installment numbers
            // follow that order, starting at 1.
            Int32 nParcela = 1;
            foreach (CotacaoVencimento cotacaoVencimento in dbList)
            {
                cotacaoVencimento.parcela = nParcela++;
                // Only installments with no linked term get derived PCP values; rows already
                // linked are left as read.
                if (cotacaoVencimento.Idprazocondicaodepagamento == null && lastPCP != null)
                {
                    decimal? pcp = null;
                    DateTime? dtVencimentoPcp = null;

                    // A term with no day count is read as a fixed due date. The term days become
                    // the whole days from the quotation's registration to that date, e.g. 45 when
                    // the date lies 45 days later.
                    if (lastPCP.diasDeVencimento == null)
                    {
                        dtVencimentoPcp = lastPCP.dataVencimento.Value;
                        // TimeSpan.Days keeps whole days only, so any time-of-day part in either
                        // date is dropped.
                        pcp = (dtVencimentoPcp - cotacaoVencimento.Datacadastro.Value)?.Days;
                    }
                    else
                    {
                        // Otherwise the day count drives the date: 30 days gives a due date 30
                        // days after registration.
                        pcp = lastPCP.diasDeVencimento.Value;
                        dtVencimentoPcp = cotacaoVencimento.Datacadastro.Value.AddDays(Convert.ToDouble(pcp.Value));
                    }

                    cotacaoVencimento.PrazoPCP = pcp;
                    cotacaoVencimento.DataVencimentoPCP = dtVencimentoPcp;
                }
            }

            return dbList;
        }

        /// <summary>
        /// Uses the same projection as GetVencimentos for a single installment, but without
        /// reordering, numbering or derived PCP values. Returns null when the id has no row.
        /// </summary>
        public CotacaoVencimento GetPorID(long IDCotacaoVencimento)
        {
            String Sql = @"SELECT CV.IDCOTACAOVENCIMENTO, 
                                  COT.IDCOTACAO AS IDCOTACAO,
                                  COT.DATACADASTRO AS DATACADASTRO,
                                  CV.VALOR AS VALOR, 
                                  COALESCE(CV.VALORFINANCEIRO, CV.VALOR) AS VALORFINANCEIRO, 
                                  CV.VALORTOTAL AS VALORTOTAL, 
                                  DATE(COALESCE(CV.DATA, DATE(COT.DATACADASTRO, CAST('+' || CAST(CV.PRAZO + 1 AS TEXT) || ' DAY' AS TEXT)))) DATAVENCIMENTO,
                                  COALESCE(CV.PRAZO, CAST(JULIANDAY(DATE(CV.DATA)) - JULIANDAY(DATE(COT.DATACADASTRO)) AS INTEGER) + 1) PRAZO,
                                  CP.IDCONDICAODEPAGAMENTO AS IDCONDICAODEPAGAMENTO,
                                  PCP.IDPRAZOCONDICAODEPAGAMENTO AS IDPRAZOCONDICAODEPAGAMENTO,
                                  PCP.DIASDEVENCIMENTO AS DIASDEVENCIMENTO_PCP,
                                  PCP.DATAVENCIMENTO AS DATAVENCIMENTO_PCP
                             FROM COTACAOVENCIMENTO CV
                            INNER JOIN COTACAO COT USING(IDCOTACAO)
                            INNER JOIN CONDICAODEPAGAMENTO CP USING(IDCONDICAODEPAGAMENTO) 
                             LEFT JOIN PRAZOCONDICAODEPAGAMENTO PCP USING(IDPRAZOCONDICAODEPAGAMENTO)
                            WHERE CV.IDCOTACAOVENCIMENTO = ? 
                            ORDER BY CV.DATA, 
                                     CV.PRAZO";
            return Select<CotacaoVencimento>(Sql, IDCotacaoVencimento).FirstOrDefault();
        }

        public Boolean ExisteCotacaoCotacao(Int64 idCotacao, String idsCotacaoVencimento)
        {
            // Splits the comma list, strips spaces and single quotes around each item, and keeps
            // only items that parse as Int64, so "'12', 7, x" becomes "12,7". Only these digits
            // are concatenated into the IN clause.
            String idsValidos = String.Join(",", (idsCotacaoVencimento ?? String.Empty)
                .Split(',')
                .Select(s => s.Trim().Trim('\'').Trim())
                .Where(s =>
                {
                    long id;
                    return Int64.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out id);
                }));
            Int32 nRegistros = ExecuteScalar<Int32>(@"SELECT 1
                                           FROM COTACAOVENCIMENTO
                                          WHERE IDCOTACAO = ?
                                            AND IDCOTACAOVENCIMENTO IN (" + idsValidos + ")", idCotacao);
            // The query selects 1 per matching row, so a value above zero means at least one
            // listed installment belongs to the quotation.
            return nRegistros > 0;
        }

        public Boolean Salvar(CotacaoVencimento cotacaoVencimento)
        {
            // A null Prazo compares false here, so it passes. Each failed check records a
            // validation message through RegraGeral and returns false without touching the
            // database.
            if (cotacaoVencimento.Prazo < 0)
            {
                RegraGeral.AddMensagemValidacao("O prazo da parcela não pode ser negativo!");
                return false;
            }
            // Only the date part of the current time is compared, so a due date of today is still
            // accepted.
            if (cotacaoVencimento.Datavencimento < Contexto.Instance.DataHoraAtual.Date)
            {
                RegraGeral.AddMensagemValidacao("A Data de Vencimento da parcela não pode ser anterior à data de hoje.");
                return false;
            }
            DCTipoOperacao tipoOperacao = DCTipoOperacao.Update;
            // An id of -1 marks a new installment, which takes the next COTACAOVENCIMENTO id from
            // DralaTra and is inserted; the object keeps that id afterwards. Any other id is
            // updated in place.
            if (cotacaoVencimento.Idcotacaovencimento == -1)
            {
                cotacaoVencimento.Idcotacaovencimento = DralaTra.getInstance().getNextID("COTACAOVENCIMENTO");
                tipoOperacao = DCTipoOperacao.Insert;
            }

            List<Object> args = new List<Object>();
            switch (tipoOperacao)
            {
                case DCTipoOperacao.Insert:
                    // Values are added in the order of the INSERT column list, because the
                    // placeholders are positional; success means exactly one row was inserted.
                    args.Add(cotacaoVencimento.Idcotacaovencimento);
                    args.Add(cotacaoVencimento.Prazo);
                    args.Add(cotacaoVencimento.Datavencimento);
                    args.Add(cotacaoVencimento.Valor);
                    args.Add(cotacaoVencimento.Valorfinanceiro);
                    args.Add(cotacaoVencimento.Valortotal);
                    args.Add(cotacaoVencimento.Idcotacao);
                    args.Add(cotacaoVencimento.Idprazocondicaodepagamento);
                    return this.Insert(@"INSERT 
                                      INTO COTACAOVENCIMENTO(IDCOTACAOVENCIMENTO, 
                                                            PRAZO, 
                                                            DATA, 
                                                            VALOR, 
                                                            VALORFINANCEIRO, 
                                                            VALORTOTAL, 
                                                            IDCOTACAO, 
                                                            IDPRAZOCONDICAODEPAGAMENTO)
                                    VALUES (?,?,?,?,?,?,?,?)", args.ToArray()) == 1;
                case DCTipoOperacao.Update:
                    args = new List<Object>();
                    args.Add(cotacaoVencimento.Prazo);
                    args.Add(cotacaoVencimento.Datavencimento);
                    args.Add(cotacaoVencimento.Valor);
                    args.Add(cotacaoVencimento.Valorfinanceiro);
                    args.Add(cotacaoVencimento.Valortotal);
                    args.Add(cotacaoVencimento.Idcotacao);
                    args.Add(cotacaoVencimento.Idprazocondicaodepagamento);
                    // The id goes last because it binds the WHERE placeholder. Any result other
                    // than exactly one updated row, such as an id not in the table, returns false.
                    args.Add(cotacaoVencimento.Idcotacaovencimento);
                    return this.Execute(@"UPDATE COTACAOVENCIMENTO
                                        SET PRAZO = ?, 
                                            DATA = ?, 
                                            VALOR = ?, 
                                            VALORFINANCEIRO = ?, 
                                            VALORTOTAL = ?, 
                                            IDCOTACAO = ?, 
                                            IDPRAZOCONDICAODEPAGAMENTO = ?
                                      WHERE IDCOTACAOVENCIMENTO = ?", args.ToArray()) == 1;
            }
            return false;
        }

        /// <summary>
        /// Changes only VALORTOTAL, and reports true only when exactly one row matched the id.
        /// </summary>
        public bool UpdateValorTotal(long idCotacaoVencimento, decimal? valorTotal)
        {
            return this.Execute(@"UPDATE COTACAOVENCIMENTO
                                SET VALORTOTAL = ?
                              WHERE IDCOTACAOVENCIMENTO = ?", new Object[] { valorTotal, idCotacaoVencimento }) == 1;
        }

        /// <summary>
        /// Removes the row whose IDCOTACAOVENCIMENTO equals ID through the base Delete and returns
        /// its result.
        /// </summary>
        public Boolean Excluir(long ID)
        {
            return Delete("COTACAOVENCIMENTO", "IDCOTACAOVENCIMENTO", ID);
        }
    }
}
