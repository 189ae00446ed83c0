/*
 * Reads, saves and removes JUSTIFICATIVA records through the AbstractDAO base, running each query
 * on the transaction given to the constructor. The lookups by ID build their SELECT from the
 * base's persistable column list. Saving gives a record that the base does not find yet a new key
 * before handing it to SaveChanges.
 */
using CRM.DAO.interfaces;
using CRM.DAO.utils;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    public class JustificativaDAO : AbstractDAO<Justificativa>
    {
        public JustificativaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) :
            base(TransactionDB, Controller) { }

        /// <summary>
        /// Returns a list even though it filters on one IDJUSTIFICATIVA. The column list comes from
        /// the base, so it follows Justificativa's persisted properties; the async version below
        /// runs the same statement.
        /// </summary>
        public List<Justificativa> GetJustificativa(long IDJustificativa)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(base.TransactionDB))
            {

                oSQL.SQL = string.Format(@"SELECT  {0} 
                                FROM JUSTIFICATIVA 
                                WHERE IDJUSTIFICATIVA = {1}", base.GetStringPersistableAttributes(), IDJustificativa);

                return oSQL.Open<Justificativa>();
            }
        }

        public async System.Threading.Tasks.Task<List<Justificativa>> GetJustificativaAsync(long IDJustificativa)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(base.TransactionDB))
            {

                oSQL.SQL = string.Format(@"SELECT  {0} 
                                FROM JUSTIFICATIVA 
                                WHERE IDJUSTIFICATIVA = {1}", base.GetStringPersistableAttributes(), IDJustificativa);

                return await oSQL.OpenAsync<Justificativa>(false);
            }
        }

        public void Salvar(Justificativa justificativa)
        {
            // A record the base does not find yet gets its ID from the controller's GetNextID for
            // table JUSTIFICATIVA, so SaveChanges always receives an entity with a key set, while
            // an existing record keeps its own.
            if (!base.GetGenericExists(justificativa))
                justificativa.IDJustificativa = base.Controller.GetNextID("JUSTIFICATIVA", "", null, base.TransactionDB);

            base.SaveChanges(justificativa);
        }

        public void Remover(long IDJustificativa)
        {
            base.Remove(IDJustificativa);
        }
    }
}
