/*
 * Lists and saves MapeamentoDados rows, filling in a new ID and code from the Controller before an
 * entity is first saved.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    public class MapeamentoDadosDAO : AbstractDAO<MapeamentoDados>
    {
        public MapeamentoDadosDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller) { }

        public List<MapeamentoDados> GetListaMapementoDados()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = $@"SELECT 
                             {GetStringPersistableAttributes("MD")}
                            FROM 
                             MAPEAMENTODADOS MD";

                return oSQL.Open<MapeamentoDados>();
            }
        }

        /// <summary>
        /// When GetGenericExists reports no stored row, the Controller supplies the next ID and the
        /// next CODIGO value for the table. Both are set before SaveChanges, so a new row reaches
        /// the base with them filled in; an existing row keeps its own values.
        /// </summary>
        public void Salvar(MapeamentoDados MapeamentoDados)
        {
            if (!GetGenericExists(MapeamentoDados))
            {
                MapeamentoDados.IDMapeamentoDados = Controller.GetNextID(MapeamentoDados.__TableName);
                MapeamentoDados.Codigo = (long)Controller.GetProxCodigo(MapeamentoDados.__TableName, "CODIGO");
            }

            SaveChanges(MapeamentoDados);
        }
    }
}
