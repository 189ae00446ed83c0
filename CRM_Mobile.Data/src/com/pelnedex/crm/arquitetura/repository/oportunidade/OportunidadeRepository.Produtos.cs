/*
 * Reads opportunity product lines, competitor offers and companies, product catalogs and the
 * opportunity card display settings from the local database, using SQLite features such as
 * julianday and the || operator. Each method builds one SQL string with ? placeholders and passes
 * it, with the values in placeholder order, to the inherited Select or SelectAsync. The column
 * aliases decide what each row maps to. The methods share no state and can run in any order. Only
 * the user product lookup reads the MobileContext and ConfiguracaoRepository singletons.
 * Single-record lookups reduce the returned list with FirstOrDefault.
 */
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.contracts.oportunidade;
using com.pelnedex.crm.domain;
using com.pelnedex.crm.domain.oportunidade;
using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace com.pelnedex.crm.arquitetura.repository.oportunidade
{
    public partial class OportunidadeRepository : Repository<Oportunidade>, IOportunidadeRepository
    {
        /// <summary>
        /// Reads the single display configuration for the opportunity card. Any extra rows are
        /// ignored, and FirstOrDefault returns the type's default when the table is empty.
        /// </summary>
        public TipoExibicaoConteudoCaixaOportunidade GetTipoExibicaoConteudoCaixaOportunidade()
        {
            // TITULO, PRIMEIRALINHA and SEGUNDALINHA are renamed with an ID prefix, so the stored
            // values reach the ID-named members rather than same-named text members.
            return this.Select<TipoExibicaoConteudoCaixaOportunidade>(@"SELECT IDTIPOEXIBICAOCONTEUDOCAIXAOPORTUNIDADE,
                                                                          TITULO AS IDTITULO,
                                                                          PRIMEIRALINHA AS IDPRIMEIRALINHA,
                                                                          SEGUNDALINHA AS IDSEGUNDALINHA
                                                                     FROM TIPOEXIBICAOCONTEUDOCAIXAOPORTUNIDADE").FirstOrDefault();
        }

        /// <summary>
        /// Asynchronous twin of the method above, with the same query and aliases. The parentheses
        /// around the await make FirstOrDefault apply to the awaited list rather than to the task.
        /// </summary>
        public async Task<TipoExibicaoConteudoCaixaOportunidade> GetTipoExibicaoConteudoCaixaOportunidadeAsync()
        {
            return (await this.SelectAsync<TipoExibicaoConteudoCaixaOportunidade>(@"SELECT IDTIPOEXIBICAOCONTEUDOCAIXAOPORTUNIDADE,
                                                                                      TITULO AS IDTITULO,
                                                                                      PRIMEIRALINHA AS IDPRIMEIRALINHA,
                                                                                      SEGUNDALINHA AS IDSEGUNDALINHA
                                                                                 FROM TIPOEXIBICAOCONTEUDOCAIXAOPORTUNIDADE")).FirstOrDefault();
        }

        /// <summary>
        /// Totals the product lines of one opportunity per product class as the sum of quantity
        /// times value. A null quantity or value counts as 0, so lines (3, 10) and (1, null) give
        /// 30. Products with no class have a null description and are grouped together under it. A
        /// product linked to two classes adds its total to each class, because the PRODUTOCLASSE
        /// join yields one row per link.
        /// </summary>
        public async Task<List<ClasseProdutoTotal>> GetTotalProdutosPorClasseProdutoAsync(long IDOportunidade)
        {
            // GROUP BY names the output alias CLASSEPRODUTO_DESCRICAO, which SQLite resolves to
            // CP.DESCRICAO. The single ? takes IDOportunidade.
            return await this.SelectAsync<ClasseProdutoTotal>(@"SELECT A.IDOPORTUNIDADE AS IDOPORTUNIDADE,
                                                                  CP.DESCRICAO AS CLASSEPRODUTO_DESCRICAO,
                                                                  SUM(COALESCE(A.QUANTIDADE, 0) * COALESCE(A.VALOR, 0)) AS TOTAL
                                                             FROM OPORTUNIDADE_PRODUTO A
                                                            INNER JOIN PRODUTO P USING(IDPRODUTO)
                                                             LEFT JOIN UNIDADEDEMEDIDA C USING(IDUNIDADEDEMEDIDA)
                                                             LEFT JOIN PRODUTOCLASSE PC ON (PC.IDPRODUTO = P.IDPRODUTO)
                                                             LEFT JOIN CLASSEDEPRODUTO CP ON (CP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO)
                                                            WHERE A.IDOPORTUNIDADE = ?
                                                            GROUP BY CLASSEPRODUTO_DESCRICAO, IDOPORTUNIDADE", IDOportunidade, "");
        }

        /// <summary>
        /// Lists the card formatting rules. Each activity field comes back twice: the raw code
        /// under the ID alias, and a text label under the original column name. For example,
        /// ATIVIDADEFUTURA 3 gives IDATIVIDADEFUTURA 3 and the label 'Dentro da Faixa'. A code
        /// outside 1 to 4 matches no WHEN branch and gives a null label.
        /// </summary>
        public List<TipoFormatacaoCaixaOportunidade> GetTiposFormatacaoCaixaOportunidade()
        {
            // Inside the CASE expressions, ATIVIDADEFUTURA and ATIVIDADEREALIZADA still refer to
            // the table columns, not to the output aliases of the same name, so each label is
            // computed from the stored code.
            return this.Select<TipoFormatacaoCaixaOportunidade>(@"SELECT IDTIPOFORMATACAOCAIXAOPORTUNIDADE,
                                                                    COR,
                                                                    ICONE,
                                                                    ATIVIDADEFUTURA AS IDATIVIDADEFUTURA,
                                                                    CASE
                                                                      WHEN ATIVIDADEFUTURA = 1 THEN 'Nao Planejada'
                                                                      WHEN ATIVIDADEFUTURA = 2 THEN 'Fora da Faixa'
                                                                      WHEN ATIVIDADEFUTURA = 3 THEN 'Dentro da Faixa'
                                                                      WHEN ATIVIDADEFUTURA = 4 THEN 'Qualquer'
                                                                    END AS ATIVIDADEFUTURA,
                                                                    ATIVIDADEREALIZADA AS IDATIVIDADEREALIZADA,
                                                                    CASE
                                                                      WHEN ATIVIDADEREALIZADA = 1 THEN 'Sem Atividade'
                                                                      WHEN ATIVIDADEREALIZADA = 2 THEN 'Fora da Faixa'
                                                                      WHEN ATIVIDADEREALIZADA = 3 THEN 'Dentro da Faixa'
                                                                      WHEN ATIVIDADEREALIZADA = 4 THEN 'Qualquer'
                                                                    END AS ATIVIDADEREALIZADA
                                                               FROM TIPOFORMATACAOCAIXAOPORTUNIDADE");
        }

        /// <summary>
        /// Matches segmentation periods to active harvests and returns, per period, visit count and
        /// partner, the earliest harvest start, the latest harvest end and the span between them in
        /// days. A missing start or end date falls back to CURRENT_DATE. Harvests with a null ATIVO
        /// are excluded, because the COALESCE turns null into 0. A start and end ten days apart
        /// give DIAS 10.
        /// </summary>
        public List<PeriodoSegmentacao> GetPeriodoSegmentacoes()
        {
            // The join key is built on both sides. SUBSTR(DESCRICAO, 0, 6) keeps the first five
            // characters of the harvest description, because SQLite counts position 0 as before
            // the first character. A segmentation PERIODO of '2023/2024' becomes 2023 - 2000 and
            // 2024 - 2000, joined as '23/24', so it matches a harvest description starting
            // '23/24'.
            return this.Select<PeriodoSegmentacao>(@"SELECT DISTINCT SEGMENTACOES.PERIODO AS PERIODOSEGMENTACAO,
                                                                SEGMENTACOES.VISITAS AS VISITAS,
                                                                MIN(COALESCE(SAFRA.DATAINICIO, CURRENT_DATE)) AS MINDATAINICIO,
                                                                MAX(COALESCE(SAFRA.DATAFIM, CURRENT_DATE)) AS MAXDATAFIM,
                                                                MAX(julianday(DATE(COALESCE(SAFRA.DATAFIM, CURRENT_DATE)))) - MIN(julianday(DATE(COALESCE(SAFRA.DATAINICIO, CURRENT_DATE)))) AS DIAS,
                                                                PARCEIRO.IDPARCEIRO AS IDPARCEIRO,
                                                                PARCEIRO.NOME AS NOME
                                                  FROM (SELECT SUBSTR(DESCRICAO, 0, 6) AS PERIODO, IDSAFRA FROM SAFRA) AS SAFRAS
                                                 INNER JOIN SAFRA ON (SAFRAS.IDSAFRA = SAFRA.IDSAFRA AND COALESCE(SAFRA.ATIVO, 0) = 1)
                                                 INNER JOIN (SELECT ((SUBSTR(PERIODO, 0, 5)) - 2000)||'/' || ((SUBSTR(PERIODO, 6, 10)) - 2000) AS PERIODO, IDSEGMENTACAO2, VISITAS, IDPARCEIRO FROM SEGMENTACAO2) AS SEGMENTACOES ON (SAFRAS.PERIODO = SEGMENTACOES.PERIODO)
                                                 INNER JOIN PARCEIRO ON (SEGMENTACOES.IDPARCEIRO = PARCEIRO.IDPARCEIRO)
                                                 GROUP BY 1, 2, PARCEIRO.IDPARCEIRO, PARCEIRO.NOME");
        }

        /// <summary>
        /// Lists the active products a user may sell, with that user's commission. It unions two
        /// sources: products assigned to the user directly, and products reached through an
        /// assigned product class. Both require a validity window that contains today, where a null
        /// end date means open-ended. They also require a product that is active or has a null
        /// ATIVO, and a sale unit whose symbol is not 'N/A'.
        /// </summary>
        public List<Produto> GetProdutoPorUsuarioEDescricaoOuCodigoSemFilial(long idUsuario, long? idProduto)
        {
            // A user id of 0 means the logged-in user, taken from MobileContext.
            if (idUsuario.Equals(0))
                idUsuario = MobileContext.Instance.getIdUsuario();

            // The description column is chosen once and spliced into both UNION branches, so the
            // two branches keep identical column lists.
            string sqlDescricao = @"P.DESCRICAO AS DESCRICAO";
            // With the code display setting on, CODIGO '123' and DESCRICAO 'Seed' produce '123 -
            // Seed'.
            if (ConfiguracaoRepository.Instance.GetConfiguracaoBool(DCConfiguracao.GESTAOOPORTUNIDADE_EXIBIRCODIGOPRODUTO, "1"))
                sqlDescricao = @"P.CODIGO || ' - ' || P.DESCRICAO AS DESCRICAO";

            // The second branch covers class assignments, where UP.IDPRODUTO is null, and expands
            // them to every product in the class. The LEFT JOIN on UP1 with the IS NULL test drops
            // a class-derived product when the same user also has a direct row for it. The direct
            // row and its commission then come only from the first branch. UNION removes rows that
            // are identical across branches.
            string sql = @"SELECT DISTINCT P.IDPRODUTO AS IDPRODUTO, 
                                            P.CODIGO AS CODIGO, 
                                            " + sqlDescricao + @", 
                                            P.IDUNIDADEDEMEDIDAVENDA AS IDUNIDADEDEMEDIDAPADRAO, 
                                            UM.SIGLA AS SIGLA, 
                                            P.REQUERSAFRA AS REQUERSAFRA, 
                                            UP.COMISSAO AS COMISSAO, 
                                            COALESCE(P.PESO,0) AS PESO, 
                                            COALESCE(P.QUANTIDADEFRACAO, 1) AS QUANTIDADEFRACAO, 
                                            COALESCE(P.QUANTIDADEAPRESENTACAO, 1) AS QUANTIDADEAPRESENTACAO
                              FROM USUARIOPRODUTO UP 
                             INNER JOIN PRODUTO P USING(IDPRODUTO)
                             INNER JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = P.IDUNIDADEDEMEDIDAVENDA
                             WHERE UM.SIGLA <> 'N/A' 
                               AND CURRENT_DATE BETWEEN UP.DATAINICIOVIGENCIA AND COALESCE(UP.DATAFIMVIGENCIA, CURRENT_DATE)
                               AND UP.IDUSUARIO = ?
                               AND COALESCE(P.ATIVO, 1) = 1
                            UNION
                            SELECT DISTINCT P.IDPRODUTO AS IDPRODUTO, 
                                            P.CODIGO AS CODIGO, 
                                            " + sqlDescricao + @", 
                                            P.IDUNIDADEDEMEDIDAVENDA AS IDUNIDADEDEMEDIDAPADRAO, 
                                            UM.SIGLA AS SIGLA, 
                                            P.REQUERSAFRA AS REQUERSAFRA, 
                                            UP.COMISSAO AS COMISSAO, 
                                            COALESCE(P.PESO,0) AS PESO, 
                                            COALESCE(P.QUANTIDADEFRACAO, 1) AS QUANTIDADEFRACAO, 
                                            COALESCE(P.QUANTIDADEAPRESENTACAO, 1) AS QUANTIDADEAPRESENTACAO
                              FROM USUARIOPRODUTO UP
                             INNER JOIN PRODUTOCLASSE PC ON UP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                                                        AND UP.IDPRODUTO IS NULL
                             INNER JOIN PRODUTO P ON P.IDPRODUTO = PC.IDPRODUTO
                             INNER JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = P.IDUNIDADEDEMEDIDAVENDA
                              LEFT JOIN USUARIOPRODUTO UP1 ON UP1.IDPRODUTO = P.IDPRODUTO
                                                           AND UP.IDUSUARIO = UP1.IDUSUARIO
                             WHERE UM.SIGLA <> 'N/A' 
                               AND CURRENT_DATE BETWEEN UP.DATAINICIOVIGENCIA AND COALESCE(UP.DATAFIMVIGENCIA, CURRENT_DATE)
                               AND UP.IDUSUARIO = ?
                               AND COALESCE(P.ATIVO, 1) = 1
                               AND UP1.IDUSUARIOPRODUTO IS NULL";

            // One value per ? in the UNION: the first binds the direct branch, the second the
            // class branch.
            List<object> parametros = new List<object> { idUsuario, idUsuario };
            // The optional product filter wraps the whole UNION, so it applies to both branches.
            if (idProduto.HasValue)
            {
                // The outer ? follows both inner ones in the text, so the product id must be
                // appended after the two user ids.
                sql = "SELECT * FROM (" + sql + ") WHERE IDPRODUTO = ?";
                parametros.Add(idProduto.Value);
            }

            // The parameter array is passed in the same order as the ? placeholders in the final
            // SQL.
            return Select<Produto>(sql, parametros.ToArray(), "");
        }

        /// <summary>
        /// Returns the most recent history timestamp at which the opportunity's value became
        /// 'Perdida'. The LEFT JOIN and the GROUP BY give one row for a known opportunity, with a
        /// null MAX if it was never marked lost, and no row for an unknown id.
        /// </summary>
        public DateTime? GetDataOportunidadePerdida(long IDOportunidade)
        {
            try
            {
                string sql = @"SELECT MAX(OH.DATAHORA) AS DATA
                               FROM OPORTUNIDADE O
                               LEFT JOIN OPORTUNIDADE_HISTORICO OH ON OH.IDOPORTUNIDADE = O.IDOPORTUNIDADE 
                                                                  AND OH.VALOR_ATUAL = 'Perdida'
                              WHERE O.IDOPORTUNIDADE = ?
                              GROUP BY O.IDOPORTUNIDADE";

                // FirstOrDefault on a DateTime list yields default(DateTime) when no row comes
                // back, and that value is returned as a non-null DateTime?.
                return this.Select<DateTime>(sql, IDOportunidade).FirstOrDefault();
            }
            catch
            {
                // Any exception during the query or the mapping is swallowed, and the caller
                // receives null.
                return null;
            }
        }

        /// <summary>
        /// Looks up one product with the same rules as the user product list, but filtered by
        /// product id instead of by user, and always with the plain description. An id of 0 returns
        /// an empty list without touching the database. Because no user is filtered, a product
        /// assigned to several users with different commissions can appear once per distinct
        /// commission.
        /// </summary>
        public List<Produto> GetProdutoPorIdEDescricaoOuCodigoSemFilial(long idProduto)
        {
            if (idProduto == 0)
                return new List<Produto>();

            // Both ? placeholders take idProduto: the first matches UP.IDPRODUTO in the direct
            // branch, the second matches P.IDPRODUTO in the class branch. In the class branch,
            // UP.IDPRODUTO is always null.
            return Select<Produto>(@"SELECT DISTINCT P.IDPRODUTO AS IDPRODUTO, 
                                                     P.CODIGO AS CODIGO, 
                                                     P.DESCRICAO AS DESCRICAO, 
                                                     P.IDUNIDADEDEMEDIDAVENDA AS IDUNIDADEDEMEDIDAPADRAO, 
                                                     UM.SIGLA AS SIGLA, 
                                                     P.REQUERSAFRA AS REQUERSAFRA, 
                                                     UP.COMISSAO AS COMISSAO, 
                                                     COALESCE(P.PESO,0) AS PESO, 
                                                     COALESCE(P.QUANTIDADEFRACAO, 1) AS QUANTIDADEFRACAO, 
                                                     COALESCE(P.QUANTIDADEAPRESENTACAO, 1) AS QUANTIDADEAPRESENTACAO
                                       FROM USUARIOPRODUTO UP 
                                      INNER JOIN PRODUTO P USING(IDPRODUTO)
                                      INNER JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = P.IDUNIDADEDEMEDIDAVENDA
                                      WHERE UM.SIGLA <> 'N/A' 
                                        AND CURRENT_DATE BETWEEN UP.DATAINICIOVIGENCIA AND COALESCE(UP.DATAFIMVIGENCIA, CURRENT_DATE)
                                        AND UP.IDPRODUTO = ?
                                        AND COALESCE(P.ATIVO, 1) = 1
                                     UNION
                                     SELECT DISTINCT P.IDPRODUTO AS IDPRODUTO, 
                                                     P.CODIGO AS CODIGO, 
                                                     P.DESCRICAO AS DESCRICAO, 
                                                     P.IDUNIDADEDEMEDIDAVENDA AS IDUNIDADEDEMEDIDAPADRAO, 
                                                     UM.SIGLA AS SIGLA, 
                                                     P.REQUERSAFRA AS REQUERSAFRA, 
                                                     UP.COMISSAO AS COMISSAO, 
                                                     COALESCE(P.PESO,0) AS PESO, 
                                                     COALESCE(P.QUANTIDADEFRACAO, 1) AS QUANTIDADEFRACAO, 
                                                     COALESCE(P.QUANTIDADEAPRESENTACAO, 1) AS QUANTIDADEAPRESENTACAO
                                       FROM USUARIOPRODUTO UP
                                      INNER JOIN PRODUTOCLASSE PC ON UP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                                                                 AND UP.IDPRODUTO IS NULL
                                      INNER JOIN PRODUTO P ON P.IDPRODUTO = PC.IDPRODUTO
                                      INNER JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = P.IDUNIDADEDEMEDIDAVENDA
                                       LEFT JOIN USUARIOPRODUTO UP1 ON UP1.IDPRODUTO = P.IDPRODUTO
                                                                    AND UP.IDUSUARIO = UP1.IDUSUARIO
                                      WHERE UM.SIGLA <> 'N/A' 
                                        AND CURRENT_DATE BETWEEN UP.DATAINICIOVIGENCIA AND COALESCE(UP.DATAFIMVIGENCIA, CURRENT_DATE)
                                        AND P.IDPRODUTO = ?
                                        AND COALESCE(P.ATIVO, 1) = 1
                                        AND UP1.IDUSUARIOPRODUTO IS NULL", new object[] { idProduto, idProduto }, "");
        }

        public List<Oportunidade_Produto> GetProdutosOportunidade(long IDOportunidade,
                                                                  long IDOportunidade_Produto = -1)
        {
            return this.Select<Oportunidade_Produto>(@"SELECT A.IDOPORTUNIDADE_PRODUTO,
                                                        A.IDOPORTUNIDADE,
                                                        A.IDPRODUTO,
                                                        A.QUANTIDADE,
                                                        A.VALOR,
                                                        B.DESCRICAO AS PRODUTO,
                                                        B.CODIGO,
                                                        C.SIGLA,
                                                        A.IDTABELADEPRECO
                                                   FROM OPORTUNIDADE_PRODUTO A
                                                  INNER JOIN PRODUTO B USING(IDPRODUTO)
                                                   LEFT JOIN UNIDADEDEMEDIDA C USING(IDUNIDADEDEMEDIDA)
                                                  WHERE (A.IDOPORTUNIDADE_PRODUTO = ? OR -1 = ?) 
                                                    AND A.IDOPORTUNIDADE = ?", new object[] { IDOportunidade_Produto, IDOportunidade_Produto, IDOportunidade }, "");
        }

        /// <summary>
        /// Lists the competitor offers recorded against one opportunity product line, with the
        /// competitor company and the product description. The LEFT JOINs keep offers whose company
        /// or product row is missing, and those rows come back with null descriptions.
        /// </summary>
        public List<Oportunidade_Concorrente> GetOportunidadeProdutosConcorrente(long IDOportunidade_Produto)
        {
            return this.Select<Oportunidade_Concorrente>(@"SELECT E.IDOPORTUNIDADE_CONCORRENTE,
                                                                   E.OBSERVACAO,
                                                                   E.VALORUNITARIO,
                                                                   E.IDEMPRESACONCORRENTE,
                                                                   E.IDOPORTUNIDADE_PRODUTO,
                                                                   E.IDPRODUTO AS IDPRODUTO,
                                                                   P.DESCRICAO AS OPORTUNIDADE_PRODUTO,
                                                                   EC.DESCRICAO AS EMPRESACONCORRENTE
                                                              FROM OPORTUNIDADE_CONCORRENTE E 
                                                              LEFT JOIN EMPRESACONCORRENTE EC ON (EC.IDEMPRESACONCORRENTE = E.IDEMPRESACONCORRENTE)
                                                              LEFT JOIN OPORTUNIDADE_PRODUTO OP ON (OP.IDOPORTUNIDADE_PRODUTO = E.IDOPORTUNIDADE_PRODUTO)
                                                              LEFT JOIN PRODUTO P ON (P.IDPRODUTO = E.IDPRODUTO)
                                                             WHERE E.IDOPORTUNIDADE_PRODUTO = ?", new object[] { IDOportunidade_Produto }, "");
        }

        /// <summary>
        /// Same projection as the method above, but filtered by the competitor entry id. The result
        /// is still returned as a list.
        /// </summary>
        public List<Oportunidade_Concorrente> GetConcorrente(long IDOportunidade_Concorrente)
        {
            return this.Select<Oportunidade_Concorrente>(@"SELECT E.IDOPORTUNIDADE_CONCORRENTE,
                                                                   E.OBSERVACAO,
                                                                   E.VALORUNITARIO,
                                                                   E.IDEMPRESACONCORRENTE,
                                                                   E.IDOPORTUNIDADE_PRODUTO,
                                                                   E.IDPRODUTO AS IDPRODUTO,
                                                                   P.DESCRICAO AS OPORTUNIDADE_PRODUTO,
                                                                   EC.DESCRICAO AS EMPRESACONCORRENTE
                                                              FROM OPORTUNIDADE_CONCORRENTE E 
                                                              LEFT JOIN EMPRESACONCORRENTE EC ON (EC.IDEMPRESACONCORRENTE = E.IDEMPRESACONCORRENTE)
                                                              LEFT JOIN OPORTUNIDADE_PRODUTO OP ON (OP.IDOPORTUNIDADE_PRODUTO = E.IDOPORTUNIDADE_PRODUTO)
                                                              LEFT JOIN PRODUTO P ON (P.IDPRODUTO = E.IDPRODUTO)
                                                             WHERE E.IDOPORTUNIDADE_CONCORRENTE = ?", new object[] { IDOportunidade_Concorrente }, "");
        }

        /// <summary>
        /// Asynchronous version of GetProdutosOportunidade with the same -1 sentinel and parameter
        /// order. Here the joins are written with explicit ON clauses, so the unit symbol comes
        /// from the product's IDUNIDADEDEMEDIDA.
        /// </summary>
        public async Task<List<Oportunidade_Produto>> GetProdutosOportunidadeSync(long IDOportunidade,
                                                                                  long IDOportunidade_Produto = -1)
        {
            return await this.SelectAsync<Oportunidade_Produto>(@"SELECT A.IDOPORTUNIDADE_PRODUTO AS IDOPORTUNIDADE_PRODUTO,
                                                                         A.IDOPORTUNIDADE AS IDOPORTUNIDADE,
                                                                         A.IDPRODUTO AS IDPRODUTO,
                                                                         A.QUANTIDADE AS QUANTIDADE,
                                                                         A.VALOR AS VALOR,
                                                                         B.DESCRICAO AS PRODUTO,
                                                                         B.CODIGO AS CODIGO,
                                                                         C.SIGLA AS SIGLA,
                                                                         A.IDTABELADEPRECO AS IDTABELADEPRECO
                                                                    FROM OPORTUNIDADE_PRODUTO A
                                                                   INNER JOIN PRODUTO B ON B.IDPRODUTO = A.IDPRODUTO
                                                                    LEFT JOIN UNIDADEDEMEDIDA C ON C.IDUNIDADEDEMEDIDA = B.IDUNIDADEDEMEDIDA
                                                                   WHERE (A.IDOPORTUNIDADE_PRODUTO = ? OR -1 = ?) 
                                                                     AND A.IDOPORTUNIDADE = ?", new object[] { IDOportunidade_Produto, IDOportunidade_Produto, IDOportunidade }, "");
        }

        // Empresa Concorrente não trás as excluídas que o SX4 exportou
        public async Task<List<EmpresaConcorrente>> GetEmpresasConcorrenteDescricaoNaoExata(long idEmpresa)
        {
            // The parameter idEmpresa is bound to A.IDFILIAL. The first branch returns competitors
            // linked to that branch and requires ATIVO to be exactly 1, so a null ATIVO is
            // excluded. The second branch returns competitors with no branch link at all, with
            // IDFILIAL null, treats a null ATIVO as active, and ignores the branch parameter.
            // Unlinked competitors therefore appear for any branch id.
            return await this.SelectAsync<EmpresaConcorrente>(@"SELECT E.IDEMPRESACONCORRENTE,
                                                             E.DESCRICAO,
                                                             E.ATIVO,
                                                             A.IDFILIAL
                                                          FROM EMPRESACONCORRENTE E 
                                                          JOIN EMPRESACONCORRENTE_FILIAL A ON (E.IDEMPRESACONCORRENTE = A.IDEMPRESACONCORRENTE)
                                                          WHERE A.IDFILIAL = ? AND E.ATIVO = 1

                                                            UNION

                                                            SELECT EM.IDEMPRESACONCORRENTE,
                                                                   EM.DESCRICAO,
                                                                   EM.ATIVO,
                                                                   FI.IDFILIAL
                                                              FROM EMPRESACONCORRENTE EM
                                                              LEFT JOIN EMPRESACONCORRENTE_FILIAL FI ON EM.IDEMPRESACONCORRENTE = FI.IDEMPRESACONCORRENTE
                                                            WHERE FI.IDEMPRESACONCORRENTE IS NULL
                                                              AND COALESCE(EM.ATIVO,1) = 1", new object[] { idEmpresa }, "");
        }

        /// <summary>
        /// Returns one competitor company, with no ATIVO filter. The LEFT JOIN gives one row per
        /// branch link, or a single row with a null IDFILIAL when the company has no links.
        /// </summary>
        public async Task<List<EmpresaConcorrente>> GetEmpresasConcorrente(long IDEmpresaConcorrente)
        {
            return await this.SelectAsync<EmpresaConcorrente>(@"SELECT E.IDEMPRESACONCORRENTE,
                                                                   E.DESCRICAO,
                                                                   E.ATIVO,
                                                                   A.IDFILIAL
                                                              FROM EMPRESACONCORRENTE E 
                                                              LEFT JOIN EMPRESACONCORRENTE_FILIAL A ON (E.IDEMPRESACONCORRENTE = A.IDEMPRESACONCORRENTE)
                                                             WHERE E.IDEMPRESACONCORRENTE = ?", new object[] { IDEmpresaConcorrente }, "");
        }

        /// <summary>
        /// Lists the brand and group classes tied to competitor companies, ordered by link id. The
        /// default -1 makes "? = -1" true and returns the links of every company, while any other
        /// value restricts to that company. A null argument makes both comparisons null, so no rows
        /// match. The inner joins drop links whose brand class, group class or company row is
        /// missing.
        /// </summary>
        public async Task<List<EmpresaConcorrenteClasseProduto>> GetEmpresaConcorrenteClassesProduto(long? IDEmpresaConcorrente = -1)
        {
            return await this.SelectAsync<EmpresaConcorrenteClasseProduto>(@"SELECT E.IDEMPRESACONCORRENTECLASSEPRODUTO,
                                                                                E.IDEMPRESACONCORRENTE,
                                                                                E.IDCLASSEDEPRODUTOMARCA,
                                                                                E.IDCLASSEDEPRODUTOGRUPO,
                                                                                CPMARC.DESCRICAO AS CLASSEDEPRODUTOMARCA,
                                                                                CPGRUP.DESCRICAO AS CLASSEDEPRODUTOGRUPO
                                                                           FROM EMPRESACONCORRENTECLASSEPRODUTO E
                                                                           JOIN CLASSEDEPRODUTO CPMARC on (CPMARC.IDCLASSEDEPRODUTO = E.IDCLASSEDEPRODUTOMARCA)
                                                                           JOIN CLASSEDEPRODUTO CPGRUP on (CPGRUP.IDCLASSEDEPRODUTO = E.IDCLASSEDEPRODUTOGRUPO)
                                                                           JOIN EMPRESACONCORRENTE EC USING (IDEMPRESACONCORRENTE)
                                                                          WHERE (? = -1 OR E.IDEMPRESACONCORRENTE = ?) 
                                                                          ORDER BY E.IDEMPRESACONCORRENTECLASSEPRODUTO", new object[] { IDEmpresaConcorrente, IDEmpresaConcorrente }, "");
        }

        /// <summary>
        /// Reads one opportunity product line by its id. When none matches, a new empty
        /// Oportunidade_Produto is returned instead of null, so callers cannot use a null check to
        /// detect a missing line.
        /// </summary>
        public Oportunidade_Produto GetProdutoOportunidade(long IDOportunidade_Produto)
        {
            return this.Select<Oportunidade_Produto>(@"SELECT OP.IDOPORTUNIDADE_PRODUTO,
                                                        OP.IDOPORTUNIDADE,
                                                        OP.IDPRODUTO,
                                                        OP.QUANTIDADE,
                                                        OP.VALOR,
                                                        PRO.DESCRICAO AS PRODUTO,
                                                        PRO.CODIGO,
                                                        UM.SIGLA,
                                                        OP.IDTABELADEPRECO
                                                   FROM OPORTUNIDADE_PRODUTO OP
                                                  INNER JOIN PRODUTO PRO USING(IDPRODUTO)
                                                   LEFT JOIN UNIDADEDEMEDIDA UM USING(IDUNIDADEDEMEDIDA)
                                                  WHERE OP.IDOPORTUNIDADE_PRODUTO = ?", IDOportunidade_Produto).FirstOrDefault() ?? new Oportunidade_Produto();
        }
    }
}
