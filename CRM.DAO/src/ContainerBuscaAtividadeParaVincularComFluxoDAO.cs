/*
 * Finds PLANTIOCOLHEITA, VISTORIA, RECOMENDACAO, OCORRENCIAIDENTIFICADA, SERVICOATENDIMENTO and
 * PREPLANTIO rows of one partner that are not yet attached to an activity follow-up flow. Every
 * method builds one SQL text that joins the activity to its ATENDIMENTO, VINCULOIMOBILIARIO and
 * PROPRIEDADE, filters on the attendance's IDPARCEIRO and excludes keys already present in the
 * matching FLUXODEATIVIDADEACOMPANHAMENTO link table. Each result row exposes the activity's key
 * as IDCHAVE. The VISTORIA, RECOMENDACAO, OCORRENCIAIDENTIFICADA and harvest queries share one
 * template driven by a table alias. When a planting ID is given, that template also joins the TIPO
 * Plantio row with the same IDSAFRA and IDVINCULOIMOBILIARIO. All queries run synchronously inside
 * a using block on the DAO's transaction.
 */
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.container;
using CRM.Entidades.enums;
using CRM.Entidades.plantiocolheita;
using System;
using System.Collections.Generic;

namespace CRM.DAO.dao {
    public class ContainerBuscaAtividadeParaVincularComFluxoDAO : AbstractDAO<ContainerBuscaAtividadeParaVincularComFluxo> {
        public ContainerBuscaAtividadeParaVincularComFluxoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller) { }

        /// <summary>
        /// Returns TIPO Plantio rows whose key is absent from
        /// FLUXODEATIVIDADEACOMPANHAMENTOPLANTIO.IDPLANTIO; unlike the later methods, the safra and
        /// property filters here are optional and are appended only when present.
        /// </summary>
        public List<ContainerBuscaAtividadeParaVincularComFluxo> GetListPlantioSemVinculo(long IDParceiro, long? IDSafra, long? IDPropriedade, long? IDTalhaoFisico = null) {

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB)) {
                oSQL.SQL = String.Format(@"SELECT VI.IDPROPRIEDADE, 
                                     PR.DESCRICAO, 
                                     PL.IDPLANTIOCOLHEITA AS IDCHAVE,
                                     PL.IDVARIEDADE,
                                     PL.IDTALHAOFISICO
                                FROM PLANTIOCOLHEITA PL 
                               INNER JOIN VINCULOIMOBILIARIO VI ON VI.IDVINCULOIMOBILIARIO = PL.IDVINCULOIMOBILIARIO
	                           INNER JOIN PROPRIEDADE PR ON PR.IDPROPRIEDADE = VI.IDPROPRIEDADE
	                           INNER JOIN ATENDIMENTO AT ON AT.IDATENDIMENTO = PL.IDATENDIMENTO
                               WHERE AT.IDPARCEIRO = {0} 
	                             AND PL.TIPO = {1}
	                             AND PL.IDPLANTIOCOLHEITA NOT IN (SELECT IDPLANTIO FROM FLUXODEATIVIDADEACOMPANHAMENTOPLANTIO)", IDParceiro, (int)TipoPlantioColheita.Plantio);
                // A null IDTalhaoFisico does not mean "any talhao": it keeps only rows whose
                // IDTALHAOFISICO is null, so rows that have a talhao are left out.
                if (IDTalhaoFisico.HasValue) {
                    oSQL.SQL += string.Format(" AND PL.IDTALHAOFISICO = {0}", IDTalhaoFisico.Value);
                } else {
                    oSQL.SQL += " AND PL.IDTALHAOFISICO IS NULL";
                }
                // These clauses are appended after the closing parenthesis of the NOT IN subquery,
                // and each one supplies its own leading space and AND.
                if (IDSafra.HasValue) {
                    oSQL.SQL += string.Format("  AND PL.IDSAFRA = {0}", IDSafra);
                }
                if (IDPropriedade.HasValue) {
                    oSQL.SQL += string.Format(" AND PR.IDPROPRIEDADE = {0}", IDPropriedade);
                }
                return oSQL.Open<ContainerBuscaAtividadeParaVincularComFluxo>();
            }
        }

        public List<ContainerBuscaAtividadeParaVincularComFluxo> GetListVistoriaSemVinculo(long IDParceiro, long? IDSafra, long? IDPropriedade, long? IDVariedade, long? IDPlantio, long? IDTalhaoFisico = null) {

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB)) {
                // The alias given to VISTORIA is formatted into every qualified column of the
                // template and the fragments. With "VIS" the FROM reads "FROM VISTORIA VIS" and
                // the talhao test reads "VIS.IDTALHAOFISICO".
                string tabela = "VIS";
                // Each fragment defaults to empty, so without a planting ID its placeholder
                // vanishes from the template and the query has no PLANTIOCOLHEITA join.
                string queryPlantioCamposelect = "";
                string queryPlantioJoin = "";
                string queryFiltroPlantioWhere = "";
                string queryFiltroTalhao = "";
                if (IDPlantio.HasValue) {
                    // The trailing comma and space let this text sit between the IDCHAVE and
                    // IDVARIEDADE columns; when it is empty the list still reads "VIS.IDVISTORIA
                    // AS IDCHAVE, VIS.IDVARIEDADE".
                    queryPlantioCamposelect = " PL.IDTALHAOFISICO, PL.IDPLANTIOCOLHEITA AS IDPLANTIO, ";
                    // Pairs the activity row with a TIPO Plantio row of PLANTIOCOLHEITA that
                    // shares its IDSAFRA and IDVINCULOIMOBILIARIO; as an inner join it drops
                    // activities that have no such row.
                    queryPlantioJoin = string.Format(@" INNER JOIN PLANTIOCOLHEITA PL ON PL.IDSAFRA = {0}.IDSAFRA
                                                                        AND PL.IDVINCULOIMOBILIARIO = {1}.IDVINCULOIMOBILIARIO
                                                                        AND PL.TIPO = {2}", tabela, tabela, (int)TipoPlantioColheita.Plantio);
                    // With a variety given, the joined planting must carry the activity's own
                    // IDVARIEDADE, and the WHERE fragment below also pins that variety to
                    // IDVariedade.
                    if (IDVariedade.HasValue) {
                        queryPlantioJoin = queryPlantioJoin + " AND PL.IDVARIEDADE = " + tabela + ".IDVARIEDADE ";
                    }
                    // Narrows the joined plantings to the requested one, so with IDPlantio 10 only
                    // activities sharing IDSAFRA and IDVINCULOIMOBILIARIO with planting 10 remain.
                    queryFiltroPlantioWhere = string.Format(" AND PL.IDPLANTIOCOLHEITA = {0}", IDPlantio.Value);
                    if (IDVariedade.HasValue) {
                        queryFiltroPlantioWhere += string.Format(" AND PL.IDVARIEDADE = {0} ", IDVariedade.Value);
                    }
                }
                // As in the planting query, a missing IDTalhaoFisico keeps only rows whose
                // IDTALHAOFISICO is null; the test is on the activity alias, not on PL.
                queryFiltroTalhao = IDTalhaoFisico.HasValue ? string.Format(" AND {0}.IDTALHAOFISICO = {1} ", tabela, IDTalhaoFisico) : " AND " + tabela + ".IDTALHAOFISICO IS NULL ";
                // Placeholder numbers must line up with the argument list: {0}, {2} to {5}, {8}
                // and {12} take the alias, {6} the join, {11} the planting filter and {13} the
                // talhao filter, which lands after the NOT IN test.
                oSQL.SQL = String.Format(@"SELECT {0}.IDVISTORIA AS IDCHAVE,
                                     {1}
                                     {2}.IDVARIEDADE
                                FROM VISTORIA {3} 
                               INNER JOIN ATENDIMENTO AT ON AT.IDATENDIMENTO = {4}.IDATENDIMENTO
                               INNER JOIN VINCULOIMOBILIARIO VI ON VI.IDVINCULOIMOBILIARIO = {5}.IDVINCULOIMOBILIARIO
                               INNER JOIN PROPRIEDADE PR ON PR.IDPROPRIEDADE = VI.IDPROPRIEDADE
	                           {6}
                               WHERE AT.IDPARCEIRO = {7} 
                                 AND {8}.IDSAFRA = {9} 
                                 AND PR.IDPROPRIEDADE = {10} 
                                 {11}
	                             AND {12}.IDVISTORIA NOT IN (SELECT IDVISTORIA FROM FLUXODEATIVIDADEACOMPANHAMENTOVISTORIA) 
                                 {13}", 
                    tabela, queryPlantioCamposelect, tabela, tabela, tabela, tabela, queryPlantioJoin, IDParceiro, tabela, IDSafra, IDPropriedade, queryFiltroPlantioWhere, tabela, queryFiltroTalhao);
                return oSQL.Open<ContainerBuscaAtividadeParaVincularComFluxo>();
            }
        }

        /// <summary>
        /// Same template as the VISTORIA query, over RECOMENDACAO aliased REC, with linked keys
        /// read from FLUXODEATIVIDADEACOMPANHAMENTORECOMENDACAO; here IDSafra and IDPropriedade are
        /// not nullable.
        /// </summary>
        public List<ContainerBuscaAtividadeParaVincularComFluxo> GetListRecomendacaoSemVinculo(long IDParceiro, long IDSafra, long IDPropriedade, long? IDVariedade, long? IDPlantio, long? IDTalhaoFisico = null) {

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB)) {
                // The template and fragments reach this alias only through formatting, so changing
                // it here renames every column reference at once.
                string tabela = "REC";
                string queryPlantioCamposelect = "";
                string queryPlantioJoin = "";
                string queryFiltroPlantioWhere = "";
                string queryFiltroTalhao = "";
                if (IDPlantio.HasValue) {
                    queryPlantioCamposelect = " PL.IDTALHAOFISICO, PL.IDPLANTIOCOLHEITA AS IDPLANTIO, ";
                    queryPlantioJoin = string.Format(@" INNER JOIN PLANTIOCOLHEITA PL ON PL.IDSAFRA = {0}.IDSAFRA
                                                                        AND PL.IDVINCULOIMOBILIARIO = {1}.IDVINCULOIMOBILIARIO
                                                                        AND PL.TIPO = {2}", tabela, tabela, (int)TipoPlantioColheita.Plantio);
                    if (IDVariedade.HasValue) {
                        queryPlantioJoin = queryPlantioJoin + " AND PL.IDVARIEDADE = " + tabela + ".IDVARIEDADE ";
                    }
                    queryFiltroPlantioWhere = string.Format(" AND PL.IDPLANTIOCOLHEITA = {0}", IDPlantio.Value);
                    if (IDVariedade.HasValue) {
                        queryFiltroPlantioWhere += string.Format(" AND PL.IDVARIEDADE = {0} ", IDVariedade.Value);
                    }
                }
                queryFiltroTalhao = IDTalhaoFisico.HasValue ? string.Format(" AND {0}.IDTALHAOFISICO = {1} ", tabela, IDTalhaoFisico) : " AND " + tabela + ".IDTALHAOFISICO IS NULL ";
                oSQL.SQL = String.Format(@"SELECT {0}.IDRECOMENDACAO AS IDCHAVE,
                                     {1}
                                     {2}.IDVARIEDADE
                                FROM RECOMENDACAO {3} 
                               INNER JOIN ATENDIMENTO AT ON AT.IDATENDIMENTO = {4}.IDATENDIMENTO
                               INNER JOIN VINCULOIMOBILIARIO VI ON VI.IDVINCULOIMOBILIARIO = {5}.IDVINCULOIMOBILIARIO
                               INNER JOIN PROPRIEDADE PR ON PR.IDPROPRIEDADE = VI.IDPROPRIEDADE
	                           {6}
                               WHERE AT.IDPARCEIRO = {7} 
                                 AND {8}.IDSAFRA = {9} 
                                 AND PR.IDPROPRIEDADE = {10} 
                                 {11}
	                             AND {12}.IDRECOMENDACAO NOT IN (SELECT IDRECOMENDACAO FROM FLUXODEATIVIDADEACOMPANHAMENTORECOMENDACAO) 
                                 {13} ",
                    tabela, queryPlantioCamposelect, tabela, tabela, tabela, tabela, queryPlantioJoin, IDParceiro, tabela, IDSafra, IDPropriedade, queryFiltroPlantioWhere, tabela, queryFiltroTalhao);
                return oSQL.Open<ContainerBuscaAtividadeParaVincularComFluxo>();
            }
        }

        /// <summary>
        /// Same template over OCORRENCIAIDENTIFICADA aliased OCO, with already-linked keys read
        /// from FLUXODEATIVIDADEACOMPANHAMENTOOCORRENCIA.
        /// </summary>
        public List<ContainerBuscaAtividadeParaVincularComFluxo> GetListOcorrenciaSemVinculo(long IDParceiro, long IDSafra, long IDPropriedade, long? IDVariedade, long? IDPlantio, long? IDTalhaoFisico = null) {

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB)) {
                string tabela = "OCO";
                string queryPlantioCamposelect = "";
                string queryPlantioJoin = "";
                string queryFiltroPlantioWhere = "";
                string queryFiltroTalhao = "";
                if (IDPlantio.HasValue) {
                    queryPlantioCamposelect = " PL.IDTALHAOFISICO, PL.IDPLANTIOCOLHEITA AS IDPLANTIO, ";
                    queryPlantioJoin = string.Format(@" INNER JOIN PLANTIOCOLHEITA PL ON PL.IDSAFRA = {0}.IDSAFRA
                                                                        AND PL.IDVINCULOIMOBILIARIO = {1}.IDVINCULOIMOBILIARIO
                                                                        AND PL.TIPO = {2}", tabela, tabela, (int)TipoPlantioColheita.Plantio);
                    if (IDVariedade.HasValue) {
                        queryPlantioJoin = queryPlantioJoin + " AND PL.IDVARIEDADE = " + tabela + ".IDVARIEDADE ";
                    }
                    queryFiltroPlantioWhere = string.Format(" AND PL.IDPLANTIOCOLHEITA = {0}", IDPlantio.Value);
                    if (IDVariedade.HasValue) {
                        queryFiltroPlantioWhere += string.Format(" AND PL.IDVARIEDADE = {0} ", IDVariedade.Value);
                    }
                }
                queryFiltroTalhao = IDTalhaoFisico.HasValue ? string.Format(" AND {0}.IDTALHAOFISICO = {1} ", tabela, IDTalhaoFisico) : " AND " + tabela + ".IDTALHAOFISICO IS NULL ";
                oSQL.SQL = String.Format(@"SELECT {0}.IDOCORRENCIAIDENTIFICADA AS IDCHAVE,
                                     {1}
                                     {2}.IDVARIEDADE
                                FROM OCORRENCIAIDENTIFICADA {3} 
                               INNER JOIN ATENDIMENTO AT ON AT.IDATENDIMENTO = {4}.IDATENDIMENTO
                               INNER JOIN VINCULOIMOBILIARIO VI ON VI.IDVINCULOIMOBILIARIO = {5}.IDVINCULOIMOBILIARIO
                               INNER JOIN PROPRIEDADE PR ON PR.IDPROPRIEDADE = VI.IDPROPRIEDADE
	                           {6}
                               WHERE AT.IDPARCEIRO = {7} 
                                 AND {8}.IDSAFRA = {9} 
                                 AND PR.IDPROPRIEDADE = {10} 
                                 {11}
	                             AND {12}.IDOCORRENCIAIDENTIFICADA NOT IN (SELECT IDOCORRENCIAIDENTIFICADA FROM FLUXODEATIVIDADEACOMPANHAMENTOOCORRENCIA) 
                                 {13}",
                    tabela, queryPlantioCamposelect, tabela, tabela, tabela, tabela, queryPlantioJoin, IDParceiro, tabela, IDSafra, IDPropriedade, queryFiltroPlantioWhere, tabela, queryFiltroTalhao);
                return oSQL.Open<ContainerBuscaAtividadeParaVincularComFluxo>();
            }
        }

        /// <summary>
        /// Works on PLANTIOCOLHEITA itself, aliased COL and limited to TIPO Colheita. With
        /// IDPlantio set, the same table is joined a second time as PL to find the TIPO Plantio row
        /// with the same IDSAFRA and IDVINCULOIMOBILIARIO.
        /// </summary>
        public List<ContainerBuscaAtividadeParaVincularComFluxo> GetListColheitaSemVinculo(long IDParceiro, long IDSafra, long IDPropriedade, long? IDVariedade, long? IDPlantio, long? IDTalhaoFisico = null) {

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB)) {
                // The template also contains the literal text "COL.TIPO", so this value must stay
                // "COL" unless that text changes with it.
                string tabela = "COL";
                string queryPlantioCamposelect = "";
                string queryPlantioJoin = "";
                string queryFiltroPlantioWhere = "";
                string queryFiltroTalhao = "";
                if (IDPlantio.HasValue) {
                    queryPlantioCamposelect = " PL.IDTALHAOFISICO, PL.IDPLANTIOCOLHEITA AS IDPLANTIO, ";
                    queryPlantioJoin = string.Format(@" INNER JOIN PLANTIOCOLHEITA PL ON PL.IDSAFRA = {0}.IDSAFRA
                                                                        AND PL.IDVINCULOIMOBILIARIO = {1}.IDVINCULOIMOBILIARIO
                                                                        AND PL.TIPO = {2}", tabela, tabela, (int)TipoPlantioColheita.Plantio);
                    if (IDVariedade.HasValue) {
                        queryPlantioJoin = queryPlantioJoin + " AND PL.IDVARIEDADE = " + tabela + ".IDVARIEDADE ";
                    }
                    queryFiltroPlantioWhere = string.Format(" AND PL.IDPLANTIOCOLHEITA = {0}", IDPlantio.Value);
                    if (IDVariedade.HasValue) {
                        queryFiltroPlantioWhere += string.Format(" AND PL.IDVARIEDADE = {0} ", IDVariedade.Value);
                    }
                }
                queryFiltroTalhao = IDTalhaoFisico.HasValue ? string.Format(" AND {0}.IDTALHAOFISICO = {1} ", tabela, IDTalhaoFisico) : " AND " + tabela + ".IDTALHAOFISICO IS NULL ";
                // The extra TIPO test shifts the numbering against the other templates: {11} is
                // the Colheita type code, {12} the planting filter, {13} the alias in the NOT IN
                // test and {14} the talhao filter. Linked keys come from
                // FLUXODEATIVIDADEACOMPANHAMENTOCOLHEITA.IDCOLHEITA.
                oSQL.SQL = String.Format(@"SELECT {0}.IDPLANTIOCOLHEITA AS IDCHAVE,
                                     {1}
                                     {2}.IDVARIEDADE
                                FROM PLANTIOCOLHEITA {3} 
                               INNER JOIN ATENDIMENTO AT ON AT.IDATENDIMENTO = {4}.IDATENDIMENTO
                               INNER JOIN VINCULOIMOBILIARIO VI ON VI.IDVINCULOIMOBILIARIO = {5}.IDVINCULOIMOBILIARIO
                               INNER JOIN PROPRIEDADE PR ON PR.IDPROPRIEDADE = VI.IDPROPRIEDADE
	                           {6}
                               WHERE AT.IDPARCEIRO = {7} 
                                 AND {8}.IDSAFRA = {9} 
                                 AND PR.IDPROPRIEDADE = {10} 
                                 AND COL.TIPO = {11}
                                 {12}
	                             AND {13}.IDPLANTIOCOLHEITA NOT IN (SELECT IDCOLHEITA FROM FLUXODEATIVIDADEACOMPANHAMENTOCOLHEITA) 
                                 {14} ",
                    tabela, queryPlantioCamposelect, tabela, tabela, tabela, tabela, queryPlantioJoin, IDParceiro, tabela, IDSafra, IDPropriedade, (int)TipoPlantioColheita.Colheita, queryFiltroPlantioWhere, tabela, queryFiltroTalhao);
                return oSQL.Open<ContainerBuscaAtividadeParaVincularComFluxo>();
            }
        }

        /// <summary>
        /// Returns SERVICOATENDIMENTO rows, aliased PL, with IDATENDIMENTO in place of IDVARIEDADE.
        /// There is no talhao or planting filter, and the exclusion reads
        /// FLUXODEATIVIDADEACOMPANHAMENTOSERVICO.IDSERVICO.
        /// </summary>
        public List<ContainerBuscaAtividadeParaVincularComFluxo> GetListServicoSemVinculo(long IDParceiro, long IDSafra, long IDPropriedade) {

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB)) {
                oSQL.SQL = String.Format(@"SELECT VI.IDPROPRIEDADE, 
                                     PR.DESCRICAO, 
                                     PL.IDSERVICOATENDIMENTO AS IDCHAVE,
                                     PL.IDATENDIMENTO
                                FROM SERVICOATENDIMENTO PL 
                               INNER JOIN VINCULOIMOBILIARIO VI ON VI.IDVINCULOIMOBILIARIO = PL.IDVINCULOIMOBILIARIO
                               INNER JOIN PROPRIEDADE PR ON PR.IDPROPRIEDADE = VI.IDPROPRIEDADE
                               INNER JOIN ATENDIMENTO AT ON AT.IDATENDIMENTO = PL.IDATENDIMENTO
                               WHERE AT.IDPARCEIRO = {0} 
                                 AND PL.IDSAFRA = {1} 
                                 AND PR.IDPROPRIEDADE = {2}
	                             AND PL.IDSERVICOATENDIMENTO NOT IN (SELECT IDSERVICO FROM FLUXODEATIVIDADEACOMPANHAMENTOSERVICO) ", IDParceiro, IDSafra, IDPropriedade);
                return oSQL.Open<ContainerBuscaAtividadeParaVincularComFluxo>();
            }
        }

        public List<ContainerBuscaAtividadeParaVincularComFluxo> GetListPrePlantioSemVinculo(long IDParceiro, long IDSafra, long IDPropriedade, long IDTalhaoFisico) {

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB)) {
                // The base text ends with a space after the NOT IN subquery, and the talhao clause
                // below is appended after it.
                oSQL.SQL = String.Format(@"SELECT VI.IDPROPRIEDADE, 
                                     PR.DESCRICAO, 
                                     PL.IDPREPLANTIO AS IDCHAVE,
                                     PL.IDATENDIMENTO
                                FROM PREPLANTIO PL 
                               INNER JOIN VINCULOIMOBILIARIO VI ON VI.IDVINCULOIMOBILIARIO = PL.IDVINCULOIMOBILIARIO
                               INNER JOIN PROPRIEDADE PR ON PR.IDPROPRIEDADE = VI.IDPROPRIEDADE
                               INNER JOIN ATENDIMENTO AT ON AT.IDATENDIMENTO = PL.IDATENDIMENTO
                               WHERE AT.IDPARCEIRO = {0} 
                                 AND PL.IDSAFRA = {1} 
                                 AND PR.IDPROPRIEDADE = {2}
	                             AND PL.IDPREPLANTIO NOT IN (SELECT IDPREPLANTIO FROM FLUXODEATIVIDADEACOMPANHAMENTOPREPLANTIO) ", IDParceiro, IDSafra, IDPropriedade);

                // IDTalhaoFisico is not nullable here, so -1 selects PREPLANTIO rows whose
                // IDTALHAOFISICO is null, while 42 appends " AND PL.IDTALHAOFISICO = 42".
                if (IDTalhaoFisico != -1) {
                    oSQL.SQL += string.Format(" AND PL.IDTALHAOFISICO = {0}", IDTalhaoFisico);
                } else {
                    oSQL.SQL += " AND PL.IDTALHAOFISICO IS NULL";
                }
                return oSQL.Open<ContainerBuscaAtividadeParaVincularComFluxo>();
            }
        }
       

    }
}
