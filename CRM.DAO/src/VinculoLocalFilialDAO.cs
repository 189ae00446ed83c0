/*
 * Reads VINCULOLOCALFILIAL rows, which pair a local with a filial and carry DISTANCIA and
 * CHAVEERP. Every query builds its column list through GetSQLSelectTodosOsCamposTabelaVinculo, so
 * each one selects the same five columns, qualified by the table name or an alias.
 * GetByLocalFilial and its async form share PreparaSQLGetByLocalFilial. The GetByFilial pair
 * repeats a join that ties the result to the filial held in Contexto.Instance.
 */
using System;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class VinculoLocalFilialDAO : AbstractDAO<VinculoLocalFilial>
    {
        public VinculoLocalFilialDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        /// <summary>
        /// Lookup by primary key. Passing null to the column builder qualifies the columns with the
        /// bare table name, which matches the unaliased FROM.
        /// </summary>
        public VinculoLocalFilial Get(long IDVinculoLocalFilial)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL =@"SELECT 
	                            " + GetSQLSelectTodosOsCamposTabelaVinculo(null) + @"
                            FROM 
	                            VINCULOLOCALFILIAL
                            WHERE
	                            IDVINCULOLOCALFILIAL = @IDVINCULOLOCALFILIAL";

                oSQL.ParamByName["IDVINCULOLOCALFILIAL"] = IDVinculoLocalFilial;

                return oSQL.OpenFirstOrDefault<VinculoLocalFilial>();
            }
        }

        /// <summary>
        /// Both the local and the filial must match. The helper only prepares the SQL, and each
        /// caller picks the synchronous or async open.
        /// </summary>
        public VinculoLocalFilial GetByLocalFilial(long IDLocal, long IDFilial)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetByLocalFilial(IDLocal, IDFilial, oSQL);

                return oSQL.OpenFirstOrDefault<VinculoLocalFilial>();
            }
        }

        public async Task<VinculoLocalFilial> GetByLocalFilialAsync(long IDLocal, long IDFilial)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetByLocalFilial(IDLocal, IDFilial, oSQL);

                return await oSQL.OpenFirstOrDefaultAsync<VinculoLocalFilial>();
            }
        }

        private void PreparaSQLGetByLocalFilial(long IDLocal, long IDFilial, ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT 
	                            " + GetSQLSelectTodosOsCamposTabelaVinculo(null) + @"
                            FROM 
	                            VINCULOLOCALFILIAL
                            WHERE
	                            IDLOCAL = @IDLOCAL
	                            AND IDFILIAL = @IDFILIAL";

            oSQL.ParamByName["IDLOCAL"] = IDLocal;
            oSQL.ParamByName["IDFILIAL"] = IDFilial;
        }

        /// <summary>
        /// Finds the link whose IDFILIAL is the given filial and whose local is the local of the
        /// current context's filial, reached through the LOCAL and FILIAL joins. The result
        /// therefore depends on Contexto.Instance.IDFilial at call time.
        /// </summary>
        public async Task<VinculoLocalFilial> GetByFilialAsync(long IDFilial)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT 
	                            " + GetSQLSelectTodosOsCamposTabelaVinculo("VL") + @"
                            FROM 
	                            VINCULOLOCALFILIAL VL
                            INNER JOIN 
                                LOCAL L ON L.IDLOCAL = VL.IDLOCAL
	                        INNER JOIN 
                                FILIAL F ON F.IDLOCAL = L.IDLOCAL 
                            WHERE VL.IDFILIAL = @IDFILIAL         -- Filial do Produto
                              AND F.IDFILIAL = @IDFILIALCONTEXTO  -- Filial do Contexto";

                oSQL.ParamByName["IDFILIAL"] = IDFilial;
                oSQL.ParamByName["IDFILIALCONTEXTO"] = Contexto.Instance.IDFilial;

                return await oSQL.OpenFirstOrDefaultAsync<VinculoLocalFilial>();
            }
        }

        /// <summary>
        /// Synchronous twin of GetByFilialAsync with identical SQL, so a change to one query needs
        /// the same change in the other.
        /// </summary>
        public VinculoLocalFilial GetByFilial(long IDFilial)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT 
	                            " + GetSQLSelectTodosOsCamposTabelaVinculo("VL") + @"
                            FROM 
	                            VINCULOLOCALFILIAL VL
                            INNER JOIN 
                                LOCAL L ON L.IDLOCAL = VL.IDLOCAL
	                        INNER JOIN 
                                FILIAL F ON F.IDLOCAL = L.IDLOCAL 
                            WHERE VL.IDFILIAL = @IDFILIAL         -- Filial do Produto
                              AND F.IDFILIAL = @IDFILIALCONTEXTO  -- Filial do Contexto";

                oSQL.ParamByName["IDFILIAL"] = IDFilial;
                oSQL.ParamByName["IDFILIALCONTEXTO"] = Contexto.Instance.IDFilial;

                return oSQL.OpenFirstOrDefault<VinculoLocalFilial>();
            }
        }

        /// <summary>
        /// A null, empty or whitespace alias falls back to the table name. With "VL" the result is
        /// VL.IDVINCULOLOCALFILIAL, VL.IDLOCAL, VL.IDFILIAL, VL.DISTANCIA, VL.CHAVEERP. The leading
        /// and trailing spaces keep the list from running into the surrounding SQL text.
        /// </summary>
        private string GetSQLSelectTodosOsCamposTabelaVinculo(string Alias = null)
        {
            if (string.IsNullOrWhiteSpace(Alias))
                Alias = "VINCULOLOCALFILIAL";

            return @" " + Alias + @".IDVINCULOLOCALFILIAL, 
	                         " + Alias + @".IDLOCAL, 
	                         " + Alias + @".IDFILIAL, 
	                         " + Alias + @".DISTANCIA, 
	                         " + Alias + @".CHAVEERP ";
        }
    }
}
