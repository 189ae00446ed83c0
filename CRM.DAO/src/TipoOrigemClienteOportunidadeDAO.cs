/*
 * Reads the client opportunity origin types: lookups by id go through the base class's generic
 * getters, and the full list comes from a hand-built SELECT on the TIPOORIGEMCLIENTEOPORTUNIDADE
 * table.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    public class TipoOrigemClienteOportunidadeDAO : AbstractDAO<Tipoorigemclienteoportunidade>
    {

        public TipoOrigemClienteOportunidadeDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller) { }

        /// <summary>
        /// Runs on the DAO's TransactionDB, like the list query below, and passes the id straight
        /// to the base class.
        /// </summary>
        public Tipoorigemclienteoportunidade Get(long IDTipoOrigemClienteOportunidade)
        {
            return GetGeneric(IDTipoOrigemClienteOportunidade);
        }

        public async System.Threading.Tasks.Task<Tipoorigemclienteoportunidade> GetAsync(long IDTipoOrigemClienteOportunidade)
        {
            return await GetGenericAsync(IDTipoOrigemClienteOportunidade);
        }
        
        public List<Tipoorigemclienteoportunidade> GetTiposOrigensClienteOportundiade()
        {
            using (ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The column list comes from GetStringPersistableAttributes, so it tracks the
                // entity's persisted properties. No filter or ordering is applied, so every row is
                // returned.
                SQL.SQL = @"SELECT " + GetStringPersistableAttributes() +
                            @"
                                FROM  TIPOORIGEMCLIENTEOPORTUNIDADE";

                // Open returns a List, so the rows are already read before the using block
                // disposes the query object.
                return SQL.Open<Tipoorigemclienteoportunidade>();
            }
        }
    }
}
