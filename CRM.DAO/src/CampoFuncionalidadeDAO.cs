/*
 * Lists and saves CampoFuncionalidade rows, aliasing the table as CF so that
 * GetStringPersistableAttributes can prefix each column. Salvar assigns a new ID from
 * Controller.GetNextID only when GetGenericExists reports the row as not yet stored, then hands
 * the row to SaveChanges.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    public class CampoFuncionalidadeDAO : AbstractDAO<CampoFuncionalidade>
    {
        public CampoFuncionalidadeDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Returns every row of the table, with no filter.
        /// </summary>
        public List<CampoFuncionalidade> GetList()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = $@"SELECT 
                                {GetStringPersistableAttributes("CF")}
                              FROM CampoFuncionalidade CF";

                return oSQL.Open<CampoFuncionalidade>();
            }
        }

        public void Salvar(CampoFuncionalidade CampoFuncionalidade)
        {
            if (!GetGenericExists(CampoFuncionalidade))
            {
                CampoFuncionalidade.IDCampoFuncionalidade = Controller.GetNextID(CampoFuncionalidade.__TableName);
            }

            SaveChanges(CampoFuncionalidade);
        }

        /// <summary>
        /// The int campo is formatted straight into the SQL text rather than bound as a parameter.
        /// For campo = 4, the filter reads CF.CAMPO = 4.
        /// </summary>
        public List<CampoFuncionalidade> GetListByCampo(int campo)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = string.Format(@"SELECT 
                                {0}
                              FROM CampoFuncionalidade CF
                                Where
                                CF.CAMPO = {1}", GetStringPersistableAttributes("CF"), campo);

                return oSQL.Open<CampoFuncionalidade>();
            }
        }
    }
}
