/*
 * Loads a page of demonstration fields for a grid, limited to fields whose property is linked to a
 * location in the portfolio of the given users. The SQL is a fixed base query whose subquery
 * unions the locations each user reaches. The method then appends AND clauses for each optional
 * filter, followed by the ordering and the paging, and binds named parameters as it goes.
 * @IDFILIAL is bound in every path because the subquery refers to it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CRM.Entidades.container;
using CRM.Entidades.enums;
using CRM.Entidades.entidades;
using CRM.DAO.interfaces;
using System;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Each returned row describes one demonstration field with its partner, property, area, crop
    /// and status. It also carries the responsible user's name, or the registering user's name when
    /// no responsible user is set. Its order code comes from PEDIDO, or from PVPEDIDO when no
    /// PEDIDO row matches.
    /// </summary>
    public class ContainerBuscaCampoDemonstrativoDAO : AbstractDAO<ContainerBuscaCampoDemonstrativo>
    {
        public ContainerBuscaCampoDemonstrativoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// The portfolio subquery unions locations reached in four ways: direct user-location
        /// links, cities of the user's regions marked ENVIAPARCEIROS, locations linked to the
        /// user's regions, and locations of the user's branches marked ENVIAUSUARIOS. In every
        /// route the user must be inside a technician or seller validity window, and a missing end
        /// date counts as today, so an open window stays valid. ListIDUsuarioCadastro is spliced
        /// into all four routes before any filter check, so it is expected to hold at least one ID
        /// for the IN lists to form valid SQL.
        /// </summary>
        public async Task<List<ContainerBuscaCampoDemonstrativo>> GetListParaGridCampoDemonstrativoAsync(ContainerBuscaCampoDemonstrativoParam Parametros)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // The joins on VINCULOIMOBILIARIO and CARTEIRA keep only fields whose property is
                // tied to a portfolio location, and DISTINCT drops repeats caused by several such
                // ties. Inside the subquery, (0 = 1) is false, so only active, non-eliminated
                // locations pass; in the branch route, however, an @IDFILIAL of 0 lifts that
                // check. The CASE on RESTRITO always yields TRUE, so restricted regions are kept.
                // (-1 = 1) is false, so region locations pass only when the region has no branch
                // link or a link to @IDFILIAL.
                oSQL.SQL = @"SELECT DISTINCT CD.IDCAMPODEMONSTRATIVO,
	                                 CD.CODIGO,
	                                 PAR.IDPARCEIRO,
	                                 PAR.NOME AS PARCEIRO,
	                                 PRO.IDPROPRIEDADE,
	                                 PRO.DESCRICAO AS PROPRIEDADE,
	                                 CD.AREACAMPODEMONSTRATIVO AS AREATOTAL,
	                                 CD.SITUACAO,
                                     CD.SITUACAOCAMPODEMONSTRATIVO AS SITUACAOPROCESSOCAMPODEMONSTRATIVO,
                                     U_RESPONSAVEL.NOME AS NOMEUSUARIORESPONSAVEL,
                                     SF.DESCRICAO AS SAFRADESCRICAO,
                                     CD.DATAHORACADASTRO,
                                     CASE WHEN P.CODIGO IS NOT NULL THEN P.CODIGO ELSE PV.CODIGO END AS CODIGO_PEDIDO
                                FROM CAMPODEMONSTRATIVO CD
	                            JOIN PARCEIRO PAR ON PAR.IDPARCEIRO = CD.IDPARCEIRO
	                            INNER JOIN USUARIO U_RESPONSAVEL ON U_RESPONSAVEL.IDUSUARIO = COALESCE(CD.IDUSUARIORESPONSAVEL, CD.IDUSUARIOCADASTRO)
                                LEFT JOIN SAFRA SF ON SF.IDSAFRA = CD.IDSAFRA
	                            JOIN PROPRIEDADE PRO ON PRO.IDPROPRIEDADE = CD.IDPROPRIEDADE
                                LEFT JOIN PEDIDO P ON CD.IDPEDIDO = P.IDPEDIDO
                                LEFT JOIN PVPEDIDO PV ON CD.IDPEDIDO = PV.IDPVPEDIDO
                                INNER JOIN VINCULOIMOBILIARIO VI ON VI.IDPROPRIEDADE = CD.IDPROPRIEDADE
                                INNER JOIN
                                (SELECT DISTINCT L.IDLOCAL
                                     FROM USUARIOLOCAL UL
                                    INNER JOIN LOCAL L ON L.IDLOCAL = UL.IDLOCAL AND ((0 = 1) OR (COALESCE(L.ATIVO,1) = 1 AND L.ELIMINADO = 0))
                                    INNER JOIN USUARIO U ON U.IDUSUARIO = UL.IDUSUARIO
                                                        AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL 
                                                          AND current_date BETWEEN DATE(U.DATAINICIOVIGENCIATECNICO) AND DATE(COALESCE(U.DATAFIMVIGENCIATECNICO,current_date)))
                                                          OR (U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL 
                                                          AND current_date BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR,current_date))))
                                    WHERE current_date BETWEEN DATE(COALESCE(UL.DATAINICIOVIGENCIA, current_date)) AND DATE(COALESCE(UL.DATAFIMVIGENCIA, current_date))
                                      AND U.IDUSUARIO IN (" + String.Join(",", Parametros.ListIDUsuarioCadastro) + @")

                                   UNION 

                                   SELECT DISTINCT L.IDLOCAL
                                     FROM CIDADEREGIAO CR
                                    INNER JOIN LOCAL L ON L.IDCIDADE = CR.IDCIDADE AND ((0 = 1) OR (COALESCE(L.ATIVO,1) = 1 AND L.ELIMINADO = 0))
                                    INNER JOIN REGIAO R ON (CR.IDREGIAO = R.IDREGIAO
                                                       AND (CASE 
                                                             WHEN 1 = 0 THEN COALESCE(R.RESTRITO, 0) = 0 
                                                             WHEN 1 = 1 THEN TRUE 
                                                            END))
                                    INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = R.IDREGIAO 
                                                               AND current_date BETWEEN DATE(UR.DATAINICIOVIGENCIA) AND DATE(COALESCE(UR.DATAFIMVIGENCIA,current_date))
                                    INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO 
                                                        AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL 
                                                          AND current_date BETWEEN DATE(U.DATAINICIOVIGENCIATECNICO) AND DATE(COALESCE(U.DATAFIMVIGENCIATECNICO,current_date)))
                                                          OR (U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL 
                                                          AND current_date BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR,current_date))))
				                          AND current_date BETWEEN DATE(R.DATAINICIOVIGENCIA) AND DATE(COALESCE(R.DATAFIMVIGENCIA,current_date))
                                    WHERE CR.ENVIAPARCEIROS = 1
                                      AND current_date BETWEEN DATE(CR.DATAINICIOVIGENCIA) AND DATE(COALESCE(CR.DATAFIMVIGENCIA, current_date))
                                      AND U.IDUSUARIO IN (" + String.Join(",", Parametros.ListIDUsuarioCadastro) + @")

                                   UNION

                                   SELECT DISTINCT L.IDLOCAL
                                     FROM REGIAOLOCAL RL 
                                    INNER JOIN LOCAL L ON L.IDLOCAL = RL.IDLOCAL AND ((0 = 1) OR (COALESCE(L.ATIVO,1) = 1 AND L.ELIMINADO = 0))
                                    INNER JOIN REGIAO R ON (R.IDREGIAO = RL.IDREGIAO
                                                       AND (CASE 
                                                             WHEN 1 = 0 THEN COALESCE(R.RESTRITO, 0) = 0 
                                                             WHEN 1 = 1 THEN TRUE 
                                                            END))                
                                    INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = R.IDREGIAO 
                                                               AND current_date BETWEEN DATE(UR.DATAINICIOVIGENCIA) AND DATE(COALESCE(UR.DATAFIMVIGENCIA,current_date))
                                    INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO
                                                        AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL 
                                                          AND current_date BETWEEN DATE(U.DATAINICIOVIGENCIATECNICO) AND DATE(COALESCE(U.DATAFIMVIGENCIATECNICO,current_date)))
                                                          OR (U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL 
                                                         AND current_date BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR,current_date))))
									                     AND current_date BETWEEN DATE(R.DATAINICIOVIGENCIA) AND DATE(COALESCE(R.DATAFIMVIGENCIA,current_date))
				                    LEFT JOIN FILIALREGIAO FR ON FR.IDREGIAO = R.IDREGIAO
                                    WHERE current_date BETWEEN DATE(RL.DATAINICIOVIGENCIA) AND DATE(COALESCE(RL.DATAFIMVIGENCIA, current_date))
                                      AND U.IDUSUARIO IN (" + String.Join(",", Parametros.ListIDUsuarioCadastro) + @")
				                    AND ((-1 = 1)OR((FR.IDFILIAL IS NULL)OR(FR.IDFILIAL = @IDFILIAL)))

                                    UNION 

                                    SELECT DISTINCT L.IDLOCAL 
                                      FROM USUARIOFILIAL UF 
                                     INNER JOIN LOCAL L ON L.IDFILIAL = UF.IDFILIAL AND ((0 = @IDFILIAL) OR (COALESCE(L.ATIVO,1) = 1 AND L.ELIMINADO = 0))
                                     INNER JOIN USUARIO U ON U.IDUSUARIO = UF.IDUSUARIO
                                                         AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL 
                                                           AND current_date BETWEEN DATE(U.DATAINICIOVIGENCIATECNICO) AND DATE(COALESCE(U.DATAFIMVIGENCIATECNICO,current_date)))
                                                           OR (U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL 
                                                           AND current_date BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR,current_date))))
                                     WHERE UF.ENVIAUSUARIOS = 1 
                                       AND current_date BETWEEN DATE(UF.DATAINICIOVIGENCIA) AND DATE(COALESCE(UF.DATAFIMVIGENCIA, current_date))
                                       AND U.IDUSUARIO IN (" + String.Join(",", Parametros.ListIDUsuarioCadastro) + @")) 
                                    CARTEIRA ON CARTEIRA.IDLOCAL = VI.IDLOCAL    
                               WHERE 1=1";

                // An AGUARDANDO_APROVACAO status adds no clause, so choosing it returns fields in
                // every status; any other status filters CD.SITUACAO by the enum's integer value.
                if (Parametros.Situacao != null)
                {

                    if (Parametros.Situacao != CampoDemonstrativoStatus.AGUARDANDO_APROVACAO)
                    {
                        oSQL.SQL += " AND CD.SITUACAO = @SITUACAO";
                        oSQL.ParamByName["SITUACAO"] = (int)Parametros.Situacao.Value;
                    }                    
                }

                // When a branch is given, the fields are filtered to it and the subquery uses it
                // too. Without one, @IDFILIAL still receives the context's branch for the
                // subquery, but the fields themselves are not filtered by branch.
                if (Parametros.IDFilial != null)
                {
                    oSQL.SQL += " AND CD.IDFILIAL = @IDFILIAL";
                    oSQL.ParamByName["IDFILIAL"] = Parametros.IDFilial.Value;
                }
                else
                {
                    oSQL.ParamByName["IDFILIAL"] = Contexto.Instance.IDFilial;
                }

                if (Parametros.IDParceiro != null)
                {
                    oSQL.SQL += " AND CD.IDPARCEIRO = @IDPARCEIRO";
                    oSQL.ParamByName["IDPARCEIRO"] = Parametros.IDParceiro.Value;
                }

                // The product class filter applies only when no single product is chosen, and
                // requires the field to contain one of the products in ListProdutos. When both are
                // set, the single-product check below takes its place.
                if (Parametros.IDClasseDeProduto != null)
                {
                    if (Parametros.IDProduto == null)
                    {
                        oSQL.SQL += " AND EXISTS (SELECT 1 FROM CAMPODEMONSTRATIVOPRODUTO PRODUTO WHERE PRODUTO.IDCAMPODEMONSTRATIVO = CD.IDCAMPODEMONSTRATIVO AND PRODUTO.IDPRODUTO IN(" + String.Join(",", Parametros.ListProdutos.Select(x => x.IDProduto)) + "))";
                    }
                }

                if (Parametros.IDProduto != null)
                {
                    oSQL.SQL += " AND EXISTS (SELECT 1 FROM CAMPODEMONSTRATIVOPRODUTO PRODUTO WHERE PRODUTO.IDCAMPODEMONSTRATIVO = CD.IDCAMPODEMONSTRATIVO AND PRODUTO.IDPRODUTO = @IDPRODUTO)";
                    oSQL.ParamByName["IDPRODUTO"] = Parametros.IDProduto.Value;
                }

                // The key is wrapped in % on both sides for a contains match, so "12" finds codes
                // such as "A120" or "12B".
                if (!string.IsNullOrEmpty(Parametros.ChaveBusca))
                {
                    oSQL.SQL += " AND CD.CODIGO LIKE @CHAVEBUSCA";
                    oSQL.ParamByName["CHAVEBUSCA"] = "%" + Parametros.ChaveBusca + "%";
                }

                // Uses the same responsible-or-registering user as the join above, so only fields
                // owned by one of the listed users remain. Unlike the subquery, this clause is
                // skipped for a null or empty list.
                if (Parametros.ListIDUsuarioCadastro != null && Parametros.ListIDUsuarioCadastro.Count > 0)
                {
                    oSQL.SQL += " AND (COALESCE(CD.IDUSUARIORESPONSAVEL, CD.IDUSUARIOCADASTRO) IN (" + String.Join(",", Parametros.ListIDUsuarioCadastro) + "))";
                }

                // Puts the newest fields first; the ordering must come before LIMIT, so it is
                // appended after every filter.
                oSQL.SQL += " ORDER BY CD.DATAHORACADASTRO DESC";

                // Paging applies only when both values are set and uses the offset-then-count
                // form. For example, a start of 20 with 10 rows returns the 21st through 30th
                // fields in the order above.
                if (Parametros.StartRowIndex != null)
                {
                    if (Parametros.MaximumRows != null)
                    {
                        oSQL.SQL += " LIMIT @STARTROWINDEX, @MAXIMUMROWS";
                        oSQL.ParamByName["STARTROWINDEX"] = Parametros.StartRowIndex.Value;
                        oSQL.ParamByName["MAXIMUMROWS"] = Parametros.MaximumRows.Value;
                    }
                }

                oSQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;

                return await oSQL.OpenAsync<ContainerBuscaCampoDemonstrativo>(false);
            }
        }
    }
}
