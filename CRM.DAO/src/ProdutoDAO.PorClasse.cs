/*
 * Builds and runs SQL queries that list PRODUTO rows for a product class or set of classes, the
 * current user's grants in USUARIOPRODUTO, price tables, registrants, ICMS configurator links and
 * description text, mapping each result set to Produto. Each method creates its own ISQLQuery in a
 * using block, writes its SQL, binds parameters and calls Open or OpenAsync before the query is
 * disposed. Optional filters are added by joining SQL fragments, ID lists become comma-separated
 * numbers, and search text is bound as a parameter wrapped in % wildcards. Where there is both a
 * sync and an async version, a shared private Prepara method writes the SQL so both run the same
 * text. Branch, user, business group and result limit come from Contexto.Instance and
 * LimitResultados.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CRM.DAO.contexto;
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.entidades;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{

    public partial class ProdutoDAO : AbstractDAO<CRM.Entidades.entidades.Produto>
    {
        /// <summary>
        /// Returns the products the context's user may use at the context's branch, optionally
        /// narrowed to one class, to products with a current configurator evaluation, and to a
        /// description substring.
        /// </summary>
        public async Task<List<Produto>> GetProdutoCampoDemonstrativoAsync(long? IDClasseDeProduto, string q = "", bool SomenteProdutosDoConfigurador = false)
        {
            // This query is created without TransactionDB, unlike most queries in this class.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance())
            {
                // The PRODUTOS CTE unions two sources of grants: products granted directly in
                // USUARIOPRODUTO, and every product linked through PRODUTOCLASSE to a granted,
                // active class. Both keep only grants whose start is on or before today and whose
                // end is today or later, or null. When SomenteProdutosDoConfigurador is true, an
                // inner join keeps only products with an evaluation row in force today, where a
                // null start or end counts as today. WHERE 1 = 1 lets every later filter begin
                // with AND.
                oSQL.SQL = @"WITH PRODUTOS AS (SELECT DISTINCT PRODUTO.IDPRODUTO AS IDPRODUTO, PRODUTO.DESCRICAO AS DESCRICAO, PRODUTO.QUANTIDADEFRACAO, PRODUTO.QUANTIDADEAPRESENTACAO, PRODUTO.IDUNIDADEDEMEDIDA, PC.IDCLASSEDEPRODUTO
		                                          FROM PRODUTO 
                                                  LEFT JOIN PRODUTOCLASSE PC ON PC.IDPRODUTO = PRODUTO.IDPRODUTO
		                                         WHERE PRODUTO.IDPRODUTO IN (SELECT DISTINCT COALESCE(PRODUTO.IDPRODUTO, PC.IDPRODUTO) AS ID 
			                                                       FROM USUARIOPRODUTO VP 
				                                               INNER JOIN USUARIO ON USUARIO.IDUSUARIO = VP.IDUSUARIO
				                                               LEFT JOIN PRODUTO ON PRODUTO.IDPRODUTO = VP.IDPRODUTO
				                                               LEFT JOIN PRODUTOCLASSE PC ON PC.IDCLASSEDEPRODUTO = VP.IDCLASSEDEPRODUTO
				                                               WHERE COALESCE(PRODUTO.ATIVO, 1) <> 0
				                                                 AND VP.DATAINICIOVIGENCIA <= CURRENT_DATE 
				                                                 AND (VP.DATAFIMVIGENCIA >= CURRENT_DATE OR VP.DATAFIMVIGENCIA IS NULL)
				                                                 AND VP.IDFILIAL= @IDFILIAL
				                                                 AND USUARIO.IDUSUARIO = @IDUSUARIO
				                                             UNION
				                                             SELECT DISTINCT PRODUTO.IDPRODUTO AS ID 
					                                       FROM USUARIOPRODUTO TP 
					                                       INNER JOIN USUARIO ON USUARIO.IDUSUARIO = TP.IDUSUARIO
					                                       INNER JOIN CLASSEDEPRODUTO ON CLASSEDEPRODUTO.IDCLASSEDEPRODUTO = TP.IDCLASSEDEPRODUTO 
								                                          AND COALESCE(CLASSEDEPRODUTO.ATIVO, 1) <> 0
					                                       INNER JOIN PRODUTOCLASSE ON CLASSEDEPRODUTO.IDCLASSEDEPRODUTO = PRODUTOCLASSE.IDCLASSEDEPRODUTO
					                                       INNER JOIN PRODUTO ON PRODUTO.IDPRODUTO = PRODUTOCLASSE.IDPRODUTO
					                                       WHERE COALESCE(PRODUTO.ATIVO, 1) <> 0 
					                                         AND TP.DATAINICIOVIGENCIA <= CURRENT_DATE
					                                         AND (TP.DATAFIMVIGENCIA >= CURRENT_DATE OR TP.DATAFIMVIGENCIA IS NULL) 
					                                         AND TP.IDFILIAL= @IDFILIAL
					                                         AND USUARIO.IDUSUARIO = @IDUSUARIO) AND COALESCE(ATIVO, 1) <> 0 )
                              SELECT DISTINCT PRODUTOS.IDPRODUTO, PRODUTOS.DESCRICAO, PRODUTOS.QUANTIDADEFRACAO, PRODUTOS.QUANTIDADEAPRESENTACAO, PRODUTOS.IDUNIDADEDEMEDIDA, PC.IDCLASSEDEPRODUTO
                                FROM PRODUTOS
                              " + (SomenteProdutosDoConfigurador ? @"INNER JOIN CONFIGURADORCAMPODEMONSTRATIVOAVALIACAO AVALIACAO ON PRODUTOS.IDPRODUTO = AVALIACAO.IDPRODUTO
                                                                                                    AND CURRENT_DATE BETWEEN COALESCE(DATE(AVALIACAO.DATAINICIOVIGENCIA), CURRENT_DATE) AND COALESCE(DATE(AVALIACAO.DATAFIMVIGENCIA), CURRENT_DATE)" : "") + @"
                                LEFT JOIN PRODUTOCLASSE PC ON PC.IDPRODUTO = PRODUTOS.IDPRODUTO
                                WHERE 1 = 1 ";
                // A null class skips the filter and returns products of every class.
                if (IDClasseDeProduto != null)
                {
                    // IDClasseDeProduto is a long? that is known to have a value here, so only
                    // digits are written into the SQL text. For example, 12 gives " AND
                    // PC.IDCLASSEDEPRODUTO = 12 ".
                    oSQL.SQL += String.Format(" AND PC.IDCLASSEDEPRODUTO = {0} ", IDClasseDeProduto);
                }

                // This is always appended last, after the optional class filter, because each
                // fragment supplies its own leading AND and spacing.
                oSQL.SQL += "AND UPPER(DESCRICAO) LIKE UPPER(@Q)";
                // C# treats a null q as empty, so a null or empty q becomes "%%". That matches
                // every non-null description. Both sides are uppercased in SQL, so the match
                // ignores case.
                oSQL.ParamByName["Q"] = "%" + q + "%";
                // These two parameters are used in both branches of the CTE, so they must be set
                // for the query to run at all.
                oSQL.ParamByName["IDFILIAL"] = Contexto.Instance.IDFilial;
                oSQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;
                return await oSQL.OpenAsync<CRM.Entidades.entidades.Produto>(false);
            }
        }
        /// <summary>
        /// Lists products of the context's business group, with their class ID, filtered by class
        /// IDs, parent product IDs and description. Any filter with an empty or null input is
        /// dropped, not applied as empty.
        /// </summary>
        public List<CRM.Entidades.entidades.Produto> GetListProdutoByListaIDClasseProduto(List<long> IDsClasseProduto, List<long> IDsProdutosSuperiores, string Busca)
        {

            // Null lists are replaced with empty ones so the Count checks below are enough to
            // decide whether to add each filter.
            if (IDsClasseProduto == null)
                IDsClasseProduto = new List<long>();

            if (IDsProdutosSuperiores == null)
                IDsProdutosSuperiores = new List<long>();

            string filtrosClasseProduto = string.Empty;
            // For example, [3, 7] gives " AND PC.IDCLASSEDEPRODUTO IN (3,7)". The values are
            // longs, so only numbers reach the SQL.
            if (IDsClasseProduto.Count > 0)
                filtrosClasseProduto = $" AND PC.IDCLASSEDEPRODUTO IN ({string.Join(",", IDsClasseProduto)})";

            string filtrosIDsProdutosSuperiores = string.Empty;
            if (IDsProdutosSuperiores.Count > 0)
                filtrosIDsProdutosSuperiores = $" AND P.IDPRODUTOSUPERIOR IN ({string.Join(",", IDsProdutosSuperiores)})";

            string filtroQuantidadeDeResultados = string.Empty;
            // LimitResultados of zero or less means no LIMIT clause. Otherwise, for example, 20
            // gives " LIMIT 20". The fragment is placed last in the SQL template.
            if (LimitResultados > 0)
                filtroQuantidadeDeResultados = String.Format(" LIMIT {0}", LimitResultados);

            string filtroBuscaDescricao = string.Empty;
            // The column is uppercased here, and Busca is uppercased in C# below, so the search
            // ignores case.
            if (!string.IsNullOrEmpty(Busca))
                filtroBuscaDescricao = " AND UPPER(P.DESCRICAO) LIKE @BUSCA";

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance())
            {
                // GetStringPersistableAttributes("P") writes the column list, and
                // PC.IDCLASSEDEPRODUTO is added from the join. The empty fragments leave only
                // whitespace, so the query stays valid when every filter is off.
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("P")}, PC.IDCLASSEDEPRODUTO
                                FROM PRODUTO P
                                JOIN PRODUTOCLASSE PC ON PC.IDPRODUTO = P.IDPRODUTO
                                WHERE P.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
                                {filtrosClasseProduto}
                                {filtrosIDsProdutosSuperiores}
                                {filtroBuscaDescricao}
                                {filtroQuantidadeDeResultados}";

                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
                // BUSCA is bound only when the fragment that uses it was added. For example, "abc"
                // becomes "%ABC%".
                if (!string.IsNullOrEmpty(Busca))
                    oSQL.ParamByName["BUSCA"] = "%" + Busca.ToUpper() + "%";

                return oSQL.Open<CRM.Entidades.entidades.Produto>();
            }
        }
        /// <summary>
        /// Returns the products linked to one class through PRODUTOCLASSE, with the columns given
        /// by GetStringPersistableAttributes. The class ID is bound as a parameter.
        /// </summary>
        public List<CRM.Entidades.entidades.Produto> GetListByClasse(long IDClasseDeProduto)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("P")}
                              FROM PRODUTO P
                              INNER JOIN PRODUTOCLASSE PC ON (P.IDPRODUTO = PC.IDPRODUTO)
                              WHERE PC.IDCLASSEDEPRODUTO = @IDCLASSEDEPRODUTO";

                oSQL.ParamByName["IDCLASSEDEPRODUTO"] = IDClasseDeProduto;

                return oSQL.Open<CRM.Entidades.entidades.Produto>();
            }
        }

        /// <summary>
        /// Takes the class IDs as one comma-separated string, for example "3,7", and returns only
        /// product ID, description and unit abbreviation. An optional description filter ignores
        /// case.
        /// </summary>
        public List<CRM.Entidades.entidades.Produto> GetListByClasses(string IDClasseDeProduto, string ilike = "")
        {
            string filtroIlike = string.Empty;
            // The filter fragment is added only for non-empty text, and the matching ILIKE
            // parameter is bound under the same condition below.
            if (!string.IsNullOrEmpty(ilike))
            {
                filtroIlike = " AND UPPER(P.DESCRICAO) LIKE @ILIKE";
            }

            // Each non-blank, comma-separated piece is trimmed and parsed as a long, so any
            // non-numeric piece throws FormatException. For example " 3, ,7" yields "3,7". Only
            // these parsed numbers, or -1 when there are none, reach the SQL text.
            string listaIDsClasseDeProduto = string.Join(",", (IDClasseDeProduto ?? string.Empty)
                .Split(',')
                .Where(x => !string.IsNullOrWhiteSpace(x))
                .Select(x => long.Parse(x.Trim())));
            if (listaIDsClasseDeProduto.Length == 0)
                listaIDsClasseDeProduto = "-1";

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The unit abbreviation is aliased to SIGLA_UNIDADEDEMEDIDA for mapping onto
                // Produto. The inner join to UNIDADEDEMEDIDA drops products whose unit has no
                // match. DISTINCT collapses rows repeated when a product links to several of the
                // listed classes.
                oSQL.SQL = $@"SELECT DISTINCT P.IDPRODUTO AS IDPRODUTO, P.DESCRICAO AS DESCRICAO, UN.SIGLA AS SIGLA_UNIDADEDEMEDIDA
                              FROM PRODUTO P
                              INNER JOIN PRODUTOCLASSE PC ON (P.IDPRODUTO = PC.IDPRODUTO)
                              INNER JOIN UNIDADEDEMEDIDA UN ON UN.IDUNIDADEDEMEDIDA = P.IDUNIDADEDEMEDIDA
                              WHERE PC.IDCLASSEDEPRODUTO  IN({listaIDsClasseDeProduto})
                              {filtroIlike}";

                // For example, "caixa" becomes "%CAIXA%", which matches the uppercased
                // description.
                if (!string.IsNullOrEmpty(ilike))
                    oSQL.ParamByName["ILIKE"] = "%" + ilike.ToUpper() + "%";

                return oSQL.Open<CRM.Entidades.entidades.Produto>();
            }
        }

        /// <summary>
        /// Returns distinct active products that the given user can use at the given branch and
        /// that have an item, in force today, in one of the given price tables. The price table
        /// itself must also be in force today. The caller passes the user and branch explicitly.
        /// </summary>
        public List<CRM.Entidades.entidades.Produto> GetProdutoByIdUsuarioTabelaPrecoConfiguradorMarketing(List<long> Ids_TabelaPreco, long IDUsuario, long IDFilial)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The first branch takes products granted directly to the user, and the second
                // takes products reached through a granted class in PRODUTOCLASSE. An empty
                // Ids_TabelaPreco list becomes IN (-1), which keeps the SQL valid. A null list
                // throws ArgumentNullException from Any(). GROUP BY 1,3 groups by product ID and
                // user. The outer DISTINCT removes products returned by both branches of the UNION
                // ALL.
                oSQL.SQL = $@"SELECT DISTINCT PRODUTOS.* FROM (
                                SELECT DISTINCT P.IDPRODUTO,
		                                                                        P.DESCRICAO,
		                                                                        UP.IDUSUARIO
		                                                                        FROM PRODUTO P
		                                                                        INNER JOIN USUARIOPRODUTO UP ON UP.IDPRODUTO = P.IDPRODUTO AND CURRENT_DATE BETWEEN UP.DATAINICIOVIGENCIA AND COALESCE(UP.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                                INNER JOIN PVTABELAPRECOITEM PT ON PT.IDPRODUTO = P.IDPRODUTO AND CURRENT_DATE BETWEEN CAST(PT.DATAHORAINICIOVIGENCIA AS DATE) AND COALESCE(CAST(PT.DATAHORAFIMVIGENCIA AS DATE), CURRENT_DATE) 
                                                                                INNER JOIN PVTABELAPRECO PVTP ON PVTP.IDPVTABELAPRECO = PT.IDPVTABELAPRECO AND CURRENT_DATE BETWEEN CAST(PVTP.DATAHORAINICIOVIGENCIA AS DATE) AND CAST(COALESCE(PVTP.DATAHORAFIMVIGENCIA, CURRENT_DATE) AS DATE)
		                                                                        AND PT.IDPVTABELAPRECO IN ({(Ids_TabelaPreco.Any() ? string.Join(",", Ids_TabelaPreco) : "-1")})
		                                                                        WHERE UP.IDUSUARIO = @IDUSUARIO
                                                                                      AND UP.IDFILIAL = @IDFILIAL
                                                                                AND UP.IDFILIAL = {IDFilial} 
		                                                                        AND P.ATIVO = 1
                                                                                GROUP BY 1,3
                                                                             UNION ALL
                                                                                SELECT DISTINCT P.IDPRODUTO,
		                                                                        P.DESCRICAO,
		                                                                        UP.IDUSUARIO
		                                                                        FROM PRODUTO P
		                                                                        INNER JOIN USUARIOPRODUTO  UP  ON CURRENT_DATE BETWEEN UP.DATAINICIOVIGENCIA AND COALESCE(UP.DATAFIMVIGENCIA, CURRENT_DATE)
                                             	                                INNER JOIN PRODUTOCLASSE PC ON PC.IDCLASSEDEPRODUTO = UP.IDCLASSEDEPRODUTO AND PC.IDPRODUTO = P.IDPRODUTO
                                                                                 INNER JOIN PVTABELAPRECOITEM PT ON PT.IDPRODUTO = P.IDPRODUTO AND CURRENT_DATE BETWEEN CAST(PT.DATAHORAINICIOVIGENCIA AS DATE) AND COALESCE(CAST(PT.DATAHORAFIMVIGENCIA AS DATE), CURRENT_DATE) 
                                                                                INNER JOIN PVTABELAPRECO PVTP ON PVTP.IDPVTABELAPRECO = PT.IDPVTABELAPRECO AND CURRENT_DATE BETWEEN CAST(PVTP.DATAHORAINICIOVIGENCIA AS DATE) AND CAST(COALESCE(PVTP.DATAHORAFIMVIGENCIA, CURRENT_DATE) AS DATE)
		                                                                        AND PT.IDPVTABELAPRECO IN ({(Ids_TabelaPreco.Any() ? string.Join(",", Ids_TabelaPreco) : "-1")})
		                                                                        WHERE UP.IDUSUARIO = @IDUSUARIO
                                                                                      AND UP.IDFILIAL = @IDFILIAL
                                                                                AND UP.IDFILIAL = {IDFilial} 
		                                                                        AND P.ATIVO = 1
                                                                                GROUP BY 1,3) AS PRODUTOS
";
                // The branch is both bound here and written into the text as a number, so the two
                // conditions always agree.
                oSQL.ParamByName["IDUSUARIO"] = IDUsuario;
                oSQL.ParamByName["IDFILIAL"] = IDFilial;

                return oSQL.Open<CRM.Entidades.entidades.Produto>();
            }
        }
        /// <summary>
        /// Returns products that have at least one row in CONFIGURADORICMSPRODUTO and whose
        /// description contains the search key, ignoring case.
        /// </summary>
        public List<Produto> GetProdutosComVinculoConfiguradorICMS(string ChaveBusca)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT DISTINCT P.IDPRODUTO,
		                                        P.DESCRICAO
		                            FROM PRODUTO P
                                    INNER JOIN CONFIGURADORICMSPRODUTO CP ON CP.IDPRODUTO = P.IDPRODUTO
                                    WHERE UPPER(P.DESCRICAO) LIKE @CHAVEBUSCA";

                // ChaveBusca must not be null, since ToUpper is called on it. An empty key gives
                // "%%" and lists every linked product with a non-null description.
                oSQL.ParamByName["CHAVEBUSCA"] = "%" + ChaveBusca.ToUpper() + "%";

                return oSQL.Open<Produto>();
            }
        }

        /// <summary>
        /// The sync and async versions share PreparaSQLGetListIDsByIDsRegistrante and differ only
        /// in how the query is opened.
        /// </summary>
        public List<Produto> GetListIDsByIDsRegistrante(List<long> IDsRegistrantes)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListIDsByIDsRegistrante(IDsRegistrantes, oSQL);

                return oSQL.Open<Produto>();
            }
        }

        /// <summary>
        /// This is the async form of GetListIDsByIDsRegistrante and runs the same SQL text.
        /// </summary>
        public async Task<List<Produto>> GetListIDsByIDsRegistranteAsync(List<long> IDsRegistrantes)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListIDsByIDsRegistrante(IDsRegistrantes, oSQL);

                return await oSQL.OpenAsync<Produto>(false);
            }
        }

        /// <summary>
        /// Only writes oSQL.SQL and binds no parameters. The IDs are written into the text as
        /// numbers.
        /// </summary>
        private void PreparaSQLGetListIDsByIDsRegistrante(List<long> IDsRegistrantes, ISQLQuery oSQL)
        {
            // A null or empty list becomes { -1 }, so the IN list is never empty. For example,
            // [10, 20] gives "IN (10,20)".
            if (IDsRegistrantes == null || IDsRegistrantes.Count == 0) IDsRegistrantes = new List<long> { -1 };

            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("P")}
                                FROM PRODUTO P 
                                 WHERE P.IDREGISTRANTE IN ({string.Join(",", IDsRegistrantes)})";
        }

        /// <summary>
        /// Returns active products granted directly to the user at the branch, with grants in force
        /// today, whose description matches ilike. User and branch are written into the text as
        /// numbers.
        /// </summary>
        public List<Produto> GetListProdutosAtivosVigentesParaUsuarioFilial(long IDUsuario, long IDFilial, string ilike = "")
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT DISTINCT {GetStringPersistableAttributes("P")}
		                                        FROM PRODUTO P
		                                        INNER JOIN USUARIOPRODUTO UP ON UP.IDPRODUTO = P.IDPRODUTO AND CURRENT_DATE BETWEEN UP.DATAINICIOVIGENCIA AND COALESCE(UP.DATAFIMVIGENCIA, CURRENT_DATE)
		                                        WHERE UP.IDUSUARIO = {IDUsuario}
	                                        AND UP.IDFILIAL = {IDFilial} 
                                                AND P.DESCRICAO ILIKE @ILIKE
		                                        AND P.ATIVO = 1";
                // The LIMIT must come after the last condition, so it is appended only after the
                // full WHERE clause.
                if (LimitResultados > 0)
                    oSQL.SQL += String.Format(" LIMIT {0}", LimitResultados);

                // With the default empty ilike, the pattern is "%%", which keeps every product
                // with a non-null description.
                oSQL.ParamByName["ILIKE"] = "%" + ilike + "%";

                return oSQL.Open<Produto>();
            }
        }

        /// <summary>
        /// The branch comes from Contexto.Instance, not from a parameter. Without the flag, only
        /// direct product grants count. With it, products reached through the user's class grants
        /// are added.
        /// </summary>
        public List<Produto> GetListProdutosAtivosVigentesParaUsuario(long IDUsuario, bool BuscarAPartirDasClassesDeProdutoDoUsuario = false)
        {
            // This value is read once and written into both SELECTs, so both parts of the UNION
            // use the same branch.
            var IDFilial = Contexto.Instance.IDFilial;
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT DISTINCT P.IDPRODUTO,
		                                        P.DESCRICAO
		                                        FROM PRODUTO P
		                                        INNER JOIN USUARIOPRODUTO UP ON UP.IDPRODUTO = P.IDPRODUTO AND CURRENT_DATE BETWEEN UP.DATAINICIOVIGENCIA AND COALESCE(UP.DATAFIMVIGENCIA, CURRENT_DATE) AND UP.IDFILIAL = {IDFilial} 
		                                        WHERE UP.IDUSUARIO = {IDUsuario}
		                                        AND P.ATIVO = 1";
                // UNION, not UNION ALL, so a product granted both directly and through a class is
                // returned once.
                if (BuscarAPartirDasClassesDeProdutoDoUsuario)
                {
                    oSQL.SQL += $@"
                                    UNION

                                    SELECT DISTINCT P.IDPRODUTO,
                                    P.DESCRICAO 
                                    FROM USUARIOPRODUTO UP INNER JOIN PRODUTOCLASSE PC ON UP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO AND CURRENT_DATE BETWEEN UP.DATAINICIOVIGENCIA AND COALESCE(UP.DATAFIMVIGENCIA, CURRENT_DATE)AND UP.IDFILIAL = {IDFilial} 
                                    INNER JOIN PRODUTO P ON (P.IDPRODUTO = PC.IDPRODUTO)
                                    WHERE UP.IDUSUARIO = {IDUsuario}
                                    AND P.ATIVO = 1";
                }

                return oSQL.Open<Produto>();
            }
        }

        /// <summary>
        /// Returns at most 50 active products the user can use at the branch, through direct or
        /// class grants in force today, whose description contains Pesquisa. Pesquisa must not be
        /// null, since ToUpper is called on it.
        /// </summary>
        public List<Produto> GetListProdutosSolicitacaoReembolso(long IDUsuario, long IDFilial, string Pesquisa)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // This mirrors the two-branch query in
                // GetProdutoByIdUsuarioTabelaPrecoConfiguradorMarketing, without the price-table
                // joins. Here the description filter and LIMIT 50 are applied outside, after the
                // outer DISTINCT has merged both branches.
                oSQL.SQL = $@"SELECT DISTINCT PRODUTOS.* FROM (
                                SELECT DISTINCT P.IDPRODUTO,
						                        P.DESCRICAO,
						                        UP.IDUSUARIO
						                        FROM PRODUTO P
					                        INNER JOIN USUARIOPRODUTO UP ON UP.IDPRODUTO = P.IDPRODUTO AND CURRENT_DATE BETWEEN UP.DATAINICIOVIGENCIA AND COALESCE(UP.DATAFIMVIGENCIA, CURRENT_DATE)
						                        WHERE UP.IDUSUARIO = {IDUsuario}
						                            AND UP.IDFILIAL = {IDFilial} 
						                        AND P.ATIVO = 1
					                        GROUP BY 1,3
				                             UNION ALL
					                        SELECT DISTINCT P.IDPRODUTO,
						                        P.DESCRICAO,
						                        UP.IDUSUARIO
						                        FROM PRODUTO P
						                    INNER JOIN USUARIOPRODUTO  UP  ON CURRENT_DATE BETWEEN UP.DATAINICIOVIGENCIA AND COALESCE(UP.DATAFIMVIGENCIA, CURRENT_DATE)
					                        INNER JOIN PRODUTOCLASSE PC ON PC.IDCLASSEDEPRODUTO = UP.IDCLASSEDEPRODUTO AND PC.IDPRODUTO = P.IDPRODUTO
						                        WHERE UP.IDUSUARIO = {IDUsuario}
					                              AND UP.IDFILIAL = {IDFilial}
						                        AND P.ATIVO = 1
					                        GROUP BY 1,3) AS PRODUTOS
                                            WHERE UPPER(DESCRICAO) ILIKE @PESQUISA
                                            LIMIT 50";
                // ILIKE already ignores case. Uppercasing both the column and the pattern leaves
                // the result the same.
                oSQL.ParamByName["PESQUISA"] = "%" + Pesquisa.ToUpper() + "%";
                return oSQL.Open<Produto>();
            }
        }

        /// <summary>
        /// Returns machinery products (MAQUINARIO = 1) of the context's business group whose
        /// description contains Descricao. When a class is given, they are restricted to that class
        /// and the classes GetTodasAsClasseDeProdutoAbaixo returns for nivel and totalNiveis.
        /// </summary>
        public List<Produto> GetProdutosPorNivel(long? IDClasseDeProduto, int nivel, int totalNiveis, string Descricao = "")
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                string sql = "";
                // The two branches differ. With a class, ATIVO is not checked and the class filter
                // is a subquery. Without one, only active products are kept, and the inner join
                // requires at least one PRODUTOCLASSE link.
                if (IDClasseDeProduto.HasValue)
                {
                    List<ClasseDeProduto> classesDeProdutoAbaixo = new ClasseDeProdutoDAO().GetTodasAsClasseDeProdutoAbaixo(IDClasseDeProduto, nivel, totalNiveis);
                    // The given class is added to the list, so its own products are included and
                    // the IN list always has at least one entry. For example, subclasses 4 and 5
                    // of class 2 give "4,5,2".
                    classesDeProdutoAbaixo.Add(new ClasseDeProduto { IDClasseDeProduto = (long)IDClasseDeProduto });
                    string IDClasseDeProdutoListaStr = string.Join(",", classesDeProdutoAbaixo.Select(x => x.IDClasseDeProduto));

                    // Smart contexts get LIKE. Other contexts get ILIKE, the PostgreSQL
                    // case-insensitive form.
                    sql = $@"SELECT {GetStringPersistableAttributes("P")}
                           FROM PRODUTO P
                          WHERE P.MAQUINARIO = 1 
                            AND P.DESCRICAO {(Contexto.Instance.Tipo == TipoContexto.Smart ? "LIKE" : "ILIKE")} @DESCRICAO
                            AND P.IDPRODUTO IN (SELECT IDPRODUTO 
                                                  FROM PRODUTOCLASSE CP
                                                 WHERE CP.IDCLASSEDEPRODUTO IN ({IDClasseDeProdutoListaStr})) 
                            AND P.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL";
                }
                else
                {
                    // DISTINCT collapses rows repeated when a product is linked to several
                    // classes.
                    sql = $@"SELECT DISTINCT
                              {GetStringPersistableAttributes("P")}
                          FROM PRODUTO P 
                          INNER JOIN PRODUTOCLASSE PC ON PC.IDPRODUTO = P.IDPRODUTO
                         WHERE 
                           P.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
                           AND P.MAQUINARIO = 1
                           AND P.ATIVO = 1 
                           AND P.DESCRICAO {(Contexto.Instance.Tipo == TipoContexto.Smart ? "LIKE" : "ILIKE")} @DESCRICAO 
                           ";
                }
                oSQL.SQL = sql;

                // Removing % and _ stops the user's text from acting as wildcards. For example,
                // "50%_A" searches for "%50A%". Descricao must not be null.
                oSQL.ParamByName["DESCRICAO"] = "%" + (Descricao.Replace("%", "").Replace("_", "")) + "%";
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
                return oSQL.Open<Produto>();
            }
        }

        /// <summary>
        /// Delegates the SQL to PreparaSQLGetListProdutoConcorrente, so the sync and async versions
        /// run the same text.
        /// </summary>
        public List<Produto> GetListProdutoConcorrente(long IDFilial, string ilike = "", long? IDEmpresaConcorrente = null)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListProdutoConcorrente(IDFilial, ilike, IDEmpresaConcorrente, oSQL);

                return oSQL.Open<Produto>();
            }
        }

        /// <summary>
        /// This is the async form of GetListProdutoConcorrente and is built by the same Prepara
        /// method.
        /// </summary>
        public async Task<List<Produto>> GetListProdutoConcorrenteAsync(long IDFilial, string ilike = "", long? IDEmpresaConcorrente = null)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListProdutoConcorrente(IDFilial, ilike, IDEmpresaConcorrente, oSQL);

                return await oSQL.OpenAsync<Produto>(false);
            }
        }
    }
}
