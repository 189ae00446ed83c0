/*
 * Reads the Receita rows that belong to one parceiro, either synchronously or asynchronously, and
 * deletes a Receita by its id, building on AbstractDAO<Receita>. Both list methods use the same
 * query builder, so they run identical SQL and differ only in calling Open or OpenAsync.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class ReceitaDAO : AbstractDAO<Receita>
    {
        private readonly int LimitResultados;

        public ReceitaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0) : base(TransactionDB, Controller)
        {
            this.LimitResultados = LimitResultados;
        }

        /// <summary>
        /// Selects the persistable columns of RECEITA, filtered by IDPARCEIRO. The id is bound as a
        /// parameter rather than concatenated into the SQL text.
        /// </summary>
        private void PreparaSQLGetListReceitasPorParceiro(ISQLQuery oSQL, long IDParceiro)
        {
            oSQL.SQL =
                @"SELECT 
                            " + GetStringPersistableAttributes() + @" 
                            FROM RECEITA 
                        WHERE RECEITA.IDPARCEIRO = @IDPARCEIRO";
            oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
        }

        public async Task<List<Receita>> GetListByParceiroAsync(long IDParceiro)
        {
            // The query object is disposed when the using block exits, which happens only after
            // the awaited open completes.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetListReceitasPorParceiro(oSQL, IDParceiro);

                return await oSQL.OpenAsync<Receita>();
            }
        }

        public List<Receita> GetListByParceiro(long IDParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetListReceitasPorParceiro(oSQL, IDParceiro);

                return oSQL.Open<Receita>();
            }
        }

        /// <summary>
        /// Passes the id straight to the base Remove.
        /// </summary>
        public void Remover(long IDReceita)
        {
            this.Remove(IDReceita);
        }

    }
}
