/*
 * Reads and updates opportunity records and their related data (products, funnels, funnel stages,
 * involved users, thermometer configurations) by writing SQL text with ILIKE and || string
 * operators, then mapping the rows onto entity and container types. Every method builds a fresh
 * ISQLQuery from the shared TransactionDB held by the base DAO, sets SQL and parameters, and then
 * opens or executes it inside a using scope. Several sync/async pairs share one private Prepara
 * method, so a query change there reaches both versions. Other pairs repeat the same SQL text, and
 * each copy must be edited separately.
 */
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    /// <summary>
    /// DAO for Oportunidade that adds custom queries on top of the generic members of AbstractDAO,
    /// such as GetGeneric and GetStringPersistableAttributes.
    /// </summary>
    public class OportuniadeDAO : AbstractDAO<Oportunidade>
    {
        /// <summary>
        /// Both arguments are optional and go unchanged to the base constructor, which keeps the
        /// TransactionDB that every query below is created on.
        /// </summary>
        public OportuniadeDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {

        }

        /// <summary>
        /// Loads one opportunity by key through the base GetGeneric; the parameter named IDPVMoeda
        /// is passed as that key.
        /// </summary>
        public Oportunidade Get(long IDPVMoeda)
        {
            return GetGeneric(IDPVMoeda);
        }

        /// <summary>
        /// Returns the opportunities whose IDOPORTUNIDADE is in the given list, with the column
        /// list supplied by the base class.
        /// </summary>
        public async Task<List<Oportunidade>> GetListByIdsAsync(List<long> IDsOportunidades)
        {
            // The query is disposed when the using block ends, which happens only after the
            // awaited OpenAsync has completed.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance((TransactionDB), true))
            {
                // The ids are joined into the IN list as text: for example, [5, 9, 12] becomes "IN
                // (5,9,12)". An empty list yields "IN ()", and a null list makes string.Join throw
                // ArgumentNullException.
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes() + " FROM OPORTUNIDADE WHERE IDOPORTUNIDADE IN (" + string.Join(",", IDsOportunidades) + ")";
                return await oSQL.OpenAsync<Oportunidade>();
            }
        }

        /// <summary>
        /// Searches a partner's opportunities whose code or description contains q. Rows with
        /// SITUACAO 2 or 3 are left out, and the results are sorted by SITUACAO.
        /// </summary>
        public List<Oportunidade> BuscaOportunidadePorParceiro(long IDParceiro, string q)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance((TransactionDB), true))
            {
                // DESCRICAO comes back as "CODIGO - DESCRICAO", while the filter still matches on
                // the raw A.DESCRICAO column. The INNER JOINs drop any opportunity whose stage or
                // funnel row is missing. The LEFT JOINs keep rows that have no partner, contact,
                // user, location or reason. GRAUDEINFLUENCIA is reached through the contact, so it
                // is null when there is no contact.
                oSQL.SQL =
                   @"SELECT A.IDOPORTUNIDADE,
                                    A.CODIGO,
                                    A.IDPARCEIRO,
                                    A.IDCONTATO,
                                    A.IDOPORTUNIDADE_FUNIL_ETAPA,
                                    A.CODIGO || ' - ' || A.DESCRICAO AS DESCRICAO,
                                    A.VALOR,
                                    A.DATAHORA,
                                    A.DATAFECHAMENTOESPERADA,
                                    A.SITUACAO,
                                    A.IDUSUARIO,
                                    A.PERC_PROBABILIDADE_FECHAMENTO,
                                    A.IDLOCAL,
                                    A.IDOPORTUNIDADE_MOTIVO,
                                    A.DESCRICAOMOTIVONAOFECHAMENTO,
                                    B.IDOPORTUNIDADE_FUNIL,
                                    B.NOME AS ETAPA,
                                    C.NOME AS PARCEIRO,
                                    D.NOME AS CONTATO,
                                    E.NOME AS USUARIO,
                                    F.DESCRICAO AS LOCAL,
                                    G.DESCRICAO AS MOTIVO,
                                    H.DESCRICAO AS GRAUDEINFLUENCIA,
                                    OF.NOME AS FUNIL
                               FROM OPORTUNIDADE A
                              INNER JOIN OPORTUNIDADE_FUNIL_ETAPA B USING(IDOPORTUNIDADE_FUNIL_ETAPA)
                              INNER JOIN OPORTUNIDADE_FUNIL OF ON B.IDOPORTUNIDADE_FUNIL = OF.IDOPORTUNIDADE_FUNIL
                               LEFT JOIN PARCEIRO C USING(IDPARCEIRO)
                               LEFT JOIN CONTATO D ON D.IDCONTATO = A.IDCONTATO
                               LEFT JOIN USUARIO E ON E.IDUSUARIO = A.IDUSUARIO
                               LEFT JOIN LOCAL F ON F.IDLOCAL = A.IDLOCAL
                               LEFT JOIN OPORTUNIDADE_MOTIVO G USING(IDOPORTUNIDADE_MOTIVO)
                               LEFT JOIN GRAUDEINFLUENCIA H ON H.IDGRAUDEINFLUENCIA = D.IDGRAUDEINFLUENCIA
                              WHERE A.IDPARCEIRO = @IDPARCEIRO
                               AND A.SITUACAO NOT IN(2,3) AND (A.CODIGO ILIKE @Q OR A.DESCRICAO ILIKE @Q) " +
                              "\r\n                              ORDER BY A.SITUACAO";

                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
                // q is wrapped for a case-insensitive substring match: "abc" becomes "%abc%". A
                // null q gives "%%", which matches any non-null code or description. Any % or _
                // typed inside q also acts as a wildcard.
                oSQL.ParamByName["Q"] = "%" + q + "%";

                // Only SITUACAO orders the rows, so opportunities with the same situation come
                // back in no fixed order.
                return oSQL.Open<Oportunidade>();
            }

        }

        /// <summary>
        /// Returns only the IDOPORTUNIDADE and SITUACAO columns of a partner's opportunities with
        /// SITUACAO 0. No other property of the returned objects is read from this query.
        /// </summary>
        public async Task<List<Oportunidade>> BuscaOportunidadeAtivasPorParceiroAsync(long IDParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance((TransactionDB), true))
            {
                oSQL.SQL =
                   @"SELECT A.IDOPORTUNIDADE,
                                    A.SITUACAO                                                                       
                               FROM OPORTUNIDADE A                              
                              WHERE A.IDPARCEIRO = @IDPARCEIRO
                               AND A.SITUACAO = 0";

                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;

                return await oSQL.OpenAsync<Oportunidade>();
            }

        }
        /// <summary>
        /// Lists the opportunities of the current context user (Contexto.Instance.IDUsuario) that
        /// have SITUACAO 2, a non-null DATAOPORTUNIDADEPERDIDA, and a non-closing reason row with
        /// both PRETENDECOMPRARNOFUTURO and PROGRAMARALERTA equal to 1. The SQL is repeated in the
        /// async version.
        /// </summary>
        public List<Oportunidade> GetOportunidadesComAlertaCompraFutura()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance((TransactionDB), true))
            {
                // COALESCE turns null flags and a null situation into 0, so such rows fail the "=
                // 1" and "= 2" tests. Because of the INNER JOIN, an opportunity with several
                // reason rows that pass appears once per row, each with its own TEMPOMES.
                oSQL.SQL =
                   string.Format(
                       @"SELECT 
                                     A.IDOPORTUNIDADE,
                                     A.DATAOPORTUNIDADEPERDIDA,                                     
                                     NF.TEMPOMES
                                  FROM OPORTUNIDADE A 
                                  INNER JOIN oportunidademotivonaofechamento NF USING(IDOPORTUNIDADE)
                                 WHERE A.IDUSUARIO = {0}
                                   AND (COALESCE(A.SITUACAO, 0) = 2 )
                                   AND (COALESCE(NF.PRETENDECOMPRARNOFUTURO, 0) = 1 )
                                   AND (COALESCE(NF.PROGRAMARALERTA, 0) = 1 )
                                   AND A.DATAOPORTUNIDADEPERDIDA IS NOT NULL"
                       , Contexto.Instance.IDUsuario);

                return oSQL.Open<Oportunidade>();
            }
        }

        /// <summary>
        /// Async copy of GetOportunidadesComAlertaCompraFutura with the same SQL text, which must
        /// be kept in step with it by hand.
        /// </summary>
        public async Task<List<Oportunidade>> GetOportunidadesComAlertaCompraFuturaAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance((TransactionDB), true))
            {
                oSQL.SQL =
                   string.Format(
                       @"SELECT 
                                     A.IDOPORTUNIDADE,
                                     A.DATAOPORTUNIDADEPERDIDA,                                     
                                     NF.TEMPOMES
                                  FROM OPORTUNIDADE A 
                                  INNER JOIN oportunidademotivonaofechamento NF USING(IDOPORTUNIDADE)
                                 WHERE A.IDUSUARIO = {0}
                                   AND (COALESCE(A.SITUACAO, 0) = 2 )
                                   AND (COALESCE(NF.PRETENDECOMPRARNOFUTURO, 0) = 1 )
                                   AND (COALESCE(NF.PROGRAMARALERTA, 0) = 1 )
                                   AND A.DATAOPORTUNIDADEPERDIDA IS NOT NULL"
                       , Contexto.Instance.IDUsuario);

                return await oSQL.OpenAsync<Oportunidade>();
            }
        }

        /// <summary>
        /// Reports whether any opportunity points to the given thermometer id.
        /// </summary>
        public bool ExisteOportunidadeComTermometro(long IDTermometro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance((TransactionDB), true))
            {
                oSQL.SQL =
                   @"SELECT COUNT(A.IDOPORTUNIDADE)
                               FROM OPORTUNIDADE A                              
                              WHERE A.IDOPORTUNIDADETERMOMETRO = @IDOPORTUNIDADETERMOMETRO";

                oSQL.ParamByName["IDOPORTUNIDADETERMOMETRO"] = IDTermometro;

                // COUNT always returns one row, so the result is true only when at least one
                // opportunity matches. If no row were read, the default 0 would also give false.
                return oSQL.OpenFirstOrDefault<int>() > 0;
            }
        }

        /// <summary>
        /// Loads an opportunity's products as OportunidadeProduto; the SQL and parameter come from
        /// PreparaSQLGetProdutosOportunidade.
        /// </summary>
        public List<OportunidadeProduto> GetProdutosOportunidade(long IDOportunidade)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance((TransactionDB), true))
            {
                PreparaSQLGetProdutosOportunidade(IDOportunidade, oSQL);

                return oSQL.Open<OportunidadeProduto>();
            }
        }

        /// <summary>
        /// Async counterpart of GetProdutosOportunidade, built on the same prepared SQL.
        /// </summary>
        public async Task<List<OportunidadeProduto>> GetProdutosOportunidadeAsync(long IDOportunidade)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance((TransactionDB), true))
            {
                PreparaSQLGetProdutosOportunidade(IDOportunidade, oSQL);

                return await oSQL.OpenAsync<OportunidadeProduto>();
            }
        }

        /// <summary>
        /// Only sets the SQL and the IDOPORTUNIDADE parameter on the caller's query; the caller
        /// opens it and owns its disposal.
        /// </summary>
        private void PreparaSQLGetProdutosOportunidade(long IDOportunidade, ISQLQuery oSQL)
        {
            // The row id is read as IDPRODUTOOPORTUNIDADE for OportunidadeProduto, while the
            // Oportunidade_Produto queries below keep IDOPORTUNIDADE_PRODUTO. TOTAL is computed
            // per row: VALOR 12.50 × QUANTIDADE 4 gives 50.00. Items whose product row is missing
            // are dropped by the INNER JOIN; price table and unit stay null when those rows are
            // absent.
            oSQL.SQL =
                    @"SELECT DISTINCT A.IDOPORTUNIDADE_PRODUTO AS IDPRODUTOOPORTUNIDADE,
                                             A.IDOPORTUNIDADE,
                                             A.IDPRODUTO,
                                             A.IDTABELADEPRECO,
                                             A.QUANTIDADE,
                                             A.VALOR,
                                             B.DESCRICAO AS NOMEPRODUTO,
                                             B.CODIGO,
                                             C.SIGLA,
                                             TP.DESCRICAO AS TABELADEPRECO,
                                             (A.VALOR * A.QUANTIDADE) AS TOTAL
                               FROM OPORTUNIDADE_PRODUTO A
                              INNER JOIN PRODUTO B USING(IDPRODUTO)
                               LEFT JOIN TABELADEPRECO TP ON (A.IDTABELADEPRECO = TP.IDTABELADEPRECO)
                               LEFT JOIN UNIDADEDEMEDIDA C USING(IDUNIDADEDEMEDIDA)
                              WHERE A.IDOPORTUNIDADE = @IDOPORTUNIDADE";

            oSQL.ParamByName["IDOPORTUNIDADE"] = IDOportunidade;
        }

        /// <summary>
        /// Same product query as PreparaSQLGetProdutosOportunidade, except that it keeps the
        /// IDOPORTUNIDADE_PRODUTO column name and maps the rows onto Oportunidade_Produto.
        /// </summary>
        public List<Oportunidade_Produto> GetOportunidadeProdutos(long IDOportunidade)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance((TransactionDB), true))
            {
                oSQL.SQL =
                   @"SELECT DISTINCT A.IDOPORTUNIDADE_PRODUTO,
                                             A.IDOPORTUNIDADE,
                                             A.IDPRODUTO,
                                             A.IDTABELADEPRECO,
                                             A.QUANTIDADE,
                                             A.VALOR,
                                             B.DESCRICAO AS NOMEPRODUTO,
                                             B.CODIGO,
                                             C.SIGLA,
                                             TP.DESCRICAO AS TABELADEPRECO,
                                             (A.VALOR * A.QUANTIDADE) AS TOTAL
                               FROM OPORTUNIDADE_PRODUTO A
                              INNER JOIN PRODUTO B USING(IDPRODUTO)
                               LEFT JOIN TABELADEPRECO TP ON (A.IDTABELADEPRECO = TP.IDTABELADEPRECO)
                               LEFT JOIN UNIDADEDEMEDIDA C USING(IDUNIDADEDEMEDIDA)
                              WHERE A.IDOPORTUNIDADE = @IDOPORTUNIDADE";

                oSQL.ParamByName["IDOPORTUNIDADE"] = IDOportunidade;

                return oSQL.Open<Oportunidade_Produto>();
            }
        }

        /// <summary>
        /// Returns the funnels available to the current context user, sorted by name.
        /// </summary>
        public List<OportunidadeFunil> GetFunisByUsuarioContexto()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // The first branch takes funnels linked to an active business area of the user
                // whose link is in force today; a null FIMVIGENCIA is replaced by CURRENT_DATE, so
                // the link is open-ended. The second branch adds funnels with no business-area
                // link at all. UNION removes rows found by both branches, and ORDER BY NOME sorts
                // the combined result.
                oSQL.SQL = string.Format(@"
                    SELECT DISTINCT O_F.IDOPORTUNIDADE_FUNIL, O_F.NOME
                    FROM OPORTUNIDADE_FUNIL O_F
                    INNER JOIN FUNILAREADENEGOCIO FA ON FA.IDOPORTUNIDADE_FUNIL = O_F.IDOPORTUNIDADE_FUNIL 
                    INNER JOIN AREADENEGOCIO AN ON AN.IDAREADENEGOCIO = FA.IDAREADENEGOCIO 
					INNER JOIN USUARIOAREADENEGOCIO UAN ON UAN.IDAREADENEGOCIO = AN.IDAREADENEGOCIO
                    WHERE CURRENT_DATE BETWEEN FA.INICIOVIGENCIA AND COALESCE(FA.FIMVIGENCIA, CURRENT_DATE)
					AND UAN.IDUSUARIO IN ({0}) 
					AND AN.ATIVO = 1

                    UNION

                    SELECT DISTINCT O_F.IDOPORTUNIDADE_FUNIL, O_F.NOME
                    FROM OPORTUNIDADE_FUNIL O_F
                    WHERE O_F.IDOPORTUNIDADE_FUNIL NOT IN (SELECT IDOPORTUNIDADE_FUNIL FROM FUNILAREADENEGOCIO FA)
                    ORDER BY NOME
                    ", Contexto.Instance.IDUsuario);
                return oSQL.Open<OportunidadeFunil>();
            }
        }

        /// <summary>
        /// Lists the stages of one funnel. Each stage carries COUNT_OP, the number of its
        /// opportunities with SITUACAO 0.
        /// </summary>
        public List<OportunidadeFunilEtapa> GetEtapasByIdFunil(long IDFunil)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // The SITUACAO = 0 test sits in the LEFT JOIN condition, so stages without such
                // opportunities still appear with COUNT_OP 0. Moving it into WHERE would drop
                // those stages. Example: a stage with three opportunities, one of them at
                // situation 0, gets COUNT_OP 1. GROUP BY 1,2,3,4 groups by the first four selected
                // columns. There is no ORDER BY, so ORDEM is returned but not applied.
                oSQL.SQL = string.Format(@"SELECT OPFE.IDOPORTUNIDADE_FUNIL_ETAPA, OPFE.IDOPORTUNIDADE_FUNIL AS IDOPORTUNIDADEFUNIL, OPFE.NOME, OPFE.ORDEM,
					COUNT(OP.IDOPORTUNIDADE) AS COUNT_OP 
					FROM OPORTUNIDADE_FUNIL_ETAPA OPFE
                    LEFT JOIN OPORTUNIDADE OP ON OP.IDOPORTUNIDADE_FUNIL_ETAPA = OPFE.IDOPORTUNIDADE_FUNIL_ETAPA AND OP.SITUACAO = 0
                    WHERE OPFE.IDOPORTUNIDADE_FUNIL IN ({0})
					GROUP BY 1,2,3,4  ", IDFunil);

                return oSQL.Open<OportunidadeFunilEtapa>();
            }
        }

        /// <summary>
        /// Counts a stage's opportunities with SITUACAO 0 and sums VALOR × CAMBIO over them.
        /// Example: VALOR 100 with CAMBIO 1 plus VALOR 50 with CAMBIO 5 gives QTDE 2 and VALOR 350.
        /// With no matching rows, QTDE is 0 and the SUM is NULL. A row with a null VALOR or CAMBIO
        /// is still counted in QTDE but adds nothing to the sum.
        /// </summary>
        public ContainerKPITotalDeOportunidadesAtivasPorEtapa GetDadosDeOportunidadeByEtapa(long IDEtapa)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = string.Format(@"SELECT COUNT(*) AS QTDE, SUM(VALOR * CAMBIO) AS VALOR FROM OPORTUNIDADE WHERE IDOPORTUNIDADE_FUNIL_ETAPA IN ({0}) AND SITUACAO = 0", IDEtapa);

                return oSQL.OpenFirstOrDefault<ContainerKPITotalDeOportunidadesAtivasPorEtapa>();
            }
        }

        /// <summary>
        /// Only the NOME column is selected, so the returned stage object carries just the stage
        /// name.
        /// </summary>
        public OportunidadeFunilEtapa GetNomeEtapa(long IDEtapa)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"SELECT NOME FROM OPORTUNIDADE_FUNIL_ETAPA WHERE IDOPORTUNIDADE_FUNIL_ETAPA = @IDETAPA";

                oSQL.ParamByName["IDETAPA"] = IDEtapa;

                return oSQL.OpenFirstOrDefault<OportunidadeFunilEtapa>();
            }
        }

        /// <summary>
        /// Collects the users involved in an opportunity: authors of history rows with
        /// TIPO_OPERACAO 3, 7 or 0, authors of its notes, and its owner.
        /// </summary>
        public List<Usuario> GetEnvolvidosEmail(long IDOportunidade)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance((TransactionDB), true))
            {
                // UNION removes repeated (IDUSUARIO, NOME, EMAIL) rows, so a user found by several
                // branches is returned once. The same @IDOPORTUNIDADE parameter feeds all three
                // branches.
                oSQL.SQL =
                   @"SELECT OH.IDUSUARIO, U.NOME, U.EMAIL FROM OPORTUNIDADE_HISTORICO OH 
                                                                INNER JOIN USUARIO U ON OH.IDUSUARIO = U.IDUSUARIO
                                                            WHERE IDOPORTUNIDADE = @IDOPORTUNIDADE AND TIPO_OPERACAO IN (3, 7, 0)
                              UNION
                              SELECT OPN.IDUSUARIO, U.NOME, U.EMAIL FROM OPORTUNIDADE_NOTA OPN
				                               INNER JOIN USUARIO U ON OPN.IDUSUARIO = U.IDUSUARIO WHERE IDOPORTUNIDADE = @IDOPORTUNIDADE
                              UNION
                              SELECT U.IDUSUARIO, U.NOME, U.EMAIL FROM OPORTUNIDADE OPN
                                               INNER JOIN USUARIO U ON OPN.IDUSUARIO = U.IDUSUARIO WHERE IDOPORTUNIDADE = @IDOPORTUNIDADE";

                oSQL.ParamByName["IDOPORTUNIDADE"] = IDOportunidade;
                return oSQL.Open<Usuario>();
            }
        }

        /// <summary>
        /// Selects the same columns as PreparaSQLGetProdutosOportunidade, but keeps the column
        /// name IDOPORTUNIDADE_PRODUTO, and maps them into Oportunidade_Produto.
        /// </summary>
        public List<Oportunidade_Produto> GetOportunidadeProdutosDisponivelPVPedido(long IDOportunidade)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance((TransactionDB), true))
            {
                oSQL.SQL =
                   @"SELECT DISTINCT A.IDOPORTUNIDADE_PRODUTO,
                                             A.IDOPORTUNIDADE,
                                             A.IDPRODUTO,
                                             A.IDTABELADEPRECO,
                                             A.QUANTIDADE,
                                             A.VALOR,
                                             B.DESCRICAO AS NOMEPRODUTO,
                                             B.CODIGO,
                                             C.SIGLA,
                                             TP.DESCRICAO AS TABELADEPRECO,
                                             (A.VALOR * A.QUANTIDADE) AS TOTAL
                               FROM OPORTUNIDADE_PRODUTO A
                              INNER JOIN PRODUTO B USING(IDPRODUTO)
                               LEFT JOIN TABELADEPRECO TP ON (A.IDTABELADEPRECO = TP.IDTABELADEPRECO)
                               LEFT JOIN UNIDADEDEMEDIDA C USING(IDUNIDADEDEMEDIDA)
                              WHERE A.IDOPORTUNIDADE = @IDOPORTUNIDADE";

                oSQL.ParamByName["IDOPORTUNIDADE"] = IDOportunidade;

                return oSQL.Open<Oportunidade_Produto>();
            }
        }

        /// <summary>
        /// Returns the opportunities linked to a credit proposal, using the SQL from
        /// PreparaSQLBuscaOportunidadePorPropostaCredito.
        /// </summary>
        public List<Oportunidade> BuscaOportunidadePorPropostaCredito(long IDProposta)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance((TransactionDB), true))
            {
                PreparaSQLBuscaOportunidadePorPropostaCredito(IDProposta, oSQL);
                return oSQL.Open<Oportunidade>();
            }
        }

        /// <summary>
        /// Async counterpart of BuscaOportunidadePorPropostaCredito, built on the same prepared
        /// SQL.
        /// </summary>
        public async Task<List<Oportunidade>> BuscaOportunidadePorPropostaCreditoAsync(long IDProposta)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance((TransactionDB), true))
            {
                PreparaSQLBuscaOportunidadePorPropostaCredito(IDProposta, oSQL);
                return await oSQL.OpenAsync<Oportunidade>();
            }
        }

        /// <summary>
        /// Has the same column list and joins as BuscaOportunidadePorParceiro, but DESCRICAO is not
        /// prefixed with the code. Rows are selected through PROPOSTACREDITOVINCULO rather than by
        /// partner and text. An opportunity linked to the proposal more than once appears once per
        /// link, and rows with SITUACAO 2 or 3 are left out.
        /// </summary>
        private static void PreparaSQLBuscaOportunidadePorPropostaCredito(long IDProposta, ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT A.IDOPORTUNIDADE,
                                    A.CODIGO,
                                    A.IDPARCEIRO,
                                    A.IDCONTATO,
                                    A.IDOPORTUNIDADE_FUNIL_ETAPA,
                                    A.DESCRICAO,
                                    A.VALOR,
                                    A.DATAHORA,
                                    A.DATAFECHAMENTOESPERADA,
                                    A.SITUACAO,
                                    A.IDUSUARIO,
                                    A.PERC_PROBABILIDADE_FECHAMENTO,
                                    A.IDLOCAL,
                                    A.IDOPORTUNIDADE_MOTIVO,
                                    A.DESCRICAOMOTIVONAOFECHAMENTO,
                                    B.IDOPORTUNIDADE_FUNIL,
                                    B.NOME AS ETAPA,
                                    C.NOME AS PARCEIRO,
                                    D.NOME AS CONTATO,
                                    E.NOME AS USUARIO,
                                    F.DESCRICAO AS LOCAL,
                                    G.DESCRICAO AS MOTIVO,
                                    H.DESCRICAO AS GRAUDEINFLUENCIA,
                                    OF.NOME AS FUNIL
                               FROM OPORTUNIDADE A
                                    INNER JOIN OPORTUNIDADE_FUNIL_ETAPA B USING(IDOPORTUNIDADE_FUNIL_ETAPA)
                                    INNER JOIN OPORTUNIDADE_FUNIL OF ON B.IDOPORTUNIDADE_FUNIL = OF.IDOPORTUNIDADE_FUNIL
                                    INNER JOIN PROPOSTACREDITOVINCULO PCV ON PCV.IDOPORTUNIDADE = A.IDOPORTUNIDADE
                                    LEFT JOIN PARCEIRO C USING(IDPARCEIRO)
                                    LEFT JOIN CONTATO D ON D.IDCONTATO = A.IDCONTATO
                                    LEFT JOIN USUARIO E ON E.IDUSUARIO = A.IDUSUARIO
                                    LEFT JOIN LOCAL F ON F.IDLOCAL = A.IDLOCAL
                                    LEFT JOIN OPORTUNIDADE_MOTIVO G USING(IDOPORTUNIDADE_MOTIVO)
                                    LEFT JOIN GRAUDEINFLUENCIA H ON H.IDGRAUDEINFLUENCIA = D.IDGRAUDEINFLUENCIA
                                WHERE 
                                    PCV.IDPROPOSTACREDITO = @IDPROPOSTA
                                    AND A.SITUACAO NOT IN(2,3)
                                ORDER BY A.SITUACAO ";

            oSQL.ParamByName["IDPROPOSTA"] = IDProposta;
        }

        /// <summary>
        /// Reads one opportunity's columns together with its stage's funnel id and stage name,
        /// mapped onto OportunidadeFunilEtapa.
        /// </summary>
        public OportunidadeFunilEtapa GetOportunidadeFunilEtapa(long IDOportunidade)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance((TransactionDB), true))
            {
                // No column is taken from the join with OPORTUNIDADE_FUNIL; it only requires the
                // stage's funnel to exist, otherwise no row is returned.
                oSQL.SQL = @"SELECT A.IDOPORTUNIDADE,
                                    A.CODIGO,
                                    A.IDPARCEIRO,
                                    A.IDCONTATO,
                                    A.IDOPORTUNIDADE_FUNIL_ETAPA,
                                    A.DESCRICAO,
                                    A.VALOR,
                                    A.DATAHORA,
                                    A.DATAFECHAMENTOESPERADA,
                                    A.SITUACAO,
                                    A.IDUSUARIO,
                                    A.PERC_PROBABILIDADE_FECHAMENTO,
                                    A.IDLOCAL,
                                    A.IDOPORTUNIDADE_MOTIVO,
                                    A.DESCRICAOMOTIVONAOFECHAMENTO,
                                    B.IDOPORTUNIDADE_FUNIL,
                                    B.NOME
                               FROM OPORTUNIDADE A
                                    INNER JOIN OPORTUNIDADE_FUNIL_ETAPA B USING(IDOPORTUNIDADE_FUNIL_ETAPA)
                                    INNER JOIN OPORTUNIDADE_FUNIL OF ON B.IDOPORTUNIDADE_FUNIL = OF.IDOPORTUNIDADE_FUNIL
                                WHERE 
                                    A.IDOPORTUNIDADE = @IDOPORTUNIDADE
                                ORDER BY A.SITUACAO ";

                oSQL.ParamByName["IDOPORTUNIDADE"] = IDOportunidade;

                return oSQL.OpenFirstOrDefault<OportunidadeFunilEtapa>();
            }

        }

        /// <summary>
        /// Finds the first thermometer configuration for a funnel and stage pair. Note the argument
        /// order: stage first, then funnel.
        /// </summary>
        public async Task<ConfiguradorGestaoOportunidadesTermometro> GetConfiguradorGestaoOportunidadesTermometroPorIDFunilEEtapaAsync(long IDEtapa, long IDFunil)
        {
            using ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance((TransactionDB), true);
            // {0} is IDFunil and {1} is IDEtapa, the reverse of the parameter order. A call (7, 3)
            // filters on funnel 3 and stage 7. The text is appended with += to whatever SQL the
            // new query already holds.
            oSQL.SQL +=
            string.Format(@"SELECT CGOT.IDCONFIGURADORGESTAOOPORTUNIDADESTERMOMETRO                                   
                                FROM
                                    CONFIGURADORGESTAOOPORTUNIDADESTERMOMETRO CGOT
                                WHERE CGOT.IDOPORTUNIDADE_FUNIL = {0}
                                AND CGOT.IDOPORTUNIDADE_FUNIL_ETAPA = {1}", IDFunil, IDEtapa
                    );
            return await oSQL.OpenFirstOrDefaultAsync<ConfiguradorGestaoOportunidadesTermometro>();
        }

        /// <summary>
        /// Returns a thermometer configuration of the funnel whatever its stage. With several
        /// matches, the lack of an ORDER BY leaves open which one comes first.
        /// </summary>
        public async Task<ConfiguradorGestaoOportunidadesTermometro> GetConfiguradorGestaoOportunidadesTermometroPorIDFunilAsync(long IDFunil)
        {
            using ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance((TransactionDB), true);
            oSQL.SQL +=
            string.Format(@"SELECT CGOT.IDCONFIGURADORGESTAOOPORTUNIDADESTERMOMETRO
                                FROM
                                    CONFIGURADORGESTAOOPORTUNIDADESTERMOMETRO CGOT
                                WHERE CGOT.IDOPORTUNIDADE_FUNIL = {0}", IDFunil
                    );
            return await oSQL.OpenFirstOrDefaultAsync<ConfiguradorGestaoOportunidadesTermometro>();
        }

        /// <summary>
        /// Lists the opportunities owned by the source user in the form, for migration to the
        /// destination user. Each row is flagged 2 when its partner is linked to the destination
        /// user in VIEW_PARCEIROUSUARIO, and 1 otherwise.
        /// </summary>
        public List<ContainerBuscaOportunidadeMigrar> GetListByUsuarioResponsavel(ContainerFormularioBuscaOportunidadesMigrar ContainerFormularioBuscaOportunidadesMigrar,
                                                                                  bool ApenasAtivas = true)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance((TransactionDB), true))
            {
                // The base column list is prefixed with alias "O", so it matches the FROM
                // OPORTUNIDADE O below and the CASE subquery that refers to O.IDPARCEIRO.
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("O") + @",
                                     CASE 
	                                    WHEN 
                                            EXISTS (SELECT IDPARCEIRO 
                                                    FROM VIEW_PARCEIROUSUARIO 
                                                    WHERE IDUSUARIO = @IDUSUARIODESTINO 
                                                    AND IDPARCEIRO = O.IDPARCEIRO)
	                                    THEN 2
	                                    ELSE 1
	                                 END AS PARCEIROVINCULADOAOUSUARIODESTINO
                                FROM OPORTUNIDADE O
                                WHERE O.IDUSUARIO = @IDUSUARIORESPONSAVEL";

                oSQL.ParamByName["IDUSUARIORESPONSAVEL"] = ContainerFormularioBuscaOportunidadesMigrar.IDUsuarioOrigem;
                oSQL.ParamByName["IDUSUARIODESTINO"] = ContainerFormularioBuscaOportunidadesMigrar.IDUsuarioDestino;

                // The filter is appended with AND, so it depends on the SQL already ending in a
                // WHERE clause. When ApenasAtivas is false, opportunities in every situation are
                // returned.
                if (ApenasAtivas)
                {
                    oSQL.SQL += " AND O.SITUACAO = @SITUACAO";
                    oSQL.ParamByName["SITUACAO"] = 0;
                }

                return oSQL.Open<ContainerBuscaOportunidadeMigrar>();
            }
        }

        /// <summary>
        /// Reassigns one opportunity to the destination user inside the DAO's TransactionDB. An id
        /// that matches no row changes nothing, and this code raises no error for it.
        /// </summary>
        public void MigrarOportunidade(long IDOportunidade, long IDUsuarioDestino)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance((TransactionDB), true))
            {
                oSQL.SQL = @"UPDATE OPORTUNIDADE 
                            SET IDUSUARIO = @IDUSUARIODESTINO
                            WHERE IDOPORTUNIDADE = @IDOPORTUNIDADE";

                oSQL.ParamByName["IDOPORTUNIDADE"] = IDOportunidade;
                oSQL.ParamByName["IDUSUARIODESTINO"] = IDUsuarioDestino;
                oSQL.ExecSQL();
            }
        }
    }
}
