/*
 * Reads and maintains margin ranges for each product subgroup (FAIXAMARGEMSUBGRUPOPRODUTO). Single
 * rows are loaded through the generic base helpers. Lists come either by process stage or by
 * payment condition and product class, and each list method fills its query through a private
 * PreparaSQL helper before opening it. Salvar assigns a key to new records before saving.
 */
using System.Threading.Tasks;
using System.Collections.Generic;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{

    public class FaixaMargemSubGrupoProdutoDAO : AbstractDAO<FaixaMargemSubGrupoProduto>
    {
        public FaixaMargemSubGrupoProdutoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        {
        }
        public FaixaMargemSubGrupoProduto Get(long IDFaixaMargemSubGrupoProduto)
        {
            return GetGeneric(IDFaixaMargemSubGrupoProduto);
        }
        /// <summary>
        /// Awaitable form of Get, using the same base helper.
        /// </summary>
        public async Task<FaixaMargemSubGrupoProduto> GetAsync(long IDFaixaMargemSubGrupoProduto)
        {
            return await GetGenericAsync(IDFaixaMargemSubGrupoProduto);
        }

        private void PreparaSQLFaixaMargemSubGrupoProdutoPorEtapaProcesso(long IDEtapaProcesso, ISQLQuery oSQL)
        {
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                            FROM FAIXAMARGEMSUBGRUPOPRODUTO 
                           WHERE IDETAPAPROCESSO = @IDETAPAPROCESSO";
            oSQL.ParamByName["IDETAPAPROCESSO"] = IDEtapaProcesso;
        }

        public List<FaixaMargemSubGrupoProduto> GetListFaixaMargemSubGrupoProdutoPorEtapaProcesso(long IDEtapaProcesso)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLFaixaMargemSubGrupoProdutoPorEtapaProcesso(IDEtapaProcesso, oSQL);

                return oSQL.Open<FaixaMargemSubGrupoProduto>();
            }
        }

        /// <summary>
        /// USING joins link each range to its stage, its process and that process's payment
        /// conditions. Only processes with PROCESSOFAIXAMARGEMSUBGRUPO = 1 qualify. Both the range
        /// and the payment-condition link must be valid today. The range needs both dates set,
        /// because a null end makes BETWEEN unknown. A null end on the condition link counts as
        /// today.
        /// </summary>
        private void PreparaSQLFaixaMargemSubGrupoProdutoPorCondicaoDePagamentoEClasseDeProduto(long IDCondicaoDePagamento,
                    long IDClasseDeProduto, ISQLQuery oSQL)
        {
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                            FROM FAIXAMARGEMSUBGRUPOPRODUTO
                           INNER JOIN ETAPAPROCESSO USING (IDETAPAPROCESSO)
                           INNER JOIN PROCESSO USING (IDPROCESSO)
                           INNER JOIN CONDICAODEPAGAMENTOPROCESSO USING (IDPROCESSO)
                           WHERE PROCESSO.PROCESSOFAIXAMARGEMSUBGRUPO = 1
                             AND FAIXAMARGEMSUBGRUPOPRODUTO.IDCLASSEDEPRODUTO = @IDCLASSEDEPRODUTO
                             AND CURRENT_DATE BETWEEN FAIXAMARGEMSUBGRUPOPRODUTO.DATAINICIOVIGENCIA AND FAIXAMARGEMSUBGRUPOPRODUTO.DATAFIMVIGENCIA
                             AND CONDICAODEPAGAMENTOPROCESSO.IDCONDICAODEPAGAMENTO = @IDCONDICAODEPAGAMENTO
                             AND CURRENT_DATE BETWEEN CONDICAODEPAGAMENTOPROCESSO.DATAINICIOVIGENCIA AND COALESCE(CONDICAODEPAGAMENTOPROCESSO.DATAFIMVIGENCIA, CURRENT_DATE)
                           ORDER BY FAIXAINICIAL";
            oSQL.ParamByName["IDCLASSEDEPRODUTO"] = IDClasseDeProduto;
            oSQL.ParamByName["IDCONDICAODEPAGAMENTO"] = IDCondicaoDePagamento;
        }
        /// <summary>
        /// Rows are ordered by FAIXAINICIAL ascending, so the lowest starting value comes first. An
        /// empty list means no current range exists for this pair.
        /// </summary>
        public List<FaixaMargemSubGrupoProduto> GetListFaixaMargemSubGrupoProdutoPorCondicaoDePagamentoEClasseDeProduto
                        (long IDCondicaoDePagamento, long IDClasseDeProduto)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLFaixaMargemSubGrupoProdutoPorCondicaoDePagamentoEClasseDeProduto(IDCondicaoDePagamento,
                            IDClasseDeProduto, oSQL);

                return oSQL.Open<FaixaMargemSubGrupoProduto>();
            }
        }

        /// <summary>
        /// A key of -1 marks an unsaved range, which gets the next FAIXAMARGEMSUBGRUPOPRODUTO ID
        /// from Controller. Any other key is kept for SaveChanges.
        /// </summary>
        public void Salvar(FaixaMargemSubGrupoProduto FaixaMargemSubGrupoProduto)
        {
            if (FaixaMargemSubGrupoProduto.IDFaixaMargemSubGrupoProduto == -1)
            {
                FaixaMargemSubGrupoProduto.IDFaixaMargemSubGrupoProduto = Controller.GetNextID("FAIXAMARGEMSUBGRUPOPRODUTO");
            }

            SaveChanges(FaixaMargemSubGrupoProduto);
        }

        public void Excluir(long IDFaixaMargemSubGrupoProduto)
        {
            Remove(IDFaixaMargemSubGrupoProduto);
        }
    }

}
