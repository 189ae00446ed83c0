/*
 * Loads, inserts and updates the due-date installments of a quotation stored in COTACAOVENCIMENTO.
 * The list query fills in whichever of due date or term in days is missing. The C# side then
 * reorders the rows and numbers them as installments. For installments not tied to a payment-term
 * entry, it also derives a reference term and date from the last entry of the quotation's payment
 * condition, read through PrazoCondicaoDePagamentoDAO. Salvar picks insert or update by first
 * looking the row up with Get.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CRM.DAO.dao
{
    public class CotacaoVencimentoDAO : AbstractDAO<CotacaoVencimento>
    {
        #region Construtor

        public CotacaoVencimentoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
              : base(TransactionDB, Controller)
        { }

        #endregion

        #region Métodos


        #region Select

        /// <summary>
        /// Retorna os vencimentos pertencentes à cotação informada
        /// </summary>
        public List<CotacaoVencimento> GetVencimentos(long IDCotacao)
        {
            // DATAVENCIMENTO uses the stored DATA, else the quotation's registration date plus
            // PRAZO + 1 days (registered on day D with PRAZO 29 gives D + 30). PRAZO uses the
            // stored value, else the day difference plus one (DATA 10 days after registration
            // gives 11). VALORFINANCEIRO falls back to VALOR, and the inner join drops rows with
            // no matching payment condition.
            string SQL = @"SELECT CV.IDCOTACAOVENCIMENTO, 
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
                            WHERE COT.IDCOTACAO = @IDCOTACAO 
                            ORDER BY CV.DATA, 
                                     CV.PRAZO";

            List<CotacaoVencimento> retorno;

            using (ISQLQuery query = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                query.SQL = SQL;
                query.ParamByName["IDCOTACAO"] = IDCotacao;

                retorno = query.Open<CotacaoVencimento>();
            }

            // A null or empty result is returned as is, before the first row is read for the
            // payment condition.
            if (retorno == null || retorno.Count == 0)
            {
                return retorno;
            }

            // The second OrderBy re-sorts the whole list, and since LINQ sorting is stable the
            // date order survives only inside each group: rows with a term come first, then rows
            // without, each by due date.
            retorno = retorno.OrderBy(s => s.DataVencimento).OrderBy(s => !s.Prazo.HasValue).ToList();

            // Obtem a condição de pagamento da cotação
            PrazoCondicaoDePagamentoDAO dao = new PrazoCondicaoDePagamentoDAO();
            // The condition of the first installment is used for every installment; -1 is passed
            // when its ID is null.
            List<PrazoCondicaoDePagamento> lstPCP = dao.GetPorCondicaoDePagamento(retorno[0].IDCondicaoDePagamento ?? -1, -1);

            // Obtem o maior vencimento da condição
            PrazoCondicaoDePagamento pcpEhMaiorVencimento = lstPCP[lstPCP.Count - 1];

            int parcela = 1;

            foreach (CotacaoVencimento item in retorno)
            {
                // Installment numbers follow the sorted order, starting at 1.
                item.Parcela = parcela++;

                // Only installments not linked to a payment-term entry get PrazoPCP and
                // DataVencimentoPCP set here; linked ones are left untouched.
                if (item.IDPrazoCondicaoDePagamento == null)
                {
                    decimal? prazoPCP = null;
                    DateTime? dataVencimentoPCP = null;

                    // A term without a day count is a fixed date: registered on day D with a fixed
                    // date of D + 45 gives PrazoPCP 45. Otherwise the day count is added to the
                    // registration date, so 30 days gives D + 30. No extra day is added, unlike
                    // the SQL fallback.
                    if (pcpEhMaiorVencimento.DiasDeVencimento == null)
                    {
                        dataVencimentoPCP = pcpEhMaiorVencimento.DataVencimento.Value;
                        prazoPCP = (dataVencimentoPCP - item.DataCadastro.Value)?.Days ?? 0;
                    }
                    else
                    {
                        prazoPCP = pcpEhMaiorVencimento.DiasDeVencimento.Value;
                        dataVencimentoPCP = item.DataCadastro.Value.AddDays(Convert.ToDouble(prazoPCP.Value));
                    }

                    item.PrazoPCP = prazoPCP;
                    item.DataVencimentoPCP = dataVencimentoPCP;
                }
            }

            return retorno;
        }
        #endregion

        #region Create
        public bool Salvar(CotacaoVencimento cotacaoVencimento)
        {
            // The ID is converted to Int32 for the lookup; when no row has it the record is
            // inserted, otherwise updated, and that method's result is returned.
            if (Get(Convert.ToInt32(cotacaoVencimento.IDCotacaoVencimento)) == null)
                return Inserir(cotacaoVencimento);
            else
                return Atualizar(cotacaoVencimento);
        }

        public bool Inserir(CotacaoVencimento cotacaoVencimento)
        {
            using (ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // DataVencimento goes into the DATA column, so a date that GetVencimentos computed
                // as a fallback becomes a stored date once saved.
                SQL.SQL = $@"INSERT 
                               INTO COTACAOVENCIMENTO(IDCOTACAOVENCIMENTO, 
                                    PRAZO, 
                                    DATA, 
                                    VALOR, 
                                    VALORFINANCEIRO, 
                                    VALORTOTAL, 
                                    IDCOTACAO, 
                                    IDPRAZOCONDICAODEPAGAMENTO) 
                             VALUES (@IDCOTACAOVENCIMENTO, 
                                     @PRAZO, 
                                     @DATA, 
                                     @VALOR, 
                                     @VALORFINANCEIRO, 
                                     @VALORTOTAL, 
                                     @IDCOTACAO, 
                                     @IDPRAZOCONDICAODEPAGAMENTO)";
                SQL.ParamByName["IDCOTACAOVENCIMENTO"] = cotacaoVencimento.IDCotacaoVencimento;
                SQL.ParamByName["PRAZO"] = cotacaoVencimento.Prazo;
                SQL.ParamByName["DATA"] = cotacaoVencimento.DataVencimento;
                SQL.ParamByName["VALOR"] = cotacaoVencimento.Valor;
                SQL.ParamByName["VALORFINANCEIRO"] = cotacaoVencimento.ValorFinanceiro;
                SQL.ParamByName["VALORTOTAL"] = cotacaoVencimento.ValorTotal;
                SQL.ParamByName["IDCOTACAO"] = cotacaoVencimento.IDCotacao;
                SQL.ParamByName["IDPRAZOCONDICAODEPAGAMENTO"] = cotacaoVencimento.IDPrazoCondicaoDePagamento;

                // True only when exactly one row was inserted.
                return SQL.ExecSQL() == 1;
            }
        }
        #endregion

        #region Update
        public bool Atualizar(CotacaoVencimento cotacaoVencimento)
        {
            using (ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Every column but the key is overwritten, including IDCOTACAO, so the entity must
                // carry all current values.
                SQL.SQL = $@"UPDATE COTACAOVENCIMENTO
                                SET PRAZO = @PRAZO, 
                                     DATA = @DATA, 
                                     VALOR = @VALOR, 
                                     VALORFINANCEIRO = @VALORFINANCEIRO, 
                                     VALORTOTAL = @VALORTOTAL, 
                                     IDCOTACAO = @IDCOTACAO, 
                                     IDPRAZOCONDICAODEPAGAMENTO = @IDPRAZOCONDICAODEPAGAMENTO
                              WHERE IDCOTACAOVENCIMENTO = @IDCOTACAOVENCIMENTO";

                SQL.ParamByName["IDCOTACAOVENCIMENTO"] = cotacaoVencimento.IDCotacaoVencimento;
                SQL.ParamByName["PRAZO"] = cotacaoVencimento.Prazo;
                SQL.ParamByName["DATA"] = cotacaoVencimento.DataVencimento;
                SQL.ParamByName["VALOR"] = cotacaoVencimento.Valor;
                SQL.ParamByName["VALORFINANCEIRO"] = cotacaoVencimento.ValorFinanceiro;
                SQL.ParamByName["VALORTOTAL"] = cotacaoVencimento.ValorTotal;
                SQL.ParamByName["IDCOTACAO"] = cotacaoVencimento.IDCotacao;
                SQL.ParamByName["IDPRAZOCONDICAODEPAGAMENTO"] = cotacaoVencimento.IDPrazoCondicaoDePagamento;

                // False when no row has the ID, since nothing is updated.
                return SQL.ExecSQL() == 1;
            }
        }
        #endregion

        #region Delete
        #endregion

        public CotacaoVencimento Get(long IDCotacaoVencimento)
        {
            using (ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Reads the raw row without the computed fallbacks of GetVencimentos; returns null
                // when the ID is absent, which Salvar uses to choose insert.
                SQL.SQL = $@"   SELECT 
                                    IDCOTACAOVENCIMENTO, 
                                    PRAZO, 
                                    DATA, 
                                    VALOR, 
                                    VALORFINANCEIRO, 
                                    VALORTOTAL, 
                                    IDCOTACAO, 
                                    IDPRAZOCONDICAODEPAGAMENTO, 
                                    DIASVENCIMENTO, 
                                    DATAVENCIMENTO 
                                FROM 
                                    COTACAOVENCIMENTO 
                              WHERE IDCOTACAOVENCIMENTO = @IDCOTACAOVENCIMENTO";

                SQL.ParamByName["IDCOTACAOVENCIMENTO"] = IDCotacaoVencimento;

                return SQL.OpenFirstOrDefault<CotacaoVencimento>();
            }
        }
        #endregion
    }
}
