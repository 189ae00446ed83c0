/*
 * Reads Propriedaderota rows from the PROPRIEDADEROTA table, either singly through the base
 * generic lookup or as a list for one property. Each list method opens a query object with this
 * DAO's TransactionDB, fills it through PrepareSQLPorPropriedade, and maps the rows with Open or
 * OpenAsync. GetCampoIdUsuario adds an idusuario column to the table when it is missing.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class PropriedadeRotaDAO : AbstractDAO<Propriedaderota>
    {
        public PropriedadeRotaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        /// <summary>
        /// Hides the inherited Get with new and forwards the id to GetGeneric, where the key column
        /// is chosen.
        /// </summary>
        public new Propriedaderota Get(long IDPropriedade)
        {
            return GetGeneric(IDPropriedade);
        }

        public async Task<Propriedaderota> GetAsync(long IDPropriedade)
        {
            return await GetGenericAsync(IDPropriedade);
        }

        /// <summary>
        /// Filters by a bound IDPROPRIEDADE parameter and sorts by IDPROPRIEDADEROTA, then ORDEM.
        /// </summary>
        private void PrepareSQLPorPropriedade(long IDPropriedade, ISQLQuery oSQL)
        {
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                            FROM PROPRIEDADEROTA
                           WHERE IDPROPRIEDADE = @IDPROPRIEDADE";
            oSQL.ParamByName["IDPROPRIEDADE"] = IDPropriedade;
            oSQL.SQL += " ORDER BY IDPROPRIEDADEROTA, ORDEM";

        }

        public List<Propriedaderota> GetListPorPropriedade(long IDPropriedade)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PrepareSQLPorPropriedade(IDPropriedade, oSQL);
                return oSQL.Open<Propriedaderota>();
            }
        }

        /// <summary>
        /// Same query as GetListPorPropriedade, run through OpenAsync.
        /// </summary>
        public async Task<List<Propriedaderota>> GetListPorPropriedadeAsync(long IDPropriedade)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PrepareSQLPorPropriedade(IDPropriedade, oSQL);
                return await oSQL.OpenAsync<Propriedaderota>();
            }
        }

        public async Task GetCampoIdUsuario()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                try
                {
                    oSQL.SQL = string.Format("SELECT * FROM pragma_table_info('propriedaderota') where name = 'idusuario'");
                    if (oSQL.Open<EntidadeGenerica>().Count == 0)
                    {
                        oSQL.SQL = string.Format("ALTER TABLE propriedaderota ADD COLUMN idusuario INTEGER;");
                        oSQL.ExecSQL();
                    }
                }
                catch { }

            }
        }
    }
}
