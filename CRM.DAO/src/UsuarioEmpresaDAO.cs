/*
 * Reads rows of the USUARIOEMPRESA table, which link users to companies. Get and GetList share
 * PreparaSQLGet, which starts from an always-true WHERE 1 = 1 so an optional ID filter can be
 * appended with AND. A separate query fetches only the partner IDs of one user's rows, for copying
 * them.
 */
using System.Collections.Generic;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using Permission = CRM.Entidades.enums.Permission;

namespace CRM.DAO.dao
{
    public class UsuarioEmpresaDAO : AbstractDAO<Usuarioempresa>
    {
        public UsuarioEmpresaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {

        }

        /// <summary>
        /// With a null ID no filter is added and the query spans the whole table. For example,
        /// Get() with no argument returns whichever row the database yields first.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, long? IDUsuarioEmpresa = null)
        {
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                            FROM USUARIOEMPRESA
                           WHERE 1 = 1 ";

            if (IDUsuarioEmpresa != null)
            {
                oSQL.SQL += " AND IDUSUARIOEMPRESA = @IDUSUARIOEMPRESA ";
                oSQL.ParamByName["IDUSUARIOEMPRESA"] = IDUsuarioEmpresa;
            }
        }

        public Usuarioempresa Get(long? IDUsuarioEmpresa = null)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IDUsuarioEmpresa);

                return oSQL.OpenFirstOrDefault<Usuarioempresa>();
            }
        }

        public List<Usuarioempresa> GetList()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL);

                return oSQL.Open<Usuarioempresa>();
            }
        }

        /// <summary>
        /// Selects only IDPARCEIRO, so each returned Usuarioempresa carries only the partner ID
        /// read from the database.
        /// </summary>
        public List<Usuarioempresa> GetPorIdUsuarioParaCopia(long IDUsuario)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {

                oSQL.SQL = @"SELECT IDPARCEIRO
                            FROM USUARIOEMPRESA
                           WHERE IDUSUARIO = @IDUSUARIO ";


                oSQL.ParamByName["IDUSUARIO"] = IDUsuario;

                return oSQL.Open<Usuarioempresa>();
            }

        }
    }
}
