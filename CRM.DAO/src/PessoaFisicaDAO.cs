/*
 * Reads PESSOAFISICA rows, and every query opens its own ISQLQuery from Contexto.Util on the
 * inherited TransactionDB, disposing it when done. Get, GetPessoaFisica and GetPessoaAsync all
 * call PrepareSql, which builds one joined SELECT and binds the id, so these three methods return
 * the same columns. GetAsyncPorParceiro runs a near copy of that query that also returns the birth
 * state's abbreviation. GetAsync uses the base class's generic lookup instead. The list method
 * reads several people at once from PESSOAFISICA alone.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;


namespace CRM.DAO.dao
{
    public class PessoaFisicaDAO : AbstractDAO<PessoaFisica>
    {
        public PessoaFisicaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0) : base(TransactionDB, Controller) { }

        /// <summary>
        /// Runs the PrepareSql query synchronously and does the same as GetPessoaFisica.
        /// </summary>
        public PessoaFisica Get(long IDPessoaFisica)
        {
            // The using block disposes the query object even when opening or mapping throws.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PrepareSql(oSQL, IDPessoaFisica);
                return oSQL.OpenFirstOrDefault<PessoaFisica>();
            }

        }
        /// <summary>
        /// Fills a query object the caller already made with the joined single-person SELECT and
        /// binds its one parameter. The caller owns and disposes oSQL and chooses whether to open
        /// it synchronously or asynchronously.
        /// </summary>
        private static void PrepareSql(ISQLQuery oSQL, long IDPessoaFisica)
        {
            // Every join is LEFT, so the person row comes back even when the birth city, country,
            // complementary record, marital status, language, origin type or either carrier is
            // missing, and the matching text columns are then null. Marital status is joined
            // through FC.IDESTADOCIVIL on the complementary table, not through PESSOAFISICA, so
            // ESTADOCIVIL is filled only when a PESSOAFISICACOMPLEMENTAR row exists.
            oSQL.SQL = @"SELECT PF.IDPESSOAFISICA,
                                    PF.SEXO,
                                    PF.PESSOAPOLITICAMENTEEXPOSTA,
                                    PF.CPF,
                                    PF.DATANASCIMENTO,
                                    PF.IDCIDADENASCIMENTO,
                                    CD.DESCRICAO AS CIDADENASCIMENTO,
                                    PF.IDPAISNACIONALIDADE AS IDPAISNACIONALIDADE,
                                    P.NACIONALIDADE AS PAISNACIONALIDADE,
                                    PF.RG,
                 
                                    PF.ORGAOEXPEDIDOR,
                                    PF.DATAEXPEDICAO,
                 
                                    PF.NOMEPAI,
                                    PF.NOMEMAE,
                 
                                    PF.LOCALTRABALHO,
                                    PF.DATAADMISSAOTRABALHO,
                                    PF.FONETRABALHO,
                                    PF.RENDAMENSAL,
                 
                                    PF.EMPREGADOR,
                                    PF.NUMERODEPENDENTES,
                                    
                                    PF.HOBBY,
                                    PF.TIMEFUTEBOL,
                                    PF.OPERADORA,
                                    FC.OPERADORA AS OPERADORACELULAR,

                                    FC.IDPESSOAFISICA AS IDPESSOAFISICACOMPLEMENTAR,
                                    FC.CELULAR AS CELULAR,
                                    FC.DATANASCIMENTOPAI AS DATANASCIMENTOPAI,
                                    FC.DATANASCIMENTOMAE AS DATANASCIMENTOMAE,
                                    FC.IDESTADOCIVIL AS IDESTADOCIVIL,
                                    EC.DESCRICAO AS ESTADOCIVIL,

                                    PF.IDIDIOMA,
                                    PF.IDTIPOORIGEMCLIENTEOPORTUNIDADE,
                                    I.DESCRICAO AS IDIOMA,
                                    TOC.DESCRICAO AS TIPOORIGEMCLIENTEOPORTUNIDADE,
                                    PF.IDOPERADORA,
                                    PF.IDOPERADORACELULAR,
                                    OP.DESCRICAO AS OPERADORA,
                                    OPC.DESCRICAO AS OPERADORACELULAR
                            FROM PESSOAFISICA PF
                            LEFT JOIN CIDADE CD ON CD.IDCIDADE = PF.IDCIDADENASCIMENTO
                            LEFT JOIN PAIS P ON P.IDPAIS = PF.IDPAISNACIONALIDADE
                            LEFT JOIN PESSOAFISICACOMPLEMENTAR FC ON FC.IDPESSOAFISICA = PF.IDPESSOAFISICA
                            LEFT JOIN ESTADOCIVIL EC ON EC.IDESTADOCIVIL = FC.IDESTADOCIVIL
                            LEFT JOIN IDIOMA I ON I.IDIDIOMA = PF.IDIDIOMA
                            LEFT JOIN TIPOORIGEMCLIENTEOPORTUNIDADE TOC ON TOC.IDTIPOORIGEMCLIENTEOPORTUNIDADE = PF.IDTIPOORIGEMCLIENTEOPORTUNIDADE
                            LEFT JOIN OPERADORA OP ON OP.IDOPERADORA = PF.IDOPERADORA
                            LEFT JOIN OPERADORA OPC ON OPC.IDOPERADORA = PF.IDOPERADORACELULAR
                            WHERE PF.IDPESSOAFISICA = @IDPESSOAFISICA";

            // The id is bound by name to @IDPESSOAFISICA, unlike the list method below, which puts
            // its ids into the SQL text.
            oSQL.ParamByName["IDPESSOAFISICA"] = IDPessoaFisica;
        }

        /// <summary>
        /// Unlike the single-person queries, this reads only PESSOAFISICA columns with no joined
        /// descriptions, so lookup text fields stay empty. The ids go into the IN list as text; an
        /// empty list returns an empty result without querying.
        /// </summary>
        public List<PessoaFisica> GetListPessoaFisicaByListIDParceiro(List<long> ListIDPessoaFisica)
        {
            // A null list throws here, before any query is built.
            if (ListIDPessoaFisica.Count == 0)
                return new List<PessoaFisica>();

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The columns come from GetStringPersistableAttributes with no alias, which works
                // because only one table is read. For example, ids 3, 7 and 12 give WHERE
                // IDPESSOAFISICA IN(3,7,12).
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes() + @"
                                FROM PESSOAFISICA                    
                                WHERE IDPESSOAFISICA IN(" + String.Join(",", ListIDPessoaFisica) + ")";

                // There is no ORDER BY, so rows come in database order, not input order. An id
                // with no row is simply absent, and an id repeated in the list still matches its
                // row only once.
                return oSQL.Open<PessoaFisica>();
            }
        }

        /// <summary>
        /// Async counterpart of Get over the same PrepareSql query. The await sits inside the using
        /// block, so the query object is disposed only after the read completes.
        /// </summary>
        public async Task<PessoaFisica> GetPessoaAsync(long IDPessoaFisica)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PrepareSql(oSQL, IDPessoaFisica);
                return await oSQL.OpenFirstOrDefaultAsync<PessoaFisica>(false);
            }
        }

        /// <summary>
        /// Same query and same synchronous read as Get.
        /// </summary>
        public PessoaFisica GetPessoaFisica(long IDPessoaFisica)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PrepareSql(oSQL, IDPessoaFisica);
                return oSQL.OpenFirstOrDefault<PessoaFisica>();
            }
        }

        /// <summary>
        /// Goes through the base class's GetGenericAsync rather than PrepareSql, so it does not run
        /// the joined query the other single-person methods use.
        /// </summary>
        public async Task<PessoaFisica> GetAsync(long IDPessoaFisica)
        {
            return await GetGenericAsync(IDPessoaFisica);
        }

        /// <summary>
        /// The value passed is compared with PF.IDPESSOAFISICA, so it must be the person's own id.
        /// </summary>
        public async Task<PessoaFisica> GetAsyncPorParceiro(long IDPArceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Same columns and joins as PrepareSql, plus UF.SIGLA AS UFNASCIMENTO, reached
                // through the birth city's IDUNIDADEFEDERATIVA. With no birth city,
                // CIDADENASCIMENTO and UFNASCIMENTO are both null. A change to the shared column
                // list has to be made in both queries.
                oSQL.SQL = @"SELECT PF.IDPESSOAFISICA,
                                    PF.SEXO,
                                    PF.PESSOAPOLITICAMENTEEXPOSTA,
                                    PF.CPF,
                                    PF.DATANASCIMENTO,
                                    PF.IDCIDADENASCIMENTO,
                                    CD.DESCRICAO AS CIDADENASCIMENTO,
                                    UF.SIGLA AS UFNASCIMENTO,
                                    PF.IDPAISNACIONALIDADE AS IDPAISNACIONALIDADE,
                                    P.NACIONALIDADE AS PAISNACIONALIDADE,
                                    PF.RG,
                 
                                    PF.ORGAOEXPEDIDOR,
                                    PF.DATAEXPEDICAO,
                 
                                    PF.NOMEPAI,
                                    PF.NOMEMAE,
                 
                                    PF.LOCALTRABALHO,
                                    PF.DATAADMISSAOTRABALHO,
                                    PF.FONETRABALHO,
                                    PF.RENDAMENSAL,
                 
                                    PF.EMPREGADOR,
                                    PF.NUMERODEPENDENTES,
                                    
                                    PF.HOBBY,
                                    PF.TIMEFUTEBOL,
                                    PF.OPERADORA,
                                    FC.OPERADORA AS OPERADORACELULAR,

                                    FC.IDPESSOAFISICA AS IDPESSOAFISICACOMPLEMENTAR,
                                    FC.CELULAR AS CELULAR,
                                    FC.DATANASCIMENTOPAI AS DATANASCIMENTOPAI,
                                    FC.DATANASCIMENTOMAE AS DATANASCIMENTOMAE,
                                    FC.IDESTADOCIVIL AS IDESTADOCIVIL,
                                    EC.DESCRICAO AS ESTADOCIVIL,

                                    PF.IDIDIOMA,
                                    PF.IDTIPOORIGEMCLIENTEOPORTUNIDADE,
                                    I.DESCRICAO AS IDIOMA,
                                    TOC.DESCRICAO AS TIPOORIGEMCLIENTEOPORTUNIDADE,
                                    PF.IDOPERADORA,
                                    PF.IDOPERADORACELULAR,
                                    OP.DESCRICAO AS OPERADORA,
                                    OPC.DESCRICAO AS OPERADORACELULAR
                            FROM PESSOAFISICA PF
                            LEFT JOIN CIDADE CD ON CD.IDCIDADE = PF.IDCIDADENASCIMENTO
                            LEFT JOIN UNIDADEFEDERATIVA UF ON CD.IDUNIDADEFEDERATIVA = UF.IDUNIDADEFEDERATIVA
                            LEFT JOIN PAIS P ON P.IDPAIS = PF.IDPAISNACIONALIDADE
                            LEFT JOIN PESSOAFISICACOMPLEMENTAR FC ON FC.IDPESSOAFISICA = PF.IDPESSOAFISICA
                            LEFT JOIN ESTADOCIVIL EC ON EC.IDESTADOCIVIL = FC.IDESTADOCIVIL
                            LEFT JOIN IDIOMA I ON I.IDIDIOMA = PF.IDIDIOMA
                            LEFT JOIN TIPOORIGEMCLIENTEOPORTUNIDADE TOC ON TOC.IDTIPOORIGEMCLIENTEOPORTUNIDADE = PF.IDTIPOORIGEMCLIENTEOPORTUNIDADE
                            LEFT JOIN OPERADORA OP ON OP.IDOPERADORA = PF.IDOPERADORA
                            LEFT JOIN OPERADORA OPC ON OPC.IDOPERADORA = PF.IDOPERADORACELULAR
                            WHERE PF.IDPESSOAFISICA = @IDPARCEIRO";

                // The name here is IDPARCEIRO, matching @IDPARCEIRO in this query and not
                // PrepareSql's @IDPESSOAFISICA.
                oSQL.ParamByName["IDPARCEIRO"] = IDPArceiro;

                return await oSQL.OpenFirstOrDefaultAsync<PessoaFisica>(false);
            }
        }
    }
}
