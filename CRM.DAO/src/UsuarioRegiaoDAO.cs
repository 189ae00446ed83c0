/*
 * Reads USUARIOREGIAO rows, which link users to regions. Get and GetList share PreparaSQLGet,
 * whose WHERE 1 = 1 lets an optional ID filter be appended; with no ID, Get returns the first row
 * of the unfiltered table. GetPorIdUsuarioParaCopia returns only the region and validity dates of
 * one user's rows, for copying.
 */
using System.Collections.Generic;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using Permission = CRM.Entidades.enums.Permission;

namespace CRM.DAO.dao
{
    public class UsuarioRegiaoDAO : AbstractDAO<Usuarioregiao>
    {
        public UsuarioRegiaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {

        }

        /// <summary>
        /// A non-null ID adds both the AND clause and its parameter together, so the SQL text and
        /// the parameters stay matched.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, long? IDUsuarioRegiao = null)
        {
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                            FROM USUARIOREGIAO
                           WHERE 1 = 1 ";

            if (IDUsuarioRegiao != null)
            {
                oSQL.SQL += " AND IDUSUARIOREGIAO = @IDUSUARIOREGIAO ";
                oSQL.ParamByName["IDUSUARIOREGIAO"] = IDUsuarioRegiao;
            }
        }

        public Usuarioregiao Get(long? IDUsuarioRegiao = null)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IDUsuarioRegiao);

                return oSQL.OpenFirstOrDefault<Usuarioregiao>();
            }
        }

        public List<Usuarioregiao> GetList()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL);

                return oSQL.Open<Usuarioregiao>();
            }
        }

        /// <summary>
        /// No validity filter is applied, so expired links are returned along with current ones.
        /// </summary>
        public List<Usuarioregiao> GetPorIdUsuarioParaCopia(long IDUsuario)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT IDREGIAO, DATAINICIOVIGENCIA, DATAFIMVIGENCIA
                            FROM USUARIOREGIAO
                           WHERE IDUSUARIO = @IDUSUARIO ";

                oSQL.ParamByName["IDUSUARIO"] = IDUsuario;

                return oSQL.Open<Usuarioregiao>();
            }
        }
    }
}
