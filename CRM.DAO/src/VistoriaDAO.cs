/*
 * Reads inspection (Vistoria) data and the planting records tied to it, for activity lists, report
 * headers and detail screens, picture lists, area totals and yes/no existence checks. Every method
 * follows the same path. It opens its own ISQLQuery from Util.SQLQueryNewInstance on the
 * TransactionDB held by the AbstractDAO base, sets or builds the SQL text, binds named parameters,
 * maps the rows to an entity or container type, and disposes the query at the end of its using
 * block. The class keeps no state of its own beyond what the base holds, and its methods do not
 * depend on one another. The report method also reads a configuration value through
 * ConfiguracoesDAO, and the stage query takes part of its SQL text from ParceiroDAO.
 */
using CRM.DAO.interfaces;
using CRM.DAO.utils;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Linq;

namespace CRM.DAO.dao {
    /// <summary>
    /// Data access for Vistoria. Every method shown only reads from the database. PLANTIOCOLHEITA
    /// rows count as plantings only when TIPO = 1, and each planting query applies that filter.
    /// </summary>
    public class VistoriaDAO : AbstractDAO<Vistoria> {

        /// <summary>
        /// Both arguments are optional and are passed unchanged to AbstractDAO. The methods below
        /// read TransactionDB and Controller from the base, and the report method hands both on to
        /// ConfiguracoesDAO.
        /// </summary>
        public VistoriaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) :
            base(TransactionDB, Controller) {
        }

        /// <summary>
        /// Lists the inspections of one partner that were recorded in atendimentos of one user,
        /// newest registration first. It keeps only those whose season is not marked inactive and
        /// whose atendimento falls inside the user's portfolio.
        /// </summary>
        public List<ContainerAtividadeVistoria> GetAtividadesServicosPorParceiro(long IDParceiro, long IDUsuario ) {

            // The using block disposes the query when the method returns, and also when Open
            // throws.
            using (ISQLQuery SQLQuery = Util.SQLQueryNewInstance(TransactionDB)) {

                // EVENTOS merges identified occurrences ('O') and inspections ('V') that have a
                // registration date. It keeps the latest date per season, property, plot and
                // physical plot. In the join, COALESCE(..., -1) lets a null plot on both sides
                // match. CARTEIRA_PARCEIROS pairs each location that SP_LOCALPORUSUARIO returns
                // for the user with that location's partner. The CASE checks the atendimento by
                // partner when it has no location, and by location otherwise. PROPRIEDADE is
                // concatenated with ||, so under standard SQL rules a missing property or location
                // makes it null.
                SQLQuery.SQL =
	            @"	WITH EVENTOS AS (SELECT IDSAFRA,
                                                         IDPROPRIEDADE,
                                                         IDTALHAO,
                                                         MAX(DATACADASTRO) DATACADASTRO
                                FROM (SELECT 'O' AS TIPO,
                                                OCORRENCIAIDENTIFICADA.IDOCORRENCIAIDENTIFICADA AS ID,
                                                OCORRENCIAIDENTIFICADA.IDSAFRA,
                                                VI.IDPROPRIEDADE,
                                                OCORRENCIAIDENTIFICADA.IDTALHAO,
                                                OCORRENCIAIDENTIFICADA.DATACADASTRO,
                                                OCORRENCIAIDENTIFICADA.IDTALHAOFISICO
                                        FROM OCORRENCIAIDENTIFICADA
                                        LEFT JOIN VINCULOIMOBILIARIO VI ON OCORRENCIAIDENTIFICADA.IDVINCULOIMOBILIARIO = VI.IDVINCULOIMOBILIARIO
                                        WHERE DATACADASTRO IS NOT NULL
                                        UNION
                                        SELECT 'V' AS TIPO,
                                                VISTORIA.IDVISTORIA AS ID,
                                                VISTORIA.IDSAFRA,
                                                VI.IDPROPRIEDADE,
                                                VISTORIA.IDTALHAO,
                                                VISTORIA.DATACADASTRO,
                                                VISTORIA.IDTALHAOFISICO
                                        FROM VISTORIA
                                        LEFT JOIN VINCULOIMOBILIARIO VI ON VISTORIA.IDVINCULOIMOBILIARIO = VI.IDVINCULOIMOBILIARIO
                                        WHERE DATACADASTRO IS NOT NULL) OI
                                GROUP BY IDSAFRA, IDPROPRIEDADE, IDTALHAO, IDTALHAOFISICO),
                                CARTEIRA_PARCEIROS AS (
                                    SELECT SP_LOC.IDLOCAL,
                                           LOCAL.IDPARCEIRO
                                      FROM SP_LOCALPORUSUARIO(@IDUSUARIO) SP_LOC
                                        INNER JOIN LOCAL ON (SP_LOC.IDLOCAL = LOCAL.IDLOCAL)
                             )
                            SELECT 
					            V.IDATENDIMENTO,
					            V.IDVISTORIA, 
					            A.DATAINICIO,
					            A.IDPARCEIRO,
                                PARC.NOME AS PARCEIRO,
                                S.IDSAFRA,
                                S.DESCRICAO AS SAFRA,
					            P.DESCRICAO || ' - ' || L.DESCRICAO AS PROPRIEDADE,
                                P.IDPROPRIEDADE,
					            T.IDTALHAO,
                                T.NOME AS TALHAO, 
                                E.DESCRICAO AS ESTADIO,                                                                    
                                V.PREVISAOPRODUTIVIDADE AS PRODUTIVIDADE                                                                                                                                                     
                                FROM VISTORIA V
                                INNER JOIN ATENDIMENTO A USING(IDATENDIMENTO)
                                LEFT JOIN VINCULOIMOBILIARIO VI ON V.IDVINCULOIMOBILIARIO = VI.IDVINCULOIMOBILIARIO
                                INNER JOIN SAFRA S ON V.IDSAFRA = S.IDSAFRA
                                LEFT JOIN PARCEIRO PARC ON (A.IDPARCEIRO = PARC.IDPARCEIRO)
                                LEFT JOIN PROPRIEDADE P ON P.IDPROPRIEDADE = VI.IDPROPRIEDADE
                                LEFT JOIN LOCAL L ON L.IDLOCAL = VI.IDLOCAL
                                LEFT JOIN TALHAO T ON V.IDTALHAO = T.IDTALHAO
                                LEFT JOIN TALHAOFISICO TF ON TF.IDTALHAOFISICO = T.IDTALHAOFISICO
                                LEFT JOIN ESTAGIO E ON V.IDESTAGIO = E.IDESTAGIO
                                LEFT JOIN UNIFORMIDADE U ON V.IDUNIFORMIDADE = U.IDUNIFORMIDADE
                                LEFT JOIN DESENVOLVIMENTO D ON V.IDDESENVOLVIMENTO = D.IDDESENVOLVIMENTO
                                LEFT JOIN STAND ST ON V.IDSTAND = ST.IDSTAND
                                LEFT JOIN EVENTOS EV ON V.IDSAFRA = EV.IDSAFRA
                                                    AND VI.IDPROPRIEDADE = EV.IDPROPRIEDADE
                                                    AND COALESCE(V.IDTALHAO, -1) = COALESCE(EV.IDTALHAO, -1)
                                                    AND V.DATACADASTRO = EV.DATACADASTRO
                                WHERE (COALESCE(S.ATIVO, 1) = 1)
                                AND (CASE WHEN A.IDLOCAL IS NULL 
                                THEN A.IDPARCEIRO IN (SELECT IDPARCEIRO FROM CARTEIRA_PARCEIROS) 
                                ELSE A.IDLOCAL IN (SELECT IDLOCAL FROM CARTEIRA_PARCEIROS) END)  
                                AND A.IDPARCEIRO = @IDPARCEIRO
                                AND  A.IDUSUARIO = @IDUSUARIO  
                                ORDER BY V.DATACADASTRO DESC";

                // @IDUSUARIO is used twice, once as the argument of SP_LOCALPORUSUARIO and once in
                // the A.IDUSUARIO filter. The atendimento must therefore belong to the same user
                // whose portfolio is checked.
                SQLQuery.ParamByName["IDPARCEIRO"] = IDParceiro;
                SQLQuery.ParamByName["IDUSUARIO"] = IDUsuario;

                // Rows keep the query's ORDER BY V.DATACADASTRO DESC order.
                return SQLQuery.Open<ContainerAtividadeVistoria>();

            }

        }

        /// <summary>
        /// Tells whether a planting (TIPO = 1) exists for the given property link and season. The
        /// physical plot and the variety narrow the search only when they have values. For example,
        /// with IDVariedade null, any variety on that link and season counts.
        /// </summary>
        public bool ChecarPlantio(long idSafra, long idVinculoImobiliario, long? IDTalhaoFisico = null, long? IDVariedade = null) {
            using (ISQLQuery SQLQuery = Util.SQLQueryNewInstance(TransactionDB)) {

                SQLQuery.SQL = @"SELECT IDPLANTIOCOLHEITA FROM PLANTIOCOLHEITA 
	                            WHERE IDVINCULOIMOBILIARIO = @IDVINCULOIMOBILIARIO 
	                            AND IDSAFRA = @IDSAFRA 
	                            AND TIPO = 1";

                // Each optional filter is added as " AND ...". This works because the base text
                // already ends inside a WHERE clause.
                if (IDTalhaoFisico.HasValue) {
                    SQLQuery.SQL += " AND IDTALHAOFISICO = @IDTALHAOFISICO";
                    SQLQuery.ParamByName["IDTALHAOFISICO"] = IDTalhaoFisico;
                }

                if (IDVariedade.HasValue) {
                    SQLQuery.SQL += " AND IDVARIEDADE = @IDVARIEDADE";
                    SQLQuery.ParamByName["IDVARIEDADE"] = IDVariedade;
                }

                SQLQuery.ParamByName["IDVINCULOIMOBILIARIO"] = idVinculoImobiliario;
                SQLQuery.ParamByName["IDSAFRA"] = idSafra;
                SQLQuery.ParamByName["IDTALHAOFISICO"] = IDTalhaoFisico;

                // A row counts only when its value is neither 0 nor -1. For example, values [0,
                // 15] give true, while [-1] or no rows give false.
                return SQLQuery.Open<int>().Where(r => r != 0 && r != -1).ToList().Count > 0;

            }
        }

        /// <summary>
        /// Tells whether any inspection exists for a season and property link on a given physical
        /// plot, or with no physical plot at all.
        /// </summary>
        public bool ChecarVistoria(long IDSafra, long? IDVinculoImobiliario, long? IDTalhaofisico) {

            using (ISQLQuery SQLQuery = Util.SQLQueryNewInstance(TransactionDB, true, false)) {
                SQLQuery.SQL = @"SELECT IDVISTORIA,
                                IDSAFRA,
                                IDVINCULOIMOBILIARIO,
                                IDTALHAOFISICO
                                FROM VISTORIA 
	                            WHERE IDVINCULOIMOBILIARIO = @IDVINCULOIMOBILIARIO 
	                            AND IDSAFRA = @IDSAFRA";

                SQLQuery.ParamByName["IDVINCULOIMOBILIARIO"] = IDVinculoImobiliario;
                SQLQuery.ParamByName["IDSAFRA"] = IDSafra;

                // A null plot and -1 are treated the same way and both become IDTALHAOFISICO IS
                // NULL. For example, passing -1 matches only inspections stored without a physical
                // plot, not inspections on every plot.
                if (IDTalhaofisico != null && IDTalhaofisico != -1) {
                    SQLQuery.SQL += " AND IDTALHAOFISICO = @IDTALHAOFISICO";
                    SQLQuery.ParamByName["IDTALHAOFISICO"] = IDTalhaofisico;
                }
                else {
                    SQLQuery.SQL += " AND IDTALHAOFISICO IS NULL";
                }

                // As in ChecarPlantio, returned values of 0 and -1 are ignored. The result is true
                // only when some other value comes back.
                return SQLQuery.Open<int>().Where(r => r != 0 && r != -1).ToList().Count > 0;
            }
        }

        /// <summary>
        /// Total planted area (TIPO = 1) on one physical plot in one season.
        /// </summary>
        public decimal? GetAreaPlantioPorTalhaoFisico(long IDTalhaoFisico, long IDSafra) {

            using (ISQLQuery SQLQuery = Util.SQLQueryNewInstance(TransactionDB)) {

                // The inner join to TALHAOFISICO keeps only plantings whose physical plot has a
                // row in that table.
                SQLQuery.SQL = @"SELECT SUM(P.AREA) FROM PLANTIOCOLHEITA P
                                        INNER JOIN TALHAOFISICO TF ON P.IDTALHAOFISICO = TF.IDTALHAOFISICO 
                                    WHERE P.TIPO = 1 AND TF.IDTALHAOFISICO = @IDTALHAOFISICO AND P.IDSAFRA = @IDSAFRA";
                SQLQuery.ParamByName["IDTALHAOFISICO"] = IDTalhaoFisico;
                SQLQuery.ParamByName["IDSAFRA"] = IDSafra;

                // SUM over no matching rows yields a single NULL, so the result is null rather
                // than 0 when nothing was planted. For example, plantings of 12.5 and 7.5 give
                // 20.0.
                return SQLQuery.Open<decimal?>().FirstOrDefault();

            }
        }

        /// <summary>
        /// True when the partner has at least one inspection, through its atendimentos, for the
        /// season and property link. The selected columns are used only to test that a row exists.
        /// </summary>
        public bool ExisteVistoriaOrigemPlantio(long iDParceiro, long iDSafra, long iDVinculoImobiliario) {
            using (ISQLQuery SQLQuery = Util.SQLQueryNewInstance(TransactionDB)) {
                SQLQuery.SQL = @"SELECT V.IDVISTORIA,
                                    V.CODIGO,
                                    V.IDATENDIMENTO,
                                    A.IDPARCEIRO,
                                    V.IDSAFRA,
                                    V.IDVINCULOIMOBILIARIO
                                    FROM VISTORIA V
	                                    INNER JOIN ATENDIMENTO A ON A.IDATENDIMENTO = V.IDATENDIMENTO 
                                    WHERE A.IDPARCEIRO = @IDPARCEIRO
                                    AND V.IDSAFRA = @IDSAFRA
                                    AND V.IDVINCULOIMOBILIARIO = @IDVINCULOIMOBILIARIO";

                SQLQuery.ParamByName["IDPARCEIRO"] = iDParceiro;
                SQLQuery.ParamByName["IDSAFRA"] = iDSafra;
                SQLQuery.ParamByName["IDVINCULOIMOBILIARIO"] = iDVinculoImobiliario;

                // Any mapped row means the inspection exists. No match yields null, which gives
                // false.
                return SQLQuery.OpenFirstOrDefault<Vistoria>() != null;
            }
        }

        /// <summary>
        /// Loads the full print data of one inspection. It returns a list, which normally holds at
        /// most one row per inspection.
        /// </summary>
        public List<ContainerSOLMERAVistoria> GetSOLMERAVistoria(long IDVistoria) {

            using (ISQLQuery SQLQuery = Util.SQLQueryNewInstance(TransactionDB)) {

                // The inner joins to ATENDIMENTO, PARCEIRO, USUARIO, SAFRA and VINCULOIMOBILIARIO
                // mean an inspection missing any of these returns no row. The unit texts join
                // value, production unit and area unit: 60 with SIGLA values "X" and "Y" gives "60
                // X/Y". A missing unit makes the text null under standard SQL concatenation.
                // TALHAOFISICO shows the plot's name and area when a plot is set, and falls back
                // to the physical plot otherwise.
                SQLQuery.SQL = @"SELECT V.IDVISTORIA,
                                        V.CODIGO,
                                        E.DESCRICAO AS ESTADIOFENOLOGICO,
                                        V.PREVISAOPRODUTIVIDADE,
                                        V.PREVISAOCOLHEITA,
                                        V.OBSERVACAO,
                                        ST.DESCRICAO AS STANDDESCRICAO,
                                        P.DESCRICAO || ' - ' || L.DESCRICAO AS PROPRIEDADE,
                                        S.DESCRICAO AS SAFRA,
                                        V.AREA,
                                        V.PREVISAOPRODUTIVIDADE || ' ' || UM2.SIGLA || '/' || UM1.SIGLA AS PRODUTIVIDADEPREVISTA,
                                        V.PRODUTIVIDADEPREVISTA || ' ' || UM2.SIGLA || '/' || UM1.SIGLA AS PRODUCAO, 
                                        ST.DESCRICAO AS STAND,
                                        A.DATAINICIO,
                                        PROD.DESCRICAO AS VARIEDADE,
                                        V.PLANTASPORMETRO,
                                        PR.NOME AS PARCEIRO,
                                        US.NOME AS USUARIO,
                                        TPA.DESCRICAO AS TIPODEATENDIMENTO,
                                        L.ENDERECO,
                                        C.DESCRICAO || ' - ' || UF.SIGLA AS CIDADE,
                                        CASE WHEN T.IDTALHAO IS NOT NULL THEN (T.NOME || ' - ' || T.AREA) ELSE TF.NOME || ' - ' || TF.AREA END AS TALHAOFISICO,
                                        TF.NOME AS NOMETALHAOFISICO,
                                        TF.AREA AS AREATALHAOFISICO,
                                        L.BAIRRO,
                                        A.CONTATO,
                                        A.ASSINATURA
                                   FROM VISTORIA V
                                  INNER JOIN ATENDIMENTO A USING(IDATENDIMENTO)
                                  INNER JOIN PARCEIRO PR ON PR.IDPARCEIRO = A.IDPARCEIRO
                                  INNER JOIN USUARIO US ON US.IDUSUARIO = A.IDUSUARIO
                                  INNER JOIN SAFRA S ON V.IDSAFRA = S.IDSAFRA
                                  INNER JOIN VINCULOIMOBILIARIO VI ON VI.IDVINCULOIMOBILIARIO = V.IDVINCULOIMOBILIARIO
                                   LEFT JOIN PROPRIEDADE P ON P.IDPROPRIEDADE = VI.IDPROPRIEDADE
                                   LEFT JOIN LOCAL L ON L.IDLOCAL = VI.IDLOCAL
                                   LEFT JOIN TALHAO T ON V.IDTALHAO = T.IDTALHAO
                                   LEFT JOIN TALHAOFISICO TF ON V.IDTALHAOFISICO = TF.IDTALHAOFISICO
                                   LEFT JOIN ESTAGIO E ON V.IDESTAGIO = E.IDESTAGIO
                                   LEFT JOIN STAND ST ON V.IDSTAND = ST.IDSTAND
                                   LEFT JOIN VARIEDADE VR ON VR.IDVARIEDADE = V.IDVARIEDADE
                                   LEFT JOIN PRODUTO PROD ON PROD.IDPRODUTO = VR.IDPRODUTO
                                   LEFT JOIN TIPODEATENDIMENTO TPA ON TPA.IDTIPODEATENDIMENTO = A.IDTIPODEATENDIMENTO
                                   LEFT JOIN CIDADE C ON C.IDCIDADE = L.IDCIDADE
                                   LEFT JOIN UNIDADEFEDERATIVA UF ON UF.IDUNIDADEFEDERATIVA = C.IDUNIDADEFEDERATIVA
                                   LEFT JOIN UNIDADEDEMEDIDA UM1 ON V.IDUNIDADEDEMEDIDAAREA = UM1.IDUNIDADEDEMEDIDA 
                                   LEFT JOIN UNIDADEDEMEDIDA UM2 ON V.IDUNIDADEDEMEDIDAPROD = UM2.IDUNIDADEDEMEDIDA 
                                   WHERE IDVISTORIA = @IDVISTORIA";

                SQLQuery.ParamByName["IDVISTORIA"] = IDVistoria;

                // Each row becomes one ContainerSOLMERAVistoria.
                return SQLQuery.Open<ContainerSOLMERAVistoria>();

            }
        }

        /// <summary>
        /// Pictures of one inspection, each with its observation.
        /// </summary>
        public List<Vistoriaimagem> GetListVistoriaImagem(long IDVistoria) {

            using (ISQLQuery SQLQuery = Util.SQLQueryNewInstance(TransactionDB)) {

                // Only IMAGEM and OBSERVACAO are selected, so no other Vistoriaimagem property is
                // read from the database here.
                SQLQuery.SQL = @"SELECT
                                IMAGEM,
                                OBSERVACAO
                             FROM VISTORIAIMAGEM
                                WHERE IDVISTORIA = @IDVISTORIA";

                SQLQuery.ParamByName["IDVISTORIA"] = IDVistoria;

                return SQLQuery.Open<Vistoriaimagem>();

            }
        }

        /// <summary>
        /// Area of the planting (TIPO = 1) that matches a property link, season and variety,
        /// optionally on a given physical plot.
        /// </summary>
        public decimal GetAreaDoPlantioChave(long IDVinculoImobiliario, long IDSafra, long IDVariedade, long? IDTalhaoFisico = null) {

            using (ISQLQuery SQLQuery = Util.SQLQueryNewInstance(TransactionDB)) {

                // @IDVARIEDADE = -1 turns off the variety filter. For example, IDVariedade -1
                // matches plantings of every variety on that link and season.
                SQLQuery.SQL = @"SELECT AREA FROM PLANTIOCOLHEITA 
	                            WHERE IDVINCULOIMOBILIARIO = @IDVINCULOIMOBILIARIO 
	                            AND IDSAFRA = @IDSAFRA 
                                AND (IDVARIEDADE = @IDVARIEDADE OR @IDVARIEDADE = -1)
	                            AND TIPO = 1";

                SQLQuery.ParamByName["IDVINCULOIMOBILIARIO"] = IDVinculoImobiliario;
                SQLQuery.ParamByName["IDSAFRA"] = IDSafra;
                SQLQuery.ParamByName["IDVARIEDADE"] = IDVariedade;

                // A null plot adds no filter. A plot of -1 also matches every physical plot,
                // through the same wildcard test as the variety.
                if (IDTalhaoFisico != null) {
                    SQLQuery.SQL += " AND (IDTALHAOFISICO = @IDTALHAOFISICO OR @IDTALHAOFISICO = -1)";
                    SQLQuery.ParamByName["IDTALHAOFISICO"] = IDTalhaoFisico;
                }

                // Without ORDER BY, when several plantings match, the area comes from whichever
                // row the database returns first. No match gives 0, the default for decimal.
                return SQLQuery.Open<decimal>().FirstOrDefault();

            }
        }

        /// <summary>
        /// Header data for the report of one inspection, or null when none is found. VI joins every
        /// link of the inspection's property, so a property with several locations produces several
        /// rows, and only the first one is kept. The partner type comes only from a
        /// LOCALTIPOPARCEIRO record that is in force on the current date, of the partner group
        /// set in IDGRUPOPARCEIRO_LAUDOVISTORIA. When there is none,
        /// TIPOPARCEIRO becomes an empty string.
        /// </summary>
        public ContainerAtividadeVistoriaRelatorio GetAtividadesVistoriaRelatorio(long idVistoria) {
            // VI joins the property's links again, and the inner joins to LOCAL and CIDADE then
            // drop the inspection when its property has no linked location or no city. In that
            // case the method returns no row.
            using (ISQLQuery SQLQuery = Util.SQLQueryNewInstance(TransactionDB)) {
                // The LOCALTIPOPARCEIRO join tests validity on the database's CURRENT_DATE. A
                // record counts when its start is on or before today and its end is null or on or
                // after today.
                SQLQuery.SQL = @"SELECT IDVISTORIA, 
                                        V.CODIGO AS CODIGO, 
                                        V.STAND AS STAND, 
                                        ATEND.DATAINICIO AS DATA, 
                                        P.DESCRICAO AS PROPRIEDADE,
                                        TALHAO.IDTALHAO, 
                                        TALHAO.NOME AS TALHAO, 
                                        SAFRA.DESCRICAO AS SAFRA, 
                                        USUARIO.NOME AS PROFISSIONAL, 
                                        UM.SIGLA AS UM_SEM, 
                                        CIDADE.DESCRICAO AS CIDADE, 
                                        LOCAL.DESCRICAO AS LOCAL, 
                                        COALESCE(V.OBSERVACAO,'') AS OBSERVACAO, 
                                        COALESCE(TP.DESCRICAO, '') AS TIPOPARCEIRO
                                   FROM VISTORIA V
                                  INNER JOIN ATENDIMENTO ATEND ON V.IDATENDIMENTO = ATEND.IDATENDIMENTO
                                  INNER JOIN USUARIO ON USUARIO.IDUSUARIO = ATEND.IDUSUARIO
                                     LEFT JOIN VINCULOIMOBILIARIO ON (VINCULOIMOBILIARIO.IDVINCULOIMOBILIARIO = V.IDVINCULOIMOBILIARIO) 
                                     LEFT JOIN PROPRIEDADE P ON (P.IDPROPRIEDADE = VINCULOIMOBILIARIO.IDPROPRIEDADE) 
                                  LEFT JOIN VINCULOIMOBILIARIO VI ON VI.IDPROPRIEDADE = P.IDPROPRIEDADE
                                  INNER JOIN LOCAL ON LOCAL.IDLOCAL = VI.IDLOCAL
                                  INNER JOIN CIDADE ON CIDADE.IDCIDADE = P.IDCIDADE
                                  INNER JOIN SAFRA ON SAFRA.IDSAFRA = V.IDSAFRA
                                   LEFT JOIN LOCALTIPOPARCEIRO LTP ON LTP.IDLOCAL = VI.IDLOCAL AND LTP.DATAINICIOVIGENCIA <= CURRENT_DATE AND (LTP.DATAFIMVIGENCIA IS NULL OR LTP.DATAFIMVIGENCIA >= CURRENT_DATE) AND LTP.IDGRUPOPARCEIRO = @IDGRUPOPARCEIRO
                                   LEFT JOIN TIPOPARCEIRO TP ON TP.IDTIPOPARCEIRO = LTP.IDTIPOPARCEIRO
                                   LEFT JOIN TALHAO ON V.IDTALHAO = TALHAO.IDTALHAO
                                   LEFT JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = V.IDUNIDADEDEMEDIDASTAND
                                  WHERE V.IDVISTORIA = @IDVISTORIA 
                                   ORDER BY V.CODIGO DESC";

                SQLQuery.ParamByName["IDVISTORIA"] = idVistoria;
                // The partner group comes from the configuration store on each call. A new
                // ConfiguracoesDAO is created on the same transaction and controller to read it.
                SQLQuery.ParamByName["IDGRUPOPARCEIRO"] = new ConfiguracoesDAO(TransactionDB, Controller).GetValorConfiguracao(DCConfiguracao.IDGRUPOPARCEIRO_LAUDOVISTORIA);

                // Only the first mapped row is returned, as the summary above describes.
                return SQLQuery.OpenFirstOrDefault<ContainerAtividadeVistoriaRelatorio>();
            }
        }

        /// <summary>
        /// Detail data of one inspection for display. It yields a row only when the inspection's
        /// season is not inactive and its link and user exist.
        /// </summary>
        public ContainerAtividadeVistoriaDetalhe GetVistoriaDetalhes(long IDVistoria) {

            using (ISQLQuery SQLQuery = Util.SQLQueryNewInstance(TransactionDB)) {

                // COALESCE(S.ATIVO, 1) = 1 treats a season with null ATIVO as active. Any other
                // non-null value, such as 0, hides the inspection.
                SQLQuery.SQL = @"SELECT     
                                        E.DESCRICAO AS ESTADIO,
                                        USUARIO.NOME AS PROFISSIONAL, 
                                        V.PREVISAOPRODUTIVIDADE as PRODUTIVIDADE,
                                        V.PREVISAOCOLHEITA AS PREVISAODECOLHEITA,
                                        V.OBSERVACAO, 
                                        U.DESCRICAO AS UNIFORMIDADE,
                                        D.DESCRICAO AS DESENVOLVIMENTO,  
                                        ST.DESCRICAO AS STAND,
                                        P.DESCRICAO || ' - ' || L.DESCRICAO AS PROPRIEDADE,
                                        S.DESCRICAO AS SAFRA,
                                        V.PERCENTUALGERMINACAO AS GERMINACAO,
                                        A.DATAINICIO,
                                        PARC.NOME AS CLIENTE
                                   FROM VISTORIA V
                                  INNER JOIN ATENDIMENTO A USING(IDATENDIMENTO)
                                  INNER JOIN SAFRA S ON V.IDSAFRA = S.IDSAFRA
                                  INNER JOIN VINCULOIMOBILIARIO VI ON VI.IDVINCULOIMOBILIARIO = V.IDVINCULOIMOBILIARIO
                                  INNER JOIN USUARIO ON USUARIO.IDUSUARIO = A.IDUSUARIO
                                   LEFT JOIN PROPRIEDADE P ON P.IDPROPRIEDADE = VI.IDPROPRIEDADE
                                   LEFT JOIN LOCAL L ON L.IDLOCAL = VI.IDLOCAL
                                   LEFT JOIN TALHAO T ON V.IDTALHAO = T.IDTALHAO
                                   LEFT JOIN TALHAOFISICO TF ON TF.IDTALHAOFISICO = T.IDTALHAOFISICO
                                   LEFT JOIN ESTAGIO E ON V.IDESTAGIO = E.IDESTAGIO
                                   LEFT JOIN UNIFORMIDADE U ON V.IDUNIFORMIDADE = U.IDUNIFORMIDADE
                                   LEFT JOIN DESENVOLVIMENTO D ON V.IDDESENVOLVIMENTO = D.IDDESENVOLVIMENTO
                                   LEFT JOIN STAND ST ON V.IDSTAND = ST.IDSTAND
                                    LEFT JOIN PARCEIRO PARC ON (A.IDPARCEIRO = PARC.IDPARCEIRO)

                                   LEFT JOIN UNIDADEDEMEDIDA UMA ON UMA.IDUNIDADEDEMEDIDA = V.IDUNIDADEDEMEDIDAAREA
                                   LEFT JOIN UNIDADEDEMEDIDA UMP ON UMP.IDUNIDADEDEMEDIDA = V.IDUNIDADEDEMEDIDAPROD
                                   LEFT JOIN UNIDADEDEMEDIDA UMS ON UMS.IDUNIDADEDEMEDIDA = V.IDUNIDADEDEMEDIDASTAND

                                  WHERE (V.IDVISTORIA = @IDVISTORIA)
                                    AND COALESCE(S.ATIVO, 1) = 1
                                  ORDER BY V.DATACADASTRO DESC";

                SQLQuery.ParamByName["IDVISTORIA"] = IDVistoria;

                // The query filters on one IDVISTORIA, so the ORDER BY only matters if the joins
                // produce several rows. In that case the first row is kept.
                return SQLQuery.OpenFirstOrDefault<ContainerAtividadeVistoriaDetalhe>();

            }
        }

        /// <summary>
        /// Lists only the picture data of one inspection, with no observation.
        /// </summary>
        public List<ContainerAtividadeVistoriaDetalheImagem> GetDetalhesVistoriaImagem(long IDVistoria) {

            using (ISQLQuery SQLQuery = Util.SQLQueryNewInstance(TransactionDB)) {

                SQLQuery.SQL = @"SELECT VISTORIAIMAGEM.IMAGEM
                               FROM VISTORIAIMAGEM                             
                               WHERE VISTORIAIMAGEM.IDVISTORIA = @IDVISTORIA";

                // One bound parameter. Each picture row maps to one
                // ContainerAtividadeVistoriaDetalheImagem.
                SQLQuery.ParamByName["IDVISTORIA"] = IDVistoria;

                return SQLQuery.Open<ContainerAtividadeVistoriaDetalheImagem>();

            }

        }

        /// <summary>
        /// Lists inspections of one season, with their stage and area, for partners in the
        /// portfolios of the given professionals. Each row is paired with that partner's total
        /// planted area in the season.
        /// </summary>
        public List<ContainerAcompanhamentoSafraAssistTecnica_Fases_Estagio> GetEstadios_RelatorioAcompanhamentoSafraAssistTecnica(long IDSafra, List<long> IDsProfissionais) {
            using (ISQLQuery SQLQuery = Util.SQLQueryNewInstance(TransactionDB)) {
                // The text starts with SQL from ParceiroDAO built for IDsProfissionais, and the
                // main query reads PARCEIROS from it. No parameter is bound: IDSafra is written
                // into the text as a number. GROUP BY 1, 3 groups the plantings by season and by
                // the partner of their atendimento. For example, plantings of 30 and 20 give
                // AREAPLANTIO 50 on every inspection row of that partner. Inner joins drop
                // inspections without a stage and partners with no planting in the season.
                SQLQuery.SQL = $@"

                        {new ParceiroDAO()
                        .GetSQLCarteiraParceirosPorUsuarios(IDsProfissionais)}
                        SELECT V.IDVISTORIA, V.AREA, S.IDSAFRA, S.DESCRICAO AS SAFRADESCRICAO, E.IDESTAGIO, E.DESCRICAO AS ESTAGIODESCRICAO, P.IDPARCEIRO, PLANTIO.AREAPLANTIO 
                            FROM VISTORIA V 
                            INNER JOIN ATENDIMENTO A ON A.IDATENDIMENTO = V.IDATENDIMENTO
                            INNER JOIN PARCEIRO P ON P.IDPARCEIRO = A.IDPARCEIRO AND P.IDPARCEIRO IN (SELECT IDPARCEIRO FROM PARCEIROS)
                            INNER JOIN ESTAGIO E ON E.IDESTAGIO = V.IDESTAGIO
                            INNER JOIN SAFRA S ON S.IDSAFRA = V.IDSAFRA
                            INNER JOIN (
                                SELECT IDSAFRA, SUM(AREA) AS AREAPLANTIO, A.IDPARCEIRO AS IDPARCEIROATENDIMENTO FROM PLANTIOCOLHEITA 
				                INNER JOIN ATENDIMENTO A ON A.IDATENDIMENTO = PLANTIOCOLHEITA.IDATENDIMENTO
                                WHERE TIPO = 1 GROUP BY 1, 3
                            ) PLANTIO ON PLANTIO.IDSAFRA = S.IDSAFRA AND P.IDPARCEIRO = PLANTIO.IDPARCEIROATENDIMENTO
                            WHERE V.IDSAFRA = {IDSafra}";
                // One ContainerAcompanhamentoSafraAssistTecnica_Fases_Estagio is created per
                // inspection row. The rows are not aggregated here.
                return SQLQuery.Open<ContainerAcompanhamentoSafraAssistTecnica_Fases_Estagio>();
            }
        }
    }
}
