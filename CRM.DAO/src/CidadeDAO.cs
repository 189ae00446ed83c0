/*
 * Reads city rows for the data layer. Each public method gets a fresh query object from
 * Contexto.Util, bound to the inherited TransactionDB. It fills in the SQL text and named
 * parameters, opens the query as one Cidade or a list, and the using block disposes it. Sync and
 * async pairs share private Prepara helpers, so both run the same SQL. Text searches use ILIKE or
 * UPPER/LIKE depending on Contexto.Instance.ContextoWeb(), and most add a LIMIT from the
 * constructor's LimitResultados when it is positive.
 */
using CRM.DAO.interfaces;
using CRM.DAO.utils;
using CRM.DAO.utils.Attributes;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Apart from two readonly fields set when it is built, the class holds no state between calls,
    /// so one instance can serve repeated queries. Every query runs against the TransactionDB given
    /// to the base constructor.
    /// </summary>
    public class CidadeDAO : AbstractDAO<Cidade>
    {
        /// <summary>
        /// Row cap for the list searches. Zero or a negative value means no LIMIT clause is added.
        /// It is set only by the constructor and never changes afterwards.
        /// </summary>
        private readonly int LimitResultados;
        /// <summary>
        /// SQL text read through the Descricao key of the attribute on
        /// DCEnums.Procedures.SP_LOCALPORUSUARIO each time an instance is built. It is pasted
        /// verbatim as a derived table in the per-user query, so it must produce an IDLOCAL column.
        /// </summary>
        private readonly string SP_LOCALPORUSUARIO = KeyValueAttribute.GetFirst("Descricao", DCEnums.Procedures.SP_LOCALPORUSUARIO).GetValue<string>();

        /// <summary>
        /// Every argument is optional, so new CidadeDAO() builds an instance with a null
        /// transaction, a null controller and no row cap. How nulls are handled is up to
        /// AbstractDAO.
        /// </summary>
        public CidadeDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0) : base(TransactionDB, Controller)
        {
            this.LimitResultados = LimitResultados;
        }

        /// <summary>
        /// Returns null when no row has that ID, because OpenFirstOrDefault is used. The column
        /// list comes from the entity's persistable attributes through PreparaSQLGet.
        /// </summary>
        public Cidade Get(long IDCidade)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(IDCidade, oSQL);
                return oSQL.OpenFirstOrDefault<Cidade>();
            }
        }

        public List<Cidade> GetListByListIDCidade(List<long> ListIDCidade)
        {
            // An empty list returns at once, because joining zero IDs would give IN(), which is
            // not valid SQL; no query object is created in that case. A null list throws at Count.
            if (ListIDCidade.Count == 0) return new List<Cidade>();
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListByListIDCidade(ListIDCidade, oSQL);
                return oSQL.Open<Cidade>();
            }
        }
        /// <summary>
        /// Async twin of Get. It shares PreparaSQLGet, so both versions select the same columns and
        /// filter on the same parameter.
        /// </summary>
        public async Task<Cidade> GetAsync(long IDCidade)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(IDCidade, oSQL);
                return await oSQL.OpenFirstOrDefaultAsync<Cidade>();
            }
        }
        private void PreparaSQLGet(long IDCidade, interfaces.ISQLQuery oSQL)
        {
            oSQL.SQL =
                 $@"SELECT {GetStringPersistableAttributes("C")}
                            FROM CIDADE C
                           WHERE C.IDCIDADE = @IDCIDADE";

            oSQL.ParamByName["IDCIDADE"] = IDCidade;
        }

        /// <summary>
        /// The IDs go into the SQL text as literals, not parameters. Since they are longs, each one
        /// prints as plain digits; for example [3, 17] becomes IN(3,17). No parameter is bound
        /// here, and repeated IDs still match each row only once.
        /// </summary>
        private void PreparaSQLGetListByListIDCidade(List<long> ListIDCidade, interfaces.ISQLQuery oSQL)
        {
            oSQL.SQL =
                 $@"SELECT {GetStringPersistableAttributes("C")}
                            FROM CIDADE C
                           WHERE C.IDCIDADE IN({(string.Join(",", ListIDCidade))})";
        }

        /// <summary>
        /// Returns the city's ID, code, description, state abbreviation (as UF) and state ID,
        /// joined through UNIDADEFEDERATIVA. string.Format writes the long ID into the text as
        /// digits. The concatenated column reads like 'Campinas - SP'.
        /// </summary>
        public Cidade GetCidadeUF(long IDCidade)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = string.Format(@"
                            SELECT  DISTINCT C.IDCIDADE, 
                                             C.CODIGO, 
                                             C.DESCRICAO, 
                                             UF.SIGLA AS UF,
                                             C.IDUNIDADEFEDERATIVA, 
                                            (C.DESCRICAO || ' - ' || UF.SIGLA) AS DESCRICAO FROM CIDADE C
	                            INNER JOIN UNIDADEFEDERATIVA UF ON UF.IDUNIDADEFEDERATIVA = C.IDUNIDADEFEDERATIVA
	                            WHERE C.IDCIDADE = {0}", IDCidade);

                return oSQL.OpenFirstOrDefault<Cidade>();
            }
        }

        /// <summary>
        /// Follows FILIAL to LOCAL to CIDADE to find the city of the given IDFilial. Only IDs are
        /// selected, so other Cidade fields keep their defaults. Returns null if the filial, its
        /// local or the city is missing, because every join is inner.
        /// </summary>
        public async Task<Cidade> GetCidadeUFPorFilial(long IDFilial)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = 
                @"SELECT C.IDCIDADE,    
                                C.IDCIDADE,
                                C.IDUNIDADEFEDERATIVA  
                                FROM FILIAL F 
                                INNER JOIN LOCAL L ON L.IDLOCAL = F.IDLOCAL 
                                INNER JOIN CIDADE C ON C.IDCIDADE = L.IDCIDADE 
                                WHERE F.IDFILIAL = @IDFILIAL";

                oSQL.ParamByName["IDFILIAL"] = IDFilial;
                return await oSQL.OpenFirstOrDefaultAsync<Cidade>();
            }
        }

        /// <summary>
        /// Sync twin of GetPorIDLocalAsync. Both use the same helper, so both return the same
        /// columns.
        /// </summary>
        public Cidade GetPorIDLocal(long IDLocal)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQGetPorIDLocalAsync(IDLocal, oSQL);
                return oSQL.OpenFirstOrDefault<Cidade>();
            }
        }
        public async Task<Cidade> GetPorIDLocalAsync(long IDLocal)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQGetPorIDLocalAsync(IDLocal, oSQL);
                return await oSQL.OpenFirstOrDefaultAsync<Cidade>();
            }
        }

        /// <summary>
        /// Only sets the text and parameter and runs nothing; GetPorIDLocal and GetPorIDLocalAsync
        /// both call it. The inner join to LOCAL on its IDCIDADE gives the city of that local. It
        /// adds latitude, longitude and a CIDADE column built as description, ' - ', state
        /// abbreviation.
        /// </summary>
        private void PreparaSQGetPorIDLocalAsync(long IDLocal, interfaces.ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT DISTINCT C.IDCIDADE, 
                                             C.CODIGO, 
                                             C.DESCRICAO, 
                                             UF.SIGLA AS UF,
                                             C.IDUNIDADEFEDERATIVA, 
                                             (C.DESCRICAO || ' - ' || UF.SIGLA) AS CIDADE,
                                             C.LATITUDE,
                                             C.LONGITUDE  
                               FROM CIDADE C
                              INNER JOIN UNIDADEFEDERATIVA UF ON UF.IDUNIDADEFEDERATIVA = C.IDUNIDADEFEDERATIVA
                              INNER JOIN LOCAL L ON L.IDCIDADE = C.IDCIDADE 
                              WHERE L.IDLOCAL = @IDLOCAL
                              ORDER BY C.DESCRICAO";

            oSQL.ParamByName["IDLOCAL"] = IDLocal;
        }
        /// <summary>
        /// Same SQL as the local lookup without latitude and longitude, returned as a list. If
        /// IDLocal is null and reaches the database as SQL NULL, L.IDLOCAL = NULL matches nothing
        /// and the list is empty.
        /// </summary>
        public List<Cidade> GetCidadesByLocal(long? IDLocal)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT DISTINCT C.IDCIDADE, 
                                             C.CODIGO, 
                                             C.DESCRICAO, 
                                             UF.SIGLA AS UF,
                                             C.IDUNIDADEFEDERATIVA, 
                                             (C.DESCRICAO || ' - ' || UF.SIGLA) AS CIDADE 
                               FROM CIDADE C
                              INNER JOIN UNIDADEFEDERATIVA UF ON UF.IDUNIDADEFEDERATIVA = C.IDUNIDADEFEDERATIVA
                              INNER JOIN LOCAL L ON L.IDCIDADE = C.IDCIDADE 
                              WHERE L.IDLOCAL = @IDLOCAL
                              ORDER BY C.DESCRICAO";

                oSQL.ParamByName["IDLOCAL"] = IDLocal;

                return oSQL.Open<Cidade>();
            }
        }

        /// <summary>
        /// Sync entry point. It shares PreparaSQLGetListCidadesPorUsuario with the async version,
        /// so both apply the same partner, local and limit filters.
        /// </summary>
        public List<Cidade> GetListCidadesPorUsuario(long? IDParceiro)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListCidadesPorUsuario(oSQL, IDParceiro);
                return oSQL.Open<Cidade>();
            }
        }
        /// <summary>
        /// Async twin of GetListCidadesPorUsuario, built from the same prepared SQL.
        /// </summary>
        public async Task<List<Cidade>> GetListCidadesPorUsuarioAsync(long? IDParceiro)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListCidadesPorUsuario(oSQL, IDParceiro);
                return await oSQL.OpenAsync<Cidade>();
            }
        }
        private void PreparaSQLGetListCidadesPorUsuario(interfaces.ISQLQuery oSQL, long? IDParceiro)
        {
            string limit = "";
            // LIMIT goes after ORDER BY, so it keeps the first rows of the already sorted list.
            if (LimitResultados > 0) { limit = $" LIMIT {LimitResultados}"; }

            string innerParceiro = "";
            // Because this join is inner, only locals whose IDPARCEIRO equals the given partner
            // remain.
            if (IDParceiro != null) { innerParceiro = " INNER JOIN PARCEIRO ON (L.IDPARCEIRO = PARCEIRO.IDPARCEIRO AND PARCEIRO.IDPARCEIRO = @IDPARCEIRO) "; }

            // The inner join with the pasted subquery keeps only locals whose IDLOCAL it returns,
            // and the WHERE clause keeps only active, non-eliminated locals. DISTINCT collapses
            // cities with several such locals into one row. DESCRICAO here already holds the 'city
            // - UF' text, so ORDER BY sorts on that.
            string sql = $@"SELECT DISTINCT C.IDCIDADE AS IDCIDADE,
                                            C.CODIGO AS CODIGO,  
                                            (C.DESCRICAO || ' - ' || UF.SIGLA) AS DESCRICAO, 
                                            UF.SIGLA AS UF,
                                            C.IDUNIDADEFEDERATIVA AS IDUNIDADEFEDERATIVA, 
                                            (C.DESCRICAO || ' - ' || UF.SIGLA) AS CIDADE 
                         	  FROM CIDADE C
                             INNER JOIN UNIDADEFEDERATIVA UF ON UF.IDUNIDADEFEDERATIVA = C.IDUNIDADEFEDERATIVA
                             INNER JOIN LOCAL L ON C.IDCIDADE = L.IDCIDADE 
                             {innerParceiro}
                             INNER JOIN ({SP_LOCALPORUSUARIO}) LOCALPORUSUARIO ON LOCALPORUSUARIO.IDLOCAL = L.IDLOCAL
                             WHERE L.ATIVO = 1 
                               AND L.ELIMINADO = 0 
                             ORDER BY DESCRICAO 
                             {limit}";

            oSQL.SQL = sql;

            // The outer SQL never names @IDUSUARIO, so this binding serves the pasted subquery
            // text. The value comes from the shared Contexto instance, not from a method argument.
            oSQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;
            oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
        }

        /// <summary>
        /// Search over cities that have at least one active, non-eliminated local. It returns at
        /// most 30 rows whatever LimitResultados holds.
        /// </summary>
        public List<Cidade> GetListaCidade(string q)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The web context uses ILIKE, a case-insensitive LIKE. The other branch gets the
                // same effect by uppercasing both the text and the pattern.
                if (Contexto.Instance.ContextoWeb())
                {
                    oSQL.SQL = @"SELECT DISTINCT C.IDCIDADE AS IDCIDADE,
                                            C.CODIGO AS CODIGO,  
                                            (C.DESCRICAO || ' - ' || UF.SIGLA) AS DESCRICAO, 
                                            UF.SIGLA AS UF,
                                            C.IDUNIDADEFEDERATIVA AS IDUNIDADEFEDERATIVA, 
                                            (C.DESCRICAO || ' - ' || UF.SIGLA) AS CIDADE 
                         	  FROM CIDADE C
                             INNER JOIN UNIDADEFEDERATIVA UF ON UF.IDUNIDADEFEDERATIVA = C.IDUNIDADEFEDERATIVA
                             INNER JOIN LOCAL L ON C.IDCIDADE = L.IDCIDADE                              
                             WHERE L.ATIVO = 1 
                               AND L.ELIMINADO = 0 AND (C.DESCRICAO || ' - ' || UF.SIGLA) ILIKE (@Q) ORDER BY DESCRICAO LIMIT 30";
                    // Wraps the term in % so it matches anywhere in the text; for example 'camp'
                    // becomes '%camp%' and matches 'Campinas - SP'. A null q throws here.
                    oSQL.ParamByName["Q"] = "%" + q.ToLower() + "%";
                }
                else
                {
                    oSQL.SQL = @"SELECT DISTINCT C.IDCIDADE AS IDCIDADE,
                                            C.CODIGO AS CODIGO,  
                                            (C.DESCRICAO || ' - ' || UF.SIGLA) AS DESCRICAO, 
                                            UF.SIGLA AS UF,
                                            C.IDUNIDADEFEDERATIVA AS IDUNIDADEFEDERATIVA, 
                                            (C.DESCRICAO || ' - ' || UF.SIGLA) AS CIDADE 
                         	  FROM CIDADE C
                             INNER JOIN UNIDADEFEDERATIVA UF ON UF.IDUNIDADEFEDERATIVA = C.IDUNIDADEFEDERATIVA
                             INNER JOIN LOCAL L ON C.IDCIDADE = L.IDCIDADE                              
                             WHERE L.ATIVO = 1 
                               AND L.ELIMINADO = 0 AND UPPER(C.DESCRICAO || ' - ' || UF.SIGLA) LIKE UPPER(@Q) ORDER BY DESCRICAO LIMIT 30";
                    // The term is uppercased here as well as by UPPER(@Q) in the SQL; either one
                    // alone would make the match case-insensitive.
                    oSQL.ParamByName["Q"] = "%" + q.ToUpper() + "%";
                }

                return oSQL.Open<Cidade>();
            }
        }

        /// <summary>
        /// Searches every city by name. There is no LOCAL join, so cities without any local are
        /// included too.
        /// </summary>
        public List<Cidade> GetList(string q, int? limiteDeResultados = null)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                if (Contexto.Instance.ContextoWeb())
                {
                    oSQL.SQL = @"SELECT DISTINCT C.IDCIDADE AS IDCIDADE,
                                            C.CODIGO AS CODIGO,  
                                            (C.DESCRICAO || ' - ' || UF.SIGLA) AS DESCRICAO, 
                                            UF.SIGLA AS UF,
                                            C.IDUNIDADEFEDERATIVA AS IDUNIDADEFEDERATIVA, 
                                            (C.DESCRICAO || ' - ' || UF.SIGLA) AS CIDADE 
                         	  FROM CIDADE C
                             INNER JOIN UNIDADEFEDERATIVA UF ON UF.IDUNIDADEFEDERATIVA = C.IDUNIDADEFEDERATIVA                           
                             WHERE (C.DESCRICAO || ' - ' || UF.SIGLA) ILIKE (@Q) ORDER BY DESCRICAO";
                    oSQL.ParamByName["Q"] = "%" + q.ToLower() + "%";
                }
                else
                {
                    oSQL.SQL = @"SELECT DISTINCT C.IDCIDADE AS IDCIDADE,
                                            C.CODIGO AS CODIGO,  
                                            (C.DESCRICAO || ' - ' || UF.SIGLA) AS DESCRICAO, 
                                            UF.SIGLA AS UF,
                                            C.IDUNIDADEFEDERATIVA AS IDUNIDADEFEDERATIVA, 
                                            (C.DESCRICAO || ' - ' || UF.SIGLA) AS CIDADE 
                         	  FROM CIDADE C
                             INNER JOIN UNIDADEFEDERATIVA UF ON UF.IDUNIDADEFEDERATIVA = C.IDUNIDADEFEDERATIVA                           
                             WHERE UPPER(C.DESCRICAO || ' - ' || UF.SIGLA) LIKE UPPER(@Q) ORDER BY DESCRICAO";
                    oSQL.ParamByName["Q"] = "%" + q.ToUpper() + "%";
                }

                // If both a per-call limit and LimitResultados are set, only the per-call
                // limit is appended.
                if (limiteDeResultados != null)
                {
                    // limiteDeResultados is written in as it comes. A value of 0 gives LIMIT 0 and
                    // an empty list, while a LimitResultados of 0 means no cap.
                    oSQL.SQL += $" LIMIT {limiteDeResultados}";
                }
                else if (LimitResultados > 0)
                {
                    oSQL.SQL += $" LIMIT {LimitResultados}";
                }

                return oSQL.Open<Cidade>();
            }
        }

        /// <summary>
        /// Same filter as GetListaCidade, but async and without the fixed 30-row cap; any cap comes
        /// only from LimitResultados.
        /// </summary>
        public async Task<List<Cidade>> GetListaCidadeAsync(string q)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                if (Contexto.Instance.ContextoWeb())
                {
                    oSQL.SQL = @"SELECT DISTINCT C.IDCIDADE AS IDCIDADE,
                                            C.CODIGO AS CODIGO,  
                                            (C.DESCRICAO || ' - ' || UF.SIGLA) AS DESCRICAO, 
                                            UF.SIGLA AS UF,
                                            C.IDUNIDADEFEDERATIVA AS IDUNIDADEFEDERATIVA, 
                                            (C.DESCRICAO || ' - ' || UF.SIGLA) AS CIDADE 
                         	  FROM CIDADE C
                             INNER JOIN UNIDADEFEDERATIVA UF ON UF.IDUNIDADEFEDERATIVA = C.IDUNIDADEFEDERATIVA
                             INNER JOIN LOCAL L ON C.IDCIDADE = L.IDCIDADE                              
                             WHERE L.ATIVO = 1 
                               AND L.ELIMINADO = 0 AND (C.DESCRICAO || ' - ' || UF.SIGLA) ILIKE (@Q) ORDER BY DESCRICAO";
                    oSQL.ParamByName["Q"] = "%" + q.ToLower() + "%";
                }
                else
                {
                    oSQL.SQL = @"SELECT DISTINCT C.IDCIDADE AS IDCIDADE,
                                            C.CODIGO AS CODIGO,  
                                            (C.DESCRICAO || ' - ' || UF.SIGLA) AS DESCRICAO, 
                                            UF.SIGLA AS UF,
                                            C.IDUNIDADEFEDERATIVA AS IDUNIDADEFEDERATIVA, 
                                            (C.DESCRICAO || ' - ' || UF.SIGLA) AS CIDADE 
                         	  FROM CIDADE C
                             INNER JOIN UNIDADEFEDERATIVA UF ON UF.IDUNIDADEFEDERATIVA = C.IDUNIDADEFEDERATIVA
                             INNER JOIN LOCAL L ON C.IDCIDADE = L.IDCIDADE                              
                             WHERE L.ATIVO = 1 
                               AND L.ELIMINADO = 0 AND UPPER(C.DESCRICAO || ' - ' || UF.SIGLA) LIKE (@Q) ORDER BY DESCRICAO";
                    // In this branch the SQL uppercases only the column side, so the match depends
                    // on this line uppercasing the term.
                    oSQL.ParamByName["Q"] = "%" + q.ToUpper() + "%";
                }

                if (LimitResultados > 0)
                {
                    oSQL.SQL += $" LIMIT {LimitResultados}";
                }


                return await oSQL.OpenAsync<Cidade>();
            }
        }

        /// <summary>
        /// Unlike GetListaCidadeAsync there is no LOCAL join, so any city whose 'name - UF' text
        /// contains the term is returned.
        /// </summary>
        public async Task<List<Cidade>> GetListaCidadeSeletorLeadAsync(string q)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                if (Contexto.Instance.ContextoWeb())
                {
                    oSQL.SQL = @"SELECT DISTINCT C.IDCIDADE AS IDCIDADE,
                                            C.CODIGO AS CODIGO,  
                                            (C.DESCRICAO || ' - ' || UF.SIGLA) AS DESCRICAO, 
                                            UF.SIGLA AS UF,
                                            C.IDUNIDADEFEDERATIVA AS IDUNIDADEFEDERATIVA, 
                                            (C.DESCRICAO || ' - ' || UF.SIGLA) AS CIDADE 
                         	  FROM CIDADE C
                             INNER JOIN UNIDADEFEDERATIVA UF ON UF.IDUNIDADEFEDERATIVA = C.IDUNIDADEFEDERATIVA
                             WHERE UPPER(C.DESCRICAO || ' - ' || UF.SIGLA) LIKE UPPER(@Q) ORDER BY DESCRICAO";
                    // q?.ToUpper() turns a null term into '%%', which matches every row. The
                    // non-web branch calls q.ToUpper() and throws on null instead.
                    oSQL.ParamByName["Q"] = "%" + q?.ToUpper() + "%";
                }
                else
                {
                    oSQL.SQL = @"SELECT DISTINCT C.IDCIDADE AS IDCIDADE,
                                            C.CODIGO AS CODIGO,  
                                            (C.DESCRICAO || ' - ' || UF.SIGLA) AS DESCRICAO, 
                                            UF.SIGLA AS UF,
                                            C.IDUNIDADEFEDERATIVA AS IDUNIDADEFEDERATIVA, 
                                            (C.DESCRICAO || ' - ' || UF.SIGLA) AS CIDADE 
                         	  FROM CIDADE C
                             INNER JOIN UNIDADEFEDERATIVA UF ON UF.IDUNIDADEFEDERATIVA = C.IDUNIDADEFEDERATIVA
                             WHERE UPPER(C.DESCRICAO || ' - ' || UF.SIGLA) LIKE (@Q) ORDER BY DESCRICAO";
                    // As in the other searches, the non-web SQL leaves @Q as it is, so uppercasing
                    // here is what makes the match case-insensitive.
                    oSQL.ParamByName["Q"] = "%" + q.ToUpper() + "%";
                }

                if (LimitResultados > 0)
                {
                    oSQL.SQL += $" LIMIT {LimitResultados}";
                }


                return await oSQL.OpenAsync<Cidade>();
            }
        }
        /// <summary>
        /// Lists destination cities that have a freight price band, optionally narrowed by
        /// IDRegistrante and IDPVMoeda. The optional filters bind their parameters and build their
        /// AND clauses before either SQL branch is chosen, so both branches paste in the same
        /// clauses.
        /// </summary>
        public async Task<List<Cidade>> GetCidadeDestinoNaFaixaPrecoAsync(string q, long? IDRegistrante = null, long? IDPVMoeda = null)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                string innerRegistrante = string.Empty;

                // Both optional filters are added after the fixed WHERE conditions, which is why
                // each one starts with AND.
                if (IDRegistrante != null)
                {
                    innerRegistrante = " AND FPF.IDREGISTRANTE = @IDREGISTRANTE";
                    oSQL.ParamByName["IDREGISTRANTE"] = IDRegistrante;
                }

                string filtroMoeda = string.Empty;

                if (IDPVMoeda != null)
                {
                    filtroMoeda = " AND TPF.IDPVMOEDA = @IDPVMOEDA ";
                    oSQL.ParamByName["IDPVMOEDA"] = IDPVMoeda;
                }

                if (Contexto.Instance.ContextoWeb())
                {
                    // Only bands and tables whose validity window contains the current time
                    // qualify. A null end date is replaced by CURRENT_TIMESTAMP, so an open-ended
                    // row counts from its start date on. TIPOFRETE is compared with the enum value
                    // cast to int and written in as a literal.
                    oSQL.SQL = $@"SELECT DISTINCT 
	                                C.IDCIDADE AS IDCIDADE,
	                                C.CODIGO AS CPDIGO,
	                                (C.DESCRICAO || '-' || UF.SIGLA) AS DESCRICAO,
	                                UF.SIGLA AS UF,
	                                C.IDUNIDADEFEDERATIVA AS  IDUNIDADEFEDERATIVA,
	                                (C.DESCRICAO || ' - ' || UF.SIGLA) AS CIDADE
                                FROM CIDADE C
	                                INNER JOIN UNIDADEFEDERATIVA UF ON UF.IDUNIDADEFEDERATIVA = C.IDUNIDADEFEDERATIVA
	                                INNER JOIN FAIXAPRECOFRETE FPF ON FPF.IDCIDADEENTREGA = C.IDCIDADE
	                                INNER JOIN TABELAPRECOFRETE TPF ON TPF.IDTABELAPRECOFRETE = FPF.IDTABELAPRECOFRETE
                                WHERE 
	                                UPPER((C.DESCRICAO || ' - ' || UF.SIGLA)) ILIKE (@Q) 
	                                AND TPF.TIPOFRETE = {(int)DCEnums.FaixaPrecoFrete.Tipo.Empresa}
	                                AND CURRENT_TIMESTAMP BETWEEN DATETIME(FPF.DATAINICIOVIGENCIA) AND COALESCE(DATETIME(FPF.DATAFIMVIGENCIA), CURRENT_TIMESTAMP)
	                                AND CURRENT_TIMESTAMP BETWEEN DATETIME(TPF.DATAINICIOVIGENCIA) AND COALESCE(DATETIME(TPF.DATAFIMVIGENCIA), CURRENT_TIMESTAMP)
                                    {innerRegistrante}
                                    {filtroMoeda}
                                ORDER BY DESCRICAO";
                    oSQL.ParamByName["Q"] = "%" + q.ToLower() + "%";
                }
                else
                {
                    // This branch matches either the uppercased or the lowercased text against two
                    // separately bound patterns; for example 'sao' binds '%SAO%' and '%sao%'.
                    oSQL.SQL = $@"SELECT DISTINCT 
	                                C.IDCIDADE AS IDCIDADE,
	                                C.CODIGO AS CPDIGO,
	                                (C.DESCRICAO || '-' || UF.SIGLA) AS DESCRICAO,
	                                UF.SIGLA AS UF,
	                                C.IDUNIDADEFEDERATIVA AS  IDUNIDADEFEDERATIVA,
	                                (C.DESCRICAO || ' - ' || UF.SIGLA) AS CIDADE
                                FROM CIDADE C
	                                INNER JOIN UNIDADEFEDERATIVA UF ON UF.IDUNIDADEFEDERATIVA = C.IDUNIDADEFEDERATIVA
	                                INNER JOIN FAIXAPRECOFRETE FPF ON FPF.IDCIDADEENTREGA = C.IDCIDADE
	                                INNER JOIN TABELAPRECOFRETE TPF ON TPF.IDTABELAPRECOFRETE = FPF.IDTABELAPRECOFRETE
                                WHERE 
	                                (UPPER((C.DESCRICAO || ' - ' || UF.SIGLA)) LIKE @QUPPER OR LOWER((C.DESCRICAO || ' - ' || UF.SIGLA)) LIKE @QLOWER)
	                                AND TPF.TIPOFRETE = {(int)DCEnums.FaixaPrecoFrete.Tipo.Empresa}
	                                AND CURRENT_TIMESTAMP BETWEEN DATETIME(FPF.DATAINICIOVIGENCIA) AND COALESCE(DATETIME(FPF.DATAFIMVIGENCIA), CURRENT_TIMESTAMP)
	                                AND CURRENT_TIMESTAMP BETWEEN DATETIME(TPF.DATAINICIOVIGENCIA) AND COALESCE(DATETIME(TPF.DATAFIMVIGENCIA), CURRENT_TIMESTAMP)
                                    {innerRegistrante}
                                    {filtroMoeda}
                                ORDER BY DESCRICAO";
                    oSQL.ParamByName["QUPPER"] = "%" + q.ToUpper() + "%";
                    oSQL.ParamByName["QLOWER"] = "%" + q.ToLower() + "%";
                }

                // Added after ORDER BY, so the cap applies to the sorted list.
                if (LimitResultados > 0)
                {
                    oSQL.SQL += $" LIMIT {LimitResultados}";
                }

                return await oSQL.OpenAsync<Cidade>();
            }
        }

        /// <summary>The city with the given code (the IBGE code of the municipality).</summary>
        public async Task<Cidade> GetPorCodigoAsync(int Codigo)
        {
            // Returns null when no city has that code. If several rows share a code, only the
            // first row the query returns is used.
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("C")} FROM CIDADE C WHERE C.CODIGO = @CODIGO";
                oSQL.ParamByName["CODIGO"] = Codigo;
                return await oSQL.OpenFirstOrDefaultAsync<Cidade>();
            }
        }
    }
}
