/*
 * Reads and writes rule steps (REGRAETAPA rows). Single-record load, save and delete go through
 * the generic base-class operations, and the list methods add their own SQL text. The by-rule
 * lists that filter on validity and active roles share two private helpers that set the SQL and
 * bind parameters, so the sync and async variants issue identical statements. Each call creates
 * its own query from TransactionDB, and a using block disposes it after the results are opened.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;
using System;

namespace CRM.DAO.dao
{
    public class RegraEtapaDAO : AbstractDAO<RegraEtapa>
    {
        /// <summary>
        /// TransactionDB and Controller are passed to the base class unchanged, and omitting them
        /// passes null.
        /// </summary>
        public RegraEtapaDAO(
            ITransactionDB TransactionDB = null,
            DralaTraController Controller = null,
            int LimitResultados = 0)
            : base(TransactionDB, Controller)
        {
        }
        
        public RegraEtapa Get(long IDRegraEtapa)
        {
            return GetGeneric(IDRegraEtapa);
        }

        public async Task<RegraEtapa> GetAsync(long IDRegraEtapa)
        {
            return await GetGenericAsync(IDRegraEtapa);
        }
        
        /// <summary>
        /// Saving and deleting are handed entirely to the base class, keyed by the entity or its
        /// IDREGRAETAPA.
        /// </summary>
        public void Salvar(RegraEtapa RegraEtapa)
        {
            SaveChanges(RegraEtapa);
        }

        public void Excluir(long IDRegraEtapa)
        {
            Remove(IDRegraEtapa);
        }

        
        public List<RegraEtapa> GetListRegraEtapa(long IDRegra)
        {
            using (ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The helper both sets the SQL text and binds @IDREGRA, so it has to run before
                // Open.
                PreparaSQLGetListRegraEtapa(IDRegra, SQL);
                return SQL.Open<RegraEtapa>();
            }
        }

        public async Task<List<RegraEtapa>> GetListRegraEtapaAsync(long IDRegra)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListRegraEtapa(IDRegra, oSQL);
                return await oSQL.OpenAsync<RegraEtapa>();
            }
        }

        public async Task<List<RegraEtapa>> GetListRegraEtapaPorFilialAsync(long IDRegra, long IDFilial)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListRegraEtapaPorFilial(IDRegra, IDFilial, oSQL);
                return await oSQL.OpenAsync<RegraEtapa>();
            }
        }

        /// <summary>
        /// Builds the same query as PreparaSQLGetListRegraEtapa, plus an EXISTS clause. That clause
        /// keeps only roles with at least one active PAPELPROCESSOUSUARIO row in the given
        /// IDFILIAL. A step passes if any of its linked active roles passes.
        /// </summary>
        private void PreparaSQLGetListRegraEtapaPorFilial(long IDRegra, long IDFilial, ISQLQuery oSQL)
        {
            // The validity window compares dates only. A null DATAFIMVIGENCIA becomes
            // CURRENT_DATE, so a step that has started and has no end date is in force, while one
            // whose end date was yesterday is excluded. Rows come back with the highest ORDEM
            // first.
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("RE") + @"
                               FROM REGRAETAPA RE
                               INNER JOIN REGRAETAPAPAPELPROCESSO RPP ON (RPP.IDREGRAETAPA = RE.IDREGRAETAPA)
                               INNER JOIN PAPELPROCESSO PP ON (PP.IDPAPELPROCESSO = RPP.IDPAPELPROCESSO)
                               WHERE
                                    CURRENT_DATE BETWEEN DATE(RE.DATAINICIOVIGENCIA) AND DATE(COALESCE(RE.DATAFIMVIGENCIA, CURRENT_DATE)) AND 
                                    PP.ATIVO = 1 AND RE.IDREGRA = @IDREGRA
                                      AND EXISTS (SELECT 1 FROM PAPELPROCESSOUSUARIO PPU
                                                WHERE PPU.ATIVO = 1
                                                AND PPU.IDFILIAL = @IDFILIAL
                                                AND PPU.IDPAPELPROCESSO = PP.IDPAPELPROCESSO 
	                                            )

                               ORDER BY RE.ORDEM DESC";

            oSQL.ParamByName["IDREGRA"] = IDRegra;
            oSQL.ParamByName["IDFILIAL"] = IDFilial;
        }

        private void PreparaSQLGetListRegraEtapa(long IDRegra, ISQLQuery oSQL)
        {
            // Joins each step to its role links and keeps only active roles. The result has one
            // row per matching link, so a step tied to two active roles comes back twice.
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("RE") + @"
                               FROM REGRAETAPA RE
                               INNER JOIN REGRAETAPAPAPELPROCESSO RPP ON (RPP.IDREGRAETAPA = RE.IDREGRAETAPA)
                               INNER JOIN PAPELPROCESSO PP ON (PP.IDPAPELPROCESSO = RPP.IDPAPELPROCESSO)
                               WHERE CURRENT_DATE BETWEEN DATE(RE.DATAINICIOVIGENCIA) AND DATE(COALESCE(RE.DATAFIMVIGENCIA, CURRENT_DATE)) AND 
                                    PP.ATIVO = 1 AND RE.IDREGRA = @IDREGRA
                               ORDER BY RE.ORDEM DESC";

            oSQL.ParamByName["IDREGRA"] = IDRegra;
        }

        /// <summary>
        /// Selects only the ORDEM column of every step currently in force across all rules, in
        /// ascending order, and binds no parameter.
        /// </summary>
        public List<RegraEtapa> GetListOrdensAtivas(int? Limit = null)
        {
            using (ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                SQL.SQL = @"SELECT RE.ORDEM
                               FROM REGRAETAPA RE
                               WHERE CURRENT_DATE BETWEEN DATE(RE.DATAINICIOVIGENCIA) AND DATE(COALESCE(RE.DATAFIMVIGENCIA, CURRENT_DATE))
                              ORDER BY RE.ORDEM";


                return SQL.Open<RegraEtapa>();
            }
        }



        public List<RegraEtapa> GetListByRegraEtapa(long[] IDsRegraEtapa)
        {
            using (ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The IDs are written into the SQL text instead of being bound, so the array {3,
                // 7} becomes "IN (3, 7)".
                SQL.SQL = @"SELECT " + GetStringPersistableAttributes("RE") + @"
                               FROM REGRAETAPA RE
                               WHERE RE.IDREGRAETAPA IN (" + string.Join(", ", IDsRegraEtapa) + ")";
                return SQL.Open<RegraEtapa>();
            }
        }

        /// <summary>
        /// Unlike GetListRegraEtapa, this returns every step of the rule with no validity, role or
        /// ordering filter.
        /// </summary>
        public List<RegraEtapa> GetListByRegra(long IDRegra)
        {
            using (ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                SQL.SQL = @"SELECT " + GetStringPersistableAttributes("RE") + @"
                               FROM REGRAETAPA RE
                               WHERE RE.IDREGRA = @IDREGRA";
                SQL.ParamByName["IDREGRA"] = IDRegra;
                return SQL.Open<RegraEtapa>();
            }
        }

    }
}
