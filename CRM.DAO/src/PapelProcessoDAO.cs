/*
 * Reads process-role records from the PAPELPROCESSO table, as lists of active roles, as a single
 * row by key, or as the keys of active roles tied to a rule step. Each method opens a query object
 * from Contexto.Util on the inherited TransactionDB inside a using block. It builds SQL from the
 * shared column helper, binds named parameters and maps the rows to PapelProcesso. Sync and async
 * twins carry identical SQL text, so an edit to one must be copied to the other.
 */
using System.Collections.Generic;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Threading.Tasks;
using System.Linq;

namespace CRM.DAO.dao
{
	public class PapelProcessoDAO : AbstractDAO<PapelProcesso>
	{
		public PapelProcessoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0) : base(TransactionDB, Controller) 
		{
		}

		/// <summary>
		/// Returns active roles ordered by key, optionally narrowed by a description substring and
		/// capped by a row count.
		/// </summary>
		public List<PapelProcesso> GetListAtivas(string IlikeNomePapelProcesso = null, int? Limit = null)
		{
			string LimitResultados = "";
			string FiltroDescricao = null;

			// The parameter is reused: its search text moves into FiltroDescricao, and the
			// variable then holds the predicate spliced into the WHERE clause. Null or empty input
			// adds nothing to the query.
			if (!string.IsNullOrEmpty(IlikeNomePapelProcesso))
			{
                // In web context the pattern keeps the caller's case and ILIKE matches without
                // regard to case. Otherwise the text is upper-cased before LIKE, so "adm" becomes
                // "%ADM%".
                if (Contexto.Instance.ContextoWeb())
                {
                    FiltroDescricao = "%" + IlikeNomePapelProcesso + "%";
                    IlikeNomePapelProcesso = " AND P.DESCRICAO ILIKE @DESCRICAO";
                }
                else
                {
                    FiltroDescricao = "%" + IlikeNomePapelProcesso.ToUpper() + "%";
                    IlikeNomePapelProcesso = " AND P.DESCRICAO LIKE UPPER(@DESCRICAO)";
                }
            }

			// Null or 0 means no cap. Limit 20 appends " LIMIT 20" after the ORDER BY.
			if (Limit.HasValue && (Limit != 0))
				LimitResultados = " LIMIT " + Limit.ToString();

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, false))
            {
                oSQL.SQL = @"SELECT " + GetSQLSelectCamposTabelaPapelProcesso("P") + @"
                               FROM PAPELPROCESSO P
                                WHERE P.ATIVO = 1
                                      " + IlikeNomePapelProcesso + @"
                              ORDER BY P.IDPAPELPROCESSO";
				oSQL.SQL += LimitResultados;
				// The parameter is bound only when the predicate was added, so the SQL and its
				// parameters stay in step.
				if (FiltroDescricao != null)
					oSQL.ParamByName["DESCRICAO"] = FiltroDescricao;
				return oSQL.Open<PapelProcesso>();
			}
		}

		public List<PapelProcesso> GetListAtivos()
		{
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, false))
            {
                oSQL.SQL = @"SELECT " + GetSQLSelectCamposTabelaPapelProcesso("P") + @"
                               FROM PAPELPROCESSO P
                                WHERE P.ATIVO = 1
                              ORDER BY P.IDPAPELPROCESSO";
                return oSQL.Open<PapelProcesso>();
            }
        }

        public async Task<List<PapelProcesso>> GetListAtivosAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, false))
            {
                oSQL.SQL = @"SELECT " + GetSQLSelectCamposTabelaPapelProcesso("P") + @"
                               FROM PAPELPROCESSO P
                                WHERE P.ATIVO = 1
                              ORDER BY P.IDPAPELPROCESSO";
                return await oSQL.OpenAsync<PapelProcesso>(false);
            }
        }

		/// <summary>
		/// Without an alias, the column prefix falls back to the bare table name, which matches the
		/// unaliased FROM in the by-key queries. Callers pass "P" when the query aliases the table.
		/// </summary>
		private string GetSQLSelectCamposTabelaPapelProcesso(string Alias = null)
		{
			if (string.IsNullOrWhiteSpace(Alias))
				Alias = "PAPELPROCESSO";

			return @" " + Alias + @".IDPAPELPROCESSO,
                       " + Alias + @".DESCRICAO,
                       " + Alias + @".ATIVO,
                       " + Alias + @".CODIGO ";
		}

		public PapelProcesso GetPorID(long IDPapelProcesso)
		{
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, false))
            {
                oSQL.SQL = @"SELECT " + GetSQLSelectCamposTabelaPapelProcesso() + @"
                             FROM PAPELPROCESSO
                            WHERE IDPAPELPROCESSO = @IDPAPELPROCESSO";
                oSQL.ParamByName["IDPAPELPROCESSO"] = IDPapelProcesso;
                return oSQL.OpenFirstOrDefault<PapelProcesso>();
            }
        }

		public async Task<PapelProcesso> GetPorIDAsync(long IDPapelProcesso)
		{
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, false))
            {
                oSQL.SQL = @"SELECT " + GetSQLSelectCamposTabelaPapelProcesso() + @"
                             FROM PAPELPROCESSO
                            WHERE IDPAPELPROCESSO = @IDPAPELPROCESSO";
                oSQL.ParamByName["IDPAPELPROCESSO"] = IDPapelProcesso;
                return await oSQL.OpenFirstOrDefaultAsync<PapelProcesso>(false);
            }
        }

		/// <summary>
		/// Keeps only active roles that have at least one active user link and whose key is also
		/// linked to the given rule step in REGRAETAPAPAPELPROCESSO. EXISTS lists each role once
		/// even when several users match. The query has no ORDER BY.
		/// </summary>
		public async Task<List<long>> GetListAtivosByRegraEtapaAsync(long IDRegraEtapa)
		{
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, false))
            {
                oSQL.SQL = @"  SELECT
	                                PP.IDPAPELPROCESSO AS CHAVELONG
                                FROM
	                                PAPELPROCESSO PP
                                WHERE
	                                PP.ATIVO = 1
	                                AND EXISTS (SELECT 1 FROM PAPELPROCESSOUSUARIO PPU
				                                JOIN REGRAETAPAPAPELPROCESSO REPP
					                                ON REPP.IDPAPELPROCESSO = PPU.IDPAPELPROCESSO
				                                WHERE PPU.IDPAPELPROCESSO = PP.IDPAPELPROCESSO
				                                AND PPU.ATIVO = 1
				                                AND REPP.IDREGRAETAPA = @IDREGRAETAPA)";
                oSQL.ParamByName["IDREGRAETAPA"] = IDRegraEtapa;
                // The CHAVELONG alias lets each row map into EntidadeGenerica, and only its
                // ChaveLong value is projected into the returned list.
                return (await oSQL.OpenAsync<EntidadeGenerica>(false)).Select(x => x.ChaveLong).ToList();
            }
		}
    }
}
