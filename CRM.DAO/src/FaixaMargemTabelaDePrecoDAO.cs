/*
 * Reads margin ranges for each price table (FAIXAMARGEMTABELADEPRECO) in three ways: one by ID
 * through the generic base helpers, all ranges of a process stage, or the ranges in force today
 * for a payment condition and price table. Each list method has a private PreparaSQL helper that
 * sets the SQL and binds its parameters on a query the caller creates and disposes.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{

    public class FaixaMargemTabelaDePrecoDAO : AbstractDAO<FaixaMargemTabelaDePreco>
    {
        public FaixaMargemTabelaDePrecoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        {
        }

        public FaixaMargemTabelaDePreco Get(long IDFaixaMargemTabelaDePreco)
        {
            return GetGeneric(IDFaixaMargemTabelaDePreco);
        }
        public async Task<FaixaMargemTabelaDePreco> GetAsync(long IDFaixaMargemTabelaDePreco)
        {
            return await GetGenericAsync(IDFaixaMargemTabelaDePreco);
        }

        private void PreparaSQLGetFaixaMargemTabelaDePrecos(long IDEtapaProcesso, ISQLQuery oSQL)
        {
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                            FROM FAIXAMARGEMTABELADEPRECO 
                           WHERE IDETAPAPROCESSO = @IDETAPAPROCESSO";
            oSQL.ParamByName["IDETAPAPROCESSO"] = IDEtapaProcesso;
        }
        /// <summary>
        /// Returns every range of the stage, with no date filter and no active filter.
        /// </summary>
        public List<FaixaMargemTabelaDePreco> GetListFaixaMargemTabelaDePrecoPorEtapaProcesso(long IDEtapaProcesso)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetFaixaMargemTabelaDePrecos(IDEtapaProcesso, oSQL);

                return oSQL.Open<FaixaMargemTabelaDePreco>();
            }
        }

        /// <summary>
        /// Joins each range to its stage, its process and the process's payment-condition links.
        /// The process and the stage must both be active (ATIVO = 1), and the process must have
        /// PROCESSOFAIXAMARGEMTABELADEPRECO = 1. Today must fall within the range's own dates, both
        /// of which are required. Today must also fall within the condition link's dates, where a
        /// missing end counts as today.
        /// </summary>
        private void PreparaSQLFaixaMargemTabelaDePrecoPorCondicaoDePagamentoETabelaDePreco(long IDCondicaoDePagamento,
                    long IDTabelaDePreco, ISQLQuery oSQL)
        {
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                            FROM FAIXAMARGEMTABELADEPRECO
                           INNER JOIN ETAPAPROCESSO USING (IDETAPAPROCESSO)
                           INNER JOIN PROCESSO USING (IDPROCESSO)
                           INNER JOIN CONDICAODEPAGAMENTOPROCESSO USING (IDPROCESSO)
                           WHERE PROCESSO.PROCESSOFAIXAMARGEMTABELADEPRECO = 1
                             AND PROCESSO.ATIVO = 1
                             AND ETAPAPROCESSO.ATIVO = 1
                             AND FAIXAMARGEMTABELADEPRECO.IDTABELADEPRECO = @IDTABELADEPRECO
                             AND CURRENT_DATE BETWEEN FAIXAMARGEMTABELADEPRECO.DATAINICIOVIGENCIA AND FAIXAMARGEMTABELADEPRECO.DATAFIMVIGENCIA
                             AND CONDICAODEPAGAMENTOPROCESSO.IDCONDICAODEPAGAMENTO = @IDCONDICAODEPAGAMENTO
                             AND CURRENT_DATE BETWEEN CONDICAODEPAGAMENTOPROCESSO.DATAINICIOVIGENCIA AND COALESCE(CONDICAODEPAGAMENTOPROCESSO.DATAFIMVIGENCIA, CURRENT_DATE)
                           ORDER BY FAIXAINICIAL";
            oSQL.ParamByName["IDTABELADEPRECO"] = IDTabelaDePreco;
            oSQL.ParamByName["IDCONDICAODEPAGAMENTO"] = IDCondicaoDePagamento;
        }
        /// <summary>
        /// Ranges come back ordered by FAIXAINICIAL, lowest first. A pair with no current, active
        /// process setup gives an empty list.
        /// </summary>
        public List<FaixaMargemTabelaDePreco> GetListFaixaMargemTabelaDePrecoPorCondicaoDePagamentoETabelaDePreco(long IDCondicaoDePagamento, long IDTabelaDePreco)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLFaixaMargemTabelaDePrecoPorCondicaoDePagamentoETabelaDePreco(IDCondicaoDePagamento,
                            IDTabelaDePreco, oSQL);

                return oSQL.Open<FaixaMargemTabelaDePreco>();
            }
        }

    }

}
