/*
 * Reads, saves and removes SOLICITACAOREEMBOLSODESPESAS rows. Single-row reads, saving and removal
 * go to GetGeneric, SaveChanges and Remove on AbstractDAO. The two list methods run their own
 * SELECT filtered by IDSOLICITACAOREEMBOLSOGERAL and write the id into the SQL text with
 * string.Format.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    public class SolicitacaoReembolsoDespesasDAO : AbstractDAO<SolicitacaoReembolsoDespesas>
    {
        public SolicitacaoReembolsoDespesasDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        { }

        public SolicitacaoReembolsoDespesas Get(long IDSolicitacaoReembolsoDespesas)
        {
            return GetGeneric(IDSolicitacaoReembolsoDespesas);
        }

        public List<SolicitacaoReembolsoDespesas> GetSolicitacaoReembolsoDespesasByGeral(long IDSolicitacaoReembolsoGeral)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // The alias SR is passed so that the column list matches the table alias in the
                // FROM clause. An id of 9 yields WHERE IDSOLICITACAOREEMBOLSOGERAL = 9.
                oSQL.SQL = string.Format(@"SELECT {0} FROM SOLICITACAOREEMBOLSODESPESAS SR
                            WHERE IDSOLICITACAOREEMBOLSOGERAL = {1}", GetStringPersistableAttributes("SR"), IDSolicitacaoReembolsoGeral);
                return oSQL.Open<SolicitacaoReembolsoDespesas>();
            }
        }

        public async System.Threading.Tasks.Task<List<SolicitacaoReembolsoDespesas>> GetSolicitacaoReembolsoDespesasByGeralAsync(long IDSolicitacaoReembolsoGeral)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // Same SQL as the blocking variant above; change both together.
                oSQL.SQL = string.Format(@"SELECT {0} FROM SOLICITACAOREEMBOLSODESPESAS SR
                            WHERE IDSOLICITACAOREEMBOLSOGERAL = {1}", GetStringPersistableAttributes("SR"), IDSolicitacaoReembolsoGeral);

                return await oSQL.OpenAsync<SolicitacaoReembolsoDespesas>();
            }
        }

        /// <summary>
        /// SaveChanges, not this method, decides whether the row is inserted or updated.
        /// </summary>
        public void Salvar(SolicitacaoReembolsoDespesas SolicitacaoReembolsoDespesas)
        {
            SaveChanges(SolicitacaoReembolsoDespesas);
        }

        public void Remover(long IDSolicitacaoReembolsoDespesas)
        {
            Remove(IDSolicitacaoReembolsoDespesas);
        }
    }
}
