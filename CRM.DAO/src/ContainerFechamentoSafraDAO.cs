/*
 * Reads the data for a closing report over one SAFRA. The data comes from PostgreSQL-style SQL
 * held in string constants, and each result is mapped to a container or entity list. A search
 * method feeds a grid: it lists the partners with any activity in the SAFRA, limited to the
 * partners the current user's hierarchy function returns. The other methods take the chosen SAFRA
 * and an array of partner ids and load each section: cover, services and their images,
 * recommendations, vistorias, ocorrências, pre-planting, planting, harvest and properties. Every
 * method opens its own disposable query on the shared TransactionDB, binds named parameters, and
 * may append extra SQL before Open runs it.
 */
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Linq;

namespace CRM.DAO.dao
{
    /// <summary>
    /// The class holds no state beyond what AbstractDAO provides. Each public method builds, runs
    /// and disposes a single ISQLQuery, so the methods can be called in any order.
    /// </summary>
    public class ContainerFechamentoSafraDAO : AbstractDAO<ContainerFechamentoSafra>
    {
        private const string SQLGetListGrid = @"
                                             SELECT DISTINCT 
                                                ATIVIDADES.IDSAFRA,
                                                S.DESCRICAO AS DESCRICAOSAFRA,
                                                ATIVIDADES.IDPARCEIRO,
                                                P.NOME AS NOMEPARCEIRO
                                                 FROM (
	                                                 SELECT SAFRA.IDSAFRA, ATENDIMENTO.IDPARCEIRO FROM SAFRA
	                                                 INNER JOIN PREPLANTIO ON SAFRA.IDSAFRA = PREPLANTIO.IDSAFRA
	                                                 INNER JOIN ATENDIMENTO ON ATENDIMENTO.IDATENDIMENTO = PREPLANTIO.IDATENDIMENTO
                                        
	                                                 UNION
	                                                 SELECT SAFRA.IDSAFRA, ATENDIMENTO.IDPARCEIRO FROM SAFRA
	                                                 INNER JOIN PLANTIOCOLHEITA ON SAFRA.IDSAFRA = PLANTIOCOLHEITA.IDSAFRA
	                                                 INNER JOIN ATENDIMENTO ON ATENDIMENTO.IDATENDIMENTO = PLANTIOCOLHEITA.IDATENDIMENTO
                                        
	                                                 UNION
	                                                 SELECT SAFRA.IDSAFRA, ATENDIMENTO.IDPARCEIRO FROM SAFRA
	                                                 INNER JOIN VISTORIA ON SAFRA.IDSAFRA = VISTORIA.IDSAFRA
	                                                 INNER JOIN ATENDIMENTO ON ATENDIMENTO.IDATENDIMENTO = VISTORIA.IDATENDIMENTO
                                        
	                                                 UNION
	                                                 SELECT SAFRA.IDSAFRA, ATENDIMENTO.IDPARCEIRO FROM SAFRA
	                                                 INNER JOIN OCORRENCIAIDENTIFICADA ON SAFRA.IDSAFRA = OCORRENCIAIDENTIFICADA.IDSAFRA
	                                                 INNER JOIN ATENDIMENTO ON ATENDIMENTO.IDATENDIMENTO = OCORRENCIAIDENTIFICADA.IDATENDIMENTO
                                        
	                                                 UNION
	                                                 SELECT SAFRA.IDSAFRA, ATENDIMENTO.IDPARCEIRO FROM SAFRA
	                                                 INNER JOIN RECOMENDACAO ON SAFRA.IDSAFRA = RECOMENDACAO.IDSAFRA
	                                                 INNER JOIN ATENDIMENTO ON ATENDIMENTO.IDATENDIMENTO = RECOMENDACAO.IDATENDIMENTO
                                        
	                                                 UNION
	                                                 SELECT SAFRA.IDSAFRA, ATENDIMENTO.IDPARCEIRO FROM SAFRA
	                                                 INNER JOIN SERVICOATENDIMENTO ON SAFRA.IDSAFRA = SERVICOATENDIMENTO.IDSAFRA
                                                     INNER JOIN SERVICO ON SERVICO.IDSERVICO = SERVICOATENDIMENTO.IDSERVICO
	                                                 INNER JOIN ATENDIMENTO ON ATENDIMENTO.IDATENDIMENTO = SERVICOATENDIMENTO.IDATENDIMENTO
                                                     WHERE SERVICO.EXIBEEMRELATORIOS = 1
                                                ) ATIVIDADES
                                             INNER JOIN PARCEIRO P ON P.IDPARCEIRO = ATIVIDADES.IDPARCEIRO
                                             INNER JOIN SAFRA S ON S.IDSAFRA = ATIVIDADES.IDSAFRA
                                             INNER JOIN SP_PARCEIROPORUSUARIOHIERARQUIA(@IDUSUARIO) PH ON PH.IDPARCEIRO = P.IDPARCEIRO
                                             WHERE 1 = 1 
                                             AND S.IDSAFRA = @IDSAFRA 
                                        ";

        private const string SQLGetContainerSafra = @"
                                             SELECT
                                                P.IDPARCEIRO,
                                                P.NOME AS NOMEPARCEIRO,
                                                S.DESCRICAO AS DESCRICAOSAFRA
                                             FROM PARCEIRO P
                                             INNER JOIN SAFRA S ON S.IDSAFRA = @IDSAFRA 
                                             WHERE 1 = 1 
                                        ";

        /// <summary>
        /// Selects only NOME for the partners whose IDPARCEIROSUPERIOR equals the given id. No
        /// other column is read, so only the name is available to map into each Parceiro.
        /// </summary>
        private const string SQLGetListParceiroGrupoFamiliar = @"
                                             SELECT
                                                P.NOME
                                             FROM PARCEIRO P
                                             WHERE P.IDPARCEIROSUPERIOR = @IDPARCEIROSUPERIOR
                                        ";

        /// <summary>
        /// Has no WHERE clause of its own. GetListServicoAtendimentoImagem appends both the WHERE
        /// and the ORDER BY, so this text must stay a bare SELECT/FROM.
        /// </summary>
        private const string SQLGetListServicoAtendimentoImagem = @"
                                             SELECT
                                                SI.IDSERVICOATENDIMENTOIMAGEM,
                                                SI.IDSERVICOATENDIMENTO,
                                                SI.IMAGEM,
                                                SI.OBSERVACAO,
                                                SI.ORDEM
                                             FROM SERVICOATENDIMENTOIMAGEM SI
                                        ";

        /// <summary>
        /// Service rows for a SAFRA. A service is listed only when its SERVICO has ATIVO,
        /// EXIBEEMRELATORIOS and ATIVIDADEGERENCIAL all equal to 1. The ATENDIMENTO date is also
        /// checked: DATACADASTRO holding the placeholder 0001-01-01 becomes NULL through NULLIF,
        /// and COALESCE then falls back to DATAINICIO. The resulting date must lie inclusively
        /// between SAFRA.DATAINICIO and SAFRA.DATAFIM, all cast to DATE. The same expression is
        /// returned as DATA.
        /// </summary>
        private const string SQLGetListContainerFechamentoSafraServico = @"
                                             SELECT DISTINCT
                                             	SA.IDSERVICOATENDIMENTO,
                                             	AT.IDPARCEIRO,
                                             	COALESCE(NULLIF(AT.DATACADASTRO, '0001-01-01'::DATE), AT.DATAINICIO) AS DATA,
                                             	S.DESCRICAO AS DESCRICAOSERVICO,
                                             	SA.OBSERVACAO
                                             FROM SERVICOATENDIMENTO SA
                                             INNER JOIN SERVICO S ON S.IDSERVICO = SA.IDSERVICO
                                             INNER JOIN ATENDIMENTO AT ON AT.IDATENDIMENTO = SA.IDATENDIMENTO
                                             INNER JOIN SAFRA ON SAFRA.IDSAFRA = SA.IDSAFRA
                                             	WHERE S.ATIVO = 1
                                             	AND S.EXIBEEMRELATORIOS = 1
                                             	AND S.ATIVIDADEGERENCIAL = 1
                                             	AND COALESCE(NULLIF(AT.DATACADASTRO, '0001-01-01'::DATE), AT.DATAINICIO)::DATE BETWEEN SAFRA.DATAINICIO::DATE AND SAFRA.DATAFIM::DATE
                                             	AND SA.IDSAFRA = @IDSAFRA 
                                        ";
        /// <summary>
        /// Recommendations for a SAFRA. PRODUTO appears twice. Alias P is the recommended product
        /// and is required through INNER JOIN, together with its UNIDADEDEMEDIDA sigla. Alias
        /// PRODUTO is the variety's product, reached by LEFT JOINs, so it is NULL when R has no
        /// variety. A recommendation with no VINCULOIMOBILIARIO/PROPRIEDADE match, or no unit for
        /// P, is dropped. DATAATENDIMENTO uses the same 0001-01-01 fallback to DATAINICIO.
        /// </summary>
        private const string SQLGetListContainerFechamentoSafraRecomendacao = @"
                                             SELECT DISTINCT
                                            	R.IDRECOMENDACAO,
                                            	AT.IDPARCEIRO,
                                            	COALESCE(NULLIF(AT.DATACADASTRO, '0001-01-01'::DATE), AT.DATAINICIO) AS DATAATENDIMENTO,
                                            	SA.DESCRICAO AS DESCRICAOSAFRA,
                                            	PROP.DESCRICAO AS DESCRICAOPROPRIEDADE,
                                            	TF.NOME AS DESCRICAOTALHAOFISICO,
                                            	PRODUTO.DESCRICAO AS DESCRICAOVARIEDADE,
                                            	P.DESCRICAO AS DESCRICAOPRODUTO,
                                            	R.QUANTIDADE AS DOSE,
                                            	R.AREA AS AREAAPLICACAO,
                                            	R.MODOAPLICACAO,
                                            	R.OBSERVACAO,
                                            	UM_PROD.SIGLA AS UM_PROD
                                             FROM RECOMENDACAO R
                                             INNER JOIN ATENDIMENTO AT ON AT.IDATENDIMENTO = R.IDATENDIMENTO 
                                             INNER JOIN SAFRA SA ON SA.IDSAFRA = R.IDSAFRA
                                             INNER JOIN VINCULOIMOBILIARIO VI ON VI.IDVINCULOIMOBILIARIO = R.IDVINCULOIMOBILIARIO 
                                             INNER JOIN PROPRIEDADE PROP ON PROP.IDPROPRIEDADE = VI.IDPROPRIEDADE
                                             LEFT JOIN TALHAOFISICO TF ON TF.IDTALHAOFISICO = R.IDTALHAOFISICO 
                                             LEFT JOIN VARIEDADE VARIEDADE ON VARIEDADE.IDVARIEDADE = R.IDVARIEDADE
                                             LEFT JOIN PRODUTO PRODUTO ON PRODUTO.IDPRODUTO = VARIEDADE.IDPRODUTO
                                             INNER JOIN PRODUTO P ON P.IDPRODUTO = R.IDPRODUTO
                                             INNER JOIN UNIDADEDEMEDIDA UM_PROD ON UM_PROD.IDUNIDADEDEMEDIDA = P.IDUNIDADEDEMEDIDA
                                                WHERE R.IDSAFRA = @IDSAFRA 
                                        ";

        /// <summary>
        /// Vistorias for a SAFRA. Only VINCULOIMOBILIARIO, PROPRIEDADE, SAFRA and ATENDIMENTO are
        /// required joins. The three units, the variety, talhão, stand, uniformity, development and
        /// stage are LEFT JOINs, so their columns come back NULL when the vistoria lacks them. The
        /// caller appends the partner filter first and the ORDER BY last, since ORDER BY has to end
        /// the statement.
        /// </summary>
        private const string SQLGetListContainerFechamentoSafraVistoria = @"
                                             SELECT DISTINCT
                                             	VIS.IDVISTORIA,
                                             	ATENDIMENTO.IDPARCEIRO,
                                             	VIS.DATACADASTRO AS DATAVISTORIA,
                                             	PROP.DESCRICAO AS DESCRICAOPROPRIEDADE,
                                             	TF.NOME AS DESCRICAOTALHAOFISICO,
                                             	STAND.DESCRICAO AS DESCRICAOSTAND,
                                             	VIS.STAND,
                                             	UNI.DESCRICAO AS UNIFORMIDADE,
                                             	DESENV.DESCRICAO AS DESENVOLVIMENTO,
                                             	ESTAGIO.DESCRICAO AS ESTADIOFENOLOGICO,
                                             	VIS.PREVISAOCOLHEITA,
                                             	VIS.AREA AS AREAPLANTIO,
                                             	VIS.PREVISAOPRODUTIVIDADE AS PRODUTIVIDADE,
                                             	VIS.PRODUTIVIDADEPREVISTA AS PRODUTIVIDADETOTAL,
                                             	VIS.PERCENTUALGERMINACAO AS GERMINACAO,
                                             	VIS.PLANTASPORMETRO AS PLANTASMETRO,
                                                COALESCE(NULLIF(ATENDIMENTO.DATACADASTRO, '0001-01-01'::DATE), ATENDIMENTO.DATAINICIO) AS DATAATENDIMENTO,
                                                SAFRA.DESCRICAO AS DESCRICAOSAFRA,
                                                PRODUTO.DESCRICAO AS DESCRICAOVARIEDADE,
                                                UM_STAND.SIGLA AS UM_STAND,
                                                UM_PROD.SIGLA AS UM_PROD,
                                                UM_AREA.SIGLA AS UM_AREA,
                                             	VIS.OBSERVACAO
                                             FROM VISTORIA VIS
                                             INNER JOIN VINCULOIMOBILIARIO VI ON VI.IDVINCULOIMOBILIARIO = VIS.IDVINCULOIMOBILIARIO 
                                             INNER JOIN PROPRIEDADE PROP ON PROP.IDPROPRIEDADE = VI.IDPROPRIEDADE
                                             INNER JOIN SAFRA ON SAFRA.IDSAFRA = VIS.IDSAFRA
                                             INNER JOIN ATENDIMENTO ON ATENDIMENTO.IDATENDIMENTO = VIS.IDATENDIMENTO
                                             LEFT JOIN UNIDADEDEMEDIDA UM_STAND ON UM_STAND.IDUNIDADEDEMEDIDA = VIS.IDUNIDADEDEMEDIDASTAND
                                             LEFT JOIN UNIDADEDEMEDIDA UM_PROD ON UM_PROD.IDUNIDADEDEMEDIDA = VIS.IDUNIDADEDEMEDIDAPROD
                                             LEFT JOIN UNIDADEDEMEDIDA UM_AREA ON UM_AREA.IDUNIDADEDEMEDIDA = VIS.IDUNIDADEDEMEDIDAAREA
                                             LEFT JOIN VARIEDADE VARIEDADE ON VARIEDADE.IDVARIEDADE = VIS.IDVARIEDADE
                                             LEFT JOIN PRODUTO PRODUTO ON PRODUTO.IDPRODUTO = VARIEDADE.IDPRODUTO
                                             LEFT JOIN TALHAOFISICO TF ON TF.IDTALHAOFISICO = VIS.IDTALHAOFISICO
                                             LEFT JOIN STAND ON STAND.IDSTAND = VIS.IDSTAND
                                             LEFT JOIN UNIFORMIDADE UNI ON UNI.IDUNIFORMIDADE = VIS.IDUNIFORMIDADE 
                                             LEFT JOIN DESENVOLVIMENTO AS DESENV ON DESENV.IDDESENVOLVIMENTO = VIS.IDDESENVOLVIMENTO
                                             LEFT JOIN ESTAGIO ON ESTAGIO.IDESTAGIO = VIS.IDESTAGIO
                                                WHERE VIS.IDSAFRA = @IDSAFRA 
                                        ";

        /// <summary>
        /// Ocorrências for a SAFRA. OCORRENCIADEGENERATIVA is an INNER JOIN, so an ocorrência
        /// without one is not returned. TIPODEOCORRENCIA is reached through OG and left-joined, so
        /// it may be NULL. OCO.DATACADASTRO is returned unaliased and is also the sort key appended
        /// by the caller.
        /// </summary>
        private const string SQLGetListContainerFechamentoSafraOcorrencia = @"
                                             SELECT DISTINCT
                                             	IDOCORRENCIAIDENTIFICADA,
                                             	ATENDIMENTO.IDPARCEIRO,
                                                OCO.DATACADASTRO,
                                             	COALESCE(NULLIF(ATENDIMENTO.DATACADASTRO, '0001-01-01'::DATE), ATENDIMENTO.DATAINICIO) AS DATAATENDIMENTO,
                                             	SAFRA.DESCRICAO AS DESCRICAOSAFRA,
                                             	PROP.DESCRICAO AS DESCRICAOPROPRIEDADE,
                                             	PROP.IDPROPRIEDADE,
                                             	PRODUTO.DESCRICAO AS DESCRICAOVARIEDADE,
                                             	TIPODEOCORRENCIA.DESCRICAO AS TIPOOCORRENCIA,
                                             	TF.NOME AS DESCRICAOTALHAOFISICO,
                                             	OG.DESCRICAO AS OCORRENCIA,
                                             	NIV.DESCRICAO AS NIVELCOMPROMETIMENTO,
                                             	OCO.AREA AS AREAPLANTIO,
                                             	OCO.PERCENTUALDEPERDA AS PERDA,
                                             	OCO.PRODUTIVIDADEDOPRODUTOR AS PRODUTIVIDADE,
                                             	OCO.PRODUTIVIDADEPREVISTA AS PRODUTIVIDADETOTAL,
                                             	OCO.PRODUTIVIDADEANTERIOR,
                                             	OCO.ESPECIFICACAO
                                             FROM OCORRENCIAIDENTIFICADA OCO
                                             INNER JOIN ATENDIMENTO ON ATENDIMENTO.IDATENDIMENTO = OCO.IDATENDIMENTO 
                                             INNER JOIN VINCULOIMOBILIARIO VI ON VI.IDVINCULOIMOBILIARIO = OCO.IDVINCULOIMOBILIARIO 
                                             INNER JOIN PROPRIEDADE PROP ON PROP.IDPROPRIEDADE = VI.IDPROPRIEDADE 
                                             INNER JOIN SAFRA ON SAFRA.IDSAFRA = OCO.IDSAFRA
                                             LEFT JOIN TALHAOFISICO TF ON TF.IDTALHAOFISICO = OCO.IDTALHAOFISICO
                                             LEFT JOIN VARIEDADE VARIEDADE ON VARIEDADE.IDVARIEDADE = OCO.IDVARIEDADE
                                             LEFT JOIN PRODUTO PRODUTO ON PRODUTO.IDPRODUTO = VARIEDADE.IDPRODUTO
                                             INNER JOIN OCORRENCIADEGENERATIVA OG ON OCO.IDOCORRENCIADEGENERATIVA = OG.IDOCORRENCIADEGENERATIVA
                                             LEFT JOIN TIPODEOCORRENCIA ON TIPODEOCORRENCIA.IDTIPODEOCORRENCIA = OG.IDTIPODEOCORRENCIA
                                             LEFT JOIN NIVELDECOMPROMETIMENTO NIV ON NIV.IDNIVELDECOMPROMETIMENTO = OCO.IDNIVELDECOMPROMETIMENTO 
                                                WHERE OCO.IDSAFRA = @IDSAFRA 
                                        ";



        /// <summary>
        /// Pre-planting rows for a SAFRA with property, optional talhão and optional previous
        /// CULTURA. Rows whose VINCULOIMOBILIARIO does not resolve to a PROPRIEDADE are excluded by
        /// the inner joins.
        /// </summary>
        private const string SQLGetListContainerFechamentoSafraPrePlantio = @"
                                             SELECT DISTINCT
                                                 PREPLANTIO.IDPREPLANTIO,
                                                 ATENDIMENTO.IDPARCEIRO,
                                                 PREPLANTIO.DATAHORACADASTRO,
                                                 PREPLANTIO.DATAAPLICACAO,
                                                 C.DESCRICAO AS CULTURAANTERIOR,
                                                 SAFRA.DESCRICAO AS DESCRICAOSAFRA,
                                                 COALESCE(NULLIF(ATENDIMENTO.DATACADASTRO, '0001-01-01'::DATE), ATENDIMENTO.DATAINICIO) AS DATAATENDIMENTO,
                                                 PROP.DESCRICAO AS PROPRIEDADE,
                                                 TF.NOME AS TALHAO,
                                                 PREPLANTIO.OBSERVACAO
                                             FROM PREPLANTIO
                                             INNER JOIN SAFRA ON SAFRA.IDSAFRA = PREPLANTIO.IDSAFRA
                                             INNER JOIN ATENDIMENTO ON ATENDIMENTO.IDATENDIMENTO = PREPLANTIO.IDATENDIMENTO
                                             INNER JOIN VINCULOIMOBILIARIO VI ON VI.IDVINCULOIMOBILIARIO = PREPLANTIO.IDVINCULOIMOBILIARIO 
                                             INNER JOIN PROPRIEDADE PROP ON PROP.IDPROPRIEDADE = VI.IDPROPRIEDADE
                                             LEFT JOIN TALHAOFISICO TF ON TF.IDTALHAOFISICO = PREPLANTIO.IDTALHAOFISICO 
                                             LEFT JOIN CULTURA C ON C.IDCULTURA = PREPLANTIO.IDCULTURAANTERIOR
                                                WHERE PREPLANTIO.IDSAFRA = @IDSAFRA 
                                        ";

        private const string SQLGetListContainerFechamentoSafraColheita = @"
                                             SELECT DISTINCT
                                                 COLHEITA.IDPLANTIOCOLHEITA,
                                                 ATENDIMENTO.IDPARCEIRO,
                                                 PROP.DESCRICAO AS DESCRICAOPROPRIEDADE,
                                                 TF.NOME AS DESCRICAOTALHAOFISICO,
                                                 COLHEITA.AREA AS AREACOLHEITA,
                                                 PRODUTO.DESCRICAO AS DESCRICAOVARIEDADE,
                                                 COLHEITA.DATAINICIAL AS INICIOCOLHEITA,
                                                 COLHEITA.DATAFINAL AS FINALCOLHEITA,
                                                 STAND.DESCRICAO AS DESCRICAOSTAND,
                                                 COALESCE(NULLIF(ATENDIMENTO.DATACADASTRO, '0001-01-01'::DATE), ATENDIMENTO.DATAINICIO) AS DATAATENDIMENTO,
                                                 SAFRA.DESCRICAO AS DESCRICAOSAFRA,
                                                 COLHEITA.OBSERVACAO,
                                                 COLHEITA.PRODUCAO AS PRODUTIVIDADETOTAL
                                             FROM PLANTIOCOLHEITA COLHEITA
                                             INNER JOIN SAFRA ON SAFRA.IDSAFRA = COLHEITA.IDSAFRA
                                             INNER JOIN ATENDIMENTO ON ATENDIMENTO.IDATENDIMENTO = COLHEITA.IDATENDIMENTO
                                             INNER JOIN VINCULOIMOBILIARIO VI ON VI.IDVINCULOIMOBILIARIO = COLHEITA.IDVINCULOIMOBILIARIO 
                                             INNER JOIN PROPRIEDADE PROP ON PROP.IDPROPRIEDADE = VI.IDPROPRIEDADE
                                             LEFT JOIN TALHAOFISICO TF ON TF.IDTALHAOFISICO = COLHEITA.IDTALHAOFISICO 
                                             LEFT JOIN VARIEDADE VARIEDADE ON VARIEDADE.IDVARIEDADE = COLHEITA.IDVARIEDADE
                                             LEFT JOIN PRODUTO PRODUTO ON PRODUTO.IDPRODUTO = VARIEDADE.IDPRODUTO
                                             LEFT JOIN PLANTIOCOLHEITACOMPLEMENTO PLANTIOCOMPLEMENTO ON PLANTIOCOMPLEMENTO.IDPLANTIOCOLHEITA = COLHEITA.IDPLANTIOCOLHEITA
                                             LEFT JOIN STAND ON STAND.IDSTAND = PLANTIOCOMPLEMENTO.IDSTAND
                                                WHERE COLHEITA.IDSAFRA = @IDSAFRA 
					                            AND COLHEITA.TIPO = @TIPO 
                                        ";

        private const string SQLGetListContainerFechamentoSafraPlantio = @"
                                             SELECT DISTINCT
                                                 PLANTIO.IDPLANTIOCOLHEITA,
                                                 ATENDIMENTO.IDPARCEIRO,
                                                 PROP.DESCRICAO AS DESCRICAOPROPRIEDADE,
                                                 TF.NOME AS DESCRICAOTALHAOFISICO,
                                                 PLANTIO.AREA AS AREAPLANTIO,
                                                 PRODUTO.DESCRICAO AS DESCRICAOVARIEDADE,
                                                 TIPOPLANTIO.DESCRICAO AS TIPOPLANTIO,
                                                 ESTAGIO.DESCRICAO AS ESTADIOFENOLOGICO,
                                                 PLANTIO.DATAINICIAL AS INICIOPLANTIO,
                                                 PLANTIO.DATAFINAL AS FINALPLANTIO,
                                                 PLANTIOCOMPLEMENTO.DATASEMEADURA,
                                                 PLANTIOCOMPLEMENTO.DATAFLORADA,
                                                 STAND.DESCRICAO AS DESCRICAOSTAND,
                                                 PLANTIOCOMPLEMENTO.SEMENTESPORMETRO AS SEMENTESMETRO,
                                                 PLANTIOCOMPLEMENTO.PLANTASPORMETRO AS PLANTASMETRO,
                                                 PLANTIOCOMPLEMENTO.SEMEADURA,
                                                 PLANTIOCOMPLEMENTO.ESPACAMENTOLINHA AS ESPACAMENTO,
                                                 COALESCE(NULLIF(ATENDIMENTO.DATACADASTRO, '0001-01-01'::DATE), ATENDIMENTO.DATAINICIO) AS DATAATENDIMENTO,
                                                 SAFRA.DESCRICAO AS DESCRICAOSAFRA,
                                                 PLANTIO.OBSERVACAO AS OBSERVACAOPLANTIO,
                                                 NVT.DESCRICAO AS DESCRICAONIVELTECNOLOGICO,
                                                 PLANTIO.POTENCIALDECOMPRA,
                                                 PLANTIO.PRODUTIVIDADEPREVISTA
                                             FROM PLANTIOCOLHEITA PLANTIO
                                             INNER JOIN SAFRA ON SAFRA.IDSAFRA = PLANTIO.IDSAFRA
                                             INNER JOIN ATENDIMENTO ON ATENDIMENTO.IDATENDIMENTO = PLANTIO.IDATENDIMENTO
                                             INNER JOIN VINCULOIMOBILIARIO VI ON VI.IDVINCULOIMOBILIARIO = PLANTIO.IDVINCULOIMOBILIARIO 
                                             INNER JOIN PROPRIEDADE PROP ON PROP.IDPROPRIEDADE = VI.IDPROPRIEDADE
                                             LEFT JOIN TALHAOFISICO TF ON TF.IDTALHAOFISICO = PLANTIO.IDTALHAOFISICO 
                                             LEFT JOIN VARIEDADE VARIEDADE ON VARIEDADE.IDVARIEDADE = PLANTIO.IDVARIEDADE
                                             LEFT JOIN PRODUTO PRODUTO ON PRODUTO.IDPRODUTO = VARIEDADE.IDPRODUTO
                                             LEFT JOIN TIPODEPLANTIO TIPOPLANTIO ON TIPOPLANTIO.IDTIPODEPLANTIO = PLANTIO.IDTIPODEPLANTIO
                                             LEFT JOIN PLANTIOCOLHEITACOMPLEMENTO PLANTIOCOMPLEMENTO ON PLANTIOCOMPLEMENTO.IDPLANTIOCOLHEITA = PLANTIO.IDPLANTIOCOLHEITA
                                             LEFT JOIN ESTAGIO ON ESTAGIO.IDESTAGIO = PLANTIOCOMPLEMENTO.IDESTAGIO
                                             LEFT JOIN STAND ON STAND.IDSTAND = PLANTIOCOMPLEMENTO.IDSTAND
                                             LEFT JOIN NIVELTECNOLOGICO NVT ON NVT.IDNIVELTECNOLOGICO = PLANTIO.IDNIVELTECNOLOGICO
                                                WHERE PLANTIO.IDSAFRA = @IDSAFRA 
					                            AND PLANTIO.TIPO = @TIPO 
                                        ";

        /// <summary>
        /// Properties touched by one partner in one SAFRA. The UNION collects (SAFRA, partner,
        /// vínculo, talhão, variety) tuples from five activity tables; the PREPLANTIO branch
        /// supplies NULL for variety. A vínculo worked both with and without a variety thus yields
        /// two rows. Both filters apply to the derived ATIVIDADES columns, and VINCULOIMOBILIARIO
        /// and PROPRIEDADE are required joins. Talhão and variety product are LEFT JOINs, so either
        /// may come back NULL.
        /// </summary>
        private const string SQLGetListContainerFechamentoSafraPropriedade = @"
                                             SELECT DISTINCT 
                                                ATIVIDADES.IDVINCULOIMOBILIARIO,
                                                P.IDPROPRIEDADE,
                                                P.DESCRICAO AS DESCRICAOPROPRIEDADE,
                                                VI.AREACULTIVAVEL AS AREACULTIVAVELPROPRIEDADE,
                                                T.IDTALHAOFISICO,
                                                T.NOME AS NOMETALHAOFISICO,
                                                T.AREA AS AREACULTIVAVELTALHAOFISICO,
                                                ATIVIDADES.IDVARIEDADE,
                                                PRODUTO.DESCRICAO AS DESCRICAOVARIEDADE
                                                 FROM (
	                                                 SELECT SAFRA.IDSAFRA, ATENDIMENTO.IDPARCEIRO, PREPLANTIO.IDVINCULOIMOBILIARIO, PREPLANTIO.IDTALHAOFISICO, NULL AS IDVARIEDADE FROM SAFRA
	                                                 INNER JOIN PREPLANTIO ON SAFRA.IDSAFRA = PREPLANTIO.IDSAFRA
	                                                 INNER JOIN ATENDIMENTO ON ATENDIMENTO.IDATENDIMENTO = PREPLANTIO.IDATENDIMENTO
                                        
	                                                 UNION
	                                                 SELECT SAFRA.IDSAFRA, ATENDIMENTO.IDPARCEIRO, PLANTIOCOLHEITA.IDVINCULOIMOBILIARIO, PLANTIOCOLHEITA.IDTALHAOFISICO, VARIEDADE.IDVARIEDADE  FROM SAFRA
	                                                 INNER JOIN PLANTIOCOLHEITA ON SAFRA.IDSAFRA = PLANTIOCOLHEITA.IDSAFRA
	                                                 INNER JOIN ATENDIMENTO ON ATENDIMENTO.IDATENDIMENTO = PLANTIOCOLHEITA.IDATENDIMENTO
	                                                 LEFT JOIN VARIEDADE ON VARIEDADE.IDVARIEDADE = PLANTIOCOLHEITA.IDVARIEDADE
                                        
	                                                 UNION
	                                                 SELECT SAFRA.IDSAFRA, ATENDIMENTO.IDPARCEIRO, VISTORIA.IDVINCULOIMOBILIARIO, VISTORIA.IDTALHAOFISICO, VARIEDADE.IDVARIEDADE  FROM SAFRA
	                                                 INNER JOIN VISTORIA ON SAFRA.IDSAFRA = VISTORIA.IDSAFRA
	                                                 INNER JOIN ATENDIMENTO ON ATENDIMENTO.IDATENDIMENTO = VISTORIA.IDATENDIMENTO
	                                                 LEFT JOIN VARIEDADE ON VARIEDADE.IDVARIEDADE = VISTORIA.IDVARIEDADE
                                        
	                                                 UNION
	                                                 SELECT SAFRA.IDSAFRA, ATENDIMENTO.IDPARCEIRO, OCORRENCIAIDENTIFICADA.IDVINCULOIMOBILIARIO, OCORRENCIAIDENTIFICADA.IDTALHAOFISICO, VARIEDADE.IDVARIEDADE  FROM SAFRA
	                                                 INNER JOIN OCORRENCIAIDENTIFICADA ON SAFRA.IDSAFRA = OCORRENCIAIDENTIFICADA.IDSAFRA
	                                                 INNER JOIN ATENDIMENTO ON ATENDIMENTO.IDATENDIMENTO = OCORRENCIAIDENTIFICADA.IDATENDIMENTO
	                                                 LEFT JOIN VARIEDADE ON VARIEDADE.IDVARIEDADE = OCORRENCIAIDENTIFICADA.IDVARIEDADE
                                        
	                                                 UNION
	                                                 SELECT SAFRA.IDSAFRA, ATENDIMENTO.IDPARCEIRO, RECOMENDACAO.IDVINCULOIMOBILIARIO, RECOMENDACAO.IDTALHAOFISICO, VARIEDADE.IDVARIEDADE  FROM SAFRA
	                                                 INNER JOIN RECOMENDACAO ON SAFRA.IDSAFRA = RECOMENDACAO.IDSAFRA
	                                                 INNER JOIN ATENDIMENTO ON ATENDIMENTO.IDATENDIMENTO = RECOMENDACAO.IDATENDIMENTO
	                                                 LEFT JOIN VARIEDADE ON VARIEDADE.IDVARIEDADE = RECOMENDACAO.IDVARIEDADE
                                        
                                                ) ATIVIDADES
                                                INNER JOIN VINCULOIMOBILIARIO VI ON VI.IDVINCULOIMOBILIARIO = ATIVIDADES.IDVINCULOIMOBILIARIO
                                                INNER JOIN PROPRIEDADE P ON P.IDPROPRIEDADE = VI.IDPROPRIEDADE
                                                LEFT JOIN TALHAOFISICO T ON T.IDTALHAOFISICO = ATIVIDADES.IDTALHAOFISICO
                                                LEFT JOIN VARIEDADE VARIEDADE ON VARIEDADE.IDVARIEDADE = ATIVIDADES.IDVARIEDADE
                                                LEFT JOIN PRODUTO PRODUTO ON PRODUTO.IDPRODUTO = VARIEDADE.IDPRODUTO
                                             WHERE ATIVIDADES.IDSAFRA = @IDSAFRA 
					                         AND ATIVIDADES.IDPARCEIRO = @IDPARCEIRO 
                                        ";

        /// <summary>
        /// Both arguments default to null and are passed unchanged to AbstractDAO. Each query below
        /// is opened with the TransactionDB property this constructor supplies.
        /// </summary>
        public ContainerFechamentoSafraDAO(DAO.interfaces.ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Cover data: one row per listed partner, each carrying the SAFRA description. The partner
        /// ids are not bound as parameters; they are written into the SQL text.
        /// </summary>
        public List<ContainerFechamentoSafraBusca> GetListContainerCapa(long idSafra, long[] ArrayIdParceiro)
        {
            using (ISQLQuery query = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                query.SQL = SQLGetContainerSafra;

                query.ParamByName["IDSAFRA"] = idSafra;

                // The ids are joined with commas into an IN list, e.g. {3, 7} becomes "AND
                // P.IDPARCEIRO IN (3,7)". An empty array gives "IN ()", so callers need at least
                // one id. This AND relies on the "WHERE 1 = 1" in the constant.
                query.SQL += " AND P.IDPARCEIRO IN (" + string.Join(",", ArrayIdParceiro) + ")";

                return query.Open<ContainerFechamentoSafraBusca>();
            }
        }

        /// <summary>
        /// This method differs from the others in taking a single partner. Both ids are bound as
        /// parameters, so no SQL text is appended and the query runs as declared.
        /// </summary>
        public List<ContainerFechamentoSafraPropriedade> GetListContainerFechamentoSafraPropriedade(long idSafra, long idParceiro)
        {
            using (ISQLQuery query = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                query.SQL = SQLGetListContainerFechamentoSafraPropriedade;

                query.ParamByName["IDSAFRA"] = idSafra;

                query.ParamByName["IDPARCEIRO"] = idParceiro;

                return query.Open<ContainerFechamentoSafraPropriedade>();
            }
        }

        /// <summary>
        /// Planting section for the listed partners in the SAFRA.
        /// </summary>
        public List<ContainerFechamentoSafraPlantio> GetListContainerFechamentoSafraPlantio(long idSafra, long[] ArrayIdParceiro)
        {
            using (ISQLQuery query = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {

                query.SQL = SQLGetListContainerFechamentoSafraPlantio; 

                // TIPO = 1 picks the planting rows of PLANTIOCOLHEITA.
                // GetListContainerFechamentoSafraColheita binds 0 on the same table, so changing
                // either value moves rows between the two sections.
                query.ParamByName["TIPO"] = 1;

                query.ParamByName["IDSAFRA"] = idSafra;

                // The partner filter is appended after the constant's final "AND PLANTIO.TIPO =
                // @TIPO", so it narrows the rows further. An empty array yields "IN ()".
                query.SQL += " AND ATENDIMENTO.IDPARCEIRO IN (" + string.Join(",", ArrayIdParceiro) + ")";

                return query.Open<ContainerFechamentoSafraPlantio>();
            }
        }

        /// <summary>
        /// Service section. Only services that pass the SERVICO flags and the date-range check in
        /// the constant are returned, restricted to the listed partners.
        /// </summary>
        public List<ContainerFechamentoSafraServico> GetListContainerFechamentoSafraServico(long idSafra, long[] ArrayIdParceiro)
        {
            using (ISQLQuery query = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                query.SQL = SQLGetListContainerFechamentoSafraServico;

                query.ParamByName["IDSAFRA"] = idSafra;

                // Filters on AT, the alias the constant gives ATENDIMENTO; the appended text must
                // use that alias to resolve.
                query.SQL += " AND AT.IDPARCEIRO IN (" + string.Join(",", ArrayIdParceiro) + ")";

                return query.Open<ContainerFechamentoSafraServico>();
            }
        }

        /// <summary>
        /// Loads images for the given SERVICOATENDIMENTO ids. The ids are usually those returned by
        /// GetListContainerFechamentoSafraServico. There is no SAFRA parameter: the ids alone
        /// select the rows.
        /// </summary>
        public List<Servicoatendimentoimagem> GetListServicoAtendimentoImagem(long[] ArrayIdServicoAtendimento)
        {
            using (ISQLQuery query = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                query.SQL = SQLGetListServicoAtendimentoImagem;

                // This supplies the statement's only WHERE clause. An empty id array produces "IN
                // ()", so a caller with no services needs to skip the call.
                query.SQL += " WHERE SI.IDSERVICOATENDIMENTO IN (" + string.Join(",", ArrayIdServicoAtendimento) + ") ";
                // Sorting uses ORDER alone across every requested id, so the images of different
                // services come back interleaved by ORDEM, not grouped by service. The caller has
                // to group them by IDSERVICOATENDIMENTO itself.
                query.SQL += "ORDER BY SI.ORDEM";

                return query.Open<Servicoatendimentoimagem>();
            }
        }

        /// <summary>
        /// Vistoria section for the listed partners, oldest first.
        /// </summary>
        public List<ContainerFechamentoSafraVistoria> GetListContainerFechamentoSafraVistoria(long idSafra, long[] ArrayIdParceiro)
        {
            using (ISQLQuery query = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                query.SQL = SQLGetListContainerFechamentoSafraVistoria;

                query.ParamByName["IDSAFRA"] = idSafra;

                // The partner filter has to be appended before the ORDER BY below. Reversing the
                // two appends would place an AND after ORDER BY and make the statement invalid.
                query.SQL += " AND ATENDIMENTO.IDPARCEIRO IN (" + string.Join(",", ArrayIdParceiro) + ")";


                // Sorts by the vistoria's own DATACADASTRO, not by the ATENDIMENTO date returned
                // as DATAATENDIMENTO.
                query.SQL += " ORDER BY VIS.DATACADASTRO ASC";

                return query.Open<ContainerFechamentoSafraVistoria>();
            }
        }

        /// <summary>
        /// Ocorrência section for the listed partners, sorted by the ocorrência's DATACADASTRO.
        /// </summary>
        public List<ContainerFechamentoSafraOcorrencia> GetListContainerFechamentoSafraOcorrencia(long idSafra, long[] ArrayIdParceiro)
        {
            using (ISQLQuery query = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                query.SQL = SQLGetListContainerFechamentoSafraOcorrencia;

                query.ParamByName["IDSAFRA"] = idSafra;

                // Same order rule as the vistoria method: AND filter first, ORDER BY last.
                query.SQL += " AND ATENDIMENTO.IDPARCEIRO IN (" + string.Join(",", ArrayIdParceiro) + ")";


                query.SQL += " ORDER BY OCO.DATACADASTRO ASC";

                return query.Open<ContainerFechamentoSafraOcorrencia>();
            }
        }

        /// <summary>
        /// Recommendation section. No ORDER BY is appended, so row order is whatever the database
        /// returns.
        /// </summary>
        public List<ContainerFechamentoSafraRecomendacao> GetListContainerFechamentoSafraRecomendacao(long idSafra, long[] ArrayIdParceiro)
        {
            using (ISQLQuery query = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                query.SQL = SQLGetListContainerFechamentoSafraRecomendacao;

                query.ParamByName["IDSAFRA"] = idSafra;

                // AT is the ATENDIMENTO alias in the recommendation constant; the appended clause
                // must use it.
                query.SQL += " AND AT.IDPARCEIRO IN (" + string.Join(",", ArrayIdParceiro) + ")";

                return query.Open<ContainerFechamentoSafraRecomendacao>();
            }
        }

        /// <summary>
        /// Pre-planting section for the listed partners. No ordering is applied.
        /// </summary>
        public List<ContainerFechamentoSafraPrePlantio> GetListContainerFechamentoSafraPrePlantio(long idSafra, long[] ArrayIdParceiro)
        {
            using (ISQLQuery query = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                query.SQL = SQLGetListContainerFechamentoSafraPrePlantio;

                query.ParamByName["IDSAFRA"] = idSafra;
                // The SQL text has no @IDPARCEIRO placeholder. The partner restriction comes only
                // from the IN list appended below.
                query.ParamByName["IDPARCEIRO"] = ArrayIdParceiro;

                // Filters on ATENDIMENTO.IDPARCEIRO written into the text, e.g. {5} becomes "IN
                // (5)". An empty array yields "IN ()".
                query.SQL += " AND ATENDIMENTO.IDPARCEIRO IN (" + string.Join(",", ArrayIdParceiro) + ")";

                return query.Open<ContainerFechamentoSafraPrePlantio>();
            }
        }

        /// <summary>
        /// Harvest section: the PLANTIOCOLHEITA rows with TIPO 0 for the SAFRA and the listed
        /// partners.
        /// </summary>
        public List<ContainerFechamentoSafraColheita> GetListContainerFechamentoSafraColheita(long idSafra, long[] ArrayIdParceiro)
        {
            using (ISQLQuery query = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                query.SQL = SQLGetListContainerFechamentoSafraColheita;

                // TIPO = 0 is the counterpart of the 1 bound in the planting method on the same
                // table.
                query.ParamByName["TIPO"] = 0;
                query.ParamByName["IDSAFRA"] = idSafra;
                // As in the pre-planting method, @IDPARCEIRO does not appear in this SQL. Partners
                // are limited only by the appended IN list.
                query.ParamByName["IDPARCEIRO"] = ArrayIdParceiro;

                query.SQL += " AND ATENDIMENTO.IDPARCEIRO IN (" + string.Join(",", ArrayIdParceiro) + ")";

                return query.Open<ContainerFechamentoSafraColheita>();
            }
        }

        /// <summary>
        /// Returns the partners whose IDPARCEIROSUPERIOR is the given id. Each Parceiro carries
        /// only NOME, since that is the sole selected column. A partner with no subordinates yields
        /// an empty list.
        /// </summary>
        public List<Parceiro> GetListParceiroGrupoFamiliar(long idParceiro)
        {
            using (ISQLQuery query = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                query.SQL = SQLGetListParceiroGrupoFamiliar;
                query.ParamByName["IDPARCEIROSUPERIOR"] = idParceiro;

                return query.Open<Parceiro>();
            }
        }

        /// <summary>
        /// Grid search: distinct SAFRA/partner pairs for containerBusca.IDSafra, limited to the
        /// current user's partner hierarchy and optionally to one partner, sorted by partner name.
        /// </summary>
        public List<ContainerFechamentoSafraBusca> GetListBuscaGrid(ContainerFechamentoSafraBusca containerBusca)
        {
            using (ISQLQuery query = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                query.SQL = SQLGetListGrid;

                query.ParamByName["IDSAFRA"] = containerBusca.IDSafra;
                // The user id comes from the ambient Contexto.Instance, not from containerBusca.
                // Results therefore depend on who is signed in when the method runs.
                query.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;

                // When IdParceiro is null, no partner clause is added and every partner the
                // hierarchy allows is listed. When it has a value, the clause and its parameter
                // are added together, so the placeholder is always bound.
                if (containerBusca.IdParceiro.HasValue)
                {
                    query.SQL += " AND P.IDPARCEIRO = @IDPARCEIRO ";
                    query.ParamByName["IDPARCEIRO"] = containerBusca.IdParceiro;
                }
                
                // No leading space is needed here: the constant or the optional clause ends in
                // whitespace. Any new clause added before this line must keep the ORDER BY last.
                query.SQL += "ORDER BY P.NOME";


                return query.Open<ContainerFechamentoSafraBusca>();
            }
        }
    }
}
