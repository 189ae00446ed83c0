using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CRM.DAO.dao
{
    public class PragmaTableInfoDAO : AbstractDAO<PragmaTableInfo>
    {
        private static List<PK> listPK = new List<PK>();

        public PragmaTableInfoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        /// <summary>
        /// On a hit, the stored entry is returned with no query. On a miss, the table's columns are
        /// read and the first one with pk equal to 1 is stored and returned. A stored null does not
        /// count as a hit.
        /// </summary>
        public PragmaTableInfo GetPrimaryKeyByTableName(string TableName)
        {

            PragmaTableInfo PTI = listPK.Where(s => s.TableName == TableName).Select(s => s.PragmaTableInfo).FirstOrDefault();

            if (PTI != null)
                return PTI;

            PTI = this.GetListByTableName(TableName).Where(x => x.pk == 1).FirstOrDefault();

            listPK.Add(new PK
            {
                TableName = TableName,
                PragmaTableInfo = PTI
            });

            return PTI;
        }

        public List<PragmaTableInfo> GetListByTableName(string TableName)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = "PRAGMA TABLE_INFO(" + TableName.ToUpper() + ")";
                return oSQL.Open<PragmaTableInfo>();
            }
        }
    }
}
