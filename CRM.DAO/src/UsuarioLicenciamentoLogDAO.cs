/*
 * Returns the license log rows of USUARIOLICENCIAMENTOLOG whose DECRIPTADO column is 0, using the
 * entity's persistable column list. The method only reads and does not change that column itself.
 */
using System.Collections.Generic;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using Permission = CRM.Entidades.enums.Permission;

namespace CRM.DAO.dao
{
    public class UsuarioLicenciamentoLogDAO : AbstractDAO<UsuarioLicenciamentoLog>
    {
        public UsuarioLicenciamentoLogDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {

        }

        public List<UsuarioLicenciamentoLog> GetListParaDecriptar()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + " FROM USUARIOLICENCIAMENTOLOG WHERE DECRIPTADO = 0";

                return oSQL.Open<UsuarioLicenciamentoLog>();
            }
        }
    }
}
