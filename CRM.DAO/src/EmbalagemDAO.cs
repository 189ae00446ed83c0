/*
 * Reads packaging rows (EMBALAGEM) and their links to branches through the FILIALEMBALAGEM table.
 * Each public method opens a new query object from Contexto.Util on the current TransactionDB and
 * disposes it before returning. The synchronous and async variants of Get and of the
 * active-packaging list call the same private Prepare method, so each pair always runs identical
 * SQL and differs only in how it is opened.
 */
using System.Data;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using System;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Objeto para acesso a dados da entidade EmbalagemDAO
    /// </summary>
    public class EmbalagemDAO : AbstractDAO<CRM.Entidades.entidades.Embalagem>
    {
        /// <summary>
        /// Inciar uma nova instância de EmbalagemDAO
        /// </summary>
        public EmbalagemDAO(CRM.DAO.interfaces.ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB: TransactionDB, Controller: Controller)
        {
        }
        /// <summary>
        /// Only sets the statement and its parameter on the caller's query object; opening and
        /// disposing that object stays with Get or GetAsync.
        /// </summary>
        private void PrepareSQLGet(long IDEmbalagem, CRM.DAO.interfaces.ISQLQuery oSQL)
        {
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                                FROM EMBALAGEM
                               WHERE IDEMBALAGEM = @IDEMBALAGEM";
            oSQL.ParamByName["IDEMBALAGEM"] = IDEmbalagem;
        }
        /// <summary>
        /// Obtem Embalagem de acordo com a chave fornecida
        /// </summary>
        public CRM.Entidades.entidades.Embalagem Get(Int64 IDEmbalagem)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PrepareSQLGet(IDEmbalagem, oSQL);
                // Returns the first mapped row; since IDEMBALAGEM is the filter, a key with no row
                // yields the default value instead of an exception.
                return oSQL.OpenFirstOrDefault<CRM.Entidades.entidades.Embalagem>();
            }
        }
        /// <summary>
        /// Obtem Embalagem de acordo com a chave fornecida
        /// </summary>
        public async Task<CRM.Entidades.entidades.Embalagem> GetAsync(Int64 IDEmbalagem)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PrepareSQLGet(IDEmbalagem, oSQL);
                return await oSQL.OpenFirstOrDefaultAsync<CRM.Entidades.entidades.Embalagem>();
            }
        }

        #region Query selects preparations
        private void PrepareSQLGetEmbalagensAtivasEVinculadasAFiliais(CRM.DAO.interfaces.ISQLQuery oSQL)
        {
            // DISTINCT is needed because the inner join returns one row per branch link: a
            // packaging linked to three branches would otherwise appear three times. Packaging
            // with no branch link is left out. COALESCE counts a null ATIVO as active.
            oSQL.SQL = $@"SELECT DISTINCT {GetStringPersistableAttributes("E")}
                                FROM EMBALAGEM E 
                               INNER JOIN FILIALEMBALAGEM FE ON FE.IDEMBALAGEM = E.IDEMBALAGEM
                               WHERE COALESCE(E.ATIVO, 1) = 1
                               ORDER BY E.DESCRICAO";
        }
        #endregion

        /// <summary>
        /// Obtem uma lista de Embalagem de acordo com o where
        /// </summary>
        public List<CRM.Entidades.entidades.Embalagem> GetEmbalagensAtivasEVinculadasAFiliais()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PrepareSQLGetEmbalagensAtivasEVinculadasAFiliais(oSQL);
                return oSQL.Open<CRM.Entidades.entidades.Embalagem>();
            }
        }
        /// <summary>
        /// Obtem uma lista de Embalagem de acordo com o where
        /// </summary>
        public async Task<List<CRM.Entidades.entidades.Embalagem>> GetEmbalagensAtivasEVinculadasAFiliaisAsync()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PrepareSQLGetEmbalagensAtivasEVinculadasAFiliais(oSQL);
                return await oSQL.OpenAsync<CRM.Entidades.entidades.Embalagem>();
            }
        }

        /// <summary>
        /// Buscar a lista de filiais da embalagem
        /// </summary>
        /// <param name="IDEmbalagem"></param>
        /// <returns></returns>
        public List<Int64> GetFilialDaEmbalagem(long IDEmbalagem)
        {
            // The values 0 and -1 drop the WHERE clause. The query then returns every branch that
            // has at least one packaging link. Any other value limits the result to branches
            // linked to that packaging.
            var sqlWhereEmbalagem = IDEmbalagem == 0 || IDEmbalagem == -1 ? "" : $" WHERE FE.IDEMBALAGEM = @IDEMBALAGEM";
            var sql = $@"SELECT DISTINCT F.IDFILIAL AS IDFILIAL
                             FROM FILIAL F
                            INNER JOIN FILIALEMBALAGEM FE ON FE.IDFILIAL = F.IDFILIAL
                            {sqlWhereEmbalagem}";
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = sql;
                // Set in every case, even when the WHERE was dropped and the statement does not
                // reference @IDEMBALAGEM.
                oSQL.ParamByName["IDEMBALAGEM"] = IDEmbalagem;
                // Rows are mapped onto Filial only so that IDFilial can be read from them; if Open
                // returns null, the method returns null.
                return oSQL.Open<Filial>()?.Select(x => x.IDFilial)?.ToList();
            }
        }

        /// <summary>
        /// Buscar a lista de embalagens das filiais
        /// </summary>
        /// <param name="IDsFiliais"></param>
        /// <returns></returns>
        public List<Int64> GetEmbalagensPorFiliais(List<long> IDsFiliais)
        {
            var sql = $@"SELECT DISTINCT E.IDEMBALAGEM
                              FROM EMBALAGEM E
                             INNER JOIN FILIALEMBALAGEM FE ON FE.IDEMBALAGEM = E.IDEMBALAGEM
                             WHERE 1 = 1";

            // A null or empty list adds no branch filter, so every packaging id with any link is
            // returned. For example, [4, 7] appends " AND FE.IDFILIAL IN (4, 7)".
            if (IDsFiliais != null && IDsFiliais.Count > 0)
            {
                sql += " AND FE.IDFILIAL IN (" + String.Join(", ", IDsFiliais) + ")";
            }

            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = sql;

                return oSQL.Open<Int64>()?.ToList();
            }
        }

        /// <summary>
        /// Obtém lista de embalagens para preenchimento de seletor
        /// </summary>
        public List<CRM.Entidades.entidades.Embalagem> GetEmbalagens_Seletor(string filtro = "", long? IDEmbalagem = null, long? IDFilial = null, bool apenasAtivos = false)
        {

            // With IDFilial set, FE.IDFILIAL joins the selected columns, so DISTINCT compares rows
            // per packaging and branch pair.
            string sqlFilial = IDFilial.HasValue ? ", FE.IDFILIAL" : "";
            string filtroParam = null;
            var sql = $@"SELECT DISTINCT {GetStringPersistableAttributes("E")}
                                            { sqlFilial }
                              FROM EMBALAGEM E
                              LEFT JOIN FILIALEMBALAGEM FE USING (IDEMBALAGEM)
                             WHERE 1 = 1 ";

            // A given IDEmbalagem takes priority: the text filter, the active flag, the branch
            // filter and the ordering are all skipped.
            if (IDEmbalagem.HasValue)
            {
                sql += $" AND E.IDEMBALAGEM = {IDEmbalagem.Value}";
            }
            else
            {
                // Example: filtro "cx" becomes "%CX%", matched against the uppercased description
                // or the code cast to text. filtro must be non-null here. The default empty string
                // gives "%%", which matches any non-null value.
                filtroParam = $"%{filtro.ToUpper()}%";
                sql += " AND ((UPPER(E.DESCRICAO) LIKE @FILTRO) OR (UPPER(CAST(E.CODIGO AS VARCHAR)) LIKE @FILTRO)) ";

                if (apenasAtivos)
                {
                    // Unlike the COALESCE used for the active list, this test excludes rows whose
                    // ATIVO is null.
                    sql += $" AND E.ATIVO = 1 ";
                }

                if (IDFilial.HasValue)
                {
                    sql += $" AND FE.IDFILIAL = {IDFilial.Value}";
                }

                sql += " ORDER BY E.DESCRICAO ASC";
            }

            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = sql;
                // FILTRO is bound only when the text-filter clause was built, that is, when no
                // IDEmbalagem was given.
                if (filtroParam != null)
                {
                    oSQL.ParamByName["FILTRO"] = filtroParam;
                }

                return oSQL.Open<CRM.Entidades.entidades.Embalagem>()?.ToList();
            }

        }
    }
}
