/*
 * Reads identified occurrences and their related data from the database: their images, their
 * points, a joined report row per occurrence, and whether an occurrence already exists for a
 * partner, harvest and property link. Each method creates its own ISQLQuery from Contexto.Util
 * bound to TransactionDB, sets SQL and parameters, and maps the rows with Open or
 * OpenFirstOrDefault. The using block disposes the query after the result is returned. No state is
 * kept between calls, so the methods can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.container;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    /// <summary>
    /// DAO for Ocorrenciaidentificada rows; TransactionDB, used by every query below, is the one
    /// handed to AbstractDAO.
    /// </summary>
    public class OcorrenciaIdentificadaDAO : AbstractDAO<Ocorrenciaidentificada>
    {
        /// <summary>
        /// Both arguments are optional and are passed unchanged to AbstractDAO.
        /// </summary>
        public OcorrenciaIdentificadaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }


        /// <summary>
        /// Returns the images stored for one occurrence, sorted by their ORDEM column.
        /// </summary>
        public List<Ocorrenciaimagem> GetListOcorrenciaImagem(long IDOcorrenciaIdentificada)
        {
            using (ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Only IMAGEM is selected here; GetImagensOcorrencia in OcorrenciaImagemDAO also
                // reads the name and observation columns.
                SQL.SQL = @"
                             SELECT
                             	IMAGEM
                             FROM OCORRENCIAIMAGEM
                             	WHERE IDOCORRENCIAIDENTIFICADA = @IDOCORRENCIAIDENTIFICADA
                             ORDER BY ORDEM
                            ";

                SQL.ParamByName["IDOCORRENCIAIDENTIFICADA"] = IDOcorrenciaIdentificada;
                return SQL.Open<Ocorrenciaimagem>();
            }
        }

        /// <summary>
        /// Returns the points recorded for one occurrence, with their coordinates, DESCRICAO, ORDEM
        /// and PONTOINICIO.
        /// </summary>
        public List<Ocorrenciaidentificadaponto> GetPontosOcorrenciaIdentificada(long IDOcorrenciaIdentificada)
        {
            using (ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Rows are sorted by the point's own key, not by ORDEM; ORDEM is returned so the
                // caller can use it.
                SQL.SQL = @"SELECT OIP.IDOCORRENCIAIDENTIFICADAPONTO,
                                        OIP.LATITUDE,
                                        OIP.LONGITUDE,
                                        OIP.ALTITUDE,
                                        OIP.DESCRICAO,
                                        OIP.ORDEM,
                                        OIP.PONTOINICIO
                                   FROM OCORRENCIAIDENTIFICADAPONTO OIP
                                        WHERE OIP.IDOCORRENCIAIDENTIFICADA = @IDOCORRENCIAIDENTIFICADA
                               ORDER BY IDOCORRENCIAIDENTIFICADAPONTO";

                SQL.ParamByName["IDOCORRENCIAIDENTIFICADA"] = IDOcorrenciaIdentificada;
                return SQL.Open<Ocorrenciaidentificadaponto>();
            }
        }

        /// <summary>
        /// Builds one ContainerSOLMERAOcorrenciaIdentificada per occurrence, filtered by a list of
        /// IDs, by a single ID, or not at all when both arguments are null.
        /// </summary>
        public List<ContainerSOLMERAOcorrenciaIdentificada> ConsultaSOLMERAOcorrencia(string[] IDsOcorrencias = null, long? IDOcorrencia = null)
        {
            using (ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Where stays empty when neither filter is given, so every occurrence that
                // survives the inner joins is returned.
                string Where = "";
                if (IDsOcorrencias != null)
                {
                    // Each string goes through long.Parse before joining, so a non-numeric entry
                    // throws FormatException before any SQL runs; for example {"12","40"} gives
                    // IN(12,40).
                    Where = " WHERE OI.IDOCORRENCIAIDENTIFICADA IN(" + String.Join(",", IDsOcorrencias.Select(id => long.Parse(id))) + ") ";
                }
                // When both filters are supplied, this branch overwrites the list clause, so only
                // IDOcorrencia applies.
                if (IDOcorrencia != null)
                {
                    Where = string.Format(" WHERE OI.IDOCORRENCIAIDENTIFICADA IN ({0}) ", IDOcorrencia);
                }
                // Inner joins drop occurrences with no matching ATENDIMENTO, USUARIO, PARCEIRO,
                // VINCULOIMOBILIARIO, PROPRIEDADE or SAFRA row. The other joins are LEFT, so a
                // missing plot, variety, occurrence or site only leaves those columns null. LOCAL
                // comes from the property link first and falls back to the ATENDIMENTO site
                // through COALESCE. Concatenating '' turns PRODUTIVIDADEPREVISTA into text.
                SQL.SQL = @" SELECT  OI.IDOCORRENCIAIDENTIFICADA,
	                OI.IDATENDIMENTO,
	                OI.IDVINCULOIMOBILIARIO,
	                OI.IDSAFRA,
	                OI.PERCENTUALDEPERDA,
	                OI.PRODUTIVIDADEDOPRODUTOR, 
	                OI.PRODUTIVIDADEPREVISTA || '' AS PRODUTIVIDADEPREVISTA, 
	                OI.PRODUTIVIDADEANTERIOR,
	                OI.AREA AS AREAPLANTIO,
	                OI.IDTALHAOFISICO,
	                PRODUTO.DESCRICAO AS VARIEDADE, 
	                U.NOME AS USUARIO,
	                P.NOME AS PARCEIRO,
	                TA.DESCRICAO AS TIPODEATENDIMENTO,
	                AT.DATAINICIO AS DATAINICIO,
                    AT.HORAINICIO,
	                AT.CONTATO AS CONTATO,
	                PROPRIEDADE.DESCRICAO AS PROPRIEDADE,
	                AT.DATAINICIO AS DATAINICIOATENDIMENTO,
	                CIDADE.DESCRICAO || ' - ' || UNIDADEFEDERATIVA.SIGLA AS CIDADE,
	                LOCAL.ENDERECO AS ENDERECO,
                    LOCAL.BAIRRO AS BAIRRO,
                    SAFRA.DESCRICAO AS SAFRA,
                    'OCORRÊNCIA IDENTIFICADA' AS ATIVIDADE,
                    TF.NOME AS TALHAOFISICO,
	                TF.AREA AS AREATALHAO,
                    UMTF.SIGLA AS SIGLATALHAO,
	                TIPOO.DESCRICAO AS TIPODEOCORRENCIA,
	                OD.DESCRICAO AS OCORRENCIA,
	                NC.DESCRICAO AS NIVELDECOMPROMETIMENTO
                            FROM OCORRENCIAIDENTIFICADA OI INNER JOIN ATENDIMENTO AT ON AT.IDATENDIMENTO = OI.IDATENDIMENTO
	                            INNER JOIN USUARIO U ON U.IDUSUARIO = AT.IDUSUARIO
	                            INNER JOIN PARCEIRO P ON P.IDPARCEIRO = AT.IDPARCEIRO
	                            LEFT JOIN TIPODEATENDIMENTO TA ON TA.IDTIPODEATENDIMENTO = AT.IDTIPODEATENDIMENTO
	                            INNER JOIN VINCULOIMOBILIARIO VI ON VI.IDVINCULOIMOBILIARIO = OI.IDVINCULOIMOBILIARIO
	                            INNER JOIN PROPRIEDADE  ON PROPRIEDADE.IDPROPRIEDADE = VI.IDPROPRIEDADE
				                INNER JOIN SAFRA ON (OI.IDSAFRA = SAFRA.IDSAFRA)				    
		                            LEFT JOIN LOCAL ON (COALESCE(VI.IDLOCAL, AT.IDLOCAL) = LOCAL.IDLOCAL)
					                LEFT JOIN CIDADE ON (LOCAL.IDCIDADE = CIDADE.IDCIDADE)
                                    LEFT JOIN UNIDADEFEDERATIVA ON (CIDADE.IDUNIDADEFEDERATIVA = UNIDADEFEDERATIVA.IDUNIDADEFEDERATIVA)
		                            LEFT JOIN TALHAOFISICO TF ON (OI.IDTALHAOFISICO = TF.IDTALHAOFISICO)
					                LEFT JOIN UNIDADEDEMEDIDA UMTF ON UMTF.IDUNIDADEDEMEDIDA = TF.IDUNIDADEDEMEDIDA
                                    LEFT JOIN VARIEDADE VR ON OI.IDVARIEDADE = VR.IDVARIEDADE
					                LEFT JOIN PRODUTO ON VR.IDPRODUTO = PRODUTO.IDPRODUTO
					                LEFT JOIN OCORRENCIADEGENERATIVA OD ON OD.IDOCORRENCIADEGENERATIVA = OI.IDOCORRENCIADEGENERATIVA
					                LEFT JOIN TIPODEOCORRENCIA TIPOO ON TIPOO.IDTIPODEOCORRENCIA = OD.IDTIPODEOCORRENCIA
					                LEFT JOIN NIVELDECOMPROMETIMENTO NC ON NC.IDNIVELDECOMPROMETIMENTO = OI.IDNIVELDECOMPROMETIMENTO
                                                
                                " + Where + @"
				                ORDER BY P.DESCRICAO, AT.DATAINICIO DESC";
                // Rows arrive sorted by P.DESCRICAO and then by start date, newest first, within
                // each partner.
                return SQL.Open<ContainerSOLMERAOcorrenciaIdentificada>();

            }
        }

        /// <summary>
        /// Reports whether any identified occurrence exists for the given partner, harvest and
        /// property link; the partner is matched through the linked ATENDIMENTO row.
        /// </summary>
        public bool ExisteOcorrenciaIdentificadaDeOrigemPlantio(long iDParceiro, long iDSafra, long iDVinculoImobiliario)
        {
            using (ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                SQL.SQL = @"SELECT OIP.IDOCORRENCIAIDENTIFICADA,
			                        A.IDPARCEIRO,
			                        OIP.IDSAFRA,
			                        OIP.IDVINCULOIMOBILIARIO,
			                        OIP.IDATENDIMENTO
		                           FROM OCORRENCIAIDENTIFICADA OIP
			                            INNER JOIN ATENDIMENTO A ON A.IDATENDIMENTO = OIP.IDATENDIMENTO
			                        WHERE A.IDPARCEIRO = @IDPARCEIRO
			                        AND OIP.IDSAFRA = @IDSAFRA
			                        AND OIP.IDVINCULOIMOBILIARIO = @IDVINCULOIMOBILIARIO";

                SQL.ParamByName["IDPARCEIRO"] = iDParceiro;
                SQL.ParamByName["IDSAFRA"] = iDSafra;
                SQL.ParamByName["IDVINCULOIMOBILIARIO"] = iDVinculoImobiliario;

                // Only the presence of a first row matters, so one match or several both give
                // true.
                return SQL.OpenFirstOrDefault<Ocorrenciaidentificada>() != null;
            }
        }




    }
}
