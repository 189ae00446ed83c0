/*
 * Reads and deletes PROBLEMATICA rows through a fresh ISQLQuery per call, bound to the transaction
 * handed to the base class. Lookups by id or description return the first match or the default
 * value. The list lookups can restrict results to rows with ATIVO = 1 and sort by DESCRICAO. The
 * async list builds its SQL through the private PreparaSQLGet helper, which selects every column
 * rather than the persistable attribute list used by the other queries.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.DAO.dao {
    public class ProblematicaDAO : AbstractDAO<Problematica> {
        private readonly int LimitResult;
        public ProblematicaDAO(
            ITransactionDB transactionDB = null,
            DralaTraController Controller = null,
            int LimitResultados = 0
        ) : base(transactionDB, Controller) {
            LimitResult = LimitResultados;
        }

        #region Public

        public Problematica GetProblematica(long IDProblematica) {
            using ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB);
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                            FROM PROBLEMATICA
                           WHERE IDPROBLEMATICA = @IDPROBLEMATICA";
            oSQL.ParamByName["IDPROBLEMATICA"] = IDProblematica;
            // When no row has this id, OpenFirstOrDefault yields the default value instead of
            // throwing.
            return oSQL.OpenFirstOrDefault<Problematica>();
        }

        /// <summary>
        /// The ids are joined straight into the IN clause, so a list of 1, 2 and 3 yields
        /// "IN(1,2,3)"; an empty list returns an empty result without querying.
        /// </summary>
        public List<Problematica> GetListByListIDProblematica(List<long> ListIDProblematica) {
            if (ListIDProblematica.Count == 0) return new List<Problematica>();
            using ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB);
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                            FROM PROBLEMATICA
                           WHERE IDPROBLEMATICA IN({string.Join(",", ListIDProblematica)})";

            return oSQL.Open<Problematica>();
        }

        public Problematica GetByDescricao(Problematica problematica) {
            using ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB);
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                                FROM PROBLEMATICA 
                            WHERE DESCRICAO ILIKE @DESCRICAO";
            // A null description is bound as an empty string. Without wildcards, ILIKE compares
            // the whole text case-insensitively, so "Atraso" matches "ATRASO" but not "Atraso na
            // entrega".
            oSQL.ParamByName["DESCRICAO"] = problematica.Descricao ?? string.Empty;
            return oSQL.OpenFirstOrDefault<Problematica>();
        }

        public List<Problematica> GetListProblematicas(bool apenasAtivos = false) {
            using ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB);
            // WHERE 1 = 1 lets each optional filter be appended with a leading AND, however many
            // filters are added.
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("P")}
                                        FROM PROBLEMATICA P
                                        WHERE 1 = 1";

            if (apenasAtivos) {
                oSQL.SQL += " AND ATIVO = 1";
            }

            oSQL.SQL += " ORDER BY DESCRICAO";

            return oSQL.Open<Problematica>();
        }

        public async Task<List<Problematica>> GetListProblematicaAsync(bool apenasAtivos = false) {
            using ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB);
            // With no id and no description, the helper adds only the optional ATIVO filter. The
            // result is every row, or only the active ones, ordered by DESCRICAO.
            PreparaSQLGet(oSQL, null, null, apenasAtivos);
            return await oSQL.OpenAsync<Problematica>();
        }

        /// <summary>
        /// Filters are chosen by argument combination. An id alone matches that row. An id with a
        /// description finds other rows sharing that description, excluding the given id. A
        /// description without an id adds no filter.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, long? IdPROBLEMATICA = null, string Descricao = null, bool apenasAtivos = false) {

            oSQL.SQL = $@"SELECT *
                            FROM PROBLEMATICA
                           WHERE 1 = 1 ";

            if (IdPROBLEMATICA.HasValue && Descricao == null) {
                oSQL.SQL += " AND IDPROBLEMATICA = @IDPROBLEMATICA ";
                oSQL.ParamByName["IDPROBLEMATICA"] = IdPROBLEMATICA;
            }

            if (IdPROBLEMATICA.HasValue && Descricao != null) {
                oSQL.SQL += " AND IDPROBLEMATICA <> @IDPROBLEMATICA AND DESCRICAO ILIKE @DESCRICAO ";
                oSQL.ParamByName["DESCRICAO"] = Descricao;
                oSQL.ParamByName["IDPROBLEMATICA"] = IdPROBLEMATICA;
            }

            if (apenasAtivos) {
                oSQL.SQL += " AND ATIVO = 1";
            }

            oSQL.SQL += " ORDER BY DESCRICAO";
        }

        /// <summary>
        /// Deletes the rows whose IDPROBLEMATICA equals the argument, running on this DAO's
        /// TransactionDB.
        /// </summary>
        public void Excluir(long iDProblematica) {
            using ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB);
            oSQL.SQL = @"DELETE FROM PROBLEMATICA WHERE IDPROBLEMATICA = @IDPROBLEMATICA";
            oSQL.ParamByName["IDPROBLEMATICA"] = iDProblematica;
            oSQL.ExecSQL();
        }

        #endregion
    }
}
