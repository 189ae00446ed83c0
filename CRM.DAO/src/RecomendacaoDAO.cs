/*
 * Read-only queries over RECOMENDACAO rows that feed report containers, either for one identified
 * occurrence or for one service record (ATENDIMENTO). Each method follows the same path: it opens
 * an ISQLQuery through Contexto.Util on the DAO's TransactionDB, sets the SQL text, binds the
 * single id by parameter name and maps the result rows onto a container type. The using block
 * disposes the query even when mapping throws. The methods share no state beyond the inherited
 * TransactionDB and can be called in any order. The three ATENDIMENTO queries share one join chain
 * but differ in which columns they keep and how they group.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    public class RecomendacaoDAO : AbstractDAO<Recomendacao>
    {
        /// <summary>
        /// Both arguments are optional and are passed unchanged to the base constructor, which
        /// decides what a null TransactionDB or Controller means.
        /// </summary>
        public RecomendacaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller) { }

        /// <summary>
        /// Returns one row per recommendation linked to the occurrence, carrying dose, area and
        /// their product TOTAL, ordered by harvest description descending, then property, plot name
        /// and product. Recommendations whose harvest has ATIVO = 0 are excluded, while a null
        /// ATIVO counts as active through COALESCE. Inner joins to ATENDIMENTO, PARCEIRO, PRODUTO,
        /// the quantity unit and SAFRA drop any recommendation that lacks one of those rows, so the
        /// list can be shorter than the RECOMENDACAO rows for the occurrence.
        /// </summary>
        public List<ContainerSOLMERAOcorrenciaIdentificadaRecomendacao> GetRecomendacoesPorOcorrenciaIdentificadaRelatorio(long IDOcorrenciaIdentificada)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                // TOTAL is computed in SQL as area times dose, so area 10 with dose 2.5 gives 25
                // in the quantity unit. The PRODUTOCLASSE subquery keeps only the lowest class id
                // per product, so a product in several classes still yields one row per
                // recommendation instead of one per class. Property and plot are reached through
                // LEFT joins that feed the ORDER BY, so recommendations without them are kept.
                oSQL.SQL = @"SELECT R.IDRECOMENDACAO,
                                        P.IDPRODUTO,
                                        P.DESCRICAO AS PRODUTO,
                                        R.QUANTIDADE AS DOSE,
                                        (R.AREA * R.QUANTIDADE) AS TOTAL,
                                        (R.AREA) AS AREA,
                                        UMQ.SIGLA AS UM_PROD,
                                        UMA.SIGLA AS UM_AREA
                                   FROM RECOMENDACAO R
                                  INNER JOIN ATENDIMENTO A USING(IDATENDIMENTO)
                                  INNER JOIN PARCEIRO PAR USING(IDPARCEIRO)
                                  INNER JOIN PRODUTO P USING(IDPRODUTO)
                                   LEFT JOIN (SELECT IDPRODUTO, MIN(IDCLASSEDEPRODUTO) AS IDCLASSEDEPRODUTO FROM PRODUTOCLASSE GROUP BY IDPRODUTO) PC USING(IDPRODUTO)
                                   LEFT JOIN CLASSEDEPRODUTO CDP USING(IDCLASSEDEPRODUTO)
                                  INNER JOIN UNIDADEDEMEDIDA UMQ ON R.IDUNIDADEDEMEDIDA = UMQ.IDUNIDADEDEMEDIDA
                                  INNER JOIN SAFRA S ON S.IDSAFRA = R.IDSAFRA
                                   LEFT JOIN VINCULOIMOBILIARIO VI ON R.IDVINCULOIMOBILIARIO = VI.IDVINCULOIMOBILIARIO
                                   LEFT JOIN PROPRIEDADE ON PROPRIEDADE.IDPROPRIEDADE = VI.IDPROPRIEDADE
                                   LEFT JOIN LOCAL ON LOCAL.IDLOCAL = VI.IDLOCAL
                                   LEFT JOIN TALHAO ON TALHAO.IDTALHAO = R.IDTALHAO
                                   LEFT JOIN TALHAOFISICO ON TALHAOFISICO.IDTALHAOFISICO = TALHAO.IDTALHAOFISICO
                                   LEFT JOIN UNIDADEDEMEDIDA UMA ON R.IDUNIDADEDEMEDIDAAREA = UMA.IDUNIDADEDEMEDIDA
                                  WHERE COALESCE(S.ATIVO, 1) = 1
                                   AND (R.IDOCORRENCIAIDENTIFICADA = @IDOCORRENCIAIDENTIFICADA)
                                  ORDER BY S.DESCRICAO DESC, 
                                           PROPRIEDADE.DESCRICAO,
                                           TALHAO.NOME,
                                           P.DESCRICAO";
                // The key matches the @IDOCORRENCIAIDENTIFICADA placeholder; the id is bound as a
                // parameter rather than written into the SQL text.
                oSQL.ParamByName["IDOCORRENCIAIDENTIFICADA"] = IDOcorrenciaIdentificada;
                return oSQL.Open<ContainerSOLMERAOcorrenciaIdentificadaRecomendacao>();
            }
        }

        /// <summary>
        /// Returns header data for one service record, taken from its recommendations: date, user,
        /// partner, contact, service type, property with its location, city with state
        /// abbreviation, harvest and plot. Unlike the occurrence query, it applies no
        /// active-harvest filter and no ordering.
        /// </summary>
        public List<ContainerSOLMERARecomendacao> GetRecomendacoesPorIDAtendimento(long IDAtendimento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                // GROUP BY lists every selected value, some by output alias, so the per-product
                // recommendation rows collapse into one row per distinct header combination. Three
                // recommendations on the same plot and variety give one row, while recommendations
                // on two plots give two. AREATALHAO is built by concatenation, so area 12 and unit
                // ha give '12 ha'. The join to PRODUTO P only drops recommendations without a
                // product. The variety name comes from the second alias PROD, which is reached
                // through VARIEDADE.
                oSQL.SQL = @"SELECT R.IDATENDIMENTO, 
                                        TALHAOFISICO.AREA || ' ' || UMA.SIGLA AS AREATALHAO,
                                        PROD.DESCRICAO AS VARIEDADE,
                                        A.DATAINICIO,
                                        USUARIO.NOME AS USUARIO,
                                        PARCEIRO.NOME AS PARCEIRO,
                                        A.CONTATO,
                                        TIPODEATENDIMENTO.DESCRICAO AS TIPODEATENDIMENTO,
                                        PROPRIEDADE.DESCRICAO || ' - ' || LA.DESCRICAO AS PROPRIEDADE,
                                        LA.ENDERECO,
                                        LA.BAIRRO,
                                        CIDADE.DESCRICAO || ' - ' || UNIDADEFEDERATIVA.SIGLA AS CIDADE,
                                        S.DESCRICAO AS SAFRA,
                                        TALHAOFISICO.NOME AS TALHAO
                                   FROM RECOMENDACAO R
                                  INNER JOIN ATENDIMENTO A ON (A.IDATENDIMENTO = R.IDATENDIMENTO)
                                  INNER JOIN USUARIO ON (USUARIO.IDUSUARIO = A.IDUSUARIO)
                                  INNER JOIN PARCEIRO ON (PARCEIRO.IDPARCEIRO = A.IDPARCEIRO)
                                  INNER JOIN PRODUTO P USING(IDPRODUTO)
                                  INNER JOIN SAFRA S ON S.IDSAFRA = R.IDSAFRA
                                   LEFT JOIN VARIEDADE VR ON (R.IDVARIEDADE = VR.IDVARIEDADE)
                                   LEFT JOIN PRODUTO PROD ON (VR.IDPRODUTO = PROD.IDPRODUTO)
                                   LEFT JOIN UNIDADEDEMEDIDA UMQ ON (R.IDUNIDADEDEMEDIDA = UMQ.IDUNIDADEDEMEDIDA)
                                   LEFT JOIN UNIDADEDEMEDIDA UMA ON (R.IDUNIDADEDEMEDIDAAREA = UMA.IDUNIDADEDEMEDIDA)
                                   LEFT JOIN VINCULOIMOBILIARIO VI ON (VI.IDVINCULOIMOBILIARIO = R.IDVINCULOIMOBILIARIO)
                                   LEFT JOIN PROPRIEDADE ON (VI.IDPROPRIEDADE = PROPRIEDADE.IDPROPRIEDADE)
                                   LEFT JOIN TALHAOFISICO ON (R.IDTALHAOFISICO = TALHAOFISICO.IDTALHAOFISICO)
                                   LEFT JOIN LOCAL LA ON (VI.IDLOCAL = LA.IDLOCAL)
                                   LEFT JOIN CIDADE ON (LA.IDCIDADE = CIDADE.IDCIDADE)
                                   LEFT JOIN UNIDADEFEDERATIVA ON (CIDADE.IDUNIDADEFEDERATIVA = UNIDADEFEDERATIVA.IDUNIDADEFEDERATIVA)
                                   LEFT JOIN TIPODEATENDIMENTO ON (A.IDTIPODEATENDIMENTO = TIPODEATENDIMENTO.IDTIPODEATENDIMENTO)
                                  WHERE R.IDATENDIMENTO = @IDATENDIMENTO
                    GROUP BY R.IDATENDIMENTO,AREATALHAO,VARIEDADE,A.DATAINICIO,USUARIO,PARCEIRO,A.CONTATO,TIPODEATENDIMENTO,PROPRIEDADE,LA.ENDERECO,LA.BAIRRO,CIDADE,S.DESCRICAO, TALHAOFISICO.NOME";
                // Same name as the @IDATENDIMENTO placeholder in the WHERE clause.
                oSQL.ParamByName["IDATENDIMENTO"] = IDAtendimento;

                return oSQL.Open<ContainerSOLMERARecomendacao>();
            }
        }

        /// <summary>
        /// Reads the tank capacity, tank flow and area with its unit for one service record and
        /// returns a single container instead of a list.
        /// </summary>
        public ContainerSOLMERAProdutosRecomendacao GetCamposDeTanqueDaRecomendacaoPorIDAtendimento(long IDAtendimento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                // Grouping on the service id, capacity, flow, area and area unit collapses
                // recommendations that share those values into one row. Recommendations with
                // different tank values or areas produce separate rows. The filter is on
                // A.IDATENDIMENTO, which the inner join ties to R.IDATENDIMENTO.
                oSQL.SQL = @"SELECT R.IDATENDIMENTO,
                                        R.CAPACIDADETANQUE,
                                        R.VAZAOTANQUE,
                                        R.AREA,
                                        UMA.SIGLA AS SIGLAAREA
                                   FROM RECOMENDACAO R
                                  INNER JOIN ATENDIMENTO A ON (A.IDATENDIMENTO = R.IDATENDIMENTO)
                                  INNER JOIN USUARIO ON (USUARIO.IDUSUARIO = A.IDUSUARIO)
                                  INNER JOIN PARCEIRO ON (PARCEIRO.IDPARCEIRO = A.IDPARCEIRO)
                                  INNER JOIN PRODUTO P USING(IDPRODUTO)
                                  INNER JOIN SAFRA S ON S.IDSAFRA = R.IDSAFRA
                                   LEFT JOIN VARIEDADE VR ON (R.IDVARIEDADE = VR.IDVARIEDADE)
                                   LEFT JOIN PRODUTO PROD ON (VR.IDPRODUTO = PROD.IDPRODUTO)
                                   LEFT JOIN UNIDADEDEMEDIDA UMQ ON (R.IDUNIDADEDEMEDIDA = UMQ.IDUNIDADEDEMEDIDA)
                                   LEFT JOIN UNIDADEDEMEDIDA UMA ON (R.IDUNIDADEDEMEDIDAAREA = UMA.IDUNIDADEDEMEDIDA)
                                   LEFT JOIN VINCULOIMOBILIARIO VI ON (VI.IDVINCULOIMOBILIARIO = R.IDVINCULOIMOBILIARIO)
                                   LEFT JOIN PROPRIEDADE ON (VI.IDPROPRIEDADE = PROPRIEDADE.IDPROPRIEDADE)
                                   LEFT JOIN TALHAOFISICO ON (R.IDTALHAOFISICO = TALHAOFISICO.IDTALHAOFISICO)
				                   LEFT JOIN UNIDADEDEMEDIDA UMTF ON UMTF.IDUNIDADEDEMEDIDA = TALHAOFISICO.IDUNIDADEDEMEDIDA
                                   LEFT JOIN LOCAL LA ON (VI.IDLOCAL = LA.IDLOCAL)
                                   LEFT JOIN CIDADE ON (LA.IDCIDADE = CIDADE.IDCIDADE)
                                   LEFT JOIN UNIDADEFEDERATIVA ON (CIDADE.IDUNIDADEFEDERATIVA = UNIDADEFEDERATIVA.IDUNIDADEFEDERATIVA)
                                   LEFT JOIN TIPODEATENDIMENTO ON (A.IDTIPODEATENDIMENTO = TIPODEATENDIMENTO.IDTIPODEATENDIMENTO)
                                   WHERE A.IDATENDIMENTO = @IDATENDIMENTO
                    GROUP BY R.IDATENDIMENTO, CAPACIDADETANQUE, VAZAOTANQUE, R.AREA, UMA.SIGLA";
                oSQL.ParamByName["IDATENDIMENTO"] = IDAtendimento;
                // Only one row is read. The SQL has no ORDER BY, so when the grouping yields
                // several rows, the query does not fix which one is returned.
                return oSQL.OpenFirstOrDefault<ContainerSOLMERAProdutosRecomendacao>();
            }
        }

        /// <summary>
        /// Returns one unordered row per recommendation of the service record, with both display
        /// strings and raw numbers.
        /// </summary>
        public List<ContainerSOLMERAProdutosRecomendacao> GetProdutosRecomendacaoPorIDAtendimento(long IDAtendimento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                // DOSE joins quantity, quantity unit, a slash and the area unit, so 2, L and ha
                // give '2 L/ha'. TOTAL casts area times dose to numeric(30,3) before appending the
                // unit, so area 12.5 and dose 2 give '25.000 L'. AREA, DOSEDECIMAL and the two
                // unit abbreviations are also returned unformatted for callers that need numbers.
                // The PRODUTOCLASSE subquery yields at most one row per product, so it does not
                // multiply recommendations.
                oSQL.SQL = @"SELECT R.IDRECOMENDACAO,
                                        P.DESCRICAO PRODUTO,
                                        R.QUANTIDADE || ' ' || UMQ.SIGLA || '/' || UMA.SIGLA AS DOSE,
                                        cast((R.AREA * R.QUANTIDADE) as numeric(30,3)) || ' ' || UMQ.SIGLA AS TOTAL,
                                        R.OBSERVACAO,
                                        R.MODOAPLICACAO,
                                        R.CAPACIDADETANQUE,
                                        R.VAZAOTANQUE,
                                        UMQ.SIGLA AS SIGLAPRODUTO,
                                        UMA.SIGLA AS SIGLAAREA,
                                        R.AREA,
                                        R.QUANTIDADE AS DOSEDECIMAL
                                   FROM RECOMENDACAO R
                                  INNER JOIN ATENDIMENTO A ON (A.IDATENDIMENTO = R.IDATENDIMENTO)
                                  INNER JOIN USUARIO ON (USUARIO.IDUSUARIO = A.IDUSUARIO)
                                  INNER JOIN PARCEIRO ON (PARCEIRO.IDPARCEIRO = A.IDPARCEIRO)
                                  INNER JOIN PRODUTO P USING(IDPRODUTO)
                                  INNER JOIN SAFRA S USING(IDSAFRA)
                                   LEFT JOIN (SELECT IDPRODUTO, MIN(IDCLASSEDEPRODUTO) AS IDCLASSEDEPRODUTO FROM PRODUTOCLASSE GROUP BY IDPRODUTO) PC USING(IDPRODUTO)
                                   LEFT JOIN UNIDADEDEMEDIDA UMQ ON (R.IDUNIDADEDEMEDIDA = UMQ.IDUNIDADEDEMEDIDA)
                                   LEFT JOIN UNIDADEDEMEDIDA UMA ON (R.IDUNIDADEDEMEDIDAAREA = UMA.IDUNIDADEDEMEDIDA)
                                   LEFT JOIN VINCULOIMOBILIARIO VI ON (VI.IDVINCULOIMOBILIARIO = R.IDVINCULOIMOBILIARIO)
                                   LEFT JOIN PROPRIEDADE ON (VI.IDPROPRIEDADE = PROPRIEDADE.IDPROPRIEDADE)
                                   LEFT JOIN TALHAOFISICO ON (R.IDTALHAOFISICO = TALHAOFISICO.IDTALHAOFISICO)
                                   LEFT JOIN LOCAL LA ON (VI.IDLOCAL = LA.IDLOCAL)
                                   LEFT JOIN CIDADE ON (LA.IDCIDADE = CIDADE.IDCIDADE)
                                   LEFT JOIN UNIDADEFEDERATIVA ON (CIDADE.IDUNIDADEFEDERATIVA = UNIDADEFEDERATIVA.IDUNIDADEFEDERATIVA)
                                   LEFT JOIN TIPODEATENDIMENTO ON (A.IDTIPODEATENDIMENTO = TIPODEATENDIMENTO.IDTIPODEATENDIMENTO)
                                  WHERE R.IDATENDIMENTO = @IDATENDIMENTO";
                oSQL.ParamByName["IDATENDIMENTO"] = IDAtendimento;
                return oSQL.Open<ContainerSOLMERAProdutosRecomendacao>();
            }
        }
    }
}
