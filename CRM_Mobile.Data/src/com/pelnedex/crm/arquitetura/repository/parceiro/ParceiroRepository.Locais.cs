/*
 * Builds the lists of sites offered for a partner when a property or service is being registered.
 * Each list is run as parameterised SQL through the inherited Select<Local> and sorted by
 * description. Every query keeps sites owned by the partner, or by a partner whose
 * IDPARCEIROSUPERIOR is that id, and narrows them to sites the user can reach. Branch parameters
 * read through DCParametro decide whether the CNPJ is shown and whether sites already tied to a
 * current holding or lease are dropped. A failed read falls back to the default. Positional ?
 * values must appear in the same order as their placeholders in the finished SQL text, so each
 * optional clause with placeholders is matched by values at the same position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
 
using com.pelnedex.crm.arquitetura;
using com.pelnedex.crm.arquitetura.repository;
using com.pelnedex.crm.contracts.parceiro;
using com.pelnedex.crm.domain.parceiro;
 
using com.pelnedex.crm.domain;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.domain.local;
using com.pelnedex.crm.domain.unidadefederativa;
using com.pelnedex.crm.domain.tipodocumentocobranca;
using com.pelnedex.crm.domain.cidade;
using CRM_Mobile.Data.com.pelnedex.arquitetura.repository.filialregiao;

namespace com.pelnedex.crm.arquitetura.repository.parceiro
{
    public partial class ParceiroRepository : Repository<Parceiro>, IParceiroRepository
    {
        /// <summary>
        /// Lists sites for a new property. A site must be active (a null ATIVO counts as active),
        /// not eliminated, and either unblocked or blocked but already synced. It must also be one
        /// the user reaches today through a direct assignment, a region's city, a region's site or
        /// a branch, while the user is in force as technician or seller. The result has one entry
        /// per IDLOCAL and is empty when nothing matches.
        /// </summary>
        public List<Local> findLocaisDoParceiroNovaPropriedade(long idParceiro, long idUsuario, long? idVinculoImobiliario, bool porRegiao)
        {
            // Stays false when the parameter is anything but "1" or when reading it throws, so
            // only the plain description is shown.
            bool exibirCnpj = false;
            try
            {
                exibirCnpj = "1".Equals(DCParametro.getParameterValue("EXIBIR_CNPJ_LOCAL", MobileContext.Instance.getIdFilial(), true));
            }
            catch (Exception ex)
            {
            }

            // Two partner ids for the outer WHERE, then one user id for each of the four UNION
            // branches of the visibility subquery, in text order.
            object[] parameters = new object[]{ 
            idParceiro, idParceiro,
            idUsuario,
            idUsuario, idUsuario, idUsuario
        };

            // DISTINCT cannot merge a site that the LEFT JOIN on REGIAOLOCAL pairs with several
            // regions, because IDREGIAO differs per row; the GroupBy at the end removes those
            // duplicates. Each UNION branch requires the user's technician or seller period to
            // include today, and a null end date means open-ended. With CNPJ display on,
            // DESC_LOCAL reads "CNPJ - description", trimmed, or just the description when CNPJ is
            // null.
            String sql = "SELECT DISTINCT LOCAL.IDLOCAL, LOCAL.ENDERECO, LOCAL.IDFILIAL,  \r\n" +
                          "                            LOCAL.IDTIPODOCUMENTOCOBRANCA, LOCAL.NUMEROPARCELAS, RL.IDREGIAO, LOCAL.IDCIDADE, LOCAL.DESCRICAO AS DESCRICAO, " +
                          (exibirCnpj ? "CASE WHEN LOCAL.CNPJ IS NULL THEN LOCAL.DESCRICAO ELSE TRIM(LOCAL.CNPJ || ' - ' || COALESCE(LOCAL.DESCRICAO, '')) END" : "LOCAL.DESCRICAO") + " AS DESC_LOCAL, UF.IDUNIDADEFEDERATIVA  \r\n" +
                          "                            FROM LOCAL  \r\n" +
                          "                               LEFT JOIN CIDADE ON LOCAL.IDCIDADE = CIDADE.IDCIDADE   \r\n" +
                          "                               LEFT JOIN UNIDADEFEDERATIVA UF ON UF.IDUNIDADEFEDERATIVA = CIDADE.IDUNIDADEFEDERATIVA    \r\n" +
                          "                               LEFT JOIN REGIAOLOCAL RL ON (RL.IDLOCAL = LOCAL.IDLOCAL)\r\n" +
                          "                               INNER JOIN PARCEIRO P ON P.IDPARCEIRO = LOCAL.IDPARCEIRO \r\n" +
                          "                             WHERE (P.IDPARCEIRO = ? OR P.IDPARCEIROSUPERIOR = ?) AND  \r\n" +
                          "                                   COALESCE(LOCAL.ATIVO, 1) = 1 AND LOCAL.ELIMINADO = 0 AND (LOCAL.BLOQUEADO = 0 OR (LOCAL.BLOQUEADO = 1 AND LOCAL.SYNCED = 1)) \r\n" +
                          "                            \r\n" +
                          "                                AND LOCAL.IDLOCAL IN ( \r\n\r\n" +
                          "                                SELECT DISTINCT L.IDLOCAL FROM USUARIO U\r\n" +
                          "                                 INNER JOIN USUARIOLOCAL UL ON UL.IDUSUARIO = U.IDUSUARIO AND CURRENT_DATE BETWEEN DATE(UL.DATAINICIOVIGENCIA) AND COALESCE(UL.DATAFIMVIGENCIA, CURRENT_DATE)\r\n" +
                          "                                 INNER JOIN LOCAL L ON L.IDLOCAL = UL.IDLOCAL\r\n" +
                          "                                 WHERE U.IDUSUARIO = ?\r\n" +
                          "                                   AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL \r\n" +
                          "                                   AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIATECNICO) AND COALESCE(U.DATAFIMVIGENCIATECNICO,CURRENT_DATE)) OR (U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL \r\n" +
                          "                                   AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR,CURRENT_DATE)))\r\n" +
                          "                                   AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0\r\n" +
                          "                            UNION \r\n" +
                          "                                SELECT DISTINCT L.IDLOCAL FROM USUARIO U \r\n" +
                          "                                 INNER JOIN USUARIOREGIAO UR ON UR.IDUSUARIO = U.IDUSUARIO AND CURRENT_DATE BETWEEN DATE(UR.DATAINICIOVIGENCIA) AND COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE)\r\n" +
                          "                                 INNER JOIN REGIAO R ON R.IDREGIAO = UR.IDREGIAO\r\n" +
                          "                                 INNER JOIN CIDADEREGIAO CR ON CR.IDREGIAO = R.IDREGIAO AND CR.ENVIAPARCEIROS = 1 AND CURRENT_DATE BETWEEN DATE(CR.DATAINICIOVIGENCIA) AND COALESCE(CR.DATAFIMVIGENCIA, CURRENT_DATE)\r\n" +
                          "                                 INNER JOIN LOCAL L ON L.IDCIDADE = CR.IDCIDADE\r\n" +
                          "                                 WHERE U.IDUSUARIO = ?\r\n" +
                          "                                   AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL \r\n" +
                          "                                   AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIATECNICO) AND COALESCE(U.DATAFIMVIGENCIATECNICO, CURRENT_DATE)) OR (U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL \r\n" +
                          "                                   AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)))\r\n" +
                          "                                   AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0\r\n" +
                          "                            UNION\r\n" +
                          "                                SELECT DISTINCT L.IDLOCAL FROM USUARIO U\r\n" +
                          "                                 INNER JOIN USUARIOREGIAO UR ON UR.IDUSUARIO = U.IDUSUARIO AND CURRENT_DATE BETWEEN DATE(UR.DATAINICIOVIGENCIA) AND COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE)\r\n" +
                          "                                 INNER JOIN REGIAO R ON R.IDREGIAO = UR.IDREGIAO\r\n" +
                          "                                 INNER JOIN REGIAOLOCAL RL ON RL.IDREGIAO = R.IDREGIAO AND CURRENT_DATE BETWEEN DATE(RL.DATAINICIOVIGENCIA) AND COALESCE(RL.DATAFIMVIGENCIA, CURRENT_DATE)\r\n" +
                          "                                 INNER JOIN LOCAL L ON L.IDLOCAL = RL.IDLOCAL\r\n" +
                          "                                 WHERE U.IDUSUARIO = ?\r\n" +
                          "                                   AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL \r\n" +
                          "                                   AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIATECNICO) AND COALESCE(U.DATAFIMVIGENCIATECNICO, CURRENT_DATE)) OR (U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL \r\n" +
                          "                                   AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)))\r\n" +
                          "                                   AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0\r\n" +
                          "                            UNION \r\n" +
                          "                                SELECT DISTINCT L.IDLOCAL FROM USUARIO U\r\n" +
                          "                                 INNER JOIN USUARIOFILIAL UF ON UF.IDUSUARIO = U.IDUSUARIO AND UF.ENVIAUSUARIOS = 1 AND CURRENT_DATE BETWEEN DATE(UF.DATAINICIOVIGENCIA) AND COALESCE(UF.DATAFIMVIGENCIA, CURRENT_DATE)\r\n" +
                          "                                 INNER JOIN LOCAL L ON L.IDFILIAL = UF.IDFILIAL\r\n" +
                          "                                 WHERE U.IDUSUARIO = ?\r\n" +
                          "                                   AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0\r\n" +
                          "                                   AND ((U.DATAINICIOVIGENCIATECNICO IS NOT NULL \r\n" +
                          "                                   AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIATECNICO) AND COALESCE(U.DATAFIMVIGENCIATECNICO, CURRENT_DATE)) OR (U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL \r\n" +
                          "                                   AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)))) ";

            // Left null if the read throws. Null and "0" both turn the busy-site exclusion on; any
            // other value turns it off.
            string permitirMultiplasPropPorLocal = null;
            try
            {
                permitirMultiplasPropPorLocal = DCParametro.getParameterValue("PERMITIR_MULTIPLAS_PROPRIEDADES_POR_LOCAL", MobileContext.Instance.getIdFilial(), true);
            }
            catch
            {
            }

            // Drops sites already linked to a property through a holding with no sale date or a
            // sale date of today or later, or through a lease with no end date or an end of today
            // or later.
            if (permitirMultiplasPropPorLocal == null || permitirMultiplasPropPorLocal.Equals("0"))
            {
                String q1 = "";
                // When a link id is given, that link is left out of both exclusion branches so its
                // own site stays listed. The two extra ids go last because both q1 placeholders
                // come after the four user placeholders in the text.
                if (idVinculoImobiliario.HasValue)
                {
                    q1 = " AND V.IDVINCULOIMOBILIARIO <> ? ";
                    parameters = new object[]{ idParceiro, idParceiro,
                    idUsuario, idUsuario, idUsuario, idUsuario,
                    idVinculoImobiliario.Value, idVinculoImobiliario.Value};
                }

                sql += " AND LOCAL.IDLOCAL NOT IN "
                  + " (SELECT V.IDLOCAL "
                  + " FROM VINCULOIMOBILIARIO V "
                  + "   INNER JOIN PROPRIEDADE P ON (P.IDPROPRIEDADE = V.IDPROPRIEDADE) "
                  + "   INNER JOIN POSSE ON (V.IDVINCULOIMOBILIARIO = POSSE.IDPOSSE) "
                  + " WHERE ( DATAVENDA >= current_date OR POSSE.DATAVENDA IS NULL) "
                  + q1
                  + " UNION "
                  + " SELECT V.IDLOCAL "
                  + " FROM VINCULOIMOBILIARIO V "
                  + "   INNER JOIN PROPRIEDADE P ON (P.IDPROPRIEDADE = V.IDPROPRIEDADE) "
                  + "   INNER JOIN ARRENDAMENTO ON (V.IDVINCULOIMOBILIARIO = ARRENDAMENTO.IDARRENDAMENTO) "
                  + " WHERE (ARRENDAMENTO.DATATERMINO >= current_date OR ARRENDAMENTO.DATATERMINO IS NULL) "
                  + q1
                  + ") ";
            }

            // GroupBy keeps groups in first-seen order and takes the first row of each. For
            // example, a site returned once for region 3 and once for region 5 survives only once,
            // with whichever IDREGIAO came first in the sorted result.
            return Select<Local>(sql, parameters, " ORDER BY LOCAL.DESCRICAO ").
                GroupBy(s => s.idLocal).
                Select(s => s.FirstOrDefault()).
                ToList();
        }

        /// <summary>
        /// The partner's sites for a new property of a service, with no property link and not by
        /// region.
        /// </summary>
        public List<Local> findLocaisDoParceiroNovaPropriedade_CadastroServico(long idParceiro, long idUsuario)
        {
            return findLocaisDoParceiroNovaPropriedade_CadastroServico(idParceiro, idUsuario, null, false);
        }

        /// <summary>
        /// Service-screen variant of the new-property listing. It can prefix the city name, can add
        /// a TRR region filter, and takes its visibility rule from configuration. When that rule is
        /// "DESATIVADO", it falls back to the same four-route user filter used above. The outer
        /// WHERE filters only on partner and ATIVO, plus the {1} and {4} conditions.
        /// </summary>
        public List<Local> findLocaisDoParceiroNovaPropriedade_CadastroServico(long idParceiro, long idUsuario, long? idVinculoImobiliario, bool porRegiao)
        {
            var exibirCnpj = false;
            try
            {
                exibirCnpj = "1".Equals(DCParametro.getParameterValue("EXIBIR_CNPJ_LOCAL", MobileContext.Instance.getIdFilial(), true));
            }
            catch (Exception ex)
            {
            }

            // The result is either the marker "DESATIVADO" or text used as an SQL condition on the
            // two named columns; it decides which filter is appended near the end.
            var condicaoVisualizacaoLocal = ConfiguracaoRepository.Instance.GetFiltroSqlVisualizacaDeDados("VISUALIZACAODADOS_SERVICO", null, "LOCAL.IDPARCEIRO", "LOCAL.IDLOCAL");

            var condicaoTRR = string.Empty;
            // The TRR condition is added only when the session holds at least one TRR region;
            // otherwise {1} stays empty.
            if (MobileContext.Instance.getIdsRegiaoTRR().Count > 0)
            {
                condicaoTRR = " AND " + FilialRegiaoRepository.Instance.GetLocalCondicaoTRR("LOCAL");
            }

            // Values follow placeholder order in the final text: the "Cobrança" value first when
            // billing by site is configured, then the two partner ids, then four user ids that
            // line up with the four ? of the "DESATIVADO" block.
            List<object> parameters = new List<object>();
            if (this.ConfigFaturamentoCobrancaNoLocal)
                parameters.Add("Cobrança");

            parameters.Add(idParceiro);
            parameters.Add(idParceiro);
            parameters.Add(idUsuario);
            parameters.Add(idUsuario);
            parameters.Add(idUsuario);
            parameters.Add(idUsuario);

            // Unlike the first listing, an empty CNPJ counts as missing here. With the city flag
            // on, the text is wrapped again: a site in a known city reads "city - CNPJ -
            // description", or "city - description" when the CNPJ is blank.
            var exibicao = exibirCnpj ? "CASE WHEN COALESCE(LOCAL.CNPJ, '') = '' THEN LOCAL.DESCRICAO ELSE TRIM(LOCAL.CNPJ || ' - ' || COALESCE(LOCAL.DESCRICAO, '')) END" : "LOCAL.DESCRICAO";
            if (this._ExibirCidadeNoLocal)
                exibicao = "CASE WHEN CIDADE.DESCRICAO IS NULL THEN " + exibicao + " ELSE CIDADE.DESCRICAO || ' - ' || " + exibicao + " END";

            // Inlines the session user's id from MobileContext into the field's text and stores
            // the result back in the field; that text becomes the {4} subquery.
            this.SP_LOCALPORUSUARIO = this.SP_LOCALPORUSUARIO.Replace("@IDUSUARIO", MobileContext.Instance.getIdUsuario().ToString());

            // {0} and {3} together form DESC_LOCAL, {2} gives DESCRICAO with the optional city
            // prefix, {1} holds the TRR condition and {4} the user's site subquery. As above, rows
            // that differ only by IDREGIAO survive DISTINCT and are merged by the final GroupBy.
            String sql = string.Format(@"SELECT DISTINCT LOCAL.IDLOCAL, 
                                                LOCAL.ENDERECO, 
                                                LOCAL.IDFILIAL,  
                                                LOCAL.IDTIPODOCUMENTOCOBRANCA, 
                                                LOCAL.NUMEROPARCELAS, 
                                                RL.IDREGIAO, 
                                                LOCAL.IDCIDADE, 
                                                {2} AS DESCRICAO, 
                                                {0} {3} AS DESC_LOCAL, 
                                                UF.IDUNIDADEFEDERATIVA,
                                                CIDADE.DESCRICAO AS CIDADE_DESCRICAO
                                         FROM LOCAL  
                                          LEFT JOIN CIDADE ON LOCAL.IDCIDADE = CIDADE.IDCIDADE   
                                          LEFT JOIN UNIDADEFEDERATIVA UF ON UF.IDUNIDADEFEDERATIVA = CIDADE.IDUNIDADEFEDERATIVA    
                                          LEFT JOIN REGIAOLOCAL RL ON (RL.IDLOCAL = LOCAL.IDLOCAL)
                                         INNER JOIN PARCEIRO P ON P.IDPARCEIRO = LOCAL.IDPARCEIRO 
                                         WHERE (P.IDPARCEIRO = ? OR P.IDPARCEIROSUPERIOR = ?) AND  
                                                COALESCE(LOCAL.ATIVO, 1) = 1 {1} 
                                                AND LOCAL.IDLOCAL IN ({4})
                                          ", exibicao, condicaoTRR, (this._ExibirCidadeNoLocal ? "CASE WHEN CIDADE.DESCRICAO IS NULL THEN LOCAL.DESCRICAO ELSE CIDADE.DESCRICAO || ' - ' || LOCAL.DESCRICAO END" : "LOCAL.DESCRICAO"), this.ConcatenarFatCobrLocal("LOCAL"), SP_LOCALPORUSUARIO);

            // Same rule as the first listing: null, including a failed read, or "0" turns the
            // busy-site exclusion on.
            string permitirMultiplasPropPorLocal = null;
            try
            {
                permitirMultiplasPropPorLocal = DCParametro.getParameterValue("PERMITIR_MULTIPLAS_PROPRIEDADES_POR_LOCAL", MobileContext.Instance.getIdFilial(), true);
            }
            catch
            {
            }


            if (permitirMultiplasPropPorLocal == null || permitirMultiplasPropPorLocal.Equals("0"))
            {
                String q1 = "";
                if (idVinculoImobiliario.HasValue)
                {
                    q1 = " AND V.IDVINCULOIMOBILIARIO <> ? ";

                    // The list is rebuilt so the two link ids sit right after the partner ids. In
                    // this query the NOT IN clause comes before the "DESATIVADO" block, the
                    // reverse of the first listing, where the link ids go last.
                    parameters = new List<object>();
                    if (this.ConfigFaturamentoCobrancaNoLocal)
                        parameters.Add("Cobrança");

                    parameters.Add(idParceiro);
                    parameters.Add(idParceiro);
                    parameters.Add(idVinculoImobiliario.Value);
                    parameters.Add(idVinculoImobiliario.Value);
                    parameters.Add(idUsuario);
                    parameters.Add(idUsuario);
                    parameters.Add(idUsuario);
                    parameters.Add(idUsuario);
                }

                sql += " AND LOCAL.IDLOCAL NOT IN "
                  + " (SELECT V.IDLOCAL "
                  + " FROM VINCULOIMOBILIARIO V "
                  + "   INNER JOIN PROPRIEDADE P ON (P.IDPROPRIEDADE = V.IDPROPRIEDADE) "
                  + "   INNER JOIN POSSE ON (V.IDVINCULOIMOBILIARIO = POSSE.IDPOSSE) "
                  + " WHERE ( DATAVENDA >= current_date OR POSSE.DATAVENDA IS NULL) "
                  + q1
                  + " UNION "
                  + " SELECT V.IDLOCAL "
                  + " FROM VINCULOIMOBILIARIO V "
                  + "   INNER JOIN PROPRIEDADE P ON (P.IDPROPRIEDADE = V.IDPROPRIEDADE) "
                  + "   INNER JOIN ARRENDAMENTO ON (V.IDVINCULOIMOBILIARIO = ARRENDAMENTO.IDARRENDAMENTO) "
                  + " WHERE (ARRENDAMENTO.DATATERMINO >= current_date OR ARRENDAMENTO.DATATERMINO IS NULL) "
                  + q1
                  + ") ";
            }

            // The marker means no configured rule applies, so the four-route user filter is
            // appended and consumes the four user ids. Any other value is appended as a raw
            // condition.
            if (condicaoVisualizacaoLocal == "DESATIVADO")
            {
                sql += " AND LOCAL.IDLOCAL IN ( " +
                                "SELECT DISTINCT L.IDLOCAL FROM USUARIO U" +
                                 " INNER JOIN USUARIOLOCAL UL ON UL.IDUSUARIO = U.IDUSUARIO AND CURRENT_DATE BETWEEN DATE(UL.DATAINICIOVIGENCIA)AND COALESCE(UL.DATAFIMVIGENCIA, CURRENT_DATE)" +
                                 " INNER JOIN LOCAL L ON L.IDLOCAL = UL.IDLOCAL" +
                                 " WHERE U.IDUSUARIO = ?" +
                                 "   AND((U.DATAINICIOVIGENCIATECNICO IS NOT NULL" +
                                 "   AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIATECNICO) AND COALESCE(U.DATAFIMVIGENCIATECNICO, CURRENT_DATE)) OR(U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL" +
                                 "   AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)))" +
                                 "   AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0" +
                              " UNION" +
                                " SELECT DISTINCT L.IDLOCAL FROM USUARIO U" +
                                 " INNER JOIN USUARIOREGIAO UR ON UR.IDUSUARIO = U.IDUSUARIO AND CURRENT_DATE BETWEEN DATE(UR.DATAINICIOVIGENCIA)AND COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE)" +
                                 " INNER JOIN REGIAO R ON R.IDREGIAO = UR.IDREGIAO" +
                                 " INNER JOIN CIDADEREGIAO CR ON CR.IDREGIAO = R.IDREGIAO AND CR.ENVIAPARCEIROS = 1 AND CURRENT_DATE BETWEEN DATE(CR.DATAINICIOVIGENCIA) AND COALESCE(CR.DATAFIMVIGENCIA, CURRENT_DATE)" +
                                 " INNER JOIN LOCAL L ON L.IDCIDADE = CR.IDCIDADE" +
                                 " WHERE U.IDUSUARIO = ?" +
                                 "   AND((U.DATAINICIOVIGENCIATECNICO IS NOT NULL" +
                                 "   AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIATECNICO) AND COALESCE(U.DATAFIMVIGENCIATECNICO, CURRENT_DATE)) OR(U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL" +
                                 "   AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)))" +
                                 "   AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0" +
                              " UNION" +
                                " SELECT DISTINCT L.IDLOCAL FROM USUARIO U" +
                                 " INNER JOIN USUARIOREGIAO UR ON UR.IDUSUARIO = U.IDUSUARIO AND CURRENT_DATE BETWEEN DATE(UR.DATAINICIOVIGENCIA)AND COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE)" +
                                 " INNER JOIN REGIAO R ON R.IDREGIAO = UR.IDREGIAO" +
                                 " INNER JOIN REGIAOLOCAL RL ON RL.IDREGIAO = R.IDREGIAO AND CURRENT_DATE BETWEEN DATE(RL.DATAINICIOVIGENCIA) AND COALESCE(RL.DATAFIMVIGENCIA, CURRENT_DATE)" +
                                 " INNER JOIN LOCAL L ON L.IDLOCAL = RL.IDLOCAL" +
                                 " WHERE U.IDUSUARIO = ?" +
                                 "   AND((U.DATAINICIOVIGENCIATECNICO IS NOT NULL" +
                                 "   AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIATECNICO) AND COALESCE(U.DATAFIMVIGENCIATECNICO, CURRENT_DATE)) OR(U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL" +
                                 "   AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)))" +
                                 "   AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0" +
                              " UNION" +
                                " SELECT DISTINCT L.IDLOCAL FROM USUARIO U" +
                                 " INNER JOIN USUARIOFILIAL UF ON UF.IDUSUARIO = U.IDUSUARIO AND UF.ENVIAUSUARIOS = 1 AND CURRENT_DATE BETWEEN DATE(UF.DATAINICIOVIGENCIA)AND COALESCE(UF.DATAFIMVIGENCIA, CURRENT_DATE)" +
                                 " INNER JOIN LOCAL L ON L.IDFILIAL = UF.IDFILIAL" +
                                 " WHERE U.IDUSUARIO = ?" +
                                 "   AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0" +
                                 "   AND((U.DATAINICIOVIGENCIATECNICO IS NOT NULL" +
                                 "   AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIATECNICO) AND COALESCE(U.DATAFIMVIGENCIATECNICO, CURRENT_DATE)) OR(U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL" +
                                 "   AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))))";
            }
            else
            {
                sql += " AND " + condicaoVisualizacaoLocal;
            }

            // Same de-duplication as the first listing: one row per IDLOCAL, the first one in
            // description order.
            return Select<Local>(sql, parameters.ToArray(),
                                " ORDER BY LOCAL.DESCRICAO ")
                .GroupBy(s => s.idLocal).
                Select(s => s.FirstOrDefault()).
                ToList();
        }

        // The user's visible sites: a direct site assignment, a region's cities, a region's sites
        // or the user's branch, as in findLocaisDoParceiroNovaPropriedade, without its busy-site
        // exclusion. Like that listing, porRegiao selects nothing of its own.
        private const string LocaisVisiveisDoUsuario =
            "SELECT L.IDLOCAL FROM USUARIOLOCAL UL INNER JOIN LOCAL L ON L.IDLOCAL = UL.IDLOCAL " +
            " WHERE UL.IDUSUARIO = ? AND CURRENT_DATE BETWEEN DATE(UL.DATAINICIOVIGENCIA) AND COALESCE(UL.DATAFIMVIGENCIA, CURRENT_DATE) " +
            "UNION SELECT L.IDLOCAL FROM USUARIOREGIAO UR " +
            " INNER JOIN CIDADEREGIAO CR ON CR.IDREGIAO = UR.IDREGIAO AND CR.ENVIAPARCEIROS = 1 AND CURRENT_DATE BETWEEN DATE(CR.DATAINICIOVIGENCIA) AND COALESCE(CR.DATAFIMVIGENCIA, CURRENT_DATE) " +
            " INNER JOIN LOCAL L ON L.IDCIDADE = CR.IDCIDADE " +
            " WHERE UR.IDUSUARIO = ? AND CURRENT_DATE BETWEEN DATE(UR.DATAINICIOVIGENCIA) AND COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE) " +
            "UNION SELECT RL.IDLOCAL FROM USUARIOREGIAO UR " +
            " INNER JOIN REGIAOLOCAL RL ON RL.IDREGIAO = UR.IDREGIAO AND CURRENT_DATE BETWEEN DATE(RL.DATAINICIOVIGENCIA) AND COALESCE(RL.DATAFIMVIGENCIA, CURRENT_DATE) " +
            " WHERE UR.IDUSUARIO = ? AND CURRENT_DATE BETWEEN DATE(UR.DATAINICIOVIGENCIA) AND COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE) " +
            "UNION SELECT L.IDLOCAL FROM USUARIOFILIAL UF INNER JOIN LOCAL L ON L.IDFILIAL = UF.IDFILIAL " +
            " WHERE UF.IDUSUARIO = ? AND UF.ENVIAUSUARIOS = 1 AND CURRENT_DATE BETWEEN DATE(UF.DATAINICIOVIGENCIA) AND COALESCE(UF.DATAFIMVIGENCIA, CURRENT_DATE)";

        /// <summary>
        /// Base query for both findLocaisDoParceiro overloads. It takes two partner placeholders
        /// and ends in a space so further clauses can be appended. DESCRICAO is returned twice,
        /// once as DESC_LOCAL, with no CNPJ or city prefix.
        /// </summary>
        private const string LocaisDoParceiro =
            "SELECT LOCAL.IDLOCAL, LOCAL.ENDERECO, LOCAL.IDFILIAL, LOCAL.IDTIPODOCUMENTOCOBRANCA, LOCAL.NUMEROPARCELAS, " +
            " LOCAL.IDCIDADE, LOCAL.DESCRICAO AS DESCRICAO, LOCAL.DESCRICAO AS DESC_LOCAL " +
            " FROM LOCAL INNER JOIN PARCEIRO P ON P.IDPARCEIRO = LOCAL.IDPARCEIRO " +
            " WHERE (P.IDPARCEIRO = ? OR P.IDPARCEIROSUPERIOR = ?) AND COALESCE(LOCAL.ATIVO, 1) = 1 AND LOCAL.ELIMINADO = 0 ";

        /// <summary>
        /// Partner's sites limited to those in LocaisVisiveisDoUsuario, which does not check the
        /// user's technician or seller period. There is no region join here, so the result is
        /// returned without a GroupBy step.
        /// </summary>
        public List<Local> findLocaisDoParceiro(long idParceiro, long idUsuario, bool showSelecione, bool porRegiao)
        {
            // Two partner ids for LocaisDoParceiro, then four user ids, one for each UNION branch
            // of the visibility query.
            List<Local> locais = Select<Local>(LocaisDoParceiro + " AND LOCAL.IDLOCAL IN (" + LocaisVisiveisDoUsuario + ") ",
                new object[] { idParceiro, idParceiro, idUsuario, idUsuario, idUsuario, idUsuario }, " ORDER BY LOCAL.DESCRICAO ");
            // The placeholder row of the pick lists, as the order screens add it.
            if (showSelecione)
                locais.Insert(0, new Local { idLocal = -1, descricao = "---" });
            return locais;
        }

        /// <summary>
        /// Every active, non-eliminated site of the partner or of partners under it, with no user
        /// filter and no placeholder row.
        /// </summary>
        public List<Local> findLocaisDoParceiro(long idParceiro)
        {
            return Select<Local>(LocaisDoParceiro, new object[] { idParceiro, idParceiro }, " ORDER BY LOCAL.DESCRICAO ");
        }
    }
}
