/*
 * Reads OportunidadeNota records by ID, in sync or async form, by passing the ID to the base
 * class's generic lookups; the two optional constructor arguments go to the base unchanged.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class Oportunidade_NotaDAO : AbstractDAO<OportunidadeNota>
    {

        public Oportunidade_NotaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        public OportunidadeNota Get(long IDOportunidadeNota)
        {
            return GetGeneric(IDOportunidadeNota);
        }

        public async Task<OportunidadeNota> GetAsync(long IDOportunidadeNota)
        {
            return await GetGenericAsync(IDOportunidadeNota);
        }
    }
}
