/*
 * Reads and saves PARAMETROFILIAL rows through AbstractDAO. It offers one unfiltered read of the
 * whole table and a save that numbers new rows inside the constructor's transaction before calling
 * SaveChanges.
 */
using System.Collections.Generic;
using CRM.DAO;
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.DAO.dao;
using CRM.Entidades.entidades;


namespace CRM.DAO.dao
{
    public class ParametroFilialDAO : AbstractDAO<Parametrofilial>
    {
        public ParametroFilialDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public List<Parametrofilial> GetParametrosFilial()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // No IDFILIAL or other filter is applied, so rows of all IDFILIAL values come
                // back, each with every persistable column.
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @" 
                               FROM PARAMETROFILIAL";

                return oSQL.Open<Parametrofilial>();
            }
        }
        /// <summary>
        /// New rows (ID -1) get a number from DralaTraController.Instance, not from the
        /// constructor's Controller, before saving. Any other ID is saved as given.
        /// </summary>
        public void Salvar(Parametrofilial Parametrofilial)
        {
            if (Parametrofilial.idparametrofilial == -1)
                Parametrofilial.idparametrofilial = DralaTraController.Instance.GetNextID("PARAMETROFILIAL", "", TransactionDB: TransactionDB);
            SaveChanges(Parametrofilial);
        }
    }

}
