/*
 * Gives data access to the individual criteria rows of a saved search. Single-row read, save and
 * delete go through AbstractDAO, and GetList can narrow the rows to one search.
 */
using System;
using System.Collections.Generic;
using CRM.DAO.interfaces;
using CRM.DAO.utils;
using CRM.Entidades.entidades;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class FiltroPolivalenteFiltrosDAO : AbstractDAO<FiltroPolivalenteFiltros>
    {
        public FiltroPolivalenteFiltrosDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public async Task<FiltroPolivalenteFiltros> GetAsync(long IDFiltroPolivalenteFiltros)
        {
            return await base.GetGenericAsync(IDFiltroPolivalenteFiltros);
        }
        public FiltroPolivalenteFiltros Get(long IDFiltroPolivalenteFiltros)
        {
            return base.GetGeneric(IDFiltroPolivalenteFiltros);
        }

        /// <summary>
        /// A null id returns every row from all searches. With an id, for example 12, the SQL gains
        /// " AND IDFILTROPOLIVALENTE = 12 ", which "1 = 1" lets it attach to.
        /// </summary>
        public List<FiltroPolivalenteFiltros> GetList(long? IDFiltroPolivalente)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT
                                {GetStringPersistableAttributes()}
                            FROM FILTROPOLIVALENTEFILTROS WHERE 1 = 1 ";
                if (IDFiltroPolivalente.HasValue)
                    oSQL.SQL += $" AND IDFILTROPOLIVALENTE = {IDFiltroPolivalente} ";
                return oSQL.Open<FiltroPolivalenteFiltros>();
            }
        }

        public async Task SalvarAsync(FiltroPolivalenteFiltros FiltroPolivalenteFiltros)
        {
            await base.SaveChangesAsync(FiltroPolivalenteFiltros);
        }

        public void Excluir(long IDFiltroPolivalenteFiltros)
        {
            base.Remove(IDFiltroPolivalenteFiltros);
        }
    }
}
