/*
 * Reads and updates PARCEIRO rows: most public methods build SQL text, bind values through
 * ParamByName on an ISQLQuery taken from Contexto.Util, and map the rows to Parceiro or a few
 * related container types. Many reads come as sync and async pairs that share a private Prepara or
 * Prepare builder, so both variants run the same SQL and must be changed together. Scope comes
 * from Contexto.Instance (current user, filial, business group). A user's partner portfolio is
 * worked out by the same four-way UNION of access paths, found in several builders: direct user
 * location, region by city, region by location, and filial. GetSQLCarteiraParceirosPorUsuarios and
 * its credit-proposal variant return only a WITH PARCEIROS prefix, which callers must follow with
 * a SELECT that reads from PARCEIROS.
 */
#pragma warning disable 1591 

using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using Microsoft.EntityFrameworkCore;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using CRM.Entidades.container;
using CRM.Entidades.container.PlanejadorDeAtividades;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Inherits TransactionDB, GetStringPersistableAttributes and SaveChangesAsync from
    /// AbstractDAO&lt;Parceiro&gt;. Most methods pass TransactionDB into SQLQueryNewInstance, so
    /// their queries are created with the transaction given to the constructor.
    /// </summary>
    public class ParceiroDAO : AbstractDAO<Parceiro>
    {
        #region Métodos

        /// <summary>
        /// Construtor Default 
        /// </summary>
        public ParceiroDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) :base(TransactionDB, Controller)
        {

        }

        /// <summary>
        /// Builds the second query of GetListParceirosDoUsuarioEUsuarioSuperior, which fetches the
        /// superior partners of the rows already found so the caller can add them to its list. The
        /// IN list comes from the idParceiroSuperior values in resultado or, when no row has one,
        /// from IDParceiro itself. The caller only invokes this when one of those two sources
        /// exists.
        /// </summary>
        private static string PrepareSQLGetListParceirosDoUsuarioEUsuarioSuperior2(long? IDParceiro, IList<Parceiro> resultado)
        {
            // PA is the partner that owns location LC, and PS is PA's superior. A superior is
            // therefore returned only if at least one of its subordinates has a location that
            // passes the active and not-eliminated checks below, and LOCAL_ENDERECO describes that
            // subordinate's location, not the superior's.
            string Join = @"INNER JOIN PARCEIRO PA ON PA.IDPARCEIRO = LC.IDPARCEIRO
                                     INNER JOIN PARCEIRO PS ON PS.IDPARCEIRO = PA.IDPARCEIROSUPERIOR";

            string IDSuperiores;

            if (resultado.Count > 0
                && resultado.Any(w => w.idParceiroSuperior.HasValue))
            {
                // Joins the superior IDs as plain numbers. Repeats are kept, which IN tolerates,
                // and rows without a superior are skipped. Example: superiors 10, 10 and 12 on
                // three rows, plus one row with none, give "10,10,12".
                IDSuperiores = string.Join(",", resultado.Where(w => w.idParceiroSuperior.HasValue)
                                                         .Select(s => s.idParceiroSuperior)
                                                         .ToArray());
            }
            else
            {
                // Reached only when no row has a superior. IDParceiro.Value throws
                // InvalidOperationException if IDParceiro is also null, which the caller's guard
                // rules out. Example: an empty resultado with IDParceiro 7 gives IN (7), so
                // partner 7 is returned only if it heads someone with a qualifying location.
                IDSuperiores = IDParceiro.Value.ToString();
            }

            string Intervalo = IDSuperiores;

            // Shares its core columns with the first query so both map onto the same Parceiro
            // fields. Update dates whose year is below 1900 come back as NULL, ATIVO defaults to 1
            // when null, and LOCAL_ENDERECO is "description - address" only when a location row
            // exists. DISTINCT still yields one row per distinct subordinate location; the caller
            // keeps the first row it sees for each IDPARCEIRO.
            return $@"SELECT DISTINCT PS.IDPARCEIRO,
                                         PS.CODIGO,
                                         PS.NUMEROMATRICULA,
                                         COALESCE(PS.NUMEROMATRICULA || '-', '') || PS.NOME AS MATRICULANOME, 
                                         PS.NOME,
                                         PS.DESCRICAO,
                                         CASE WHEN cast(strftime('%Y',PS.DATAULTIMAATUALIZACAO) as integer) < 1900 THEN NULL ELSE PS.DATAULTIMAATUALIZACAO END AS DATAULTIMAATUALIZACAO,
                                         PS.TIPOPESSOA,
                                         PS.OBSERVACAO,
                                         PS.PARECERGERENTE,
                                         PS.IDUSUARIOULTIMAALTERACAOGERENTE AS IDUSUARIOULTIMAALTERACAOPARECERGERENTE,
                                         UP.NOME AS NOMEUSUARIOULTIMAALTERACAOPARECERGERENTE,
                                         PS.PARECERCONSULTOR,
                                         PS.IDUSUARIOULTIMAALTERACAOCONSULTOR AS IDUSUARIOULTIMAALTERACAOPARECERCONSULTOR,
                                         UG.NOME AS NOMEUSUARIOULTIMAALTERACAOPARECERCONSULTOR,
                                         PS.IDPARCEIROSUPERIOR,
                                         PS.DATACADASTRO,
                                         PS.EMAIL,
                                         PS.HOMEPAGE,
                                         PS.PROSPECT,
                                         PS.IDLOCALPADRAO,
                                         LC.IDLOCAL AS IDLOCAL,
                                         CASE 
                                           WHEN LC.IDLOCAL IS NOT NULL THEN (LC.DESCRICAO || ' - ' || LC.ENDERECO)
                                           ELSE NULL
                                         END AS LOCAL_ENDERECO,
                                         COALESCE(PS.ATIVO, 1) AS ATIVO
                           FROM LOCAL LC 
                          {Join}
                           LEFT JOIN USUARIO UP ON (UP.IDUSUARIO = PS.IDUSUARIOULTIMAALTERACAOGERENTE)
                           LEFT JOIN USUARIO UG ON (UG.IDUSUARIO = PS.IDUSUARIOULTIMAALTERACAOCONSULTOR)
                          WHERE PS.IDPARCEIRO IN ({Intervalo})
                            AND COALESCE(LC.ATIVO, 1) = 1
                            AND LC.ELIMINADO = 0";
        }

        /// <summary>
        /// Returns the partners listed as IDPARCEIROCLIENTE in PARCEIROCANAL rows whose IDPARCEIRO
        /// equals the argument, ordered by name.
        /// </summary>
        public List<Parceiro> GetParceiroCanalPorIDParceiroCliente(long IDParceiro)
        {
            // Created without TransactionDB, unlike most methods here. The ID is a long and is
            // written straight into the SQL text rather than bound as a parameter.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance())
            {
                // The inner select maps channel links to client partner IDs; the outer select then
                // loads the full persistable columns of those clients under alias PC.
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("PC")}
                                      FROM PARCEIRO PC
                                      WHERE PC.IDPARCEIRO IN (
                                        SELECT P.IDPARCEIRO
                                        FROM PARCEIROCANAL C
                                        INNER JOIN PARCEIRO P ON C.IDPARCEIROCLIENTE = P.IDPARCEIRO
                                        WHERE C.IDPARCEIRO = {IDParceiro}
                                        )
                                  ORDER BY NOME";
                return oSQL.Open<Parceiro>();
            }
        } //GetParceiroCanalPorIDParceiroCliente

        private static string PrepareSQLGetListParceirosDoUsuarioEUsuarioSuperior1(long? IDParceiro, string nome, bool mostrarSomenteAtivos, long? IDCidade, bool usarCondicaoTRR, int limit)
        {
            string wAtivosFixo = string.Empty;
            // Filtro collects optional clauses that go after the fixed conditions; each one starts
            // with AND so they can be chained in any combination.
            string Filtro = string.Empty;
            if(!string.IsNullOrEmpty(nome))
            {
                // Case-insensitive contains match; the caller wraps nome in % on both sides when
                // it binds @NOME.
                Filtro = " AND UPPER(P.NOME) LIKE UPPER(@NOME) ";
            }
            // With mostrarSomenteAtivos and an ID, the query is narrowed to that partner instead
            // of to active partners, so a requested partner comes back even when inactive. Without
            // mostrarSomenteAtivos neither clause is added, and IDParceiro then does not restrict
            // these rows.
            if (mostrarSomenteAtivos)
            {
                if (IDParceiro.HasValue)
                    Filtro += " AND P.IDPARCEIRO = @IDPARCEIRO ";
                else
                    Filtro += " AND P.ATIVO = 1 ";
            }
            // Restricts by the city of the matched location L, the one that gave the user access,
            // not by the city of the partner's default location LC.
            if(IDCidade.HasValue)
            {
                Filtro += " AND L.IDCIDADE = @IDCIDADE ";
            }

            string JoinTRR = string.Empty;
            // The TRR clause from LocalDAO is added only when requested and when the context holds
            // at least one TRR region ID. It is applied to alias L and is inserted straight after
            // the location subquery, so it must begin with AND.
            if (usarCondicaoTRR && Contexto.Instance.IdsRegiaoTRR.Count > 0)
            {
                JoinTRR = " AND " + LocalDAO.GetLocalCondicaoTRR("L");
            }

            // L.IDLOCAL must be in the union of four location sets of @IDUSUARIO: locations
            // assigned directly, locations in cities of the user's regions where ENVIAPARCEIROS =
            // 1, locations linked to the user's regions, and locations of the user's filials where
            // ENVIAUSUARIOS = 1. Every branch needs a link valid today, a current technician or
            // seller period for the user, and an active, non-eliminated location; regions with
            // RESTRITO = 1 are skipped. The partner must also be non-eliminated and belong to a
            // group with a company in filial @IDFILIAL.
            string SQL = @"SELECT DISTINCT P.IDPARCEIRO,
                                     P.CODIGO,
                                     P.NUMEROMATRICULA,
                                     COALESCE(P.NUMEROMATRICULA || '-', '') || P.NOME AS MATRICULANOME, 
                                     P.NOME,
                                     P.DESCRICAO,
                                     CASE WHEN cast(strftime('%Y',P.DATAULTIMAATUALIZACAO) as integer) < 1900 THEN NULL ELSE P.DATAULTIMAATUALIZACAO END AS DATAULTIMAATUALIZACAO,
                                     P.TIPOPESSOA,
                                     P.OBSERVACAO,
                                     P.PARECERGERENTE,
                                     P.IDUSUARIOULTIMAALTERACAOGERENTE AS IDUSUARIOULTIMAALTERACAOPARECERGERENTE,
                                     UP.NOME AS NOMEUSUARIOULTIMAALTERACAOPARECERGERENTE,
                                     P.PARECERCONSULTOR,
                                     P.IDUSUARIOULTIMAALTERACAOCONSULTOR AS IDUSUARIOULTIMAALTERACAOPARECERCONSULTOR,
                                     UG.NOME AS NOMEUSUARIOULTIMAALTERACAOPARECERCONSULTOR,
                                     P.IDPARCEIROSUPERIOR,
                                     P.DATACADASTRO,
                                     P.EMAIL,
                                     P.HOMEPAGE,
                                     P.IDLOCALPADRAO,
                                     P.CHAVEERP,
                                     P.RECEBEPREMIACAO,
                                     P.BLOQUEADO,
                                     P.PROSPECT,
                                     LC.IDLOCAL AS IDLOCAL,
                                     CASE 
                                       WHEN LC.IDLOCAL IS NOT NULL THEN (LC.DESCRICAO || ' - ' || LC.ENDERECO)
                                       ELSE NULL
                                     END AS LOCAL_ENDERECO,
                                     COALESCE(P.ATIVO, 1) AS ATIVO,
                                     COALESCE(P.DATAVENCIMENTO, CURRENT_DATE) AS DATAVENCIMENTO,
                                     P.IDUSUARIOCRIACAO AS IDUSUARIOCRIACAO,
                                     P.IDUSUARIOALTERACAO AS IDUSUARIOALTERACAO,
                                     COALESCE(P.INTERCOOPERADO,0) AS INTERCOOPERADO,
                                     COALESCE(P.TEREOS,0) AS TEREOS 
                       FROM PARCEIRO P 
                       LEFT JOIN PESSOAFISICA PF ON PF.IDPESSOAFISICA = P.IDPARCEIRO
                       LEFT JOIN PESSOAJURIDICA PJ ON PJ.IDPESSOAJURIDICA = P.IDPARCEIRO
                       LEFT OUTER JOIN LOCAL LC ON LC.IDLOCAL = P.IDLOCALPADRAO
                       LEFT JOIN USUARIO UP ON UP.IDUSUARIO = P.IDUSUARIOULTIMAALTERACAOGERENTE
                       LEFT JOIN USUARIO UG ON UG.IDUSUARIO = P.IDUSUARIOULTIMAALTERACAOCONSULTOR
                      INNER JOIN EMPRESA E ON E.IDGRUPOEMPRESARIAL = P.IDGRUPOEMPRESARIAL
                      INNER JOIN FILIAL F ON F.IDPARCEIRO = E.IDPARCEIRO                                                
                      INNER JOIN LOCAL L ON L.IDPARCEIRO = P.IDPARCEIRO
                      WHERE L.IDLOCAL IN (SELECT DISTINCT L.IDLOCAL 
                                            FROM USUARIO U
                                           INNER JOIN USUARIOLOCAL UL ON UL.IDUSUARIO = U.IDUSUARIO 
                                                                     AND CURRENT_DATE BETWEEN DATE(UL.DATAINICIOVIGENCIA) AND COALESCE(UL.DATAFIMVIGENCIA, CURRENT_DATE)
                                           INNER JOIN LOCAL L ON L.IDLOCAL = UL.IDLOCAL
                                           WHERE U.IDUSUARIO = @IDUSUARIO
                                             AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL 
                                             AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIATECNICO) AND COALESCE(U.DATAFIMVIGENCIATECNICO,CURRENT_DATE)) OR (U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL 
                                             AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR,CURRENT_DATE)))
                                             AND COALESCE(L.ATIVO, 1) = 1 
                                             AND L.ELIMINADO = 0
                                          UNION 
                                          SELECT DISTINCT L.IDLOCAL 
                                            FROM USUARIO U 
                                           INNER JOIN USUARIOREGIAO UR ON UR.IDUSUARIO = U.IDUSUARIO 
                                                                      AND CURRENT_DATE BETWEEN DATE(UR.DATAINICIOVIGENCIA) AND COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE)
                                           INNER JOIN REGIAO R ON R.IDREGIAO = UR.IDREGIAO 
                                                              AND COALESCE(R.RESTRITO,0) <> 1
                                           INNER JOIN CIDADEREGIAO CR ON CR.IDREGIAO = R.IDREGIAO 
                                                                     AND CR.ENVIAPARCEIROS = 1 
                                                                     AND CURRENT_DATE BETWEEN DATE(CR.DATAINICIOVIGENCIA) AND COALESCE(CR.DATAFIMVIGENCIA, CURRENT_DATE)
                                           INNER JOIN LOCAL L ON L.IDCIDADE = CR.IDCIDADE
                                           WHERE U.IDUSUARIO = @IDUSUARIO
                                             AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL 
                                             AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIATECNICO) AND COALESCE(U.DATAFIMVIGENCIATECNICO, CURRENT_DATE)) OR (U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL 
                                             AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)))
                                             AND COALESCE(L.ATIVO, 1) = 1 
                                             AND L.ELIMINADO = 0
                                          UNION
                                          SELECT DISTINCT L.IDLOCAL 
                                            FROM USUARIO U
                                           INNER JOIN USUARIOREGIAO UR ON UR.IDUSUARIO = U.IDUSUARIO 
                                                                      AND CURRENT_DATE BETWEEN DATE(UR.DATAINICIOVIGENCIA) AND COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE)
                                           INNER JOIN REGIAO R ON R.IDREGIAO = UR.IDREGIAO 
                                                              AND COALESCE(R.RESTRITO,0) <> 1
                                           INNER JOIN REGIAOLOCAL RL ON RL.IDREGIAO = R.IDREGIAO 
                                                                    AND CURRENT_DATE BETWEEN DATE(RL.DATAINICIOVIGENCIA) AND COALESCE(RL.DATAFIMVIGENCIA, CURRENT_DATE)
                                           INNER JOIN LOCAL L ON L.IDLOCAL = RL.IDLOCAL
                                           WHERE U.IDUSUARIO = @IDUSUARIO
                                             AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL 
                                             AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIATECNICO) AND COALESCE(U.DATAFIMVIGENCIATECNICO, CURRENT_DATE))  OR (U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL 
                                             AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)))
                                             AND COALESCE(L.ATIVO, 1) = 1 
                                             AND L.ELIMINADO = 0
                                          UNION 
                                          SELECT DISTINCT L.IDLOCAL  
                                            FROM USUARIO U
                                           INNER JOIN USUARIOFILIAL UF ON UF.IDUSUARIO = U.IDUSUARIO 
                                                                      AND UF.ENVIAUSUARIOS = 1 
                                                                      AND CURRENT_DATE BETWEEN DATE(UF.DATAINICIOVIGENCIA) AND COALESCE(UF.DATAFIMVIGENCIA, CURRENT_DATE)
                                           INNER JOIN LOCAL L ON L.IDFILIAL = UF.IDFILIAL
                                           WHERE U.IDUSUARIO = @IDUSUARIO
                                             AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL 
                                             AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIATECNICO) AND COALESCE(U.DATAFIMVIGENCIATECNICO, CURRENT_DATE)) OR (U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL 
                                             AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)))
                                             AND COALESCE(L.ATIVO, 1) = 1 
                                             AND L.ELIMINADO = 0) 
                            " + JoinTRR+ @"                                                
                        AND P.ELIMINADO = 0
                        AND F.IDFILIAL = @IDFILIAL 
                            " + Filtro + @" ";

            // LIMIT applies to this first query only; superiors added later by the second query
            // can push the final list above limit. Zero or a negative value adds no LIMIT.
            if (limit > 0)
                SQL += $" LIMIT {limit} ";

            return SQL;
        }

        /// <summary>
        /// Partners whose most recent currently valid PARCEIROTIPOPARCEIRO link is of type
        /// IDTipoParceiro, ordered by name. IDSGrupoEmpresarial is a comma-separated list of group
        /// IDs; when null or empty, the context business group is used instead.
        /// </summary>
        public List<Parceiro> GetParceirosPorTipoParceiro(long IDTipoParceiro, string IDSGrupoEmpresarial = null)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Each piece goes through long.Parse, which throws FormatException on anything
                // that is not an integer and accepts surrounding spaces, so only re-formatted
                // numbers reach the SQL. Example: "3, 7" becomes IN (3,7).
                string filtroGrupo = string.IsNullOrEmpty(IDSGrupoEmpresarial)
                    ? " AND P.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL "
                    : " AND P.IDGRUPOEMPRESARIAL IN (" + string.Join(",", IDSGrupoEmpresarial.Split(',').Select(long.Parse)) + ") ";
                // For each partner, the subquery in the PTP join picks the current link with the
                // highest IDPARCEIROTIPOPARCEIRO, so a partner with several valid types is judged
                // by its newest link. The WHERE on PTP.IDTIPOPARCEIRO then drops partners whose
                // chosen link has another type, or who have no current link. CPFCNPJ takes the CPF
                // of a physical person and the CGC otherwise, and IDUSUARIOPARCEIRO is fixed at
                // -1.
                oSQL.SQL = @"SELECT -1 AS IDUSUARIOPARCEIRO,
                                          P.IDPARCEIRO, 
                                          P.CODIGO, 
                                          P.NOME, 
                                          P.ATIVO, 
                                          P.DESCRICAO, 
                                          COALESCE(PF.CPF, PJ.CGC) AS CPFCNPJ,
                                          P.TIPOPESSOA,
                                          P.DATAULTIMAATUALIZACAO, 
                                          P.TIPOPESSOA, 
                                          P.HOMEPAGE, 
                                          P.EMAIL, 
                                          P.DATACADASTRO, 
                                          P.OBSERVACAO, 
                                          P.IDGRUPOEMPRESARIAL, 
                                          P.IMAGEM,
                                          PTP.idtipoparceiro
                                     FROM PARCEIRO P
                                        	 LEFT JOIN PESSOAFISICA PF ON PF.IDPESSOAFISICA = P.IDPARCEIRO 
                                             LEFT JOIN PESSOAJURIDICA PJ ON PJ.IDPESSOAJURIDICA = P.IDPARCEIRO
	                                         LEFT JOIN PARCEIROTIPOPARCEIRO PTP ON P.IDPARCEIRO = PTP.IDPARCEIRO
	                                                   AND PTP.IDPARCEIROTIPOPARCEIRO IN (SELECT PTP.IDPARCEIROTIPOPARCEIRO
	                                                                                        FROM PARCEIROTIPOPARCEIRO PTP
	                                                                                       WHERE PTP.DATAINICIOVIGENCIA <= CURRENT_DATE 
	                                                                                         AND (PTP.DATAFIMVIGENCIA >= CURRENT_DATE OR PTP.DATAFIMVIGENCIA IS NULL)
	                                                                                         AND PTP.IDPARCEIRO = P.IDPARCEIRO
	                                                                                       ORDER BY PTP.IDPARCEIROTIPOPARCEIRO DESC 
	                                                                                       LIMIT 1)
	                                         LEFT JOIN TIPOPARCEIRO TP ON TP.IDTIPOPARCEIRO = PTP.IDTIPOPARCEIRO 
	                                                                  AND (TP.ATIVO = 1 OR TP.ATIVO IS NULL)
	                                    WHERE PTP.IDTIPOPARCEIRO = @IDTIPOPARCEIRO
                                        " + filtroGrupo + @"
                                        ORDER BY P.NOME";
                // Bound only in the branch whose SQL contains @IDGRUPOEMPRESARIAL; the IN branch
                // carries its IDs inline.
                if (string.IsNullOrEmpty(IDSGrupoEmpresarial))
                    oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
                oSQL.ParamByName["IDTIPOPARCEIRO"] = IDTipoParceiro;
                return oSQL.Open<Parceiro>();
            }
        } //GetParceirosPorTipoParceiro

        /// <summary>
        /// Name search for a selector. Partners enter through a UNION of physical persons, with
        /// their phone from PESSOAFISICACOMPLEMENTAR.CELULAR, and legal persons, with
        /// PESSOAJURIDICA.NUMEROCELULAR, so a partner found in neither table is never returned.
        /// Optional filters are appended in this order: business group, exclusion of IDs already
        /// chosen, active only, and then LIMIT, which must stay last.
        /// </summary>
        public List<Parceiro> GetParceirosSeletorIgualAFiltroPolivalente(long? IDGrupoEmpresarial, bool SomenteAtivos, string Nome, int QuantidadeRetorno, long?[] idsParceiros)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // ILIKE makes the name match case-insensitive, and WHERE 1 = 1 lets every later
                // filter start with AND.
                oSQL.SQL = "SELECT DISTINCT " + GetStringPersistableAttributes("P") +
                @" FROM (
	                            SELECT DISTINCT  P.*, PFC.CELULAR AS TELEFONE FROM PARCEIRO P    
	                            INNER JOIN PESSOAFISICA PF ON PF.IDPESSOAFISICA = P.IDPARCEIRO
	                            LEFT JOIN PESSOAFISICACOMPLEMENTAR PFC ON PFC.IDPESSOAFISICA = PF.IDPESSOAFISICA 
	                            UNION
	                            SELECT DISTINCT  P.*, PJ.NUMEROCELULAR AS TELEFONE FROM PARCEIRO P 
	                            INNER JOIN PESSOAJURIDICA PJ ON PJ.IDPESSOAJURIDICA = P.IDPARCEIRO 
                            ) P 
                                LEFT JOIN PESSOAFISICA PF ON PF.IDPESSOAFISICA = P.IDPARCEIRO
                                LEFT JOIN PESSOAFISICACOMPLEMENTAR PFC ON PFC.IDPESSOAFISICA = PF.IDPESSOAFISICA 
                                LEFT JOIN PESSOAJURIDICA PJ ON PJ.IDPESSOAJURIDICA = P.IDPARCEIRO
                                WHERE 1 = 1 AND P.NOME ILIKE @NOME ";
                // A null or empty Nome yields "%%", which matches every non-null name.
                oSQL.ParamByName["NOME"] = "%" + Nome + "%";

                if (IDGrupoEmpresarial != null)
                {
                    oSQL.SQL += @" AND P.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL ";
                    oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = IDGrupoEmpresarial.Value;
                }

                // The IDs are written inline as a NOT IN list; a null or empty array adds no
                // exclusion.
                if (idsParceiros != null && idsParceiros.Length > 0)
                {
                    oSQL.SQL += " AND P.IDPARCEIRO NOT IN (" + String.Join(",", idsParceiros) + ")";
                }

                if (SomenteAtivos)
                {
                    oSQL.SQL += " AND P.ATIVO = 1";
                }

                // A QuantidadeRetorno of 0 or less returns every match; positive values are bound
                // as @LIMIT.
                if (QuantidadeRetorno > 0)
                {
                    oSQL.SQL += @" LIMIT @LIMIT";
                    oSQL.ParamByName["LIMIT"] = QuantidadeRetorno;
                }

                return oSQL.Open<Parceiro>();
            }
        } //GetParceirosSeletorIgualAFiltroPolivalente

        /// <summary>
        /// Partners invited to any event of the given business group whose name contains q,
        /// ignoring case through UPPER on both sides. DISTINCT collapses a partner invited to
        /// several events into one row.
        /// </summary>
        public List<Parceiro> GetListParceirosEvento(long IDGrupoEmpresarial, string q)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = "SELECT DISTINCT " + GetStringPersistableAttributes("P") + @" 
	                            FROM EVENTOCONVIDADO EC
                                INNER JOIN EVENTO E ON EC.IDEVENTO = E.IDEVENTO
	                            INNER JOIN PARCEIRO P ON EC.IDPARCEIRO = P.IDPARCEIRO
                                WHERE UPPER(P.NOME) LIKE UPPER(@Q) AND E.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL";

                oSQL.ParamByName["Q"] = "%" + q + "%";
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = IDGrupoEmpresarial; 

                return oSQL.Open<Parceiro>();
            }
        } //GetListParceirosEvento()

        /// <summary>
        /// Same shape as GetListParceirosEvento, but over marketing campaign membership; the
        /// aliases EC and E are reused from that query.
        /// </summary>
        public List<Parceiro> GetListParceirosCampanhaMarketing(long IDGrupoEmpresarial, string q)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = "SELECT DISTINCT " + GetStringPersistableAttributes("P") + @" 
	                            FROM CAMPANHAMARKETINGPARCEIROS EC
                                INNER JOIN CAMPANHAMARKETING E ON EC.IDCAMPANHAMARKETING = E.IDCAMPANHAMARKETING
	                            INNER JOIN PARCEIRO P ON EC.IDPARCEIRO = P.IDPARCEIRO
                                WHERE UPPER(P.NOME) LIKE UPPER(@Q) AND E.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL";

                oSQL.ParamByName["Q"] = "%" + q + "%";
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = IDGrupoEmpresarial; 

                return oSQL.Open<Parceiro>();
            }
        } //GetListParceirosCampanhaMarketing()

        /// <summary>
        /// Sets or clears the superior partner of IDParceiro with a single UPDATE run through
        /// ExecSQL.
        /// </summary>
        public void UpdateClienteSuperior(long IDParceiro, long? IDParceiroSuperior)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // A null superior writes a literal NULL and binds no @IDPARCEIROSUPERIOR;
                // otherwise that parameter carries the new value.
                if (!IDParceiroSuperior.HasValue)
                    oSQL.SQL = "UPDATE PARCEIRO SET IDPARCEIROSUPERIOR = NULL WHERE IDPARCEIRO = @IDPARCEIRO";
                else
                {
                    oSQL.SQL = "UPDATE PARCEIRO SET IDPARCEIROSUPERIOR = @IDPARCEIROSUPERIOR WHERE IDPARCEIRO = @IDPARCEIRO";
                    oSQL.ParamByName["IDPARCEIROSUPERIOR"] = IDParceiroSuperior;
                }
                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
                oSQL.ExecSQL();
            }
        } //UpdateClienteSuperior()

        /// <summary>
        /// Every partner referenced by at least one SSSOLICITACAO row, each listed once, with no
        /// scope by user, filial or group.
        /// </summary>
        public async Task<List<Parceiro>> GetByListParceiroSSolicitacaoAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = "SELECT DISTINCT " + GetStringPersistableAttributes("P") + @" 
	                            FROM SSSOLICITACAO S
	                            INNER JOIN PARCEIRO P ON S.IDPARCEIRO = P.IDPARCEIRO";

                return await oSQL.OpenAsync<Parceiro>();
            }
        } //GetByListParceiroSSolicitacaoAsync()

        /// <summary>
        /// Shortcut for GetListParceirosDoUsuarioEUsuarioSuperior with somentedoUsuarioSuperior
        /// set, so partners that have a superior are dropped from the final list. The TRR condition
        /// stays on through its default.
        /// </summary>
        public List<Parceiro> GetListParceirosDoUsuarioSuperior(long? IDParceiro = null, string nome = "", bool mostrarSomenteAtivos = true, long? IDCidade = null, int limit = 0)
        {
            return GetListParceirosDoUsuarioEUsuarioSuperior(IDParceiro, nome, mostrarSomenteAtivos, somentedoUsuarioSuperior:true, IDCidade, limit:limit);
        }

        /// <summary>
        /// Two-step portfolio read. Query one finds the partners the current user reaches in the
        /// context filial. Query two then adds their superior partners, so a hierarchy is complete
        /// even when the superior itself is outside the user's locations. The merged list is
        /// optionally reduced to top-level partners and returned sorted by nome. A null result from
        /// query one is passed on as null.
        /// </summary>
        public List<Parceiro> GetListParceirosDoUsuarioEUsuarioSuperior(long? IDParceiro = null, string nome = "", bool mostrarSomenteAtivos = true, bool somentedoUsuarioSuperior = false, long? IDCidade = null, bool usarCondicaoTRR = true, int limit = 0)
        {
            List<Parceiro> resultado = null;

            string SQL1 = PrepareSQLGetListParceirosDoUsuarioEUsuarioSuperior1(IDParceiro, nome, mostrarSomenteAtivos, IDCidade, usarCondicaoTRR, limit);

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = SQL1;
                // Placeholders are bound to match the clauses
                // PrepareSQLGetListParceirosDoUsuarioEUsuarioSuperior1 added; @IDUSUARIO and
                // @IDFILIAL come from the context, and @NOME is wrapped in % for a contains match.
                if (IDParceiro.HasValue)
                    oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
                if (IDCidade.HasValue)
                    oSQL.ParamByName["IDCIDADE"] = IDCidade;
                oSQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;
                oSQL.ParamByName["IDFILIAL"] = Contexto.Instance.IDFilial;
                if (!string.IsNullOrEmpty(nome))
                    oSQL.ParamByName["NOME"] = "%" + nome + "%";
                resultado = oSQL.Open<Parceiro>();
            }

            // Only a null list stops here; an empty list goes on and can still run the second
            // query when IDParceiro is set.
            if (resultado == null) return null;

            // The second query runs when some row has a superior or when an explicit IDParceiro
            // was requested. In the second case IDParceiro stands in for the superior list, so a
            // requested partner that heads others is added.
            if ((resultado.Count() > 0
                 && resultado.Any(w => w.idParceiroSuperior.HasValue))
                || IDParceiro.HasValue)
            {
                string SQL2 = PrepareSQLGetListParceirosDoUsuarioEUsuarioSuperior2(IDParceiro, resultado);

                using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
                {
                    oSQL.SQL = SQL2;
                    // Merges by IDParceiro. Rows already in resultado win, and the second query's
                    // repeats for the same superior (one per subordinate location) are added only
                    // once.
                    foreach (Parceiro item in oSQL.Open<Parceiro>())
                    {
                        if (!resultado.Any(a => a.IDParceiro == item.IDParceiro))
                            resultado.Add(item);
                    }
                }

            }

            if (resultado == null) return null;

            // Keeps only partners without a superior. Example: query one returns A (superior 10)
            // and B (no superior), and query two adds partner 10; the filter leaves B and 10, so
            // subordinates are replaced by their heads.
            if(somentedoUsuarioSuperior)
            { 
                resultado = resultado.Where(w => !w.idParceiroSuperior.HasValue).ToList();
            }

            // Sorted in memory by nome because the two result sets are merged here and neither SQL
            // has an ORDER BY.
            return resultado.OrderBy(o => o.nome).ToList();
        } //GetListParceirosDoUsuarioEUsuarioSuperior()

        /// <summary>
        /// Async counterpart of GetListParceirosDoUsuarioSuperior, with the same defaults and the
        /// same top-level-only filtering.
        /// </summary>
        public async Task<List<Parceiro>> GetListParceirosDoUsuarioSuperiorAsync(long? IDParceiro = null, string nome = "", bool mostrarSomenteAtivos = true, long? IDCidade = null, int limit = 0)
        {
            return await GetListParceirosDoUsuarioEUsuarioSuperiorAsync(IDParceiro, nome, mostrarSomenteAtivos, somentedoUsuarioSuperior: true, IDCidade, limit: limit);
        } //GetListParceirosDoUsuarioSuperiorAsync()

        /// <summary>
        /// Async twin of GetListParceirosDoUsuarioEUsuarioSuperior. It builds the same two queries
        /// and merges and filters the same way, so the two must be kept in step.
        /// </summary>
        public async Task<List<Parceiro>> GetListParceirosDoUsuarioEUsuarioSuperiorAsync(long? IDParceiro = null, string nome = "", bool mostrarSomenteAtivos = true, bool somentedoUsuarioSuperior = false, long? IDCidade = null, bool usarCondicaoTRR = true, int limit = 0)
        {
            List<Parceiro> resultado = null;

            string SQL1 = PrepareSQLGetListParceirosDoUsuarioEUsuarioSuperior1(IDParceiro, nome, mostrarSomenteAtivos, IDCidade, usarCondicaoTRR, limit);
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = SQL1;
                if (IDParceiro.HasValue)
                    oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
                if (IDCidade.HasValue)
                    oSQL.ParamByName["IDCIDADE"] = IDCidade;
                oSQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;
                oSQL.ParamByName["IDFILIAL"] = Contexto.Instance.IDFilial;
                if (!string.IsNullOrEmpty(nome))
                    oSQL.ParamByName["NOME"] = "%" + nome + "%";
                // The awaited first result feeds the same null check and second-query decision as
                // the sync version.
                resultado = await oSQL.OpenAsync<Parceiro>();
            }

            if (resultado == null) return null;

            if ((resultado.Count() > 0
                 && resultado.Any(w => w.idParceiroSuperior.HasValue))
                || IDParceiro.HasValue)
            {
                string SQL2 = PrepareSQLGetListParceirosDoUsuarioEUsuarioSuperior2(IDParceiro, resultado);

                using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
                {
                    oSQL.SQL = SQL2;
                    // Same merge by IDParceiro as the sync version: the first occurrence of each
                    // partner wins.
                    foreach (Parceiro item in await oSQL.OpenAsync<Parceiro>())
                    {
                        if (!resultado.Any(a => a.IDParceiro == item.IDParceiro))
                            resultado.Add(item);
                    }
                }

            }

            if (resultado == null) return null;

            if (somentedoUsuarioSuperior)
            {
                resultado = resultado.Where(w => !w.idParceiroSuperior.HasValue).ToList();
            }

            return resultado.OrderBy(o => o.nome).ToList();
        } //GetListParceirosDoUsuarioEUsuarioSuperiorAsync()

        

        /// <summary>
        ///  Retorna os dados do parceiro canal com menor id 
        /// </summary>
        public Parceiro GetParceiroCanalMenorID(long iDParceiro)
        {
            // Returns the client partner of channel iDParceiro with the lowest IDPARCEIROCANAL.
            // Links numbered 0 or above are preferred; only when none exists does the second query
            // consider all links, and it can then only find negative ones.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes("P") + @" FROM PARCEIRO P
                                     INNER JOIN PARCEIROCANAL PC ON PC.IDPARCEIROCLIENTE = P.IDPARCEIRO
                                     WHERE PC.IDPARCEIRO = @IDPARCEIRO AND PC.IDPARCEIROCANAL > -1 ORDER BY PC.IDPARCEIROCANAL ASC";
                oSQL.ParamByName["IDPARCEIRO"] = iDParceiro;
                // OpenFirstOrDefault keeps the first row of the ascending result, which is the
                // smallest link ID. A null result sends the method to the fallback query.
                Parceiro result = oSQL.OpenFirstOrDefault<Parceiro>();
                if (result != null)
                    return result;

                // Reuses the same oSQL object: the SQL text is replaced and @IDPARCEIRO is set
                // again before the second run.
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes("P") + @" FROM PARCEIRO P
                                     INNER JOIN PARCEIROCANAL PC ON PC.IDPARCEIROCLIENTE = P.IDPARCEIRO
                                     WHERE PC.IDPARCEIRO = @IDPARCEIRO ORDER BY PC.IDPARCEIROCANAL ASC";
                oSQL.ParamByName["IDPARCEIRO"] = iDParceiro;
                return oSQL.OpenFirstOrDefault<Parceiro>();
            } 
        } //GetParceiroCanalMenorID()

        /// <summary>
        /// Active partners of the context business group that had a service flagged LEIDOBEM in an
        /// ATENDIMENTO started between DataSaida and DataChegada, compared by whole dates. Only
        /// IDPARCEIRO and NOME are read, one row per partner.
        /// </summary>
        public List<Parceiro> BuscaParceiroServicoLeiDoBem(List<long> Carteira, DateTime DataSaida, DateTime? DataChegada, string ilike)
        {
            var inCarteria = "";
            // An empty Carteira adds no restriction, so the search covers the whole group;
            // otherwise the IDs are written inline. Example: a list holding 4 and 9 gives AND
            // P.IDPARCEIRO IN (4, 9).
            if(Carteira.Count > 0)
            {
                inCarteria = $" AND P.IDPARCEIRO IN ({String.Join(", ", Carteira)})";
            }

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // DATE() trims both sides to the day, so an attendance at any hour on the last day
                // still falls inside the window. The context business group is written inline
                // rather than bound.
                oSQL.SQL = $@"SELECT DISTINCT P.IDPARCEIRO,
                                                        P.NOME  AS NOME
                                           FROM PARCEIRO P
                                           LEFT JOIN PESSOAFISICA PF ON (PF.IDPESSOAFISICA = P.IDPARCEIRO)
                                           LEFT JOIN PESSOAJURIDICA PJ ON (PJ.IDPESSOAJURIDICA = P.IDPARCEIRO)
                                           INNER JOIN ATENDIMENTO A ON A.IDPARCEIRO = P.IDPARCEIRO 
                                           INNER JOIN SERVICOATENDIMENTO SA ON SA.IDATENDIMENTO = A.IDATENDIMENTO
                                           INNER JOIN SERVICO S ON S.IDSERVICO = SA.IDSERVICO AND S.LEIDOBEM = 1
                                          WHERE COALESCE(P.ATIVO, 1) = 1
                                            AND P.IDGRUPOEMPRESARIAL = {Contexto.Instance.IDGrupoEmpresarial}
                                            AND DATE(A.DATAINICIO) >= DATE(@DATASAIDA) AND DATE(A.DATAINICIO) <= COALESCE(DATE(@DATACHEGADA), CURRENT_DATE)
                                            AND P.NOME LIKE @ILIKE
                                            {inCarteria}";
                oSQL.ParamByName["DATASAIDA"] = DataSaida;
                // A null DataChegada makes COALESCE fall back to CURRENT_DATE, so an open trip
                // runs up to today. Example: DataSaida on day D with a null DataChegada covers
                // attendances from D through today inclusive.
                oSQL.ParamByName["DATACHEGADA"] = DataChegada;
                oSQL.ParamByName["ILIKE"] = "%" + ilike + "%";
                return oSQL.Open<Parceiro>();
            }
        }

        /// <summary>
        /// Async variant with the same filters, but it selects more columns: description,
        /// registration number, code, block flag, MATRICULANOME, and the service and start of the
        /// attendance. Because those attendance columns are part of the select, DISTINCT yields one
        /// row per partner, service and start time rather than one per partner.
        /// </summary>
        public async Task<List<Parceiro>> BuscaParceiroServicoLeiDoBemAsync(List<long> Carteira, DateTime DataSaida, DateTime? DataChegada, string ilike)
        {
            var inCarteria = "";
            if (Carteira.Count > 0)
            {
                inCarteria = $" AND P.IDPARCEIRO IN ({String.Join(", ", Carteira)})";
            }

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT DISTINCT P.IDPARCEIRO,
                                                         P.NOME NOME,
                                                         P.DESCRICAO,
                                                         P.NUMEROMATRICULA,
                                                         P.CODIGO,
                                                         P.BLOQUEIO,
                                                         COALESCE(P.NUMEROMATRICULA || '-','') || P.NOME AS MATRICULANOME,
                                                         S.IDSERVICO,
                                                         A.DATAINICIO,
                                                         DATE(A.DATAINICIO),
                                                         CURRENT_DATE
                                           FROM PARCEIRO P
                                           LEFT JOIN PESSOAFISICA PF ON (PF.IDPESSOAFISICA = P.IDPARCEIRO)
                                           LEFT JOIN PESSOAJURIDICA PJ ON (PJ.IDPESSOAJURIDICA = P.IDPARCEIRO)
                                           INNER JOIN ATENDIMENTO A ON A.IDPARCEIRO = P.IDPARCEIRO 
                                           INNER JOIN SERVICOATENDIMENTO SA ON SA.IDATENDIMENTO = A.IDATENDIMENTO
                                           INNER JOIN SERVICO S ON S.IDSERVICO = SA.IDSERVICO AND S.LEIDOBEM = 1
                                          WHERE COALESCE(P.ATIVO, 1) = 1
                                            AND P.IDGRUPOEMPRESARIAL = {Contexto.Instance.IDGrupoEmpresarial}
                                            AND DATE(A.DATAINICIO) >= DATE(@DATASAIDA) AND DATE(A.DATAINICIO) <= COALESCE(DATE(@DATACHEGADA), CURRENT_DATE)
                                            AND NOME LIKE @ILIKE
                                            {inCarteria}";
                oSQL.ParamByName["DATASAIDA"] = DataSaida;
                oSQL.ParamByName["DATACHEGADA"] = DataChegada;
                oSQL.ParamByName["ILIKE"] = "%" + ilike + "%";
                return await oSQL.OpenAsync<Parceiro>();
            }
        }

        /// <summary>
        /// Direct subordinates of iDParceiroSuperior, one level deep only; the ID is written
        /// inline.
        /// </summary>
        public List<Parceiro> GetParceirosDoParceiroSuperior(long iDParceiroSuperior)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()} 
                                FROM PARCEIRO
                               WHERE IDPARCEIROSUPERIOR = {iDParceiroSuperior} ";
                return oSQL.Open<Parceiro>();
            }
        } //() GetParceirosDoParceiroSuperior

        /// <summary>
        /// Reads the listed partners. IDs missing from the table are simply absent, and no order is
        /// applied. Callers pass a non-empty array because it is joined directly into the IN list.
        /// </summary>
        public List<Parceiro> GetListByIDParceiro(long[] IDsParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes() + $@" 
                                FROM PARCEIRO
                               WHERE IDPARCEIRO IN ({string.Join(", ", IDsParceiro)})";
                return oSQL.Open<Parceiro>();
            }
        } //GetListByIDParceiro()

        /// <summary>
        /// Async form of GetListByIDParceiro, with the same IN list built from the array.
        /// </summary>
        public async Task<List<Parceiro>> GetListByIDParceiroAsync(long[] IDsParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes() + $@" 
                                FROM PARCEIRO
                               WHERE IDPARCEIRO IN ({string.Join(", ", IDsParceiro)})";
                return await oSQL.OpenAsync<Parceiro>();
            }
        } //GetListByIDParceiroAsync()

        /// <summary>
        /// Portfolio of several users through PreparaSQLQueryGetParceiroByListaUsuario.
        /// ParceiroAtivo defaults to false here, so inactive partners are included unless the
        /// caller asks otherwise.
        /// </summary>
        public List<Parceiro> GetParceirosByListaUsuario(List<long> ListaIDUsuario, long IDFilial, bool LocalAtivo, bool LocalEliminado, long IDGrupoEmpresarial, bool RegiaoRestrita,
                                                         string IlikeNomeParceiro = null, int? Limit = null, long? IDParceiro = null, long[] listaJaInseridos = null, bool ParceiroAtivo = false)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLQueryGetParceiroByListaUsuario(ListaIDUsuario, IDFilial, LocalAtivo, LocalEliminado, IDGrupoEmpresarial, RegiaoRestrita, IlikeNomeParceiro, Limit, IDParceiro, oSQL, listaJaInseridos, ParceiroAtivo);
                return oSQL.Open<Parceiro>();
            }
        } //GetParceirosByListaUsuario()

        /// <summary>
        /// Same inputs as GetParceirosByListaUsuario, but it uses the Demonstrativo builder, which
        /// returns only top-level partners with a subordinate label, and ParceiroAtivo defaults to
        /// true.
        /// </summary>
        public List<Parceiro> GetParceirosByListaUsuarioDemonstrativo(List<long> ListaIDUsuario, long IDFilial, bool LocalAtivo, bool LocalEliminado, long IDGrupoEmpresarial, bool RegiaoRestrita,
                                                         string IlikeNomeParceiro = null, int? Limit = null, long? IDParceiro = null, long[] listaJaInseridos = null, bool ParceiroAtivo = true)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLQueryGetParceiroByListaUsuarioDemonstrativo(ListaIDUsuario, IDFilial, LocalAtivo, LocalEliminado, IDGrupoEmpresarial, RegiaoRestrita, IlikeNomeParceiro, Limit, IDParceiro, oSQL, listaJaInseridos, ParceiroAtivo);
                return oSQL.Open<Parceiro>();
            }
        } //GetParceirosByListaUsuarioDemonstrativo()

        /// <summary>
        /// Async form of GetParceirosByListaUsuarioDemonstrativo over the same builder.
        /// </summary>
        public async Task<List<Parceiro>> GetParceirosByListaUsuarioDemonstrativoAsync(List<long> ListaIDUsuario, long IDFilial, bool LocalAtivo, bool LocalEliminado, long IDGrupoEmpresarial, bool RegiaoRestrita,
                                                         string IlikeNomeParceiro = null, int? Limit = null, long? IDParceiro = null, long[] listaJaInseridos = null, bool ParceiroAtivo = true)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLQueryGetParceiroByListaUsuarioDemonstrativo(ListaIDUsuario, IDFilial, LocalAtivo, LocalEliminado, IDGrupoEmpresarial, RegiaoRestrita, IlikeNomeParceiro, Limit, IDParceiro, oSQL, listaJaInseridos, ParceiroAtivo);
                return await oSQL.OpenAsync<Parceiro>();
            }
        } //GetParceirosByListaUsuarioDemonstrativoAsync()

        /// <summary>
        /// Async form of GetParceirosByListaUsuario; both share the same builder, so their SQL
        /// matches.
        /// </summary>
        public async Task<List<Parceiro>> GetParceirosByListaUsuarioAsync(List<long> ListaIDUsuario, long IDFilial, bool LocalAtivo, bool LocalEliminado, long IDGrupoEmpresarial, bool RegiaoRestrita,
                                                         string IlikeNomeParceiro = null, int? Limit = null, long? IDParceiro = null, long[] listaJaInseridos = null, bool ParceiroAtivo = false)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLQueryGetParceiroByListaUsuario(ListaIDUsuario, IDFilial, LocalAtivo, LocalEliminado, IDGrupoEmpresarial, RegiaoRestrita, IlikeNomeParceiro, Limit, IDParceiro, oSQL, listaJaInseridos, ParceiroAtivo);
                return await oSQL.OpenAsync<Parceiro>();
            }
        } //GetParceirosByListaUsuarioAsync()

        /// <summary>
        /// Fills oSQL with a query over the union of four ways the users in ListaIDUsuario reach a
        /// partner's location, wrapped as SSP for the search, ID filter, ordering and limit. IMAGEM
        /// and IMAGEMLOGO are left out of both the inner and the outer column lists. ListaIDUsuario
        /// is joined inline into every branch and must hold at least one ID.
        /// </summary>
        private void PreparaSQLQueryGetParceiroByListaUsuario(List<long> ListaIDUsuario, long IDFilial, bool LocalAtivo, bool LocalEliminado, long IDGrupoEmpresarial, bool RegiaoRestrita,
                                                         string IlikeNomeParceiro, int? Limit, long? IDParceiro, ISQLQuery oSQL, long[] listaJaInseridos = null, bool ParceiroAtivo = false)
        {
            // Default order is by name. It is replaced when a search term is given and cleared
            // when an IDParceiro is given.
            string orderBy = "ORDER BY SSP.NOME";

            // @ILIKEINICIO matches names that start with the term and ranks them first, while
            // @ILIKE matches the term anywhere in description followed by name. Example: the term
            // "ana" sorts "ANA LIMA" (rank 0) before "JULIANA" (rank 1).
            if (!String.IsNullOrEmpty(IlikeNomeParceiro))
            {
                oSQL.ParamByName["ILIKEINICIO"] = IlikeNomeParceiro + "%";
                oSQL.ParamByName["ILIKE"] = "%" + IlikeNomeParceiro.ToUpper() + "%";
                // The web context ranks with ILIKE. The other path upper-cases both sides and uses
                // LIKE, which gives the same case-insensitive result.
                if (Contexto.Instance.ContextoWeb())
                {
                    orderBy = "ORDER BY CASE WHEN SSP.NOME ILIKE @ILIKEINICIO THEN 0 ELSE 1 END, SSP.NOME";
                    // From here on IlikeNomeParceiro holds the SQL fragment, not the search text.
                    // DESCRICAO and NOME are concatenated, and concatenating with NULL gives NULL,
                    // so a partner whose DESCRICAO is null cannot match the search.
                    IlikeNomeParceiro = @" AND UPPER(SSP.DESCRICAO || SSP.NOME) LIKE @ILIKE";
                }
                else
                {
                    orderBy = "ORDER BY CASE WHEN UPPER(SSP.NOME) LIKE UPPER(@ILIKEINICIO) THEN 0 ELSE 1 END, SSP.NOME";
                    IlikeNomeParceiro = @" AND  UPPER(SSP.DESCRICAO || SSP.NOME) LIKE UPPER(@ILIKE)";
                }   
            }

            string AddLimit = String.Empty;
            // A null or zero Limit leaves the query without LIMIT.
            if (Limit.HasValue && Limit != 0)
                AddLimit = $" LIMIT {Limit.ToString()}";

            string IdBuscaParceiro = String.Empty;
            
            // An explicit IDParceiro takes priority over the search: the name fragment and ORDER
            // BY are dropped, leaving only that partner's rows. The ILIKE parameters set earlier
            // stay bound but are no longer referenced.
            if (IDParceiro.HasValue)
            {
                IdBuscaParceiro = " AND SSP.IDPARCEIRO = @IDPARCEIRO ";
                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
                orderBy = String.Empty;
                IlikeNomeParceiro = String.Empty;
            }

            string SQLEliminaJaInseridos = String.Empty;
            // Partners that were already chosen are excluded inside each UNION branch, on alias P;
            // IsNotEmpty decides, so a null or empty array adds nothing.
            if (listaJaInseridos.IsNotEmpty())
                SQLEliminaJaInseridos = $@" AND P.IDPARCEIRO NOT IN ({String.Join(", ", listaJaInseridos)}) ";

            string ParceiroAtivoSQL = String.Empty;
            // The active-partner condition is likewise placed inside every branch.
            if (ParceiroAtivo)
                ParceiroAtivoSQL = " AND P.ATIVO = 1";

            // The branches test validity differently. Direct links need an end date after today or
            // none. City regions must match @REGIAORESTRITA and send partners. Region locations
            // use only non-restricted regions and a current REGIAOLOCAL period. Filial links need
            // ENVIAUSUARIOS = 1 and a current period. Each branch also requires the user's
            // technician or seller period to cover today and the group to equal
            // @IDGRUPOEMPRESARIAL. UNION removes partners found through more than one branch.
            oSQL.SQL = "SELECT " + GetStringPersistableAttributes("SSP", "IMAGEM", "IMAGEMLOGO") + $@"
                            FROM (SELECT DISTINCT {GetStringPersistableAttributes("P", "IMAGEM", "IMAGEMLOGO")}
                                    FROM PARCEIRO P
                                   INNER JOIN LOCAL L ON P.IDPARCEIRO = L.IDPARCEIRO
                                                     AND COALESCE(L.ATIVO, 1) = @LOCALATIVO
                                                     AND L.ELIMINADO = @LOCALELIMINADO
                                   INNER JOIN USUARIOLOCAL UL ON UL.IDLOCAL = L.IDLOCAL
                                   INNER JOIN USUARIO U ON	U.IDUSUARIO = UL.IDUSUARIO
                                   INNER JOIN GRUPOEMPRESARIAL GE ON GE.IDGRUPOEMPRESARIAL = P.IDGRUPOEMPRESARIAL
                                   WHERE (UL.DATAFIMVIGENCIA > CURRENT_DATE OR UL.DATAFIMVIGENCIA IS NULL)
                                     AND U.IDUSUARIO IN ({String.Join(",", ListaIDUsuario)})	    
                                     {SQLEliminaJaInseridos}
                                     AND GE.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
                                     {ParceiroAtivoSQL}
                                     AND (( U.DATAINICIOVIGENCIATECNICO IS NOT NULL
                                            AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIATECNICO AND COALESCE( U.DATAFIMVIGENCIATECNICO, CURRENT_DATE ))
                                            OR ( U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL
                                            AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIAVENDEDOR AND COALESCE( U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE )))
                                  UNION
                                  SELECT DISTINCT {GetStringPersistableAttributes("P", "IMAGEM", "IMAGEMLOGO")}
                                    FROM PARCEIRO P
                                   INNER JOIN LOCAL L ON P.IDPARCEIRO = L.IDPARCEIRO
                                                     AND COALESCE( L.ATIVO,	1 ) = @LOCALATIVO
                                                     AND L.ELIMINADO = @LOCALELIMINADO
                                   INNER JOIN CIDADEREGIAO CR ON L.IDCIDADE = CR.IDCIDADE
                                   INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = CR.IDREGIAO
                                   INNER JOIN GRUPOEMPRESARIAL GE ON GE.IDGRUPOEMPRESARIAL = P.IDGRUPOEMPRESARIAL
                                   INNER JOIN REGIAO ON UR.IDREGIAO = REGIAO.IDREGIAO
                                                    AND COALESCE(REGIAO.RESTRITO, 0) = @REGIAORESTRITA
                                   INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO  AND U.IDUSUARIO IN ({String.Join(",", ListaIDUsuario)})
                                                       AND GE.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
                                   WHERE CR.ENVIAPARCEIROS = 1
                                     AND ( UR.DATAFIMVIGENCIA > CURRENT_DATE OR UR.DATAFIMVIGENCIA IS NULL )
                                     AND ( CR.DATAFIMVIGENCIA > CURRENT_DATE OR CR.DATAFIMVIGENCIA IS NULL )	                                            
                                     AND U.IDUSUARIO IN ({String.Join(",", ListaIDUsuario)})
                                     {SQLEliminaJaInseridos}
                                     {ParceiroAtivoSQL}
                                     AND (( U.DATAINICIOVIGENCIATECNICO IS NOT NULL
                                            AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIATECNICO AND COALESCE( U.DATAFIMVIGENCIATECNICO, CURRENT_DATE ))
                                            OR ( U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL
                                            AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIAVENDEDOR AND COALESCE( U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE )))
                                  UNION 
                                   SELECT DISTINCT {GetStringPersistableAttributes("P", "IMAGEM", "IMAGEMLOGO")}
                                    FROM PARCEIRO P
                                   INNER JOIN LOCAL L ON P.IDPARCEIRO = L.IDPARCEIRO
                                                     AND COALESCE( L.ATIVO,	1 ) = @LOCALATIVO
                                                     AND L.ELIMINADO = @LOCALELIMINADO
                                   INNER JOIN GRUPOEMPRESARIAL GE ON GE.IDGRUPOEMPRESARIAL = P.IDGRUPOEMPRESARIAL AND GE.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
                                   WHERE L.IDLOCAL IN (
                                        SELECT RL.IDLOCAL FROM USUARIOREGIAO UR
                                         INNER JOIN REGIAOLOCAL RL ON RL.IDREGIAO = UR.IDREGIAO
                                         INNER JOIN REGIAO ON RL.IDREGIAO = REGIAO.IDREGIAO AND COALESCE(REGIAO.RESTRITO, 0) = 0
                                         INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO 
                                         LEFT JOIN FILIALREGIAO FR ON FR.IDREGIAO = UR.IDREGIAO AND (FR.IDFILIAL IS NULL OR FR.IDFILIAL = @IDFILIAL)
                                         WHERE (UR.DATAFIMVIGENCIA > CURRENT_DATE OR UR.DATAFIMVIGENCIA IS NULL)
                                           AND DATE(CURRENT_DATE) BETWEEN DATE(RL.DATAINICIOVIGENCIA) AND DATE(COALESCE( RL.DATAFIMVIGENCIA, CURRENT_DATE ))	                                            
                                           AND U.IDUSUARIO IN ({String.Join(",", ListaIDUsuario)})
                                           AND (( U.DATAINICIOVIGENCIATECNICO IS NOT NULL
                                                  AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIATECNICO AND COALESCE( U.DATAFIMVIGENCIATECNICO, CURRENT_DATE ))
                                                  OR ( U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL
                                                  AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIAVENDEDOR AND COALESCE( U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE )))
                                     )
                                     {SQLEliminaJaInseridos}
                                     {ParceiroAtivoSQL}
                                  UNION 
                                  SELECT DISTINCT {GetStringPersistableAttributes("P", "IMAGEM", "IMAGEMLOGO")}
                                    FROM USUARIOFILIAL UF
                                   INNER JOIN LOCAL L ON L.IDFILIAL = UF.IDFILIAL
                                                     AND COALESCE( L.ATIVO,	1 ) = @LOCALATIVO
                                                     AND L.ELIMINADO = @LOCALELIMINADO
                                   INNER JOIN PARCEIRO P ON P.IDPARCEIRO = L.IDPARCEIRO
                                   INNER JOIN USUARIO U ON U.IDUSUARIO = UF.IDUSUARIO
                                   INNER JOIN GRUPOEMPRESARIAL GE ON GE.IDGRUPOEMPRESARIAL = P.IDGRUPOEMPRESARIAL
                                   WHERE UF.ENVIAUSUARIOS = 1
                                     AND CURRENT_DATE BETWEEN UF.DATAINICIOVIGENCIA AND COALESCE( UF.DATAFIMVIGENCIA, CURRENT_DATE )	                                            
                                     AND U.IDUSUARIO IN ({String.Join(",", ListaIDUsuario)})
                                     {SQLEliminaJaInseridos}
                                     {ParceiroAtivoSQL}
                                     AND GE.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
                                     AND (( U.DATAINICIOVIGENCIATECNICO IS NOT NULL AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIATECNICO AND COALESCE( U.DATAFIMVIGENCIATECNICO, CURRENT_DATE ))
                                            OR ( U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL
                                            AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIAVENDEDOR AND COALESCE( U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE )))) SSP 
                               WHERE 1 = 1 
                                     " + IlikeNomeParceiro + @" 
                                     " + IdBuscaParceiro + @" 
                                     " + orderBy + @" 
                                     " + AddLimit;
            // The flags become 0 or 1 to match the integer columns. Example: LocalAtivo true and
            // LocalEliminado false keep active, non-eliminated locations, and RegiaoRestrita true
            // makes the city-region branch use only restricted regions.
            oSQL.ParamByName["IDFILIAL"] = IDFilial; 
            oSQL.ParamByName["LOCALATIVO"] = LocalAtivo ? 1 : 0; 
            oSQL.ParamByName["LOCALELIMINADO"] = LocalEliminado ? 1 : 0;
            oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = IDGrupoEmpresarial;
            oSQL.ParamByName["REGIAORESTRITA"] = RegiaoRestrita ? 1 : 0;
        }

        /// <summary>
        /// Variant of PreparaSQLQueryGetParceiroByListaUsuario for a display list. It uses the same
        /// four-branch portfolio, keeps all columns including images, returns only partners without
        /// a superior, and adds an INFERIORSUPERIOR label per subordinate.
        /// </summary>
        private void PreparaSQLQueryGetParceiroByListaUsuarioDemonstrativo(List<long> ListaIDUsuario, long IDFilial, bool LocalAtivo, bool LocalEliminado, long IDGrupoEmpresarial, bool RegiaoRestrita,
                                                         string IlikeNomeParceiro, int? Limit, long? IDParceiro, ISQLQuery oSQL, long[] listaJaInseridos = null,  bool ParceiroAtivo = true)
        {
            string orderBy = "ORDER BY SSP.NOME";

            // Always applied, so partners that have a superior never appear on their own; the name
            // search below finds them through their superior instead.
            string MostrarSuperior = " AND SSP.IDPARCEIROSUPERIOR IS NULL";

            if (!String.IsNullOrEmpty(IlikeNomeParceiro))
            {
                oSQL.ParamByName["ILIKEINICIO"] = IlikeNomeParceiro + "%";
                oSQL.ParamByName["ILIKEUPPER"] = "%" + IlikeNomeParceiro.ToUpper() + "%";
                if (Contexto.Instance.ContextoWeb())
                {
                    // ILIKELOWER is bound only in the web branch, the only SQL that references it.
                    oSQL.ParamByName["ILIKELOWER"] = "%" + IlikeNomeParceiro.ToLower() + "%";
                    orderBy = "ORDER BY CASE WHEN SSP.NOME ILIKE @ILIKEINICIO THEN 0 ELSE 1 END, SSP.NOME";
                    // A top-level partner matches when its own name contains the term, or when the
                    // name of any partner it heads does. Example: searching "joa" returns superior
                    // "SILVA" if it heads "JOAO".
                    IlikeNomeParceiro = @" AND ( (UPPER(SSP.NOME) ILIKE @ILIKEUPPER OR LOWER(SSP.NOME) ILIKE @ILIKELOWER) OR SSP.IDPARCEIRO IN(SELECT IDPARCEIROSUPERIOR FROM PARCEIRO WHERE IDPARCEIROSUPERIOR IS NOT NULL AND UPPER(PARCEIRO.NOME) ILIKE @ILIKEUPPER))";
                }
                else
                {
                    orderBy = "ORDER BY CASE WHEN UPPER(SSP.NOME) LIKE UPPER(@ILIKEINICIO) THEN 0 ELSE 1 END, SSP.NOME";
                    // Non-web form of the same rule, with UPPER on both sides of LIKE in place of
                    // ILIKE.
                    IlikeNomeParceiro = @" AND (UPPER(SSP.NOME) LIKE UPPER(@ILIKEUPPER) OR SSP.IDPARCEIRO IN(SELECT IDPARCEIROSUPERIOR FROM PARCEIRO WHERE IDPARCEIROSUPERIOR IS NOT NULL AND UPPER(PARCEIRO.NOME) LIKE UPPER(@ILIKEUPPER)))";
                }
            }

            string AddLimit = "";
            // A null or zero Limit means no LIMIT. The limit counts rows after the join with
            // subordinates, so a superior with three subordinates uses three of them.
            if (Limit.HasValue && Limit != 0)
                AddLimit = $" LIMIT {Limit.ToString()}";

            string IdBuscaParceiro = string.Empty;
            // Same override as in the other builder: an ID drops the name filter and the ordering.
            if (IDParceiro.HasValue)
            {
                IdBuscaParceiro = " AND SSP.IDPARCEIRO = @IDPARCEIRO ";
                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
                orderBy = String.Empty;
                IlikeNomeParceiro = string.Empty;
            }

            string SQLEliminaJaInseridos = String.Empty;
            if (listaJaInseridos.IsNotEmpty())
                SQLEliminaJaInseridos = $@" AND P.IDPARCEIRO NOT IN ({String.Join(", ", listaJaInseridos)}) ";

            string ParceiroAtivoSQL = String.Empty;
            if (ParceiroAtivo)
                ParceiroAtivoSQL = " AND P.ATIVO = 1";

            // The LEFT JOIN on INF yields one row per subordinate of each SSP partner.
            // INFERIORSUPERIOR is "subordinate - superior" and falls back to the partner's own
            // name when it has no subordinate, because concatenating a NULL name gives NULL.
            // Example: SILVA heading JOAO and MARIA produces two rows, "JOAO - SILVA" and "MARIA -
            // SILVA".
            oSQL.SQL = @"SELECT CASE WHEN INF.NOME || ' - ' || SSP.NOME IS NULL THEN SSP.NOME ELSE INF.NOME || ' - ' || SSP.NOME end as INFERIORSUPERIOR,
                            " + GetStringPersistableAttributes("SSP") + $@"
                            FROM (SELECT DISTINCT {GetStringPersistableAttributes("P")}
                                    FROM PARCEIRO P
                                   INNER JOIN LOCAL L ON P.IDPARCEIRO = L.IDPARCEIRO
                                                     AND COALESCE(L.ATIVO, 1) = @LOCALATIVO
                                                     AND L.ELIMINADO = @LOCALELIMINADO
                                   INNER JOIN USUARIOLOCAL UL ON UL.IDLOCAL = L.IDLOCAL
                                   INNER JOIN USUARIO U ON	U.IDUSUARIO = UL.IDUSUARIO
                                   INNER JOIN GRUPOEMPRESARIAL GE ON GE.IDGRUPOEMPRESARIAL = P.IDGRUPOEMPRESARIAL
                                   WHERE (UL.DATAFIMVIGENCIA > CURRENT_DATE OR UL.DATAFIMVIGENCIA IS NULL)
                                     AND U.IDUSUARIO IN ({String.Join(",", ListaIDUsuario)})	    
                                     {SQLEliminaJaInseridos}
                                     AND GE.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
                                     {ParceiroAtivoSQL}
                                     AND (( U.DATAINICIOVIGENCIATECNICO IS NOT NULL
                                            AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIATECNICO AND COALESCE( U.DATAFIMVIGENCIATECNICO, CURRENT_DATE ))
                                            OR ( U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL
                                            AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIAVENDEDOR AND COALESCE( U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE )))
                                  UNION
                                  SELECT DISTINCT {GetStringPersistableAttributes("P")}
                                    FROM PARCEIRO P
                                   INNER JOIN LOCAL L ON P.IDPARCEIRO = L.IDPARCEIRO
                                                     AND COALESCE( L.ATIVO,	1 ) = @LOCALATIVO
                                                     AND L.ELIMINADO = @LOCALELIMINADO
                                   INNER JOIN CIDADEREGIAO CR ON L.IDCIDADE = CR.IDCIDADE
                                   INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = CR.IDREGIAO
                                   INNER JOIN GRUPOEMPRESARIAL GE ON GE.IDGRUPOEMPRESARIAL = P.IDGRUPOEMPRESARIAL
                                   INNER JOIN REGIAO ON UR.IDREGIAO = REGIAO.IDREGIAO
                                                    AND COALESCE(REGIAO.RESTRITO, 0) = @REGIAORESTRITA
                                   INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO  AND U.IDUSUARIO IN ({String.Join(",", ListaIDUsuario)})
                                                       AND GE.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
                                   WHERE CR.ENVIAPARCEIROS = 1
                                     AND ( UR.DATAFIMVIGENCIA > CURRENT_DATE OR UR.DATAFIMVIGENCIA IS NULL )
                                     AND ( CR.DATAFIMVIGENCIA > CURRENT_DATE OR CR.DATAFIMVIGENCIA IS NULL )	                                            
                                     AND U.IDUSUARIO IN ({String.Join(",", ListaIDUsuario)})
                                     {SQLEliminaJaInseridos}
                                     {ParceiroAtivoSQL}
                                     AND (( U.DATAINICIOVIGENCIATECNICO IS NOT NULL
                                            AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIATECNICO AND COALESCE( U.DATAFIMVIGENCIATECNICO, CURRENT_DATE ))
                                            OR ( U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL
                                            AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIAVENDEDOR AND COALESCE( U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE )))
                                  UNION 
                                  SELECT DISTINCT {GetStringPersistableAttributes("P")}
                                    FROM PARCEIRO P
                                   INNER JOIN LOCAL L ON P.IDPARCEIRO = L.IDPARCEIRO
                                                     AND COALESCE( L.ATIVO,	1 ) = @LOCALATIVO
                                                     AND L.ELIMINADO = @LOCALELIMINADO
                                   INNER JOIN GRUPOEMPRESARIAL GE ON GE.IDGRUPOEMPRESARIAL = P.IDGRUPOEMPRESARIAL AND GE.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
                                   WHERE L.IDLOCAL IN (
                                        SELECT RL.IDLOCAL FROM USUARIOREGIAO UR
                                         INNER JOIN REGIAOLOCAL RL ON RL.IDREGIAO = UR.IDREGIAO
                                         INNER JOIN REGIAO ON RL.IDREGIAO = REGIAO.IDREGIAO AND COALESCE(REGIAO.RESTRITO, 0) = 0
                                         INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO 
                                         LEFT JOIN FILIALREGIAO FR ON FR.IDREGIAO = UR.IDREGIAO AND (FR.IDFILIAL IS NULL OR FR.IDFILIAL = @IDFILIAL)
                                         WHERE (UR.DATAFIMVIGENCIA > CURRENT_DATE OR UR.DATAFIMVIGENCIA IS NULL)
                                           AND DATE(CURRENT_DATE) BETWEEN DATE(RL.DATAINICIOVIGENCIA) AND DATE(COALESCE( RL.DATAFIMVIGENCIA, CURRENT_DATE ))	                                            
                                           AND U.IDUSUARIO IN ({String.Join(",", ListaIDUsuario)})
                                           AND (( U.DATAINICIOVIGENCIATECNICO IS NOT NULL
                                                  AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIATECNICO AND COALESCE( U.DATAFIMVIGENCIATECNICO, CURRENT_DATE ))
                                                  OR ( U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL
                                                  AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIAVENDEDOR AND COALESCE( U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE )))
                                     )
                                     {SQLEliminaJaInseridos}
                                     {ParceiroAtivoSQL}
                                  UNION 
                                  SELECT DISTINCT {GetStringPersistableAttributes("P")}
                                    FROM USUARIOFILIAL UF
                                   INNER JOIN LOCAL L ON L.IDFILIAL = UF.IDFILIAL
                                                     AND COALESCE( L.ATIVO,	1 ) = @LOCALATIVO
                                                     AND L.ELIMINADO = @LOCALELIMINADO
                                   INNER JOIN PARCEIRO P ON P.IDPARCEIRO = L.IDPARCEIRO
                                   INNER JOIN USUARIO U ON U.IDUSUARIO = UF.IDUSUARIO
                                   INNER JOIN GRUPOEMPRESARIAL GE ON GE.IDGRUPOEMPRESARIAL = P.IDGRUPOEMPRESARIAL
                                   WHERE UF.ENVIAUSUARIOS = 1
                                     AND CURRENT_DATE BETWEEN UF.DATAINICIOVIGENCIA AND COALESCE( UF.DATAFIMVIGENCIA, CURRENT_DATE )	                                            
                                     AND U.IDUSUARIO IN ({String.Join(",", ListaIDUsuario)})
                                     {SQLEliminaJaInseridos}
                                     {ParceiroAtivoSQL}
                                     AND GE.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
                                     AND (( U.DATAINICIOVIGENCIATECNICO IS NOT NULL AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIATECNICO AND COALESCE( U.DATAFIMVIGENCIATECNICO, CURRENT_DATE ))
                                            OR ( U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL
                                            AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIAVENDEDOR AND COALESCE( U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE )))) SSP 
                               LEFT JOIN PARCEIRO INF ON INF.IDPARCEIROSUPERIOR = SSP.IDPARCEIRO 
                               WHERE 1 = 1 
                                     " + MostrarSuperior+ @"
                                     " + IlikeNomeParceiro + @" 
                                     " + IdBuscaParceiro + @" 
                                     " + orderBy + @" 
                                     " + AddLimit;

            // Same bindings as the non-demonstrative builder; @IDFILIAL is used only in the
            // region-location branch.
            oSQL.ParamByName["IDFILIAL"] = IDFilial;
            oSQL.ParamByName["LOCALATIVO"] = LocalAtivo ? 1 : 0;
            oSQL.ParamByName["LOCALELIMINADO"] = LocalEliminado ? 1 : 0;
            oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = IDGrupoEmpresarial;
            oSQL.ParamByName["REGIAORESTRITA"] = RegiaoRestrita ? 1 : 0;
        }

        /// <summary>
        /// Loads a single partner by ID. IgnoraImagens leaves out IMAGEM and IMAGEMLOGO, so those
        /// fields stay unset on the result.
        /// </summary>
        public Parceiro GetPorID(long ID, bool IgnoraImagens = false)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetPorID(ID, oSQL, IgnoraImagens);
                return oSQL.OpenFirstOrDefault<Parceiro>();
            }
        } //GetPorID()

        /// <summary>
        /// Looks up a partner by CODIGO and returns the first row, or the default when none exists.
        /// </summary>
        public Parceiro GetByCodigo(long Codigo)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes() + @"
                            FROM PARCEIRO
                           WHERE CODIGO = @CODIGO";
                oSQL.ParamByName["CODIGO"] = Codigo;
                return oSQL.OpenFirstOrDefault<Parceiro>();
            }
        } //GetByCodigo()

        /// <summary>
        /// Reads the listed IDs through PreparaSQLGetListByListIDParceiro; the list must not be
        /// empty.
        /// </summary>
        public List<Parceiro> GetListByListIDParceiro(List<long> ListIDParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListByListIDParceiro(ListIDParceiro, oSQL);
                return oSQL.Open<Parceiro>();
            }
        } //GetListByListIDParceiro()

        /// <summary>
        /// Async form of GetPorID. ID is nullable here; a null ID is bound as NULL, and IDPARCEIRO
        /// = NULL matches no row, so the default is returned.
        /// </summary>
        public async Task<Parceiro> GetPorIDAsync(long? ID, bool IgnoraImagens = false)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetPorID(ID, oSQL, IgnoraImagens);
                return await oSQL.OpenFirstOrDefaultAsync<Parceiro>();
            }
        } //GetPorIDAsync()

        /// <summary>
        /// All partners whose physical-person row has exactly this CPF, returned as a list so that
        /// several matches are kept.
        /// </summary>
        public async Task<List<Parceiro>> GetPorCPFAsync(string CPF)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes("P") + @"
                            FROM PARCEIRO P
                            INNER JOIN PESSOAFISICA PF ON P.IDPARCEIRO = PF.IDPESSOAFISICA
                           WHERE PF.CPF = @CPF";
                oSQL.ParamByName["CPF"] = CPF;
                return await oSQL.OpenAsync<Parceiro>();
            }
        } //GetPorCPFAsync()

        /// <summary>
        /// Sync twin of GetPorCPFAsync, with the same SQL.
        /// </summary>
        public List<Parceiro> GetPorCPF(string CPF)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes("P") + @"
                            FROM PARCEIRO P
                            INNER JOIN PESSOAFISICA PF ON P.IDPARCEIRO = PF.IDPESSOAFISICA
                           WHERE PF.CPF = @CPF";
                oSQL.ParamByName["CPF"] = CPF;
                return oSQL.Open<Parceiro>();
            }
        } //GetPorCPF()

        /// <summary>
        /// Shared by GetPorID and GetPorIDAsync, so both read the same columns.
        /// </summary>
        private void PreparaSQLGetPorID(long? IDParceiro, ISQLQuery oSQL, bool IgnoraImagens = false)
        {
            // The (string)null cast selects the overload that takes an alias, here none, followed
            // by the names of the image columns to leave out.
            string ColunasConsultar = !IgnoraImagens ? GetStringPersistableAttributes() : GetStringPersistableAttributes((string)null, "IMAGEM", "IMAGEMLOGO");

            oSQL.SQL = @"SELECT " + ColunasConsultar + @"
                            FROM PARCEIRO
                           WHERE IDPARCEIRO = @IDPARCEIRO";
            oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
        } //PreparaSQLGetPorID()

        /// <summary>
        /// The IDs are written inline into IN(), so callers pass at least one.
        /// </summary>
        private void PreparaSQLGetListByListIDParceiro(List<long> ListIDParceiro, ISQLQuery oSQL)
        {
            oSQL.SQL = "SELECT " + GetStringPersistableAttributes() + $@"
                              FROM PARCEIRO
                              WHERE IDPARCEIRO IN({string.Join(",", ListIDParceiro)})";
        } //PreparaSQLGetListByListIDParceiro()

        /// <summary>
        /// Lookup by CHAVEERP, with the key bound as a string parameter.
        /// </summary>
        private void PreparaSQLGetPorChaveErp(string ChaveErp, ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                            FROM PARCEIRO
                           WHERE CHAVEERP = @CHAVEERP";
            oSQL.ParamByName["CHAVEERP"] = ChaveErp;
        } //PreparaSQLGetPorChaveErp()

        /// <summary>
        /// Returns the first partner with that CHAVEERP, or the default when there is none.
        /// </summary>
        public async Task<Parceiro> GetPorChaveErpAsync(string ChaveErp)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetPorChaveErp(ChaveErp, oSQL);
                return await oSQL.OpenFirstOrDefaultAsync<Parceiro>();
            }
        } //GetPorChaveErpAsync()

        /// <summary>
        /// First partner linked to the user in USUARIOPARCEIRO; GetListParceiroPorIDUsuario returns
        /// all of them using the same SQL.
        /// </summary>
        public Parceiro GetPorIDUsuario(long ID)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetPorIDUsuario(ID, oSQL);
                return oSQL.OpenFirstOrDefault<Parceiro>();
            }
        } //GetPorIDUsuario()

        /// <summary>
        /// The user filter sits in the INNER JOIN condition and the query ends without a WHERE, so
        /// callers such as GetListBloqueadosDoUsuarioPorMotivoAsync can append their own WHERE
        /// clause.
        /// </summary>
        private void PreparaSQLGetPorIDUsuario(long IDUsuario, ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("P") + @"
                            FROM PARCEIRO P
                           INNER JOIN USUARIOPARCEIRO UP ON UP.IDUSUARIO = @IDUSUARIO 
                                                        AND P.IDPARCEIRO = UP.IDPARCEIRO";
            oSQL.ParamByName["IDUSUARIO"] = IDUsuario;
        } //PreparaSQLGetPorIDUsuario()

        /// <summary>
        /// The user's blocked partners (BLOQUEADO = 1) whose block reason is one of the given
        /// reasons; all blocked partners of the user when no reason is given.
        /// </summary>
        public async Task<List<Parceiro>> GetListBloqueadosDoUsuarioPorMotivoAsync(long IDUsuario, long[] Motivos)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetPorIDUsuario(IDUsuario, oSQL);
                // Opens the WHERE that PreparaSQLGetPorIDUsuario leaves free; any later condition
                // must begin with AND.
                oSQL.SQL += " WHERE P.BLOQUEADO = 1";
                if (Motivos != null && Motivos.Length > 0)
                {
                    oSQL.SQL += " AND P.MOTIVOBLOQUEIO IN (@MOTIVOS)";
                    oSQL.ParamByName["MOTIVOS"] = Motivos;
                }
                return await oSQL.OpenAsync<Parceiro>();
            }
        }

        /// <summary>
        /// Reads one partner's contact data: name taken from DESCRICAO, document number, e-mail,
        /// and the phone, city, state and address of its default location. It returns a list even
        /// though the filter is on a single ID.
        /// </summary>
        public async Task<List<Parceiro>> FindParceirosDadosSnycAsync(long IDParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // CPFCNPJ takes CGC when a legal-person row exists and CPF otherwise. Every
                // location-derived column is null when the partner has no default location,
                // because those joins are LEFT.
                oSQL.SQL = @"SELECT P.IDPARCEIRO,
                                P.DESCRICAO AS NOME_PARCEIRO,
                                P.TIPOPESSOA,
                                 CASE
                                    WHEN PJ.IDPESSOAJURIDICA IS NULL THEN PF.CPF
                                      ELSE PJ.CGC
                                    END AS CPFCNPJ,
                                P.EMAIL,
                                L.TELEFONE,
                                L.IDCIDADE,
                                CID.DESCRICAO AS DESCRICAO_CIDADE,
                                U.DESCRICAO AS UF,
                                U.SIGLA AS UFSIGLA,
                                L.ENDERECO
                           FROM PARCEIRO P
                           LEFT JOIN PESSOAFISICA PF ON PF.IDPESSOAFISICA = P.IDPARCEIRO
                           LEFT JOIN PESSOAJURIDICA PJ ON PJ.IDPESSOAJURIDICA = P.IDPARCEIRO


                           LEFT JOIN LOCAL L ON L.IDLOCAL = P.IDLOCALPADRAO
                           LEFT JOIN CIDADE CID ON CID.IDCIDADE = L.IDCIDADE
                           LEFT JOIN UNIDADEFEDERATIVA U USING(IDUNIDADEFEDERATIVA)

                          WHERE P.IDPARCEIRO = @IDPARCEIRO ";

                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
                return await oSQL.OpenAsync<Parceiro>();
            }
        }

        /// <summary>
        /// Returns the ID of a partner whose name contains nome, ignoring case, or 0 when none
        /// matches. With several matches the loop overwrites the value, so the last row returned
        /// wins, and the SQL sets no order.
        /// </summary>
        public long  GetIdParceiroComNome(string nome)
        {
            long parceiroid = 0;

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @" SELECT IDPARCEIRO FROM PARCEIRO WHERE UPPER(NOME) LIKE @NOME ";
                oSQL.ParamByName["NOME"] = $"%{nome.ToUpper()}%";

                oSQL.Open<Parceiro>().ForEach(p => {
                    parceiroid = p.IDParceiro;
                    });

                return parceiroid;
                
            }
        }


        /// <summary>
        /// Economic activities as selector items. IDVALOR is the activity ID, and DESCRICAOVALOR is
        /// "superior - activity" for sub-activities or the plain description for top-level ones,
        /// sorted by that label. ATIVO is selected but not used as a filter.
        /// </summary>
        public List<ContainerPlanejadorDeAtividadesSeletorValor> GetListAtividadesEconomicas()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT IDATIVIDADEECONOMICA AS IDVALOR, DESCRICAO AS DESCRICAOVALOR
                                              FROM (SELECT DISTINCT ATIVIDADEECONOMICA.IDATIVIDADEECONOMICA,
                                            	       CASE WHEN ATIVIDADEECONOMICA.IDATIVIDADEECONOMICASUPERIOR IS NULL
                                            		 THEN ATIVIDADEECONOMICA.DESCRICAO 
                                            		 ELSE ATVSUP.DESCRICAO||' - '||ATIVIDADEECONOMICA.DESCRICAO 
                                            	       END AS DESCRICAO,
                                            	       ATIVIDADEECONOMICA.ATIVO
                                            	  FROM ATIVIDADEECONOMICA
                                            	LEFT JOIN ATIVIDADEECONOMICA ATVSUP ON ATIVIDADEECONOMICA.IDATIVIDADEECONOMICASUPERIOR = ATVSUP.IDATIVIDADEECONOMICA
                                            ) AS ATIVIDADES
                                            ORDER BY ATIVIDADES.DESCRICAO ";
                return oSQL.Open<ContainerPlanejadorDeAtividadesSeletorValor>();
            }
        }

        /// <summary>
        /// Producer selector: active partners of the group returned by SP_PARCEIROPORUSUARIO for
        /// the user, with an active, non-eliminated location, whose own name or any subordinate's
        /// name contains Nome.
        /// </summary>
        public List<Parceiro> GetProdutoresSeletorAtendimentoAntigo(long IDUsuario, long IDFilial, long IDGrupoEmpresarial, string Nome, bool somenteSuperior, long? IDCidade, bool ExibirRestritos)
        {

            var regioesFilial = new List<EntidadeGenerica>();
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Collects, as CHAVELONG values, the regions of filial IDFilial that are valid
                // today and reached by the user through USUARIOFILIAL.
                oSQL.SQL = $@"SELECT FR.IDREGIAO AS CHAVELONG
                            FROM FILIALREGIAO FR
                            INNER JOIN FILIAL F ON F.IDFILIAL = FR.IDFILIAL
                            INNER JOIN USUARIOFILIAL UF ON UF.IDFILIAL = F.IDFILIAL
                            WHERE CURRENT_DATE BETWEEN DATE(FR.DATAINICIOVIGENCIA) AND COALESCE(FR.DATAFIMVIGENCIA, CURRENT_DATE)
                            AND UF.IDUSUARIO = @IDUSUARIO
                            AND F.IDFILIAL = @IDFILIAL";
                oSQL.ParamByName["IDUSUARIO"] = IDUsuario;
                oSQL.ParamByName["IDFILIAL"] = IDFilial;
                regioesFilial = oSQL.Open<EntidadeGenerica>();
            }

            if (regioesFilial != null && regioesFilial.Count() > 0)
            {
                var regioes = "";

                foreach (var regiao in regioesFilial)
                {
                    regioes = regioes + regiao.ChaveLong.ToString() + ", ";
                }
                // Trims the trailing ", " left by the loop. Example: regions 5 and 9 give "5, 9, "
                // and then "5, 9".
                regioes = regioes.Substring(0, regioes.Length - 2);
            }

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // ExibirRestritos is passed to the function as 1 or 0. DISTINCT is needed because
                // a partner with several qualifying locations would otherwise repeat.
                oSQL.SQL = $@"SELECT DISTINCT {GetStringPersistableAttributes("P")}
                            FROM PARCEIRO P 
                            INNER JOIN SP_PARCEIROPORUSUARIO(@IDUSUARIO, {(ExibirRestritos ? 1 : 0)}) PU ON PU.IDPARCEIRO = P.IDPARCEIRO
                            INNER JOIN LOCAL ON PU.IDPARCEIRO = LOCAL.IDPARCEIRO
                                            AND COALESCE(LOCAL.ATIVO, 1) = 1 
                                            AND COALESCE(LOCAL.ELIMINADO, 0) = 0
                            LEFT JOIN PESSOAJURIDICA PJ ON PJ.IDPESSOAJURIDICA = P.IDPARCEIRO
                            WHERE COALESCE(P.ATIVO, 1) = 1 
                            AND P.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
                            AND (P.NOME ILIKE @NOME  OR
                                 P.IDPARCEIRO IN (SELECT IDPARCEIROSUPERIOR FROM PARCEIRO WHERE PARCEIRO.NOME ILIKE @NOME)
                                ) ";

                // Drops partners that have a superior, leaving only heads of hierarchies and
                // standalone partners.
                if (somenteSuperior)
                {
                    oSQL.SQL += " AND P.IDPARCEIROSUPERIOR IS NULL ";
                }

                // IDCidade is written inline and keeps only partners with a qualifying location in
                // that city.
                if (IDCidade != null)
                {
                    oSQL.SQL += $" AND LOCAL.IDCIDADE = {IDCidade} ";
                }

                oSQL.SQL += " ORDER BY P.NOME";
                oSQL.ParamByName["IDUSUARIO"] = IDUsuario;
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = IDGrupoEmpresarial;
                oSQL.ParamByName["NOME"] = "%" + Nome + "%";
                return oSQL.Open<Parceiro>();
            }
        } //GetProdutoresSeletorAtendimentoAntigo

        /// <summary>
        /// Association record of a partner, with every persistable column of Parceiroassociado
        /// under alias A.
        /// </summary>
        public Parceiroassociado GetParceiroAssociado(long IDParceiro)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = " SELECT " + GetStringPersistableAttributes(typeof(Parceiroassociado), "A") + " FROM PARCEIROASSOCIADO A WHERE A.IDPARCEIRO = @IDPARCEIRO";
                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
                return oSQL.OpenFirstOrDefault<Parceiroassociado>();
            }
        } //GetParceiroAssociado()

        /// <summary>
        /// Loads only IMAGEMLOGO; every other field of the returned Parceiro stays unset.
        /// </summary>
        public Parceiro GetParceiroLogo(long IDParceiro)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = " SELECT IMAGEMLOGO FROM PARCEIRO WHERE IDPARCEIRO = @IDPARCEIRO";
                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
                return oSQL.OpenFirstOrDefault<Parceiro>();
            }
        }//GetParceiroLogo

        /// <summary>
        /// Unlike GetParceiroAssociado, reads only IDPARCEIRO and ASSOCIADO, so other fields stay
        /// unset.
        /// </summary>
        public async Task<Parceiroassociado> GetParceiroAssociadoAsync(long IDParceiro)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = " SELECT IDPARCEIRO, ASSOCIADO FROM PARCEIROASSOCIADO A WHERE A.IDPARCEIRO = @IDPARCEIRO";
                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
                return await oSQL.OpenFirstOrDefaultAsync<Parceiroassociado>();
            }
        } //GetParceiroAssociadoAsync()

        /// <summary>
        /// Builds the partner query over the current user's portfolio: the PARCEIROS CTE from
        /// GetSQLCarteiraParceirosPorUsuarios, followed by a SELECT on PARCEIRO. Optional filters
        /// are then appended in this order, with LIMIT last.
        /// </summary>
        private void PrepareSQLGetParceiros(long? IDGrupoEmpresarial, bool SomenteAtivos, string Nome, int QuantidadeRetorno, ISQLQuery oSQL, long? IDParceiro, bool Vencidos)
        {
            // The CTE text must come first so the SELECT can read PARCEIROS; only the context user
            // is put in its list.
            oSQL.SQL = GetSQLCarteiraParceirosPorUsuarios(new List<long> { Contexto.Instance.IDUsuario }) + @"
                            SELECT " + GetStringPersistableAttributes() + @" 
                                    FROM PARCEIRO 
                                    WHERE IDPARCEIRO IN (SELECT IDPARCEIRO FROM PARCEIROS)";
            if (IDGrupoEmpresarial != null)
            {
                oSQL.SQL += @" AND IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL ";
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = IDGrupoEmpresarial.Value;
            }
            if (SomenteAtivos)
            {
                oSQL.SQL += " AND ATIVO = 1";
            }
            if (!String.IsNullOrEmpty(Nome))
            {
                oSQL.SQL = oSQL.SQL + " AND UPPER(NOME) LIKE UPPER(@NOME) ";
                oSQL.ParamByName["NOME"] = "%" + Nome + "%";
            }
            if (IDParceiro != null)
            {
                // IDParceiro is written inline as a one-item IN list.
                oSQL.SQL += $@" AND IDPARCEIRO IN ({IDParceiro}) ";
            }
            // With Vencidos true, the query keeps partners with no expiry or with an expiry after
            // today. Example: an expiry of yesterday or today is excluded, while one of tomorrow
            // is kept.
            if (Vencidos)
            {
                oSQL.SQL += " AND (DATAVENCIMENTO IS NULL OR DATAVENCIMENTO > CURRENT_DATE) ";
            }
            // A value of 0 or less returns every match.
            if (QuantidadeRetorno > 0)
            {
                oSQL.SQL += @" LIMIT @LIMIT";
                oSQL.ParamByName["LIMIT"] = QuantidadeRetorno;
            }
        }

        /// <summary>
        /// Defaults to 50 rows, active partners only, and no expiry filter.
        /// </summary>
        public List<Parceiro> GetParceiros(long? IDGrupoEmpresarial = null, bool SomenteAtivos = true, string Nome = "", int QuantidadeRetorno = 50, long? IDParceiro = null)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PrepareSQLGetParceiros(IDGrupoEmpresarial, SomenteAtivos, Nome, QuantidadeRetorno, oSQL, IDParceiro, false);
                return oSQL.Open<Parceiro>();
            }
        } //GetParceiros()

        /// <summary>
        /// Same as GetParceiros, but with the expiry filter on and no limit by default.
        /// </summary>
        public List<Parceiro> GetParceirosNaoVencidos(long? IDGrupoEmpresarial = null, bool SomenteAtivos = true, string Nome = "", int QuantidadeRetorno = 0, long? IDParceiro = null)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PrepareSQLGetParceiros(IDGrupoEmpresarial, SomenteAtivos, Nome, QuantidadeRetorno, oSQL, IDParceiro, true);
                return oSQL.Open<Parceiro>();
            }
        }

        /// <summary>
        /// Async form of GetParceiros with the same defaults.
        /// </summary>
        public async Task<List<Parceiro>> GetParceirosAsync(long? IDGrupoEmpresarial = null, bool SomenteAtivos = true, string Nome = "", int QuantidadeRetorno = 50, long? IDParceiro = null)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PrepareSQLGetParceiros(IDGrupoEmpresarial, SomenteAtivos, Nome, QuantidadeRetorno, oSQL, IDParceiro, false);
                return await oSQL.OpenAsync<Parceiro>();
            }
        } //GetParceirosAsync()

        /// <summary>
        /// Exact match on EMAIL; several partners may share an address, hence the list.
        /// </summary>
        public async Task<List<Parceiro>> GetParceirosPorEmail(string Email)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@" SELECT " + GetStringPersistableAttributes() + @" 
                                    FROM PARCEIRO 
                                    WHERE EMAIL = @EMAIL "; 
                oSQL.ParamByName["EMAIL"] = Email;
                return await oSQL.OpenAsync<Parceiro>();
            }
        } //GetParceirosPorEmail()

        /// <summary>
        /// Every partner in one user's portfolio, with no further filter.
        /// </summary>
        public async Task<List<Parceiro>> GetParceiroCarteiraUsuarioAsync(long IDUsuario)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // SELECT * FROM PARCEIROS works because the CTE yields a single column,
                // IDPARCEIRO.
                oSQL.SQL = GetSQLCarteiraParceirosPorUsuarios(new List<long> { IDUsuario }) + @"
                               SELECT " + GetStringPersistableAttributes() + @" 
                                    FROM PARCEIRO 
                                    WHERE IDPARCEIRO IN (SELECT * FROM PARCEIROS)";
                return await oSQL.OpenAsync<Parceiro>();
            }
        } //GetParceiroCarteiraUsuarioAsync()

        /// <summary>
        /// Sync twin of GetParceiroCarteiraUsuarioAsync.
        /// </summary>
        public List<Parceiro> GetParceiroCarteiraUsuario(long IDUsuario)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = GetSQLCarteiraParceirosPorUsuarios(new List<long> { IDUsuario }) + @"
                               SELECT " + GetStringPersistableAttributes() + @" 
                                    FROM PARCEIRO 
                                    WHERE IDPARCEIRO IN (SELECT * FROM PARCEIROS)";
                return oSQL.Open<Parceiro>();
            }
        } //GetParceiroCarteiraUsuario()

        /// <summary>
        /// Partners from the credit-proposal portfolio of the given users, in one group, whose name
        /// contains Ilike, ordered by name, with an optional LIMIT written inline.
        /// </summary>
        public List<Parceiro> GetParceiroCarteiraUsuarioPropostaCredito(List<long> IDSUsuario, long IDFilial, long IDGrupoEmpresarial, string Ilike = "", long? Limit = null, bool UsarSPUsuarioHierarquia = false)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = GetSQLCarteiraParceirosPorUsuariosPropostaCredito(IDSUsuario, IDFilial, UsarSPUsuarioHierarquia) + @"
                               SELECT " + GetStringPersistableAttributes() + @" 
                                    FROM PARCEIRO 
                                    INNER JOIN GRUPOEMPRESARIAL GE ON GE.IDGRUPOEMPRESARIAL = PARCEIRO.IDGRUPOEMPRESARIAL
                                    WHERE IDPARCEIRO IN (SELECT IDPARCEIRO FROM PARCEIROS)
                                    AND UPPER(PARCEIRO.NOME) ILIKE @ILIKE
                                    AND GE.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
                                    ORDER BY PARCEIRO.NOME
                                    " + (Limit.HasValue ? $" LIMIT {Limit}" : String.Empty);
                // Ilike is upper-cased and matched with ILIKE against UPPER(NOME). A null Ilike
                // throws on ToUpper, while the empty default gives "%%" and matches every name.
                oSQL.ParamByName["ILIKE"] = "%" + Ilike.ToUpper() + "%";
                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = IDGrupoEmpresarial;
                return oSQL.Open<Parceiro>();
            }
        } //GetParceiroCarteiraUsuarioPropostaCredito

        /// <summary>
        /// Saves only a non-null partner whose IDParceiro is not -1; any other input returns
        /// without doing anything.
        /// </summary>
        public async Task SalvarAsync(Parceiro parceiro)
        {
            if (parceiro != null && parceiro.IDParceiro != -1)
                await this.SaveChangesAsync(parceiro);
        } //SalvarAsync()

        /// <summary>
        /// Returns the text "WITH PARCEIROS AS (...)", which lists the IDPARCEIRO of locations the
        /// given users reach through the same four paths as the portfolio queries. It is not a
        /// complete statement: the caller must append a SELECT that reads PARCEIROS.
        /// </summary>
        public string GetSQLCarteiraParceirosPorUsuarios(List<long> IDSUsuarios, string Ilike = "")
        {
            // Ilike goes into SQL string literals, so single quotes are doubled. Example: D'AVILA
            // becomes D''AVILA. A null Ilike stays null and interpolates as empty, giving '%%',
            // which matches any non-null user name.
            Ilike = Ilike?.Replace("'", "''");

            var InIDSUsuarios = "";
            // With no IDs, the branches carry no user restriction and cover every user's
            // locations.
            if (IDSUsuarios.Count > 0)
            {
                InIDSUsuarios = " AND U.IDUSUARIO IN (" + String.Join(", ", IDSUsuarios)+")";
            }

            // Ilike filters on the user's name U.NOME, not the partner's. It is compared with
            // UPPER(U.NOME) exactly as given, so letters must already be upper case to match.
            return "WITH PARCEIROS AS (\r\n\r\n" +
                                    $@"SELECT DISTINCT L.IDPARCEIRO FROM USUARIO U
                                     INNER JOIN USUARIOLOCAL UL ON UL.IDUSUARIO = U.IDUSUARIO AND CURRENT_DATE BETWEEN DATE(UL.DATAINICIOVIGENCIA) AND COALESCE(UL.DATAFIMVIGENCIA, CURRENT_DATE)
                                     INNER JOIN LOCAL L ON L.IDLOCAL = UL.IDLOCAL
                                     WHERE 1 = 1 
                                        {InIDSUsuarios}
                                       AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL
                                       AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIATECNICO) AND COALESCE(U.DATAFIMVIGENCIATECNICO, CURRENT_DATE)) OR(U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL
 
                                        AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)))
                                       AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0 AND UPPER(U.NOME) LIKE '%{Ilike}%' 
                                    UNION
                                    SELECT DISTINCT L.IDPARCEIRO FROM USUARIO U
                                     INNER JOIN USUARIOREGIAO UR ON UR.IDUSUARIO = U.IDUSUARIO AND CURRENT_DATE BETWEEN DATE(UR.DATAINICIOVIGENCIA) AND COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE)
                                     INNER JOIN REGIAO R ON R.IDREGIAO = UR.IDREGIAO AND COALESCE(R.RESTRITO,0) <> 1
                                     INNER JOIN CIDADEREGIAO CR ON CR.IDREGIAO = R.IDREGIAO AND CR.ENVIAPARCEIROS = 1 AND CURRENT_DATE BETWEEN DATE(CR.DATAINICIOVIGENCIA) AND COALESCE(CR.DATAFIMVIGENCIA, CURRENT_DATE)
                                     INNER JOIN LOCAL L ON L.IDCIDADE = CR.IDCIDADE
                                     WHERE 1 = 1 
                                        {InIDSUsuarios}
                                       AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL
                                       AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIATECNICO) AND COALESCE(U.DATAFIMVIGENCIATECNICO, CURRENT_DATE)) OR(U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL
                                       AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)))
                                       AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0 AND UPPER(U.NOME) LIKE '%{Ilike}%'
                                    UNION
                                   SELECT DISTINCT L.IDPARCEIRO FROM USUARIO U
                                    INNER JOIN USUARIOREGIAO UR ON UR.IDUSUARIO = U.IDUSUARIO AND CURRENT_DATE BETWEEN DATE(UR.DATAINICIOVIGENCIA) AND COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE)
                                    INNER JOIN REGIAO R ON R.IDREGIAO = UR.IDREGIAO AND COALESCE(R.RESTRITO,0) <> 1
                                    INNER JOIN REGIAOLOCAL RL ON RL.IDREGIAO = R.IDREGIAO AND CURRENT_DATE BETWEEN DATE(RL.DATAINICIOVIGENCIA) AND COALESCE(RL.DATAFIMVIGENCIA, CURRENT_DATE)
                                    INNER JOIN LOCAL L ON L.IDLOCAL = RL.IDLOCAL
                                     WHERE 1 = 1 
                                        {InIDSUsuarios}
                                      AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL
                                      AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIATECNICO) AND COALESCE(U.DATAFIMVIGENCIATECNICO, CURRENT_DATE))  OR(U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL
                                      AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)))
                                      AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0 AND UPPER(U.NOME) LIKE '%{Ilike}%'
                                    UNION
                                   SELECT DISTINCT L.IDPARCEIRO FROM USUARIO U
                                    INNER JOIN USUARIOFILIAL UF ON UF.IDUSUARIO = U.IDUSUARIO AND UF.ENVIAUSUARIOS = 1 AND CURRENT_DATE BETWEEN DATE(UF.DATAINICIOVIGENCIA) AND COALESCE(UF.DATAFIMVIGENCIA, CURRENT_DATE)
                                    INNER JOIN LOCAL L ON L.IDFILIAL = UF.IDFILIAL
                                     WHERE 1 = 1 
                                        {InIDSUsuarios}
                                      AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL
                                      AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIATECNICO) AND COALESCE(U.DATAFIMVIGENCIATECNICO, CURRENT_DATE)) OR(U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL
                                      AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)))
                                      AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0 AND UPPER(U.NOME) LIKE '%{Ilike}%'
                                )";
        }

        /// <summary>
        /// Same CTE shape as GetSQLCarteiraParceirosPorUsuarios, but without the user-name filter,
        /// with an optional filial condition on the USUARIOFILIAL branch, and with the option to
        /// take users from SP_USUARIOHIERARQUIA.
        /// </summary>
        public string GetSQLCarteiraParceirosPorUsuariosPropostaCredito(List<long> IDSUsuarios, long? IDFilial = null, bool UsarSPUsuarioHierarquia = false)
        {
            var InIDSUsuarios = string.Empty;
            
            if (IDSUsuarios.Count > 0)
            {
                // With UsarSPUsuarioHierarquia, the listed IDs are replaced by the hierarchy of
                // the context user. The list must still be non-empty for any user condition to be
                // added at all.
                InIDSUsuarios = " AND U.IDUSUARIO IN (" + (UsarSPUsuarioHierarquia ? 
                                                           $"SELECT IDUSUARIO FROM SP_USUARIOHIERARQUIA({Contexto.Instance.IDUsuario})"
                                                           :  String.Join(", ", IDSUsuarios))+")";
            }

            var whereIDFilial = string.Empty;
            if (IDFilial != null)
            {
                // Applies only to the filial branch, and -1 switches it off. Example: IDFilial 4
                // gives -1 = 4, which is false, so only links with UF.IDFILIAL 4 or null remain;
                // IDFilial -1 keeps every filial.
                whereIDFilial = $"AND ((-1 = {IDFilial}) OR ((UF.IDFILIAL IS NULL) OR (UF.IDFILIAL = {IDFilial})))";
            }


            return "WITH PARCEIROS AS (\r\n\r\n" +
                                    $@"SELECT DISTINCT L.IDPARCEIRO FROM USUARIO U
                                     INNER JOIN USUARIOLOCAL UL ON UL.IDUSUARIO = U.IDUSUARIO AND CURRENT_DATE BETWEEN DATE(UL.DATAINICIOVIGENCIA) AND COALESCE(UL.DATAFIMVIGENCIA, CURRENT_DATE)
                                     INNER JOIN LOCAL L ON L.IDLOCAL = UL.IDLOCAL
                                     WHERE 1 = 1 
                                        {InIDSUsuarios}
                                       AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL
                                       AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIATECNICO) AND COALESCE(U.DATAFIMVIGENCIATECNICO, CURRENT_DATE)) OR(U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL
 
                                        AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)))
                                       AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0 
                                    UNION
                                    SELECT DISTINCT L.IDPARCEIRO FROM USUARIO U
                                     INNER JOIN USUARIOREGIAO UR ON UR.IDUSUARIO = U.IDUSUARIO AND CURRENT_DATE BETWEEN DATE(UR.DATAINICIOVIGENCIA) AND COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE)
                                     INNER JOIN REGIAO R ON R.IDREGIAO = UR.IDREGIAO AND COALESCE(R.RESTRITO,0) <> 1
                                     INNER JOIN CIDADEREGIAO CR ON CR.IDREGIAO = R.IDREGIAO AND CR.ENVIAPARCEIROS = 1 AND CURRENT_DATE BETWEEN DATE(CR.DATAINICIOVIGENCIA) AND COALESCE(CR.DATAFIMVIGENCIA, CURRENT_DATE)
                                     INNER JOIN LOCAL L ON L.IDCIDADE = CR.IDCIDADE
                                     WHERE 1 = 1 
                                        {InIDSUsuarios}
                                       AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL
                                       AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIATECNICO) AND COALESCE(U.DATAFIMVIGENCIATECNICO, CURRENT_DATE)) OR(U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL
                                       AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)))
                                       AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0
                                    UNION
                                   SELECT DISTINCT L.IDPARCEIRO FROM USUARIO U
                                    INNER JOIN USUARIOREGIAO UR ON UR.IDUSUARIO = U.IDUSUARIO AND CURRENT_DATE BETWEEN DATE(UR.DATAINICIOVIGENCIA) AND COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE)
                                    INNER JOIN REGIAO R ON R.IDREGIAO = UR.IDREGIAO AND COALESCE(R.RESTRITO,0) <> 1
                                    INNER JOIN REGIAOLOCAL RL ON RL.IDREGIAO = R.IDREGIAO AND CURRENT_DATE BETWEEN DATE(RL.DATAINICIOVIGENCIA) AND COALESCE(RL.DATAFIMVIGENCIA, CURRENT_DATE)
                                    INNER JOIN LOCAL L ON L.IDLOCAL = RL.IDLOCAL
                                     WHERE 1 = 1 
                                        {InIDSUsuarios}
                                      AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL
                                      AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIATECNICO) AND COALESCE(U.DATAFIMVIGENCIATECNICO, CURRENT_DATE))  OR(U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL
                                      AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)))
                                      AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0
                                    UNION
                                   SELECT DISTINCT L.IDPARCEIRO FROM USUARIO U
                                    INNER JOIN USUARIOFILIAL UF ON UF.IDUSUARIO = U.IDUSUARIO AND UF.ENVIAUSUARIOS = 1 AND CURRENT_DATE BETWEEN DATE(UF.DATAINICIOVIGENCIA) AND COALESCE(UF.DATAFIMVIGENCIA, CURRENT_DATE)
                                    INNER JOIN LOCAL L ON L.IDFILIAL = UF.IDFILIAL
                                     WHERE 1 = 1 
                                        {InIDSUsuarios}
                                        {whereIDFilial}
                                      AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL
                                      AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIATECNICO) AND COALESCE(U.DATAFIMVIGENCIATECNICO, CURRENT_DATE)) OR(U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL
                                      AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)))
                                      AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0
                                )";
        }

        /// <summary>
        /// Active partners whose name contains q, ignoring case. BuscarPorGrupoEmpresarial limits
        /// them to the context group, and a limit of 0 or less returns all of them.
        /// </summary>
        public async Task<List<Parceiro>> GetListAtivosAsync(string q, int limit, bool BuscarPorGrupoEmpresarial = false)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                string AddLimit = string.Empty;
                oSQL.SQL = @" SELECT * FROM PARCEIRO WHERE ATIVO = 1 AND NOME ILIKE @Q  ";
                oSQL.ParamByName["Q"] = "%" + q + "%";
                if (BuscarPorGrupoEmpresarial)
                {
                    oSQL.SQL += $@" AND IDGRUPOEMPRESARIAL = {Contexto.Instance.IDGrupoEmpresarial} ";
                }
                if (limit > 0)
                {
                    AddLimit = $@" LIMIT {limit}";
                    oSQL.SQL = oSQL.SQL + AddLimit;
                }
                return await oSQL.OpenAsync<Parceiro>();
            }
        }

        /// <summary>
        /// Active partners invited to event IDEvento whose upper-cased name contains q.
        /// </summary>
        public async Task<List<Parceiro>> GetListParceirosByEventoAsync(string q, int limit, long IDEvento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // LIMIT is always appended, so a limit of 0 returns no rows here, unlike the
                // methods that treat 0 as no limit.
                oSQL.SQL = $@" SELECT * FROM PARCEIRO P
                                INNER JOIN EVENTOCONVIDADO EC ON EC.IDPARCEIRO = P.IDPARCEIRO 
                                WHERE P.ATIVO = 1 AND UPPER(P.NOME) LIKE @Q AND EC.IDEVENTO = {IDEvento} LIMIT {limit}";
                oSQL.ParamByName["Q"] = $"%{q.ToUpper()}%";
                return await oSQL.OpenAsync<Parceiro>();
            }
        }

        /// <summary>
        /// All partners linked to the user, using the same SQL as GetPorIDUsuario.
        /// </summary>
        public List<Parceiro> GetListParceiroPorIDUsuario(long ID)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetPorIDUsuario(ID, oSQL);
                return oSQL.Open<Parceiro>();
            }
        } //GetListParceiroPorIDUsuario()

        /// <summary>
        /// Active partners whose expiry date is before today; rows with no expiry are left out.
        /// </summary>
        private void PreparaSQLGetListParceirosComDataVencida(ISQLQuery oSQL)
        {
            oSQL.SQL = @" SELECT " + GetStringPersistableAttributes("P") + @" 
                                FROM PARCEIRO P 
                           WHERE P.DATAVENCIMENTO IS NOT NULL 
                           AND P.DATAVENCIMENTO < CURRENT_DATE 
                           AND P.ATIVO = 1";
        }

        /// <summary>
        /// Sync reader over PreparaSQLGetListParceirosComDataVencida.
        /// </summary>
        public List<Parceiro> GetListParceirosComDataVencida()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListParceirosComDataVencida(oSQL);
                return oSQL.Open<Parceiro>();
            }
        } //GetListParceirosComDataVencida()

        /// <summary>
        /// Async reader over the same builder, so both return the same rows.
        /// </summary>
        public async Task<List<Parceiro>> GetListParceirosComDataVencidaAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListParceirosComDataVencida(oSQL);
                return await oSQL.OpenAsync<Parceiro>();
            }
        } //GetListParceirosComDataVencidaAsync()

        /// <summary>
        /// Expired, active partners, restricted to the context user's portfolio through the
        /// PARCEIROS CTE.
        /// </summary>
        public List<Parceiro> GetListParceirosComDataVencidaUsuarioContexto()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = GetSQLCarteiraParceirosPorUsuarios(new List<long> { Contexto.Instance.IDUsuario }) + @"
                                SELECT * FROM PARCEIRO P 
                                WHERE P.DATAVENCIMENTO < CURRENT_DATE AND P.ATIVO = 1 AND P.IDPARCEIRO IN (SELECT IDPARCEIRO FROM PARCEIROS)";
                return oSQL.Open<Parceiro>();
            }
        } //GetListParceirosComDataVencidaUsuarioContexto()

        /// <summary>
        /// Returns only the IDPARCEIRO of partners whose superior is IDParceiro, that is, its
        /// direct subordinates; all other fields stay unset.
        /// </summary>
        public List<Parceiro> GetParceirosSuperiorDoParceiro(long IDParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = "SELECT IDPARCEIRO FROM PARCEIRO WHERE IDPARCEIROSUPERIOR = @IDPARCEIRO AND IDPARCEIROSUPERIOR IS NOT NULL";
                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
                return oSQL.Open<Parceiro>(); ;
            }
        } //GetParceirosSuperiorDoParceiro()

        public async Task<List<Parceiro>> GetListPorCPFAsync(string CPF)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes("P") + @"
                            FROM PARCEIRO P
                            INNER JOIN PESSOAFISICA PF ON P.IDPARCEIRO = PF.IDPESSOAFISICA
                           WHERE PF.CPF = @CPF";
                oSQL.ParamByName["CPF"] = CPF;
                return await oSQL.OpenAsync<Parceiro>();
            }
        } //GetListPorCPFAsync()

        /// <summary>
        /// Active physical persons whose birthday (day and month) is today and who have a
        /// partner-type link valid today, optionally filtered by filial and type IDs. A birthday on
        /// 29 February matches only in leap years.
        /// </summary>
        public async Task<List<Parceiro>> GetPorListFilialEListTipoParceiroAsync(List<long> idsFilial, List<long> idsTipoParceiro)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The one-day shifts keep both limits inclusive: a start of today gives today >
                // yesterday, which is true, and an end of today gives today < tomorrow, also true.
                // The WHERE on PTP columns drops partners without a link, even though the join is
                // LEFT.
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("P") + @"
                                FROM PARCEIRO P
                                INNER JOIN PESSOAFISICA PF ON PF.IDPESSOAFISICA = P.IDPARCEIRO
                                LEFT JOIN PARCEIROTIPOPARCEIRO PTP ON PTP.IDPARCEIRO = P.IDPARCEIRO
                                WHERE P.ATIVO = 1 AND (CURRENT_DATE > PTP.DATAINICIOVIGENCIA - INTERVAL '1 DAY') 
                                    AND (PTP.DATAFIMVIGENCIA IS NULL OR CURRENT_DATE < PTP.DATAFIMVIGENCIA + INTERVAL '1 DAY')
                                    AND to_char(PF.DATANASCIMENTO, 'DD/MM') = to_char(CURRENT_DATE, 'DD/MM')";
                // Null or empty lists add no filter; the values are written inline.
                if (idsFilial != null && idsFilial.Count > 0)
                {
                    oSQL.SQL += $" AND P.IDFILIAL IN ({String.Join(",", idsFilial)})";
                }
                if (idsTipoParceiro != null && idsTipoParceiro.Count > 0)
                {
                    oSQL.SQL += $" AND PTP.IDTIPOPARCEIRO IN ({ String.Join(",", idsTipoParceiro)})";
                }
                return await oSQL.OpenAsync<Parceiro>();
            }
        } //GetPorListFilialEListTipoParceiroAsync()

        public Parceiro GetPorIDParceiroEPorIDParceiroSuperior(long IDParceiro, long IDParceiroSuperior)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("P") + @"
                                FROM PARCEIRO P
                                WHERE IDPARCEIRO = @IDPARCEIROSUPERIOR AND IDPARCEIROSUPERIOR = @IDPARCEIRO";
                oSQL.ParamByName["IDPARCEIROSUPERIOR"] = IDParceiroSuperior;
                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
                return oSQL.OpenFirstOrDefault<Parceiro>();
            }
        }//GetPorIDParceiroEPorIDParceiroSuperior()

        /// <summary>
        /// Channel partners (PARCEIROCANAL.IDPARCEIRO) linked to client IDParceiro, ordered by
        /// name, which is the reverse lookup of GetParceiroCanalPorIDParceiroCliente. Like that
        /// method, it is created without TransactionDB and writes the ID inline.
        /// </summary>
        public List<Parceiro> GetParceiroAssociadoAoCanal(long IDParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance())
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("P")}
                                   FROM PARCEIROCANAL C
                                    JOIN PARCEIRO P ON P.IDPARCEIRO = C.IDPARCEIRO
                                    JOIN PARCEIRO PC ON PC.IDPARCEIRO = C.IDPARCEIROCLIENTE
                                WHERE C.IDPARCEIROCLIENTE = {IDParceiro}
                                  ORDER BY NOME ";
                return oSQL.Open<Parceiro>();
            }
        } //GetParceiroAssociadoAoCanal()

        #endregion Métodos
    }
} //Namespace
#pragma warning restore 1591
