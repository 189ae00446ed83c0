/*
 * Loads Variedade records by id, by culture, by a list of cultures, by safra, by talhao, and from
 * planting and inspection records. Each method opens a query from Contexto.Util on the DAO's
 * TransactionDB, sets the SQL and named parameters directly or through a private Prepara helper,
 * and runs it. The using block then disposes the query. Several queries join PRODUTO to pick up
 * its DESCRICAO, and some select only the variety id and that description. The Vistoria pair
 * repeats its SQL inline in both versions, so a change must be made in each.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class VariedadeDAO : AbstractDAO<Variedade>
    {
        public VariedadeDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        /// <summary>
        /// Delegates to the base GetGeneric with the primary key. No active filter is applied here.
        /// </summary>
        public Variedade Get(long IDVariedade)
        {
            return GetGeneric(IDVariedade);
        }

        public async Task<Variedade> GetAsync(long IDVariedade)
        {
            return await GetGenericAsync(IDVariedade);
        }

        private void PreparaSQLGet(ISQLQuery oSQL, long? IDCultura = null)
        {
            string sSQL = @"SELECT " + GetStringPersistableAttributes(null) + @"
                            FROM VARIEDADE
                            WHERE ATIVO = 1";
            if (IDCultura != null)
            {
                sSQL += " AND IDCULTURA = @IDCULTURA ";
                oSQL.ParamByName["IDCULTURA"] = IDCultura;
            }
            sSQL += " ORDER BY PADRAO DESC, IDVARIEDADE ASC ";

            oSQL.SQL = sSQL;
        }

        /// <summary>
        /// Selects only the variety id and the product description, with DISTINCT so that a variety
        /// planted in several records appears once. Only TIPO = 1 rows count. Passing -1 as
        /// IDTalhaoFisico makes the OR true and drops the field filter, while safra and vinculo
        /// always filter. The inner join to ATENDIMENTO drops plantings without a matching record.
        /// </summary>
        private void PreparaSQLGetVariedadesPorPlantio(ISQLQuery oSQL, long IDTalhaoFisico, long IDSafra, long IDVinculoImobiliario)
        {
            string sSQL = @"SELECT DISTINCT 
                                    P.IDVARIEDADE,
                                    PROD.DESCRICAO 
                                        FROM PLANTIOCOLHEITA P 
                                        INNER JOIN ATENDIMENTO A ON P.IDATENDIMENTO = A.IDATENDIMENTO 
                                        INNER JOIN VARIEDADE VAR ON P.IDVARIEDADE = VAR.IDVARIEDADE
                                        INNER JOIN PRODUTO PROD ON VAR.IDPRODUTO = PROD.IDPRODUTO
                                    WHERE P.TIPO = 1 AND (P.IDTALHAOFISICO = @IDTALHAOFISICO OR @IDTALHAOFISICO = -1) 
                                                     AND P.IDSAFRA = @IDSAFRA 
                                                     AND P.IDVINCULOIMOBILIARIO = @IDVINCULOIMOBILIARIO";

            oSQL.ParamByName["IDTALHAOFISICO"] = IDTalhaoFisico;
            oSQL.ParamByName["IDSAFRA"] = IDSafra;
            oSQL.ParamByName["IDVINCULOIMOBILIARIO"] = IDVinculoImobiliario;

            oSQL.SQL = sSQL;
        }

        /// <summary>
        /// The ids are joined into the text rather than bound, giving for example IN(2,5) for the
        /// list 2 and 5. Because they are longs, only digits and minus signs enter the SQL. Unlike
        /// PreparaSQLGet, this query has no ATIVO filter.
        /// </summary>
        private void PreparaSQLGetListByListIDCultura(ISQLQuery oSQL, List<long> ListIDCultura)
        {
            string sSQL = @"SELECT " + GetStringPersistableAttributes(null) + @"
                              FROM VARIEDADE
                              WHERE IDCULTURA IN(" + string.Join(",", ListIDCultura) + @")
                              ORDER BY PADRAO DESC, IDVARIEDADE ASC";

            oSQL.SQL = sSQL;
        }

        public List<Variedade> GetListPorCultura(long IDCultura)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(oSQL, IDCultura);
                return oSQL.Open<Variedade>();
            }
        }

        public List<Variedade> GetListByListIDCultura(List<long> ListIDCultura)
        {
            // An empty list returns early with an empty result, since the IN list would otherwise
            // have no values.
            if (ListIDCultura.Count == 0)
                return new List<Variedade>();
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetListByListIDCultura(oSQL, ListIDCultura);
                return oSQL.Open<Variedade>();
            }
        }

        public async Task<List<Variedade>> GetListPorCulturaAsync(long IDCultura)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(oSQL, IDCultura);
                return await oSQL.OpenAsync<Variedade>();
            }
        }

        /// <summary>
        /// Pass -1 as IDTalhaoFisico to include every field of the safra and vinculo.
        /// </summary>
        public List<Variedade> GetVariedadesPorPlantio(long IDTalhaoFisico, long IDSafra, long IDVinculoImobiliario)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetVariedadesPorPlantio(oSQL, IDTalhaoFisico, IDSafra, IDVinculoImobiliario);
                return oSQL.Open<Variedade>();
            }
        }

        public async Task<List<Variedade>> GetVariedadesPorPlantioAsync(long IDTalhaoFisico, long IDSafra, long IDVinculoImobiliario)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetVariedadesPorPlantio(oSQL, IDTalhaoFisico, IDSafra, IDVinculoImobiliario);
                return await oSQL.OpenAsync<Variedade>();
            }
        }

        /// <summary>
        /// Finds the safra's culture and returns its active varieties. The product must be active
        /// or have a null ATIVO, and its unit of measure must not have the sigla N/A. The old
        /// comma-style joins act as inner joins through the WHERE equalities. Only the id and
        /// description are selected.
        /// </summary>
        public List<Variedade> GetVariedadesPorSafra(long IDSafra)
        {
            using (ISQLQuery oQuery = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oQuery.SQL = @"SELECT VARIEDADE.IDVARIEDADE,
                                                      PRODUTO.DESCRICAO
                                               FROM VARIEDADE,
                                                    PRODUTO,
                                                    UNIDADEDEMEDIDA U,
                                                    SAFRA
                                               WHERE VARIEDADE.ATIVO = 1
                                               	 AND VARIEDADE.IDPRODUTO = PRODUTO.IDPRODUTO
                                                 AND PRODUTO.IDUNIDADEDEMEDIDA = U.IDUNIDADEDEMEDIDA
                                                 AND SAFRA.IDCULTURA = VARIEDADE.IDCULTURA
                                                 AND (PRODUTO.ATIVO = 1
                                                      OR PRODUTO.ATIVO IS NULL)
                                                 AND U.SIGLA <> 'N/A'
                                                 AND SAFRA.IDSAFRA = @IDSAFRA";
                oQuery.ParamByName["IDSAFRA"] = IDSafra;
                return oQuery.Open<Variedade>();
            }
        }

        /// <summary>
        /// Same filters as the planting query, including -1 for every field, but over VISTORIA and
        /// without DISTINCT. A variety inspected several times therefore appears once per
        /// inspection.
        /// </summary>
        public async Task<List<Variedade>> GetVariedadesPorVistoriaAsync(long IDTalhaoFisico, long IDSafra, long IDVinculoImobiliario)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"SELECT V.IDVARIEDADE,
                                    PROD.DESCRICAO 
                                        FROM VISTORIA V 
                                        INNER JOIN ATENDIMENTO A ON V.IDATENDIMENTO = A.IDATENDIMENTO 
                                        INNER JOIN VARIEDADE VAR ON V.IDVARIEDADE = VAR.IDVARIEDADE
                                        INNER JOIN PRODUTO PROD ON VAR.IDPRODUTO = PROD.IDPRODUTO
                                    WHERE (V.IDTALHAOFISICO = @IDTALHAOFISICO OR @IDTALHAOFISICO = -1) 
                                                     AND V.IDSAFRA = @IDSAFRA 
                                                     AND V.IDVINCULOIMOBILIARIO = @IDVINCULOIMOBILIARIO";

                oSQL.ParamByName["IDTALHAOFISICO"] = IDTalhaoFisico;
                oSQL.ParamByName["IDVINCULOIMOBILIARIO"] = IDVinculoImobiliario;
                oSQL.ParamByName["IDSAFRA"] = IDSafra;

                return await oSQL.OpenAsync<Variedade>();
            }
        }

        public List<Variedade> GetVariedadesPorVistoria(long IDTalhaoFisico, long IDSafra, long IDVinculoImobiliario)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"SELECT V.IDVARIEDADE,
                                    PROD.DESCRICAO 
                                        FROM VISTORIA V 
                                        INNER JOIN ATENDIMENTO A ON V.IDATENDIMENTO = A.IDATENDIMENTO 
                                        INNER JOIN VARIEDADE VAR ON V.IDVARIEDADE = VAR.IDVARIEDADE
                                        INNER JOIN PRODUTO PROD ON VAR.IDPRODUTO = PROD.IDPRODUTO
                                    WHERE (V.IDTALHAOFISICO = @IDTALHAOFISICO OR @IDTALHAOFISICO = -1) 
                                                     AND V.IDSAFRA = @IDSAFRA 
                                                     AND V.IDVINCULOIMOBILIARIO = @IDVINCULOIMOBILIARIO";

                oSQL.ParamByName["IDTALHAOFISICO"] = IDTalhaoFisico;
                oSQL.ParamByName["IDVINCULOIMOBILIARIO"] = IDVinculoImobiliario;
                oSQL.ParamByName["IDSAFRA"] = IDSafra;

                return oSQL.Open<Variedade>();
            }
        }

        /// <summary>
        /// Returns the variety referenced by the given talhao, plus the product description, or
        /// null when no row matches. The table alias PC refers to TALHAO.
        /// </summary>
        public Variedade GetPorTalhao(long IDTalhao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes(null) + @", 
                                    P.DESCRICAO FROM VARIEDADE 
                                        INNER JOIN PRODUTO P ON VARIEDADE.IDPRODUTO = P.IDPRODUTO
                                        INNER JOIN TALHAO PC ON VARIEDADE.IDVARIEDADE = PC.IDVARIEDADE
                                    WHERE PC.IDTALHAO = @IDTALHAO";

                oSQL.ParamByName["IDTALHAO"] = IDTalhao;

                return oSQL.Open<Variedade>().FirstOrDefault();
            }
        }

        /// <summary>
        /// With ValidaAtivo true, an inactive variety yields null, as does an unknown id. With
        /// false, the row is returned whatever its ATIVO value. The appended filter is one of two
        /// fixed strings, never caller text.
        /// </summary>
        public Variedade GetComDescricao(long IDVariedade, bool ValidaAtivo = true)
        {
            string whereAtivo = string.Empty;
            if (ValidaAtivo)
            {
                whereAtivo = " AND VARIEDADE.ATIVO = 1";
            }

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes(null) + @", 
                                    P.DESCRICAO FROM VARIEDADE 
                                        INNER JOIN PRODUTO P ON VARIEDADE.IDPRODUTO = P.IDPRODUTO
                                    WHERE VARIEDADE.IDVARIEDADE = @IDVARIEDADE
                                    " + whereAtivo;

                oSQL.ParamByName["IDVARIEDADE"] = IDVariedade;

                return oSQL.Open<Variedade>().FirstOrDefault();
            }
        }

        /// <summary>
        /// Same query and rules as GetComDescricao. The first row is taken by
        /// OpenFirstOrDefaultAsync rather than by FirstOrDefault on a list.
        /// </summary>
        public async Task<Variedade> GetComDescricaoAsync(long IDVariedade, bool ValidaAtivo = true)
        {
            string whereAtivo = string.Empty;
            if (ValidaAtivo)
            {
                whereAtivo = " AND VARIEDADE.ATIVO = 1";
            }

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes(null) + @", 
                                    P.DESCRICAO FROM VARIEDADE 
                                        INNER JOIN PRODUTO P ON VARIEDADE.IDPRODUTO = P.IDPRODUTO
                                    WHERE VARIEDADE.IDVARIEDADE = @IDVARIEDADE
                                    " + whereAtivo;

                oSQL.ParamByName["IDVARIEDADE"] = IDVariedade;

                return await oSQL.OpenFirstOrDefaultAsync<Variedade>();
            }
        }
    }
}
