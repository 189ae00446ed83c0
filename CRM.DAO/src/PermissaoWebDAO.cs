/*
 * Reads web permission rows from PERMISSAOWEB in four ways: one by its ID, those of one web access
 * profile, every row, and those whose profile has FORMANAGER = 0. Each method opens its own query
 * through Contexto.Util on the DAO's TransactionDB, sets the SQL and its named parameters, and
 * maps the rows to PermissaoWEB. The using block disposes the query object before the method
 * returns.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    public class PermissaoWebDAO : AbstractDAO<PermissaoWEB>
    {
        public PermissaoWebDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        public PermissaoWEB Get (long IDPermissaoWEB)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                // The SQL for the single-row lookup is built in PreparaSQLGet, and
                // OpenFirstOrDefault reads the result from that query.
                PreparaSQLGet(IDPermissaoWEB, oSQL);
                return oSQL.OpenFirstOrDefault<PermissaoWEB>();
            }
        }

        private void PreparaSQLGet(long IDPermissaoWEB, ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes() + @"
                            FROM PERMISSAOWEB
                           WHERE IDPERMISSAOWEB = @IDPERMISSAOWEB";
            oSQL.ParamByName["IDPERMISSAOWEB"] = IDPermissaoWEB;
        }

        /// <summary>
        /// The filter on IDPERFILACESSOWEB keeps the permissions of that one profile. There is no
        /// ORDER BY, so they come back in whatever order the database returns them.
        /// </summary>
        public List<PermissaoWEB> GetPorPerfilAcessoWeb(long IDPerfilAcessoWeb)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes() + @"
                                FROM PERMISSAOWEB 
                               WHERE IDPERFILACESSOWEB = @IDPERFILACESSOWEB";
                oSQL.ParamByName["IDPERFILACESSOWEB"] = IDPerfilAcessoWeb;
                return oSQL.Open<PermissaoWEB>();
            }
        }


        /// <summary>
        /// With no WHERE clause this reads every row of PERMISSAOWEB, so its cost grows with the
        /// whole table.
        /// </summary>
        public List<PermissaoWEB> GetList()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes() + @"
                                FROM PERMISSAOWEB ";
                return oSQL.Open<PermissaoWEB>();
            }
        }
        
        public List<PermissaoWEB> GetListPermissaoDePerfilADM()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                // The alias PW passed to GetStringPersistableAttributes matches the FROM alias.
                // PERFILACESSOWEB also has an IDPERFILACESSOWEB column, so unqualified names could
                // clash in this join.
                oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes("PW") + @"
                                FROM PERMISSAOWEB PW
                                INNER JOIN PERFILACESSOWEB PAW ON PAW.IDPERFILACESSOWEB = PW.IDPERFILACESSOWEB
                                WHERE PAW.FORMANAGER = 0
                                ";
                return oSQL.Open<PermissaoWEB>();
            }
        }
    }
}
