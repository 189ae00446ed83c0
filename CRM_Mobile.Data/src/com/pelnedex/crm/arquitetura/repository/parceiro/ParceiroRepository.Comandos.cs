/*
 * Reads partner, business-area and language records from the local mobile database through the
 * inherited Select, SelectAsync and Execute helpers, and clears default-local links that point at
 * locals no longer stored. The main listing query takes the current filial and user from
 * MobileContext, keeps partners whose locals the user reaches through direct assignment, regions
 * or filial, and pages the result by name. Filter values go partly into `?` placeholders, whose
 * array order must match their position in the final SQL, and partly straight into the text
 * through String.Format. Errors in the listing are sent to DCUtils.EnviaInsights and produce null;
 * the other methods have no catch of their own.
 */
using PCLStorage;
using CRM_Mobile.Data.com.pelnedex.arquitetura.repository.filialregiao;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository;
using com.pelnedex.crm.arquitetura.repository.contato;
using com.pelnedex.crm.arquitetura.repository.funil;
using com.pelnedex.crm.arquitetura.repository.idioma;
using com.pelnedex.crm.contracts.parceiro;
using com.pelnedex.crm.domain.contato;
using com.pelnedex.crm.domain.filial;
using com.pelnedex.crm.domain.idioma;
using com.pelnedex.crm.domain.local;
using com.pelnedex.crm.domain.operadora;
using com.pelnedex.crm.domain.parceiro;
using com.pelnedex.crm.domain.time;
using com.pelnedex.crm.domain.usuario;
using com.pelnedex.crm.utils.enuns;
using static com.pelnedex.crm.utils.enuns.Attributes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using static com.pelnedex.crm.domain.parceiro.Parceiro;
using Location = com.pelnedex.crm.domain.local.Local;

namespace com.pelnedex.crm.arquitetura.repository.parceiro
{
    public partial class ParceiroRepository : Repository<Parceiro>, IParceiroRepository
    {
        #region Comandos
        /// <summary>
        /// Método que retorna a lista de parceiros vinculados aos locais do usuário
        /// </summary>
        public List<Parceiro> findParceirosDoUsuario_OLD(long? idParceiro, int startRowIndex = 0, int maximumRows = 50, long? idCidade = null, bool ExibirLocal = false)
        {
            // Placeholder values in the order their `?` marks appear in the final SQL: filial for
            // `F.IDFILIAL = ?`, then the two LIMIT values that Select appends after the main text.
            // Example: startRowIndex 50 and maximumRows 50 give `LIMIT 50,50`, the second page of
            // fifty names.
            var ParametrosSql = new object[]
            {
                MobileContext.Instance.getIdFilial(),
                startRowIndex,
                maximumRows
            };

            // Stays null if the query throws, so callers get null rather than an empty list on
            // failure.
            List<Parceiro> lst = null;

            // Extra filters that land in placeholder {2}, right after `F.IDFILIAL = ?` in the
            // finished statement.
            string where = string.Empty;
            // Fills placeholder {1}; with this default the LOCAL column is always NULL, so
            // DISTINCT collapses a partner joined to several locals into a single row.
            string exibirLocal = " NULL as LOCAL ";
            if (idParceiro != null)
            {
                // The partner id must sit between filial and the paging values because its `AND
                // P.IDPARCEIRO = ?` follows `F.IDFILIAL = ?` and precedes `LIMIT ?,?`; replacing
                // the whole array keeps that order.
                ParametrosSql = new object[]
                {
                    MobileContext.Instance.getIdFilial(),
                    idParceiro.Value,
                    startRowIndex,
                    maximumRows
                };

                where = " AND P.IDPARCEIRO = ? ";
            }

            // The city id is formatted into the text rather than bound, e.g. 42 gives ` AND
            // L.IDCIDADE = 42 `. It filters the joined LOCAL rows, so only partners with a local
            // in that city remain.
            if (idCidade != null)
            {
                where += string.Format(" AND L.IDCIDADE = {0} ", idCidade);
            }

            if (ExibirLocal)
            {
                // With the local description selected, DISTINCT keeps one row per distinct
                // description, so a partner with two locals can appear twice and take two slots of
                // the page.
                exibirLocal = "  L.DESCRICAO as LOCAL ";
            }

            try
            {
                //Obtém regiões TRR
                string condicaoTRR = string.Empty;
                // The extra condition is added only when the context holds at least one TRR region
                // id; it is built for alias L, the LOCAL row joined on the partner.
                if (MobileContext.Instance.getIdsRegiaoTRR().Count > 0)
                {
                    condicaoTRR = $" AND {FilialRegiaoRepository.Instance.GetLocalCondicaoTRR("L")}";
                }
				// {0} is the current user id, formatted in directly. A partner is kept when one of
				// its locals is in the union of: locals assigned to the user, locals in cities of
				// the user's regions with ENVIAPARCEIROS = 1, locals linked to those regions, and
				// locals of filials with ENVIAUSUARIOS = 1. Each branch requires the user to be
				// inside a current technician or seller validity window, and every null end date
				// is treated as open-ended. SEGMENTO takes the description of the partner's
				// highest-id SEGMENTACAO2 row, filtered by the user id. MATRICULANOME gives
				// '123-ACME', or just 'ACME' when NUMEROMATRICULA is null.
				var sql = String.Format(@"SELECT DISTINCT P.IDPARCEIRO,
                                                               P.CODIGO,
                                                               P.NUMEROMATRICULA,
                                                               COALESCE(P.NUMEROMATRICULA || '-', '') || P.NOME AS MATRICULANOME, 
                                                               P.NOME,
                                                               {1},
                                                               P.DESCRICAO,
                                                               P.DATAULTIMAATUALIZACAO,
                                                               P.TIPOPESSOA,
                                                               P.OBSERVACAO,
                                                               P.DATACADASTRO, 
                                                               P.EMAIL,
                                                               P.HOMEPAGE,
                                                               P.CHAVEERP,
                                                               P.IDUSUARIOCRIACAO AS IDUSUARIOCRIACAO,
                                                               P.IDUSUARIOALTERACAO AS IDUSUARIOALTERACAO,
                                                               LC.IDLOCAL AS IDLOCAL,
                                                               CASE 
                                                                 WHEN LC.IDLOCAL IS NOT NULL THEN (LC.DESCRICAO || ' - ' || LC.ENDERECO)
                                                                 ELSE NULL
                                                               END AS LOCAL_ENDERECO,
                                                               COALESCE(P.ATIVO, 1) AS ATIVO,
                                                               SEG.DESCRICAO AS SEGMENTO
                                                 FROM PARCEIRO P 
                                                 LEFT JOIN PESSOAFISICA PF ON (PF.IDPESSOAFISICA = P.IDPARCEIRO) 
                                                 LEFT JOIN PESSOAJURIDICA PJ ON (PJ.IDPESSOAJURIDICA = P.IDPARCEIRO) 
                                                 LEFT OUTER JOIN LOCAL LC ON LC.IDLOCAL = P.IDLOCALPADRAO 
                                                 LEFT JOIN (SELECT PPE.DESCRICAO, SEGMENTACAO2.IDPARCEIRO  
                                                            FROM SEGMENTACAO2
                                                            LEFT JOIN PERFILPOTENCIALECONOMICO PPE ON SEGMENTACAO2.IDPERFILPOTENCIALECONOMICO = PPE.IDPERFILPOTENCIALECONOMICO
                                                            WHERE SEGMENTACAO2.IDSEGMENTACAO2 = (SELECT MAX(IDSEGMENTACAO2) AS IDSEGMENTACAO2 
                                                                                                 FROM SEGMENTACAO2 SEG2 
                                                                                                 WHERE SEG2.IDPARCEIRO = SEGMENTACAO2.IDPARCEIRO)
                                                                                                     AND IDUSUARIO = {0}) SEG ON SEG.IDPARCEIRO = P.IDPARCEIRO  
                                                 INNER JOIN EMPRESA E ON E.IDGRUPOEMPRESARIAL = P.IDGRUPOEMPRESARIAL                                               
                                                 INNER JOIN FILIAL F ON F.IDPARCEIRO = E.IDPARCEIRO 
                                                 INNER JOIN LOCAL L ON L.IDPARCEIRO = P.IDPARCEIRO
                                                WHERE L.IDLOCAL IN (

                                                    SELECT DISTINCT L.IDLOCAL FROM USUARIO U
                                                     INNER JOIN USUARIOLOCAL UL ON UL.IDUSUARIO = U.IDUSUARIO AND CURRENT_DATE BETWEEN DATE(UL.DATAINICIOVIGENCIA) AND COALESCE(UL.DATAFIMVIGENCIA, CURRENT_DATE)
                                                     INNER JOIN LOCAL L ON L.IDLOCAL = UL.IDLOCAL
                                                     WHERE U.IDUSUARIO = {0}
                                                       AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL 
                                                       AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIATECNICO) AND COALESCE(U.DATAFIMVIGENCIATECNICO,CURRENT_DATE)) OR (U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL 
                                                       AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR,CURRENT_DATE)))
                                                       AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0
                                                    UNION 
                                                   SELECT DISTINCT L.IDLOCAL FROM USUARIO U 
                                                    INNER JOIN USUARIOREGIAO UR ON UR.IDUSUARIO = U.IDUSUARIO AND CURRENT_DATE BETWEEN UR.DATAINICIOVIGENCIA AND COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE)
                                                    INNER JOIN REGIAO R ON R.IDREGIAO = UR.IDREGIAO
                                                    INNER JOIN CIDADEREGIAO CR ON CR.IDREGIAO = R.IDREGIAO AND CR.ENVIAPARCEIROS = 1 AND CURRENT_DATE BETWEEN DATE(CR.DATAINICIOVIGENCIA) AND COALESCE(CR.DATAFIMVIGENCIA, CURRENT_DATE)
                                                    INNER JOIN LOCAL L ON L.IDCIDADE = CR.IDCIDADE
                                                    WHERE U.IDUSUARIO = {0}
                                                      AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL 
                                                      AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIATECNICO) AND COALESCE(U.DATAFIMVIGENCIATECNICO, CURRENT_DATE)) OR (U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL 
                                                      AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)))
                                                      AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0
                                                    UNION
                                                   SELECT DISTINCT L.IDLOCAL FROM USUARIO U
                                                    INNER JOIN USUARIOREGIAO UR ON UR.IDUSUARIO = U.IDUSUARIO AND CURRENT_DATE BETWEEN DATE(UR.DATAINICIOVIGENCIA) AND COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE)
                                                    INNER JOIN REGIAO R ON R.IDREGIAO = UR.IDREGIAO
                                                    INNER JOIN REGIAOLOCAL RL ON RL.IDREGIAO = R.IDREGIAO AND CURRENT_DATE BETWEEN DATE(RL.DATAINICIOVIGENCIA) AND COALESCE(RL.DATAFIMVIGENCIA, CURRENT_DATE)
                                                    INNER JOIN LOCAL L ON L.IDLOCAL = RL.IDLOCAL
                                                    WHERE U.IDUSUARIO = {0}
                                                      AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL 
                                                      AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIATECNICO) AND COALESCE(U.DATAFIMVIGENCIATECNICO, CURRENT_DATE)) OR (U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL 
                                                      AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)))
                                                      AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0
                                                    UNION 
                                                   SELECT DISTINCT L.IDLOCAL FROM USUARIO U
                                                    INNER JOIN USUARIOFILIAL UF ON UF.IDUSUARIO = U.IDUSUARIO AND UF.ENVIAUSUARIOS = 1 AND CURRENT_DATE BETWEEN UF.DATAINICIOVIGENCIA AND COALESCE(UF.DATAFIMVIGENCIA, CURRENT_DATE)
                                                    INNER JOIN LOCAL L ON L.IDFILIAL = UF.IDFILIAL
                                                    WHERE U.IDUSUARIO = {0}
                                                      AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL 
                                                      AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIATECNICO) AND COALESCE(U.DATAFIMVIGENCIATECNICO, CURRENT_DATE)) OR (U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL 
                                                      AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)))
                                                      AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0

                                                                    ) 
                                                AND P.ELIMINADO = 0
                                                AND F.IDFILIAL = ? {2}{3}",
                    MobileContext.Instance.getIdUsuario(), exibirLocal,where,condicaoTRR);
                // The suffix is appended after the filters, so its two `?` consume the last two
                // entries of ParametrosSql; SQLite reads `LIMIT a,b` as offset a, count b.
                lst = Select<Parceiro>(sql, ParametrosSql, " ORDER BY P.NOME LIMIT ?,?");

            }
            catch (Exception e)
            {
                // The exception is reported and swallowed, leaving lst null.
                DCUtils.EnviaInsights(e);
            }

            return lst;
        }


        /// <summary>
        /// Lists one partner's business areas with their status description and validity dates; the
        /// empty suffix adds no ORDER BY, so row order is whatever the database returns.
        /// </summary>
        public List<Parceiro.AreaNegocioParceiro> GetAreasNegocioParceiro(long IDParceiro)
        {

            return Select<Parceiro.AreaNegocioParceiro>(@"SELECT A.DESCRICAO AS AREANEGOCIO_DESCRICAO,
                                                        ST.DESCRICAO AS SITUACAOAREANEGOCIO,
                                                        AP.DATAINICIOVIGENCIA,
                                                        AP.DATAFIMVIGENCIA	
                                                 FROM STATUSDEPARCEIROAREADENEGOCIO  AP
                                                   INNER JOIN AREADENEGOCIO  A ON A.IDAREADENEGOCIO = AP.IDAREADENEGOCIO
                                                   INNER JOIN STATUSDEPARCEIRO ST ON AP.IDSTATUSDEPARCEIRO = ST.IDSTATUSDEPARCEIRO
                                                 WHERE AP.IDPARCEIRO = ?"
                                                , new object[] { IDParceiro }, "");

        }

        /// <summary>
        /// Método que pega os parceiros cujo local padrão não existe na tabela LOCAL e remove o vinculo
        /// </summary>
        public async Task ParceirosLocalSemVinculoAsync()
        {
            // NOT IN excludes rows whose IDLOCALPADRAO is null, so partners with no default local
            // are never picked up here.
            List<com.pelnedex.crm.domain.parceiro.Parceiro> parceiros = await SelectAsync<Parceiro>("SELECT IDPARCEIRO, IDLOCALPADRAO FROM PARCEIRO WHERE IDLOCALPADRAO NOT IN(SELECT IDLOCAL FROM LOCAL)");
            if (parceiros != null && parceiros.Count() > 0)
            {
                // One UPDATE per partner, each bound to its own id.
                foreach (Parceiro item in parceiros)
                {
                    Execute("UPDATE PARCEIRO SET IDLOCALPADRAO = NULL WHERE IDPARCEIRO = ? ", new object[] { item.idParceiro }, true);
                }
                // Both DELETEDRECORD clean-ups run only when at least one dangling link was found,
                // and they remove every entry for the parceiro and local tables, not just entries
                // tied to the partners just updated.
                Execute("DELETE FROM DELETEDRECORD WHERE TABLE_NAME = ? ", new object[] { "parceiro" }, true);
                Execute("DELETE FROM DELETEDRECORD WHERE TABLE_NAME = ? ", new object[] { "local" }, true);
            }
        }

        /// <summary>
        /// Returns active resale partners ordered by name; a null ATIVO counts as active, and
        /// REVENDA is compared against 1.0. No parameters are bound, hence the null argument.
        /// </summary>
        public List<Parceiro> findParceiroRevenda()
        {
            return Select<Parceiro>(@"SELECT DISTINCT P.IDPARCEIRO, 
                                              P.NOME, 
                                              P.DESCRICAO, 
                                              P.NUMEROMATRICULA, 
                                              P.CODIGO, 
                                              P.BLOQUEIO, 
                                              COALESCE(P.NUMEROMATRICULA || '-', '') || P.NOME AS MATRICULANOME, 
                                              P.IDLOCALPADRAO, 
                                              P.EMAIL, 
                                              P.HOMEPAGE, 
                                              P.TIPOPESSOA, 
                                              P.OBSERVACAO
                                FROM PARCEIRO P 
                                LEFT JOIN PESSOAFISICA PF ON PF.IDPESSOAFISICA = P.IDPARCEIRO
                                LEFT JOIN PESSOAJURIDICA PJ ON PJ.IDPESSOAJURIDICA = P.IDPARCEIRO
                               WHERE COALESCE(P.ATIVO, 1) = 1 
                                 AND P.REVENDA = 1.0
                               ORDER BY P.NOME", (object)null, "");
        }

        /// <summary>
        /// Active languages ordered by id; ATIVO must equal 1 exactly, so rows with a null ATIVO
        /// are left out, unlike the partner queries that coalesce it to 1.
        /// </summary>
        public async Task<List<Idioma>> findIdiomasAsync()
        {
            var sql = @"SELECT I.IDIDIOMA,
                                  I.DESCRICAO,
                                  I.ATIVO
                            FROM IDIOMA I 
                           WHERE I.ATIVO = 1
                           ORDER BY I.IDIDIOMA";

            return await SelectAsync<Idioma>(sql, (object)null, "");
        }

        /// <summary>
        /// The procedure name is read from the "Descricao" attribute of the SP_LOCALPORUSUARIO
        /// enum value when the repository is created.
        /// </summary>
        private string SP_LOCALPORUSUARIO = KeyValueAttribute.GetFirst("Descricao", DCEnums.Procedures.SP_LOCALPORUSUARIO).GetValue<string>();
        #endregion
    }
}
