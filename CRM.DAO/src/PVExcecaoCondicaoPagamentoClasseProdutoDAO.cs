/*
 * Reads and maintains rows of the PVEXCECAOCONDICAOPAGAMENTOCLASSEPRODUTO table. Both read methods
 * go through PreparaSQLGet, which writes the SELECT and its optional filters into a query object
 * created on the current TransactionDB and disposed once the results are opened. Saving and
 * deleting are handed to the AbstractDAO base through SaveChanges and Remove.
 */
using System.Collections.Generic;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class PVExcecaoCondicaoPagamentoClasseProdutoDAO : AbstractDAO<PVExcecaoCondicaoPagamentoClasseProduto>
    {

        public PVExcecaoCondicaoPagamentoClasseProdutoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0) : base(TransactionDB, Controller)
        {
        }

        #region  auxiliares

        /// <summary>
        /// A null argument leaves its filter out, so with both null the query selects every row.
        /// Filter values are bound as named parameters instead of being written into the SQL text.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, long? IDPVExcecaoCondicaoPagamentoClasseProduto = null, long? IDPVExcecaoCondicaoPagamento = null)
        {
            // The constant WHERE 1 = 1 lets each filter below start with AND, whichever filters
            // are present.
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                            FROM PVEXCECAOCONDICAOPAGAMENTOCLASSEPRODUTO
                           WHERE 1 = 1 ";

            if (IDPVExcecaoCondicaoPagamentoClasseProduto.HasValue)
            {
                oSQL.SQL += @" AND IDPVEXCECAOCONDICAOPAGAMENTOCLASSEPRODUTO = @IDPVEXCECAOCONDICAOPAGAMENTOCLASSEPRODUTO ";
                oSQL.ParamByName["IDPVEXCECAOCONDICAOPAGAMENTOCLASSEPRODUTO"] = IDPVExcecaoCondicaoPagamentoClasseProduto;
            }

            if (IDPVExcecaoCondicaoPagamento.HasValue)
            {
                oSQL.SQL += @" AND IDPVEXCECAOCONDICAOPAGAMENTO = @IDPVEXCECAOCONDICAOPAGAMENTO ";
                oSQL.ParamByName["IDPVEXCECAOCONDICAOPAGAMENTO"] = IDPVExcecaoCondicaoPagamento;
            }
        }

        /// <summary>
        /// Passes no filters, so it returns every row of the table.
        /// </summary>
        public async Task<List<PVExcecaoCondicaoPagamentoClasseProduto>> GetListAsync()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL);
                return await oSQL.OpenAsync<PVExcecaoCondicaoPagamentoClasseProduto>(false);
            }
        }

        #endregion

        #region  manutenção
        
        public void Salvar(PVExcecaoCondicaoPagamentoClasseProduto PVExcecaoCondicaoPagamentoClasseProduto)
        {
            SaveChanges(PVExcecaoCondicaoPagamentoClasseProduto);
        }

        public void Excluir(long IDPVExcecaoCondicaoPagamentoClasseProduto)
        {
            Remove(IDPVExcecaoCondicaoPagamentoClasseProduto);
        }

        #endregion  manutenção

        #region sob medida

        public List<PVExcecaoCondicaoPagamentoClasseProduto> GetListPorPVExcecaoCondicaoPagamento(long IDPVExcecaoCondicaoPagamento)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, null, IDPVExcecaoCondicaoPagamento);
                return oSQL.Open<PVExcecaoCondicaoPagamentoClasseProduto>();
            }
        }

        #endregion


    }
}
