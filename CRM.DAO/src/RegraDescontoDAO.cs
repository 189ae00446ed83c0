/*
 * Stores and reads RegraDesconto rows in table REGRADESCONTO, using the AbstractDAO base for
 * saving and async lookup and explicit SQL for the lists and the synchronous lookup.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class RegraDescontoDAO : AbstractDAO<RegraDesconto>
    {
        public RegraDescontoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public void Salvar(RegraDesconto RegraDesconto)
        {
            this.SaveChanges(RegraDesconto);
        }

        public List<RegraDesconto> GetList()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT IDREGRADESCONTO, CODIGO, DATAINICIOVIGENCIA, DATAFIMVIGENCIA, ATIVO, DESCRICAO FROM REGRADESCONTO";

                return oSQL.Open<RegraDesconto>();
            }
        }

        /// <summary>
        /// Returns active discount rules whose window contains today. A null start or end is
        /// replaced by CURRENT_DATE, so a rule with neither date set is valid whenever ATIVO = 1.
        /// </summary>
        public List<RegraDesconto> GetListValidos()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT IDREGRADESCONTO, CODIGO, DATAINICIOVIGENCIA, DATAFIMVIGENCIA, ATIVO, DESCRICAO FROM REGRADESCONTO 
                WHERE ATIVO = 1 
                AND CURRENT_DATE BETWEEN COALESCE(DATAINICIOVIGENCIA, CURRENT_DATE) AND COALESCE(DATAFIMVIGENCIA, CURRENT_DATE) = TRUE";

                return oSQL.Open<RegraDesconto>();
            }
        }

        public RegraDesconto Get(long IDRegraDesconto)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The id is formatted into the SQL text rather than bound as a parameter, and the
                // column list is taken without a table alias.
                oSQL.SQL = String.Format(@"SELECT {0} FROM REGRADESCONTO WHERE IDREGRADESCONTO = {1}", GetStringPersistableAttributes(), IDRegraDesconto);

                return oSQL.OpenFirstOrDefault<RegraDesconto>();
            }
        }

        public async Task<RegraDesconto> GetAsync(long ID)
        {
            return await GetGenericAsync(ID);
        }
    }
}
