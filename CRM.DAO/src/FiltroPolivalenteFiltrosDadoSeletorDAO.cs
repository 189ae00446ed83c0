/*
 * Gives data access to the selector rows attached to a criterion. Single-row read, save and delete
 * go through AbstractDAO. GetList returns rows for one criterion, or for all of them.
 */
using System;
using System.Collections.Generic;
using CRM.DAO.interfaces;
using CRM.DAO.utils;
using CRM.Entidades.entidades;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class FiltroPolivalenteFiltrosDadoSeletorDAO : AbstractDAO<FiltroPolivalenteFiltrosDadoSeletor>
    {
        public FiltroPolivalenteFiltrosDadoSeletorDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public async Task<FiltroPolivalenteFiltrosDadoSeletor> GetAsync(long IDFiltroPolivalenteFiltrosDadoSeletor)
        {
            return await base.GetGenericAsync(IDFiltroPolivalenteFiltrosDadoSeletor);
        }
        public FiltroPolivalenteFiltrosDadoSeletor Get(long IDFiltroPolivalenteFiltrosDadoSeletor)
        {
            return base.GetGeneric(IDFiltroPolivalenteFiltrosDadoSeletor);
        }

        /// <summary>
        /// Without a value the query keeps only "WHERE 1 = 1" and returns every selector row. With,
        /// for example, 5 it appends " AND IDFILTROPOLIVALENTEFILTROS = 5 ". Columns come from
        /// GetStringPersistableAttributes, so the select list follows the entity's persisted
        /// attributes.
        /// </summary>
        public List<FiltroPolivalenteFiltrosDadoSeletor> GetList(long? IDFiltroPolivalenteFiltros)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT
                                {GetStringPersistableAttributes()}
                            FROM FILTROPOLIVALENTEFILTROSDADOSELETOR WHERE 1 = 1 ";
                if (IDFiltroPolivalenteFiltros.HasValue)
                    oSQL.SQL += $" AND IDFILTROPOLIVALENTEFILTROS = {IDFiltroPolivalenteFiltros} ";
                return oSQL.Open<FiltroPolivalenteFiltrosDadoSeletor>();
            }
        }

        public async Task SalvarAsync(FiltroPolivalenteFiltrosDadoSeletor FiltroPolivalenteFiltrosDadoSeletor)
        {
            await base.SaveChangesAsync(FiltroPolivalenteFiltrosDadoSeletor);
        }

        public void Excluir(long IDFiltroPolivalenteFiltrosDadoSeletor)
        {
            base.Remove(IDFiltroPolivalenteFiltrosDadoSeletor);
        }
    }
}
