/*
 * Builds the report of opportunities that were not closed, in two steps: a header query returns
 * one row per opportunity and non-closing reason for a date range and optional id lists, and a
 * product query returns the products of chosen opportunities. Id lists from the caller are cleaned
 * with SomenteIds and placed directly into IN clauses, while the dates are bound as parameters.
 * The caller is expected to pass ids from the header result to the product query, which repeats
 * the header joins so the two sets line up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.container;

namespace CRM.DAO.dao
{
    public class ContainerOportunidadeMotivoFechamentoDAO : AbstractDAO<ContainerOportunidadeMotivoFechamento>
    {
        public ContainerOportunidadeMotivoFechamentoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Keeps only trimmed comma-separated entries that parse as long, joined by commas.
        /// Example: "12, 7,abc, 30" becomes "12,7,30". When no entry is kept, "NULL" is returned,
        /// so the IN list stays valid and matches nothing.
        /// </summary>
        private static string SomenteIds(object ids)
        {
            // Convert.ToString accepts any object, so the lists may arrive as text or as another
            // type whose string form is comma-separated.
            var _texto = Convert.ToString(ids) ?? string.Empty;
            var _lista = string.Join(",", _texto.Split(',')
                                          .Select(s => s.Trim())
                                          .Where(s => long.TryParse(s, out long _id)));
            return _lista.Length > 0 ? _lista : "NULL";
        }

        /// <summary>
        /// The header method always filters by date range; each id list that is null adds no
        /// clause, while a list with no valid id becomes IN (NULL) and matches nothing.
        /// </summary>
        public List<ContainerOportunidadeMotivoFechamentoCabecalho> GetListContainerOportunidadeMotivoNaoFechamentoCabecalho(ContainerGetListContainerOportunidade _dados)
        {
            // DATE() on both sides compares whole days, so every time on DataFim is included; for
            // example 2 to 5 admits an opportunity at 23:59 on day 5.
            var _where = @" AND DATE(O.DATAHORA) BETWEEN DATE(@DATAINICIO) AND DATE(@DATAFIM)";
            if (_dados.IdEmpresas != null)
            {
                // The IN text comes from SomenteIds, so only numeric entries reach the SQL.
                _where += " AND E.IDPARCEIRO IN (" + SomenteIds(_dados.IdEmpresas) + ")";
            }
            if (_dados.IdGrupoEmpresariais != null)
            {
                _where += " AND GE.IDGRUPOEMPRESARIAL IN (" + SomenteIds(_dados.IdGrupoEmpresariais) + ")";
            }
            if (_dados.IdFiliais != null)
            {
                _where += " AND F.IDFILIAL IN (" + SomenteIds(_dados.IdFiliais) + ")";
            }
            if (_dados.IdVendedores != null)
            {
                _where += " AND U.IDUSUARIO  IN (" + SomenteIds(_dados.IdVendedores) + ")";
            }
            if (_dados.IdParceiros != null)
            {
                _where += " AND PO.IDPARCEIRO  IN (" + SomenteIds(_dados.IdParceiros) + ")";
            }
            if (_dados.IdMotivos != null)
            {
                _where += " AND OMNF.IDOPORTUNIDADEMOTIVO IN (" + SomenteIds(_dados.IdMotivos) + ")";
            }

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // Placing the OM.ATIVO and OMNF conditions in WHERE drops opportunities with no
                // active non-closing reason, despite the LEFT JOINs. An opportunity with several
                // reasons gives one row per reason; DISTINCT only removes rows that are identical.
                // Rows are ordered by newest opportunity id, then partner name.
                oSQL.SQL = @"
                            SELECT DISTINCT O.IDOPORTUNIDADE,
	                        O.DESCRICAO AS OPORTUNIDADEDESCRICAO,
	                        O.IDFILIAL,
	                        LOC.DESCRICAO AS FILIALDESCRICAO,
	                        O.IDUSUARIO AS IDVENDEDOR,
	                        U.NOME AS VENDEDORDESCRICAO,
	                        OMNF.IDOPORTUNIDADEMOTIVO as IDMOTIVONAOFECHAMENTO,
	                        OM.DESCRICAO AS MOTIVODESCRICAO,
	                        O.IDPARCEIRO,
                            PO.NOME AS PARCEIRODESCRICAO,
	                        E.IDGRUPOEMPRESARIAL AS IDGRUPOEMPRESARIAL,
                            GE.DESCRICAO AS GRUPOEMPRESARIALDESCRICAO,
                            P.IDPARCEIRO AS IDEMPRESA,
                            P.NOME AS EMPRESADESCRICAO,
                            MCO.DESCRICAO AS MOTIVOCOMPRAOBJECAO
                        FROM OPORTUNIDADE O
                        INNER JOIN FILIAL F ON F.IDFILIAL = O.IDFILIAL
                        INNER JOIN LOCAL LOC ON (F.IDLOCAL = LOC.IDLOCAL) 
                        INNER JOIN PARCEIRO P ON (P.IDPARCEIRO = F.IDPARCEIRO)
                        INNER JOIN PARCEIRO PO ON (PO.IDPARCEIRO = O.IDPARCEIRO)
                        INNER JOIN EMPRESA E ON (E.IDPARCEIRO = P.IDPARCEIRO)
                        INNER JOIN GRUPOEMPRESARIAL GE ON (GE.IDGRUPOEMPRESARIAL = E.IDGRUPOEMPRESARIAL)
                        INNER JOIN USUARIO U ON (U.IDUSUARIO = O.IDUSUARIO)
                        LEFT JOIN OPORTUNIDADEMOTIVONAOFECHAMENTO OMNF ON (OMNF.IDOPORTUNIDADE = O.IDOPORTUNIDADE)
                        LEFT JOIN OPORTUNIDADE_MOTIVO OM ON (OM.IDOPORTUNIDADE_MOTIVO = OMNF.IDOPORTUNIDADEMOTIVO)
                        LEFT JOIN MOTIVOCOMPRAOBJECAO MCO ON MCO.IDMOTIVOCOMPRAOBJECAO = O.IDMOTIVOCOMPRAOBJECAO
                        WHERE SITUACAO = 2 AND OM.ATIVO = 1
                        " + _where + @"
                        AND OMNF.IDOPORTUNIDADEMOTIVO IS NOT NULL
                        ORDER BY O.IDOPORTUNIDADE DESC, PO.NOME ASC";

                // These are the only bound parameters; every other filter is already part of the
                // SQL text.
                oSQL.ParamByName["DATAINICIO"] = _dados.DataInicio;
                oSQL.ParamByName["DATAFIM"] = _dados.DataFim;

                return oSQL.Open<ContainerOportunidadeMotivoFechamentoCabecalho>();
            }
        }

        /// <summary>
        /// Uses the same joins and situation as the header query, so products line up with header
        /// ids. OMNF is reduced to one row per opportunity, so a product row appears once however
        /// many reasons the opportunity has.
        /// </summary>
        public List<ContainerOportunidadeMotivoFechamentoProdutos> GetListContainerOportunidadeMotivoNaoFechamentoProdutos(List<long> IDSOportunidade)
        {
            // Unlike the header query, no date, reason-active or id-list filter is applied here;
            // the selection rests entirely on IDSOportunidade.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // The ids are longs, so the joined text holds only digits, minus signs and commas.
                // Grouping OMNF with MIN keeps one reason per opportunity, which only serves the
                // IS NOT NULL check. Each product of the opportunity gives one row.
                oSQL.SQL = @"
                            SELECT O.IDOPORTUNIDADE,
				            OP.IDPRODUTO,
				            PRO.DESCRICAO AS PRODUTODESCRICAO,
                            OP.QUANTIDADE,
				            OP.VALOR
                        FROM OPORTUNIDADE O
                        INNER JOIN FILIAL F ON F.IDFILIAL = O.IDFILIAL
                        INNER JOIN LOCAL LOC ON (F.IDLOCAL = LOC.IDLOCAL) 
                        INNER JOIN PARCEIRO P ON (P.IDPARCEIRO = F.IDPARCEIRO)
                        INNER JOIN PARCEIRO PO ON (PO.IDPARCEIRO = O.IDPARCEIRO)
                        INNER JOIN EMPRESA E ON (E.IDPARCEIRO = P.IDPARCEIRO)
                        INNER JOIN GRUPOEMPRESARIAL GE ON (GE.IDGRUPOEMPRESARIAL = E.IDGRUPOEMPRESARIAL)
                        INNER JOIN USUARIO U ON (U.IDUSUARIO = O.IDUSUARIO)
                        LEFT JOIN (SELECT IDOPORTUNIDADE, MIN(IDOPORTUNIDADEMOTIVO) AS IDOPORTUNIDADEMOTIVO FROM OPORTUNIDADEMOTIVONAOFECHAMENTO GROUP BY IDOPORTUNIDADE) OMNF ON (OMNF.IDOPORTUNIDADE = O.IDOPORTUNIDADE)
                        LEFT JOIN OPORTUNIDADE_MOTIVO OM ON (OM.IDOPORTUNIDADE_MOTIVO = OMNF.IDOPORTUNIDADEMOTIVO)
                        INNER JOIN OPORTUNIDADE_PRODUTO OP ON (OP.IDOPORTUNIDADE = O.IDOPORTUNIDADE)
                        INNER JOIN PRODUTO PRO ON (PRO.IDPRODUTO = OP.IDPRODUTO)
                        WHERE SITUACAO = 2
                        AND O.IDOPORTUNIDADE IN("+ string.Join(",", IDSOportunidade) + @")
                        AND OMNF.IDOPORTUNIDADEMOTIVO IS NOT NULL";

                return oSQL.Open<ContainerOportunidadeMotivoFechamentoProdutos>();
            }
        }
    }
}
