/*
 * Reads PerfilAcessoGrupo objects from table PERFILACESSOGRUPO, either every row or only the rows
 * of one IDPERFILACESSO. Each query builds its column list from the base class's persistable
 * attributes, runs on a query object bound to the DAO's transaction, and the using block disposes
 * that query once the list is returned.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    public class PerfilAcessoGrupoDAO : AbstractDAO<PerfilAcessoGrupo>
    {
        public PerfilAcessoGrupoDAO(ITransactionDB TransactionDB = null,
                                    DralaTraController Controller = null) : 
            base(TransactionDB, Controller)
        {

        }

        public List<PerfilAcessoGrupo> GetList()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = $@"SELECT {this.GetStringPersistableAttributes()}
                                FROM PERFILACESSOGRUPO ";
                return oSQL.Open<PerfilAcessoGrupo>();
            }
        }

        public List<PerfilAcessoGrupo> GetListPorPerfil(long IDPerfilAcesso)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // The long ID is formatted straight into the SQL text instead of being bound as a
                // parameter, so for 7 the filter reads WHERE IDPERFILACESSO = 7.
                oSQL.SQL = string.Format(@"SELECT {0}
                                FROM PERFILACESSOGRUPO 
                              WHERE IDPERFILACESSO = {1}", this.GetStringPersistableAttributes(), IDPerfilAcesso);
                return oSQL.Open<PerfilAcessoGrupo>();
            }
        }
    }
}
