/*
 * Reads exchange-campaign data from the local SQL database and maps each result row into domain
 * objects through the inherited Select, SelectAsync and ExecuteScalar helpers. A campaign takes
 * its per-product dose and value from one of two sources: its own item list when USATABELADEPRECO
 * is 0, or a linked price table, limited to rows valid today, when it is 1. The product listings
 * intersect the products the user may sell with that source and cap the result at 350 rows. The
 * shared instance reads the current branch and user from MobileContext, so that context must be
 * set before those queries run.
 */
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.contracts;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.campanhatroca;
using System.Collections.Generic;
using com.pelnedex.crm.domain.campanhatroca;
using System.Linq;
using com.pelnedex.crm.domain.ClasseDeProduto;
using System.Threading.Tasks;

namespace com.pelnedex.crm.arquitetura.repository.campanhatroca
{
    /// <summary>
    /// Read-only repository for exchange campaigns. The write members of IRepository throw, and
    /// every other member builds one SQL statement and hands it to the base class for execution and
    /// mapping.
    /// </summary>
    public class CampanhaTrocaRepository : Repository, IRepository<CampanhaTroca>
    {
        /// <summary>
        /// Backing field for the shared instance. It stays null until Instance is first read.
        /// </summary>
        private static CampanhaTrocaRepository _Instance;
        /// <summary>
        /// Lazily created shared instance. The first read constructs it, and every later read
        /// returns that same object.
        /// </summary>
        public static CampanhaTrocaRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new CampanhaTrocaRepository();
                }
                return _Instance;
            }
        }
        #region IRepository implementação
        /// <summary>
        /// Deletion is not supported here, so any caller gets a NotSupportedException instead of a
        /// result.
        /// </summary>
        public bool Excluir(long ID)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Loads one campaign by its key, together with the exchange product's description, the
        /// sigla of the base and commercial units, and the price-table description. Returns null
        /// when no row matches.
        /// </summary>
        public CampanhaTroca GetPorID(long IDCampanhaTroca)
        {
            // The INNER JOIN on PRODUTO drops a campaign whose exchange product is missing. When
            // the campaign has no description of its own, DESCRICAO is built as the year, a dash
            // and the product description. VIGENTE treats a null start or end date as today, so an
            // open bound always passes. For example, with a null start and an end date of
            // yesterday, the test becomes today BETWEEN today AND yesterday, which is false. The
            // three flag columns are coalesced to 0 so they never come back null.
            string Sql = @"SELECT CT.IDCAMPANHATROCA, 
                                  CT.IDGRUPOEMPRESARIAL, 
                                  CT.CODIGO, 
                                  CT.ANO, 
                                  CT.ATIVO, 
                                  CT.IDPRODUTOTROCA, 
                                  P.DESCRICAO PRODUTOTROCA,
                                  CASE  
                                     WHEN CT.DESCRICAO IS NULL THEN (CT.ANO || ' - ' || P.DESCRICAO) 
                                     ELSE CT.DESCRICAO
                                  END AS DESCRICAO,
                                  CT.IDUNIDADEMEDIDABASE, 
                                  UMBASE.SIGLA SIGLA_BASE,
                                  CT.IDUNIDADEMEDIDACOMERCIAL, 
                                  UMCOMERCIAL.SIGLA SIGLA_COMERCIAL,
                                  CT.FATORCONVERSAO, 
                                  CT.VALORTROCA, 
                                  CT.USATABELADEPRECO, 
                                  CT.IDTABELADEPRECO,
                                  TB.DESCRICAO AS DESCRICAO_TABELADEPRECO,
                                  CT.IDUSUARIO, 
                                  CT.DATAINICIOVIGENCIA, 
                                  CT.DATAFIMVIGENCIA,
                                  CURRENT_DATE BETWEEN COALESCE(CT.DATAINICIOVIGENCIA, CURRENT_DATE) AND COALESCE(CT.DATAFIMVIGENCIA, CURRENT_DATE) VIGENTE,
                                  CT.DATAULTIMAATUALIZACAO, 
                                  CT.DATAVENCIMENTO,
                                  CT.ALTERADOSE,
                                  COALESCE(CT.TIPOCAMPANHAINSUMO, 0) AS TIPOCAMPANHAINSUMO,
                                  COALESCE(CT.PERMITEEDITARVALORPRODUTO, 0) AS PERMITEEDITARVALORPRODUTO,
                                  COALESCE(CT.OCULTARVALORESSIMULACAOTROCA, 0) AS OCULTARVALORESSIMULACAOTROCA,
                                  CT.IDCONDICAODEPAGAMENTO,
                                  CT.QTDEMINIMAPRODUTOS,
                                  CT.QTDEDIASCAMPANHAABERTA,
                                  CT.QTDESACASPORCAMPANHA,
                                  CT.ARREDONDARQUANTIDADE,
                                  CT.ARREDONDARTOTAL,
                                  CT.ARREDONDARUNIDADEMEDIDABASE,
                                  CT.ARREDONDARUNIDADEMEDIDABASEETOTAL,
                                  CT.CASASDECIMAIS_VALORCOMERCIAL,
                                  CT.MOEDA,
                                  CT.CASASDECIMAIS,
                                  CT.CAMPANHADEGRAOS
                             FROM CAMPANHATROCA CT
                             LEFT JOIN TABELADEPRECO TB ON (TB.IDTABELADEPRECO = CT.IDTABELADEPRECO)
                            INNER JOIN PRODUTO P ON P.IDPRODUTO = CT.IDPRODUTOTROCA
                            LEFT JOIN UNIDADEDEMEDIDA UMBASE ON UMBASE.IDUNIDADEDEMEDIDA = CT.IDUNIDADEMEDIDABASE
                            LEFT JOIN UNIDADEDEMEDIDA UMCOMERCIAL ON UMCOMERCIAL.IDUNIDADEDEMEDIDA = CT.IDUNIDADEMEDIDACOMERCIAL
                            WHERE CT.IDCAMPANHATROCA = ?";

            // The campaign id fills the single ? placeholder. FirstOrDefault yields null when
            // nothing matches.
            return Select<CampanhaTroca>(Sql, IDCampanhaTroca).FirstOrDefault();
        }

        /// <summary>
        /// Returns the payment installments of a campaign, in ascending installment order. The list
        /// is empty when the campaign has none.
        /// </summary>
        public List<PrazoCampanhaTroca> GetPrazosParaPedido(long iDCampanhaTroca)
        {
            // Each row carries the installment number and its due information, given both as a day
            // count and as a date. Which of the two is filled is decided by the stored data.
            return Select<PrazoCampanhaTroca>(@"SELECT IDPRAZOCAMPANHATROCA,
                                                       PARCELA,
                                                       DIASVENCIMENTO,
                                                       DATAVENCIMENTO
                                                  FROM PRAZOCAMPANHATROCA 
                                                WHERE IDCAMPANHATROCA = ?
                                                  ORDER BY PARCELA ASC", new object[] { iDCampanhaTroca });
        }

        /// <summary>
        /// Saving is not supported here. Callers get a NotSupportedException, and nothing is
        /// written.
        /// </summary>
        public bool Salvar(CampanhaTroca entity)
        {
            throw new System.NotSupportedException();
        }


        /// <summary>
        /// Lists the active campaigns that are valid today for the current branch, which is taken
        /// from MobileContext at call time. Results are ordered by campaign code.
        /// </summary>
        public List<CampanhaTroca> Select()
        {
            // The LEFT JOIN on FILIALCAMPANHATROCA lets a campaign through in two cases: when it
            // has no branch rows at all (IDFILIAL is null), or when it has a row for the current
            // branch that is valid today. A campaign that is linked only to other branches
            // produces only non-matching rows, so it is excluded. DISTINCT folds the repeated rows
            // a campaign gets when it is linked to several branches. Both date windows are
            // compared through DATE(), and null bounds count as today.
            string Sql = @"SELECT DISTINCT CT.IDCAMPANHATROCA, 
                                  CT.IDGRUPOEMPRESARIAL, 
                                  CT.CODIGO, 
                                  CT.ANO, 
                                  CT.ATIVO, 
                                  CT.IDPRODUTOTROCA, 
                                  P.DESCRICAO PRODUTOTROCA,
                                  CASE  
                                    WHEN CT.DESCRICAO IS NULL THEN (CT.ANO || ' - ' || P.DESCRICAO) 
                                    ELSE CT.DESCRICAO
                                  END  AS DESCRICAO,
                                  CT.IDUNIDADEMEDIDABASE, 
                                  UMBASE.SIGLA SIGLA_BASE,
                                  CT.IDUNIDADEMEDIDACOMERCIAL, 
                                  UMCOMERCIAL.SIGLA SIGLA_COMERCIAL,
                                  CT.FATORCONVERSAO, 
                                  CT.VALORTROCA, 
                                  CT.USATABELADEPRECO, 
                                  CT.IDTABELADEPRECO, 
                                  CT.IDUSUARIO, 
                                  CT.DATAINICIOVIGENCIA, 
                                  CT.DATAFIMVIGENCIA,
                                  CURRENT_DATE BETWEEN COALESCE(CT.DATAINICIOVIGENCIA, CURRENT_DATE) AND COALESCE(CT.DATAFIMVIGENCIA, CURRENT_DATE) VIGENTE,
                                  CT.DATAULTIMAATUALIZACAO, 
                                  CT.DATAVENCIMENTO,
                                  CT.ALTERADOSE,
                                  COALESCE(CT.TIPOCAMPANHAINSUMO, 0) AS TIPOCAMPANHAINSUMO,
                                  COALESCE(CT.PERMITEEDITARVALORPRODUTO, 0) AS PERMITEEDITARVALORPRODUTO,
                                  COALESCE(CT.OCULTARVALORESSIMULACAOTROCA, 0) AS OCULTARVALORESSIMULACAOTROCA,
                                  CT.QTDEMINIMAPRODUTOS,
                                  CT.QTDEDIASCAMPANHAABERTA,
                                  CT.QTDESACASPORCAMPANHA,
                                  CT.ARREDONDARQUANTIDADE,
                                  CT.ARREDONDARTOTAL,
                                  CT.ARREDONDARUNIDADEMEDIDABASE,
                                  CT.ARREDONDARUNIDADEMEDIDABASEETOTAL,
                                  CT.CASASDECIMAIS_VALORCOMERCIAL,
                                  CT.MOEDA,
                                  CT.CASASDECIMAIS,
                                  CT.CAMPANHADEGRAOS
                             FROM CAMPANHATROCA CT
                             LEFT JOIN FILIALCAMPANHATROCA FCT ON FCT.IDCAMPANHATROCA = CT.IDCAMPANHATROCA
                            INNER JOIN PRODUTO P ON P.IDPRODUTO = CT.IDPRODUTOTROCA
                            LEFT JOIN UNIDADEDEMEDIDA UMBASE ON UMBASE.IDUNIDADEDEMEDIDA = CT.IDUNIDADEMEDIDABASE
                            LEFT JOIN UNIDADEDEMEDIDA UMCOMERCIAL ON UMCOMERCIAL.IDUNIDADEDEMEDIDA = CT.IDUNIDADEMEDIDACOMERCIAL
                            WHERE CT.ATIVO = 1 
                              AND DATE(CURRENT_DATE) BETWEEN DATE(COALESCE(CT.DATAINICIOVIGENCIA, CURRENT_DATE)) AND DATE(COALESCE(DATE(CT.DATAFIMVIGENCIA), CURRENT_DATE))
                              AND (FCT.IDFILIAL IS NULL 
                                   OR (FCT.IDFILIAL = ? AND DATE(CURRENT_DATE) BETWEEN DATE(COALESCE(FCT.DATAINICIOVIGENCIA, CURRENT_DATE)) AND DATE(COALESCE(FCT.DATAFIMVIGENCIA, CURRENT_DATE))))";

            // The branch id fills the single ? placeholder. The ORDER BY text is passed to the
            // inherited Select as a further argument alongside it.
            return Select<CampanhaTroca>(Sql, MobileContext.Instance.getIdFilial(), "ORDER BY CT.CODIGO ASC");
        }

        /// <summary>
        /// Lists the products the given user may trade in the given campaign, with that campaign's
        /// dose and value for each one. The optional filter narrows the list by code or
        /// description, and at most 350 rows are returned, ordered by description.
        /// </summary>
        public List<ProdutoTroca> GetProdutosDisponiveisPorCampanhaTroca(long IDCampanhaTroca, long IDUsuario, string filtro)
        {
            // A null or empty filter is left unchanged. string.Format then writes it as empty
            // text, so no extra condition is added to either branch.
            if (!string.IsNullOrEmpty(filtro))
            {
                // Turns the search text into a LIKE condition on the code and description joined
                // together. With code 10 and description ADUBO, the tested text is 10ADUBO, so a
                // search for 0AD also matches. Quotes are doubled first, but % and _ in the input
                // still act as wildcards.
                filtro = " AND (P.CODIGO || P.DESCRICAO) LIKE '%" + EscaparTexto(filtro) + "%'";
            }

            // Z is the union of two user grants that are valid today. The first covers products
            // granted one by one (UP.IDPRODUTO). The second covers every product in an active
            // class granted to the user, where UP.IDPRODUTO is null. ICT lists the campaign's
            // priced products: item rows with their dose, or today's price-table rows with a null
            // dose. A product appears only when it is both in Z and in ICT. The user id fills {0}
            // and {2}, the filter fills {1} and {3}, and the campaign id fills {4} and {5}.
            string sql = string.Format(@"SELECT ICT.IDCAMPANHATROCA AS IDCAMPANHATROCA,
                                   Z.*,
                                   ICT.DOSE AS DOSE,
                                   ICT.VALOR AS VALOR
                              FROM (SELECT DISTINCT * 
                                      FROM (SELECT P.IDPRODUTO AS IDPRODUTO,
                                                   P.CODIGO AS CODIGO,
                                                   P.DESCRICAO AS DESCRICAO,
                                                   CP.IDCLASSEDEPRODUTO AS IDCLASSEDEPRODUTO,
                                                   CP.DESCRICAO AS CLASSEDEPRODUTO_DESCRICAO,
                                                   COALESCE(P.QUANTIDADEAPRESENTACAO, 1) AS QUANTIDADEAPRESENTACAO,
                                                   P.REQUERSAFRA AS REQUERSAFRA,
                                                   P.QUANTIDADEFRACAO AS QUANTIDADEFRACAO,
                                                   P.PESO AS PESO
                                              FROM USUARIOPRODUTO UP
                                             INNER JOIN PRODUTO P ON P.IDPRODUTO = UP.IDPRODUTO
                                             
                                              LEFT JOIN PRODUTOCLASSE PC ON P.IDPRODUTO = PC.IDPRODUTO
                                              LEFT JOIN CLASSEDEPRODUTO CP ON CP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                                             WHERE UP.IDUSUARIO = {0}
                                               AND DATE(CURRENT_DATE) BETWEEN DATE(UP.DATAINICIOVIGENCIA) AND DATE(COALESCE(UP.DATAFIMVIGENCIA, CURRENT_DATE))
                                               AND COALESCE(P.ATIVO, 1) = 1
                                               {1}
                                               ) X
                                    UNION 
                                    SELECT DISTINCT * 
                                      FROM (SELECT P.IDPRODUTO AS IDPRODUTO,
                                                   P.CODIGO AS CODIGO,
                                                   P.DESCRICAO AS DESCRICAO,
                                                   CP.IDCLASSEDEPRODUTO AS IDCLASSEDEPRODUTO,
                                                   CP.DESCRICAO AS CLASSEDEPRODUTO_DESCRICAO,
                                                   COALESCE(P.QUANTIDADEAPRESENTACAO, 1) AS QUANTIDADEAPRESENTACAO,
                                                   P.REQUERSAFRA AS REQUERSAFRA,
                                                   P.QUANTIDADEFRACAO AS QUANTIDADEFRACAO,
                                                   P.PESO AS PESO
                                              FROM USUARIOPRODUTO UP 
                                             INNER JOIN USUARIO U ON (U.IDUSUARIO = UP.IDUSUARIO)
                                             INNER JOIN CLASSEDEPRODUTO CP ON (CP.IDCLASSEDEPRODUTO = UP.IDCLASSEDEPRODUTO AND CP.ATIVO <> 0) 
                                             INNER JOIN PRODUTOCLASSE PC ON (CP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO) 
                                             INNER JOIN PRODUTO P ON (P.IDPRODUTO = PC.IDPRODUTO)
                                             
                                             WHERE COALESCE(P.ATIVO, 1) = 1
                                               AND UP.IDPRODUTO IS NULL
                                               AND DATE(CURRENT_DATE) BETWEEN DATE(UP.DATAINICIOVIGENCIA) AND DATE(COALESCE(UP.DATAFIMVIGENCIA, CURRENT_DATE))
                                               AND (UP.IDUSUARIO = {2})
                                               {3}
                                               ) as xx) Z
                             INNER JOIN (SELECT CT.IDCAMPANHATROCA,
                                                ICT.IDPRODUTO,
                                                ICT.DOSE,
                                                ICT.VALOR 
                                           FROM CAMPANHATROCA CT 		
                                          INNER JOIN ITEMCAMPANHATROCA ICT USING (IDCAMPANHATROCA)
                                          WHERE CT.USATABELADEPRECO = 0
                                            AND CT.IDCAMPANHATROCA = {4}
                                         UNION 
                                         SELECT CT.IDCAMPANHATROCA,
                                                ITDP.IDPRODUTO,
                                                NULL AS DOSE,
                                                ITDP.PRECO AS VALOR
                                           FROM CAMPANHATROCA CT
                                          INNER JOIN TABELADEPRECO TDP USING (IDTABELADEPRECO)
                                          INNER JOIN ITEMTABELADEPRECO ITDP USING (IDTABELADEPRECO)
                                          WHERE CT.USATABELADEPRECO = 1
                                            AND DATE(CURRENT_DATE) BETWEEN DATE(TDP.DATAINICIOVIGENCIA) AND DATE(COALESCE(TDP.DATAFIMVIGENCIA, CURRENT_DATE))
                                            AND DATE(CURRENT_DATE) BETWEEN DATE(ITDP.DATAINICIOVIGENCIA) AND DATE(COALESCE(ITDP.DATAFIMVIGENCIA, CURRENT_DATE))
                                            AND CT.IDCAMPANHATROCA = {5}) ICT ON ICT.IDPRODUTO = Z.IDPRODUTO ORDER BY DESCRICAO
                            LIMIT 350", IDUsuario, filtro, IDUsuario, filtro, IDCampanhaTroca, IDCampanhaTroca);

            // All values are already written into the SQL text, so no parameters are passed to
            // Select.
            return Select<ProdutoTroca>(sql, null);
        }
        /// <summary>
        /// Returns the average installment value of a campaign. The flag chooses the silo
        /// installment table or the regular installment table, and the result is 0 when the
        /// campaign has no installments.
        /// </summary>
        public decimal GetValorMedioPrazoCampanhaTroca(long IDCampanhaTroca, bool PrazoSilo = false)
        {
            // Only the table name changes with the flag, and it is one of two fixed literals. With
            // installments of 100 and 200, AVG gives 150. With no rows, AVG is null and COALESCE
            // turns it into 0.
            string sql = @"SELECT COALESCE(AVG(PCT.VALOR), 0) AS VALOR 
                             FROM " + (PrazoSilo ? "SILOPRAZOCAMPANHATROCA" : "PRAZOCAMPANHATROCA") + @" PCT 
                            INNER JOIN CAMPANHATROCA CT USING (IDCAMPANHATROCA) 
                            WHERE CT.IDCAMPANHATROCA = ?";

            // The campaign id fills the ? placeholder, and the single value is read as a decimal.
            return ExecuteScalar<decimal>(sql, IDCampanhaTroca);
        }


        /// <summary>
        /// Loads one product as offered by one campaign, with its units, class, registrant, parent
        /// product, dose and value. Returns null when the campaign does not price that product.
        /// </summary>
        public ProdutoTroca GetProdutoTrocaPorIDProduto(long IDCampanhaTroca, long IDProduto)
        {

            // ICT is built over every campaign, from item rows or from today's price-table rows
            // depending on USATABELADEPRECO. It is then narrowed by the two ? placeholders. The
            // date tests here compare the raw column values without DATE(), unlike the listing
            // queries in this class. A product linked to several classes gives several rows
            // through the class joins.
            string sql = @"SELECT ICT.IDCAMPANHATROCA, 
                                  ICT.USATABELADEPRECO,
                                  P.IDPRODUTO,
                                  P.CODIGO,
                                  P.DESCRICAO,
                                  P.MAQUINARIO,
                                  P.IDUNIDADEDEMEDIDA,
                                  UM.DESCRICAO UNIDADEDEMEDIDA_DESCRICAO,
                                  UM.SIGLA UNIDADEDEMEDIDA_SIGLA,
                                  P.IDUNIDADEDEMEDIDAVENDA,
                                  UMV.DESCRICAO UNIDADEDEMEDIDAVENDA_DESCRICAO,
                                  CP.IDCLASSEDEPRODUTO,
                                  CP.DESCRICAO CLASSEDEPRODUTO_DESCRICAO,
                                  P.ATIVO,
                                  COALESCE(P.QUANTIDADEAPRESENTACAO, 1) QUANTIDADEAPRESENTACAO,
                                  PS.CODIGO AS CODIGOPRODUTOSUPERIOR,
                                  PS.IDPRODUTO AS IDPRODUTOSUPERIOR,
                                  PS.DESCRICAO PRODUTOSUPERIOR_DESCRICAO,
                                  P.INDUSTRIALIZADO,
                                  P.REQUERSAFRA,
                                  P.IDREGISTRANTE,
                                  R.DESCRICAO REGISTRANTE_DESCRICAO,
                                  P.QUANTIDADEFRACAO,
                                  P.PESO,                                  
                                  P.TIPOFRETE,
                                  P.VOLUMECUBICO,                                 
                                  ICT.DOSE,
                                  ICT.VALOR 
                             FROM (SELECT CT.IDCAMPANHATROCA, 
                                          CT.USATABELADEPRECO,
                                          CT.IDTABELADEPRECO,
                                          ICT.IDPRODUTO,
                                          ICT.DOSE,
                                          ICT.VALOR 
                                     FROM CAMPANHATROCA CT 
                                    INNER JOIN ITEMCAMPANHATROCA ICT USING (IDCAMPANHATROCA)
                                    WHERE CT.USATABELADEPRECO = 0
                                   UNION 
                                   SELECT CT.IDCAMPANHATROCA, 
                                          CT.USATABELADEPRECO,
                                          CT.IDTABELADEPRECO,
                                          ITDP.IDPRODUTO,
                                          NULL AS DOSE,
                                          ITDP.PRECO AS VALOR
                                     FROM CAMPANHATROCA CT
                                    INNER JOIN TABELADEPRECO TDP USING (IDTABELADEPRECO)
                                    INNER JOIN ITEMTABELADEPRECO ITDP USING (IDTABELADEPRECO)
                                    WHERE CT.USATABELADEPRECO = 1
                                      AND CURRENT_DATE BETWEEN TDP.DATAINICIOVIGENCIA AND COALESCE(TDP.DATAFIMVIGENCIA, CURRENT_DATE)
                                      AND CURRENT_DATE BETWEEN ITDP.DATAINICIOVIGENCIA AND COALESCE(ITDP.DATAFIMVIGENCIA, CURRENT_DATE)) ICT
                            INNER JOIN PRODUTO P USING(IDPRODUTO)
                             LEFT JOIN PRODUTOCLASSE PC ON P.IDPRODUTO = PC.IDPRODUTO
                             LEFT JOIN CLASSEDEPRODUTO CP ON CP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                             LEFT JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = P.IDUNIDADEDEMEDIDA
                             LEFT JOIN UNIDADEDEMEDIDA UMV ON P.IDUNIDADEDEMEDIDAVENDA = UMV.IDUNIDADEDEMEDIDA
                             LEFT JOIN REGISTRANTE R ON R.IDREGISTRANTE = P.IDREGISTRANTE
                             LEFT JOIN PRODUTO PS ON P.IDPRODUTOSUPERIOR = PS.IDPRODUTO
                            WHERE ICT.IDCAMPANHATROCA = ?
                              AND ICT.IDPRODUTO = ?";
            // The campaign id and product id fill the placeholders in that order. FirstOrDefault
            // keeps only the first row, so a product with several classes reports only one of
            // them.
            return Select<ProdutoTroca>(sql, new object[] { IDCampanhaTroca, IDProduto }).FirstOrDefault();

        }

        /// <summary>
        /// Asynchronous form of the available-products listing. It adds two columns: SIGLA_VENDA,
        /// which is the product's sale-unit sigla or, when that is null, the campaign's
        /// commercial-unit sigla, and UNIDADEMEDIDAQUANTIDADE, which is the sigla of the product's
        /// own unit.
        /// </summary>
        public async Task<List<ProdutoTroca>> GetProdutosDisponiveisPorCampanhaTrocaAsync(long IDCampanhaTroca, long IDUsuario, string filtro)
        {
            // As in the synchronous listing, an empty filter adds no condition, and a non-empty
            // one becomes a LIKE on the code and description joined together.
            if (!string.IsNullOrEmpty(filtro))
            {
                filtro = " AND (P.CODIGO || P.DESCRICAO) LIKE '%" + EscaparTexto(filtro) + "%'";
            }

            // The structure and placeholder order match the synchronous listing. The difference is
            // that each ICT branch also joins PRODUTO and the unit table, so it can resolve the
            // siglas. Those LEFT JOINs keep the row even when a unit is missing, and the sigla is
            // then null.
            string sql = string.Format(@"SELECT ICT.IDCAMPANHATROCA AS IDCAMPANHATROCA,
                                   Z.*,
                                   ICT.DOSE AS DOSE,
                                   ICT.VALOR AS VALOR,
                                   ICT.SIGLA_VENDA,
                                   ICT.UNIDADEMEDIDAQUANTIDADE
                              FROM (SELECT DISTINCT * 
                                      FROM (SELECT P.IDPRODUTO AS IDPRODUTO,
                                                   P.CODIGO AS CODIGO,
                                                   P.DESCRICAO AS DESCRICAO,
                                                   CP.IDCLASSEDEPRODUTO AS IDCLASSEDEPRODUTO,
                                                   CP.DESCRICAO AS CLASSEDEPRODUTO_DESCRICAO,
                                                   COALESCE(P.QUANTIDADEAPRESENTACAO, 1) AS QUANTIDADEAPRESENTACAO,
                                                   P.REQUERSAFRA AS REQUERSAFRA,
                                                   P.QUANTIDADEFRACAO AS QUANTIDADEFRACAO,
                                                   P.PESO AS PESO
                                              FROM USUARIOPRODUTO UP
                                             INNER JOIN PRODUTO P ON P.IDPRODUTO = UP.IDPRODUTO
                                             
                                              LEFT JOIN PRODUTOCLASSE PC ON P.IDPRODUTO = PC.IDPRODUTO
                                              LEFT JOIN CLASSEDEPRODUTO CP ON CP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                                             WHERE UP.IDUSUARIO = {0}
                                               AND DATE(CURRENT_DATE) BETWEEN DATE(UP.DATAINICIOVIGENCIA) AND DATE(COALESCE(UP.DATAFIMVIGENCIA, CURRENT_DATE))
                                               AND COALESCE(P.ATIVO, 1) = 1
                                               {1}
                                               ) X
                                    UNION 
                                    SELECT DISTINCT * 
                                      FROM (SELECT P.IDPRODUTO AS IDPRODUTO,
                                                   P.CODIGO AS CODIGO,
                                                   P.DESCRICAO AS DESCRICAO,
                                                   CP.IDCLASSEDEPRODUTO AS IDCLASSEDEPRODUTO,
                                                   CP.DESCRICAO AS CLASSEDEPRODUTO_DESCRICAO,
                                                   COALESCE(P.QUANTIDADEAPRESENTACAO, 1) AS QUANTIDADEAPRESENTACAO,
                                                   P.REQUERSAFRA AS REQUERSAFRA,
                                                   P.QUANTIDADEFRACAO AS QUANTIDADEFRACAO,
                                                   P.PESO AS PESO
                                              FROM USUARIOPRODUTO UP 
                                             INNER JOIN USUARIO U ON (U.IDUSUARIO = UP.IDUSUARIO)
                                             INNER JOIN CLASSEDEPRODUTO CP ON (CP.IDCLASSEDEPRODUTO = UP.IDCLASSEDEPRODUTO AND CP.ATIVO <> 0) 
                                             INNER JOIN PRODUTOCLASSE PC ON (CP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO) 
                                             INNER JOIN PRODUTO P ON (P.IDPRODUTO = PC.IDPRODUTO)
                                             
                                             WHERE COALESCE(P.ATIVO, 1) = 1
                                               AND UP.IDPRODUTO IS NULL
                                               AND DATE(CURRENT_DATE) BETWEEN DATE(UP.DATAINICIOVIGENCIA) AND DATE(COALESCE(UP.DATAFIMVIGENCIA, CURRENT_DATE))
                                               AND (UP.IDUSUARIO = {2})
                                               {3}
                                               ) as xx) Z
                             INNER JOIN (SELECT CT.IDCAMPANHATROCA,
                                                ICT.IDPRODUTO,
                                                ICT.DOSE,
                                                ICT.VALOR,
                                                COALESCE(UDMVENDA.SIGLA, UDMCOMERCIAL.SIGLA) AS SIGLA_VENDA,
                                                UN.SIGLA AS UNIDADEMEDIDAQUANTIDADE
                                           FROM CAMPANHATROCA CT 		
                                          INNER JOIN ITEMCAMPANHATROCA ICT USING (IDCAMPANHATROCA)

                                          INNER JOIN PRODUTO P ON P.IDPRODUTO = ICT.IDPRODUTO 

                                          LEFT JOIN UNIDADEDEMEDIDA UDMBASE ON UDMBASE.IDUNIDADEDEMEDIDA = CT.IDUNIDADEMEDIDABASE
                                          LEFT JOIN UNIDADEDEMEDIDA UDMCOMERCIAL ON UDMCOMERCIAL.IDUNIDADEDEMEDIDA = CT.IDUNIDADEMEDIDACOMERCIAL

                                          LEFT JOIN UNIDADEDEMEDIDA UDMVENDA ON UDMVENDA.IDUNIDADEDEMEDIDA = P.IDUNIDADEDEMEDIDAVENDA

                                          LEFT JOIN UNIDADEDEMEDIDA UN ON P.IDUNIDADEDEMEDIDA = UN.IDUNIDADEDEMEDIDA

                                            WHERE CT.USATABELADEPRECO = 0


                                            AND CT.IDCAMPANHATROCA = {4}
                                         UNION 
                                         SELECT CT.IDCAMPANHATROCA,
                                                ITDP.IDPRODUTO,
                                                NULL AS DOSE,
                                                ITDP.PRECO AS VALOR,
                                                COALESCE(UDMVENDA.SIGLA, UDMCOMERCIAL.SIGLA) AS SIGLA_VENDA,
                                                UN.SIGLA AS UNIDADEMEDIDAQUANTIDADE
                                           FROM CAMPANHATROCA CT
                                          INNER JOIN TABELADEPRECO TDP USING (IDTABELADEPRECO)
                                          INNER JOIN ITEMTABELADEPRECO ITDP USING (IDTABELADEPRECO)

                                          INNER JOIN PRODUTO P ON P.IDPRODUTO = ITDP.IDPRODUTO 

                                          LEFT JOIN UNIDADEDEMEDIDA UDMVENDA ON UDMVENDA.IDUNIDADEDEMEDIDA = P.IDUNIDADEDEMEDIDAVENDA
                                          LEFT JOIN UNIDADEDEMEDIDA UDMBASE ON UDMBASE.IDUNIDADEDEMEDIDA = CT.IDUNIDADEMEDIDABASE
                                          LEFT JOIN UNIDADEDEMEDIDA UDMCOMERCIAL ON UDMCOMERCIAL.IDUNIDADEDEMEDIDA = CT.IDUNIDADEMEDIDACOMERCIAL

                                          LEFT JOIN UNIDADEDEMEDIDA UN ON P.IDUNIDADEDEMEDIDA = UN.IDUNIDADEDEMEDIDA

                                          WHERE CT.USATABELADEPRECO = 1
                                            AND DATE(CURRENT_DATE) BETWEEN DATE(TDP.DATAINICIOVIGENCIA) AND DATE(COALESCE(TDP.DATAFIMVIGENCIA, CURRENT_DATE))
                                            AND DATE(CURRENT_DATE) BETWEEN DATE(ITDP.DATAINICIOVIGENCIA) AND DATE(COALESCE(ITDP.DATAFIMVIGENCIA, CURRENT_DATE))
                                            AND CT.IDCAMPANHATROCA = {5}) ICT ON ICT.IDPRODUTO = Z.IDPRODUTO ORDER BY DESCRICAO
                            LIMIT 350", IDUsuario, filtro, IDUsuario, filtro, IDCampanhaTroca, IDCampanhaTroca);

            // The awaited list holds at most 350 products and is empty when the user and the
            // campaign share no product.
            return await SelectAsync<ProdutoTroca>(sql, null);
        }
        /// <summary>
        /// Returns the distinct descriptions of product classes that belong to products priced in
        /// the given campaign and that contain the given text. Only DESCRICAO is selected, so the
        /// other members of each ClasseDeProduto are not filled by this query.
        /// </summary>
        public async Task<List<ClasseDeProduto>> GetClasseDeProdutoDosProdutosDaCampanhaPorDescricaoAsync(long IDCampanhaTroca, string Descricao)
        {
            // The class description is upper-cased before the LIKE, while the search text is used
            // as passed, after its quotes are doubled. The INNER JOINs on PRODUTOCLASSE and
            // CLASSEDEPRODUTO drop products without a class. The text fills {0} and the campaign
            // id fills {1}.
            string sql = string.Format(@"SELECT DISTINCT CP.DESCRICAO
                               FROM (SELECT CT.IDCAMPANHATROCA, 
                                            CT.USATABELADEPRECO,
                                            CT.IDTABELADEPRECO,
                                            ICT.IDPRODUTO,
                                            ICT.DOSE,
                                            ICT.VALOR 
                                       FROM CAMPANHATROCA CT 
                                      INNER JOIN ITEMCAMPANHATROCA ICT USING (IDCAMPANHATROCA)
                                      WHERE CT.USATABELADEPRECO = 0
                                     UNION 
                                     SELECT CT.IDCAMPANHATROCA, 
                                            CT.USATABELADEPRECO,
                                            CT.IDTABELADEPRECO,
                                            ITDP.IDPRODUTO,
                                            NULL AS DOSE,
                                            ITDP.PRECO AS VALOR
                                       FROM CAMPANHATROCA CT
                                      INNER JOIN TABELADEPRECO TDP USING (IDTABELADEPRECO)
                                      INNER JOIN ITEMTABELADEPRECO ITDP USING (IDTABELADEPRECO)
                                      WHERE CT.USATABELADEPRECO = 1
                                        AND CURRENT_DATE BETWEEN TDP.DATAINICIOVIGENCIA AND COALESCE(TDP.DATAFIMVIGENCIA, CURRENT_DATE)
                                        AND CURRENT_DATE BETWEEN ITDP.DATAINICIOVIGENCIA AND COALESCE(ITDP.DATAFIMVIGENCIA, CURRENT_DATE)) ICT
                              INNER JOIN PRODUTO P USING(IDPRODUTO)
                              INNER JOIN PRODUTOCLASSE PC ON P.IDPRODUTO = PC.IDPRODUTO
                              INNER JOIN CLASSEDEPRODUTO CP ON CP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                              WHERE (UPPER(CP.DESCRICAO) LIKE '%{0}%')
                                AND ICT.IDCAMPANHATROCA = {1}", EscaparTexto(Descricao), IDCampanhaTroca);

            // The SQL is complete, so no parameters are passed.
            return await base.SelectAsync<ClasseDeProduto>(sql, null);
        }

        /// <summary>
        /// Lists the current user's products in a campaign, optionally narrowed to one product
        /// class and to a code-or-description search. At most 350 rows are returned.
        /// </summary>
        public async Task<List<ProdutoTroca>> GetProdutosDaCampanhaTrocaPorDescricaoDaClasseDeProdutoEDescricaoOuCodigo(long IDCampanhaTroca, string DescricaoDaClasseDeProduto="", string filtro="")
        {
            // The user comes from MobileContext, not from a parameter, so the result depends on
            // who is logged in at call time.
            long IDUsuario = MobileContext.Instance.getIdUsuario();
            // With no class given, the pattern becomes %%. That matches any non-null class
            // description, so products whose class description is null still fall out of the final
            // LIKE.
            if (string.IsNullOrEmpty(DescricaoDaClasseDeProduto))
            {
                DescricaoDaClasseDeProduto = "%%";
            }

            // A non-empty search becomes the same LIKE on the code and description joined together
            // that the other listings use. An empty one adds nothing.
            if (!string.IsNullOrEmpty(filtro))
            {
                filtro = " AND (P.CODIGO || P.DESCRICAO) LIKE '%" + EscaparTexto(filtro) + "%'";
            }

            // The inner query is the same as the asynchronous product listing, ordered by
            // description. The outer query then keeps only the rows whose class description
            // matches the upper-cased pattern, and it applies LIMIT 350 after that class filter.
            // The class text is used as a LIKE pattern with no wildcards added, so HERB matches
            // only HERB, while HERB% also matches HERBICIDA. Placeholders {0} to {5} follow the
            // other listings, and {6} is the class pattern.
            string sql = string.Format(@"SELECT * FROM (SELECT ICT.IDCAMPANHATROCA AS IDCAMPANHATROCA,
                                   Z.*,
                                   ICT.DOSE AS DOSE,
                                   ICT.VALOR AS VALOR,
                                   ICT.SIGLA_VENDA,
                                   ICT.UNIDADEMEDIDAQUANTIDADE
                              FROM(SELECT DISTINCT *
                                      FROM(SELECT P.IDPRODUTO AS IDPRODUTO,
                                                   P.CODIGO AS CODIGO,
                                                   P.DESCRICAO AS DESCRICAO,
                                                   CP.IDCLASSEDEPRODUTO AS IDCLASSEDEPRODUTO,
                                                   CP.DESCRICAO AS CLASSEDEPRODUTO_DESCRICAO,
                                                   COALESCE(P.QUANTIDADEAPRESENTACAO, 1) AS QUANTIDADEAPRESENTACAO,
                                                   P.REQUERSAFRA AS REQUERSAFRA,
                                                   P.QUANTIDADEFRACAO AS QUANTIDADEFRACAO,
                                                   P.PESO AS PESO
                                              FROM USUARIOPRODUTO UP
                                             INNER JOIN PRODUTO P ON P.IDPRODUTO = UP.IDPRODUTO


                                              LEFT JOIN PRODUTOCLASSE PC ON P.IDPRODUTO = PC.IDPRODUTO
                                              LEFT JOIN CLASSEDEPRODUTO CP ON CP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                                             WHERE UP.IDUSUARIO = {0}
            AND DATE(CURRENT_DATE) BETWEEN DATE(UP.DATAINICIOVIGENCIA) AND DATE(COALESCE(UP.DATAFIMVIGENCIA, CURRENT_DATE))
                                               AND COALESCE(P.ATIVO, 1) = 1
                                               {1}
                                               ) X
                                    UNION
                                    SELECT DISTINCT *
                                      FROM(SELECT P.IDPRODUTO AS IDPRODUTO,
                                                   P.CODIGO AS CODIGO,
                                                   P.DESCRICAO AS DESCRICAO,
                                                   CP.IDCLASSEDEPRODUTO AS IDCLASSEDEPRODUTO,
                                                   CP.DESCRICAO AS CLASSEDEPRODUTO_DESCRICAO,
                                                   COALESCE(P.QUANTIDADEAPRESENTACAO, 1) AS QUANTIDADEAPRESENTACAO,
                                                   P.REQUERSAFRA AS REQUERSAFRA,
                                                   P.QUANTIDADEFRACAO AS QUANTIDADEFRACAO,
                                                   P.PESO AS PESO
                                              FROM USUARIOPRODUTO UP
                                             INNER JOIN USUARIO U ON(U.IDUSUARIO = UP.IDUSUARIO)
                                             INNER JOIN CLASSEDEPRODUTO CP ON(CP.IDCLASSEDEPRODUTO = UP.IDCLASSEDEPRODUTO AND CP.ATIVO <> 0)
                                             INNER JOIN PRODUTOCLASSE PC ON(CP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO)
                                             INNER JOIN PRODUTO P ON(P.IDPRODUTO = PC.IDPRODUTO)


                                             WHERE COALESCE(P.ATIVO, 1) = 1
                                               AND UP.IDPRODUTO IS NULL
                                               AND DATE(CURRENT_DATE) BETWEEN DATE(UP.DATAINICIOVIGENCIA) AND DATE(COALESCE(UP.DATAFIMVIGENCIA, CURRENT_DATE))
                                               AND(UP.IDUSUARIO = {2})
                                               {3}
                                               ) as xx) Z
                             INNER JOIN(SELECT CT.IDCAMPANHATROCA,
                                                ICT.IDPRODUTO,
                                                ICT.DOSE,
                                                ICT.VALOR,
                                                COALESCE(UDMVENDA.SIGLA, UDMCOMERCIAL.SIGLA) AS SIGLA_VENDA,
                                                UN.SIGLA AS UNIDADEMEDIDAQUANTIDADE
                                           FROM CAMPANHATROCA CT
                                          INNER JOIN ITEMCAMPANHATROCA ICT USING(IDCAMPANHATROCA)

                                          INNER JOIN PRODUTO P ON P.IDPRODUTO = ICT.IDPRODUTO

                                          LEFT JOIN UNIDADEDEMEDIDA UDMBASE ON UDMBASE.IDUNIDADEDEMEDIDA = CT.IDUNIDADEMEDIDABASE
                                          LEFT JOIN UNIDADEDEMEDIDA UDMCOMERCIAL ON UDMCOMERCIAL.IDUNIDADEDEMEDIDA = CT.IDUNIDADEMEDIDACOMERCIAL

                                          LEFT JOIN UNIDADEDEMEDIDA UDMVENDA ON UDMVENDA.IDUNIDADEDEMEDIDA = P.IDUNIDADEDEMEDIDAVENDA

                                          LEFT JOIN UNIDADEDEMEDIDA UN ON P.IDUNIDADEDEMEDIDA = UN.IDUNIDADEDEMEDIDA

                                            WHERE CT.USATABELADEPRECO = 0


                                            AND CT.IDCAMPANHATROCA = {4}
            UNION
            SELECT CT.IDCAMPANHATROCA,
                                                ITDP.IDPRODUTO,
                                                NULL AS DOSE,
                                                ITDP.PRECO AS VALOR,
                                                COALESCE(UDMVENDA.SIGLA, UDMCOMERCIAL.SIGLA) AS SIGLA_VENDA,
                                                UN.SIGLA AS UNIDADEMEDIDAQUANTIDADE
                                           FROM CAMPANHATROCA CT
                                          INNER JOIN TABELADEPRECO TDP USING(IDTABELADEPRECO)
                                          INNER JOIN ITEMTABELADEPRECO ITDP USING(IDTABELADEPRECO)

                                          INNER JOIN PRODUTO P ON P.IDPRODUTO = ITDP.IDPRODUTO

                                          LEFT JOIN UNIDADEDEMEDIDA UDMVENDA ON UDMVENDA.IDUNIDADEDEMEDIDA = P.IDUNIDADEDEMEDIDAVENDA
                                          LEFT JOIN UNIDADEDEMEDIDA UDMBASE ON UDMBASE.IDUNIDADEDEMEDIDA = CT.IDUNIDADEMEDIDABASE
                                          LEFT JOIN UNIDADEDEMEDIDA UDMCOMERCIAL ON UDMCOMERCIAL.IDUNIDADEDEMEDIDA = CT.IDUNIDADEMEDIDACOMERCIAL

                                          LEFT JOIN UNIDADEDEMEDIDA UN ON P.IDUNIDADEDEMEDIDA = UN.IDUNIDADEDEMEDIDA

                                          WHERE CT.USATABELADEPRECO = 1
                                            AND DATE(CURRENT_DATE) BETWEEN DATE(TDP.DATAINICIOVIGENCIA) AND DATE(COALESCE(TDP.DATAFIMVIGENCIA, CURRENT_DATE))
                                            AND DATE(CURRENT_DATE) BETWEEN DATE(ITDP.DATAINICIOVIGENCIA) AND DATE(COALESCE(ITDP.DATAFIMVIGENCIA, CURRENT_DATE))
                                            AND CT.IDCAMPANHATROCA = {5}) ICT ON ICT.IDPRODUTO = Z.IDPRODUTO 
                                            ORDER BY DESCRICAO) AS PRODUTOS WHERE PRODUTOS.CLASSEDEPRODUTO_DESCRICAO LIKE UPPER('{6}') LIMIT 350 ", IDUsuario, filtro, IDUsuario, filtro, IDCampanhaTroca, IDCampanhaTroca, EscaparTexto(DescricaoDaClasseDeProduto));

            // The awaited list is empty when no product of the campaign falls in the requested
            // class.
            return await SelectAsync<ProdutoTroca>(sql, null);
        }

        /// <summary>
        /// Returns the description and id of a class of the given product, or null when the product
        /// has no class.
        /// </summary>
        public ClasseDeProduto GetClasseDeProdutoPorProduto(long IDProduto)
        {
            // The product id is a long and is written directly into the text. A product that
            // belongs to several classes produces several rows.
            string sql = string.Format(@"SELECT CP.DESCRICAO, CP.IDCLASSEDEPRODUTO FROM  CLASSEDEPRODUTO  CP
                        INNER JOIN PRODUTOCLASSE PC ON CP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                        INNER JOIN PRODUTO P ON PC.IDPRODUTO = P.IDPRODUTO WHERE P.IDPRODUTO = {0}", IDProduto);

            // Only the first row is kept, and no ORDER BY decides which class that is.
            return Select<ClasseDeProduto>(sql, null).FirstOrDefault();
           
        }

        /// <summary>
        /// Returns the minimum quantity set for a product in the campaign's own item list. A null
        /// value in that row is reported as 0.
        /// </summary>
        public decimal GetQuantidadeMinimaItem(long IDCampanhaTroca,long IDProduto)
        {
            // Only ITEMCAMPANHATROCA is read. Products that a campaign prices through a price
            // table are therefore not looked up here.
            string sql = string.Format(@"SELECT COALESCE(QUANTIDADEMINIMA,0) AS QUANTIDADEMINIMA
	                            FROM ITEMCAMPANHATROCA
	                            WHERE IDCAMPANHATROCA = {0} 
		                            AND IDPRODUTO = {1}",IDCampanhaTroca,IDProduto);

            // The ids are already in the SQL text, so no parameters are passed. The single value
            // is read as a decimal.
            return ExecuteScalar<decimal>(sql, null);
        }            
        #endregion

        /// <summary>
        /// Prepares text for placement inside a quoted SQL literal in the queries above.
        /// </summary>
        private static string EscaparTexto(string valor)
        {
            // Each single quote is doubled, so D'AGUA becomes D''AGUA and stays inside the
            // literal. Null comes back as null. The % and _ characters are left unchanged, so they
            // keep their meaning as LIKE wildcards.
            return valor == null ? null : valor.Replace("'", "''");
        }
    }
}
