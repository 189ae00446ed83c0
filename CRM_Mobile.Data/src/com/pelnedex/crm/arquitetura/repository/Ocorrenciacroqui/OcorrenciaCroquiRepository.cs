/*
 * Reads and writes rows of the OCORRENCIAIDENTIFICADA table through the Select and Execute helpers
 * inherited from Repository, passing values positionally to the ? placeholders in each SQL string.
 * findOcorrenciaIdentificada loads one record by id and joins the related tables so that their
 * descriptions come back with it. Salvar treats an id of -1 as a new record: it assigns a fresh id
 * and inserts; any other id updates the existing row. Callers reach both methods through one
 * shared instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.ocorrenciaidentificada;
using com.pelnedex.crm.utils.enuns;
using CRM_Mobile.Domain;

namespace com.pelnedex.crm.arquitetura.repository.Ocorrenciacroqui
{
	/// <summary>
	/// Holds no per-call state, so the single instance below can serve every caller.
	/// </summary>
	public class OcorrenciaCroquiRepository : Repository
	{
		/// <summary>
		/// Stays null until the first read of Instance creates it.
		/// </summary>
		private static OcorrenciaCroquiRepository _Instance;

		/// <summary>
		/// Creates the instance on first access and returns that same object on every later access.
		/// </summary>
		public static OcorrenciaCroquiRepository Instance
		{
			get
			{
				if (_Instance == null)
				{
					_Instance = new OcorrenciaCroquiRepository();
				}
				return _Instance;
			}
		}

		/// <summary>
		/// Returns the record with the given id, or the FirstOrDefault default when no row passes
		/// the filters.
		/// </summary>
		public OcorrenciaIdentificada findOcorrenciaIdentificada(long idOcorrenciaIdentificada)
		{
			// The INNER JOINs require a matching ATENDIMENTO, OCORRENCIADEGENERATIVA,
			// TIPODEOCORRENCIA and SAFRA row, or the record is not returned at all. Talhao,
			// propriedade and nivel de comprometimento use LEFT JOIN, so their columns come back
			// null when absent. A record whose SAFRA has ATIVO = 0 is also excluded. The aliases
			// must match what Select maps onto OcorrenciaIdentificada.
			return
				Select<OcorrenciaIdentificada>("SELECT " +
				                               "                                        OCORRENCIAIDENTIFICADA.IDOCORRENCIAIDENTIFICADA AS IDOCORRENCIAIDENTIFICADA," +
				                               "" +
				                               "                                        SAFRA.IDSAFRA AS IDSAFRA," +
				                               "                                        SAFRA.DESCRICAO AS SAFRA," +
				                               "" +
				                               "                                        PROPRIEDADE.IDPROPRIEDADE AS IDPROPRIEDADE, " +
				                               "                                        PROPRIEDADE.DESCRICAO AS PROPRIEDADE, " +
				                               "" +
				                               "                                        TALHAO.IDTALHAO AS IDTALHAO, " +
				                               "                                        TALHAO.NOME as TALHAO," +
				                               "" +
				                               "                                        TP.IDTIPODEOCORRENCIA AS IDTIPODEOCORRENCIA," +
				                               "                                        TP.DESCRICAO AS TIPODEOCORRENCIA," +
				                               "" +
				                               "                                        OCORRENCIADEGENERATIVA.IDOCORRENCIADEGENERATIVA AS IDOCORRENCIADEGENERATIVA," +
				                               "                                        OCORRENCIADEGENERATIVA.DESCRICAO as OCORRENCIADEGENERATIVA," +
				                               "" +
				                               "                                        OCORRENCIAIDENTIFICADA.IDNIVELDECOMPROMETIMENTO AS IDNIVELDECOMPROMETIMENTO," +
				                               "                                        NC.DESCRICAO AS NIVELDECOMPROMETIMENTO, " +
				                               "" +
				                               "                                        ESPECIFICACAO AS ESPECIFICACAO," +
				                               "                                        RECOMENDACOESTECNICAS AS RECOMENDACOESTECNICAS," +
				                               "                                        PERCENTUALDEPERDA AS PERCENTUALDEPERDA," +
				                               "" +
				                               "                                        OCORRENCIAIDENTIFICADA.PRODUTIVIDADEDOPRODUTOR AS PRODUTIVIDADEDOPRODUTOR," +
				                               "                                        OCORRENCIAIDENTIFICADA.DATACADASTRO AS DATACADASTRO, " +
				                               "                                        OCORRENCIAIDENTIFICADA.PRODUTIVIDADEPREVISTA AS PRODUTIVIDADEPREVISTA," +
				                               "                                        NECESSITACONTROLE AS NECESSITACONTROLE," +
				                               "                                        OCORRENCIAIDENTIFICADA.IDATENDIMENTO AS IDATENDIMENTO," +
				                               "                                        OCORRENCIAIDENTIFICADA.PRODUTIVIDADEANTERIOR AS PRODUTIVIDADEANTERIOR," +
				                               "                                        OCORRENCIAIDENTIFICADA.AREA AS AREA" +
				                               "                                 FROM OCORRENCIAIDENTIFICADA " +
				                               "                                  INNER JOIN ATENDIMENTO ON (ATENDIMENTO.IDATENDIMENTO = OCORRENCIAIDENTIFICADA.IDATENDIMENTO) " +
				                               "                                  INNER JOIN OCORRENCIADEGENERATIVA ON (OCORRENCIAIDENTIFICADA.IDOCORRENCIADEGENERATIVA = OCORRENCIADEGENERATIVA.IDOCORRENCIADEGENERATIVA)" +
				                               "                                  INNER JOIN TIPODEOCORRENCIA TP ON (TP.IDTIPODEOCORRENCIA = OCORRENCIADEGENERATIVA.IDTIPODEOCORRENCIA)" +
				                               "                                  INNER JOIN SAFRA ON (SAFRA.IDSAFRA = OCORRENCIAIDENTIFICADA.IDSAFRA) " +
				                               "                                  LEFT JOIN TALHAO ON (OCORRENCIAIDENTIFICADA.IDTALHAO = TALHAO.IDTALHAO) " +
				                               "                                  LEFT JOIN TALHAOFISICO ON (TALHAOFISICO.IDTALHAOFISICO = TALHAO.IDTALHAOFISICO) " +
				                               "                                  LEFT JOIN PROPRIEDADE ON (PROPRIEDADE.IDPROPRIEDADE = OCORRENCIAIDENTIFICADA.IDPROPRIEDADE) " +
				                               "                                  LEFT JOIN NIVELDECOMPROMETIMENTO NC ON (OCORRENCIAIDENTIFICADA.IDNIVELDECOMPROMETIMENTO = NC.IDNIVELDECOMPROMETIMENTO) " +
				                               "                                 WHERE  OCORRENCIAIDENTIFICADA.IDOCORRENCIAIDENTIFICADA = ? AND (SAFRA.ATIVO = 1 OR SAFRA.ATIVO IS NULL) " +
				                               "                                 ORDER BY OCORRENCIAIDENTIFICADA.DATACADASTRO DESC",
					idOcorrenciaIdentificada, "").FirstOrDefault();
		}

		/// <summary>
		/// Returns true when Execute reports more than zero affected rows. On insert it writes the
		/// new id back into the passed object, so the caller can use that id after the call.
		/// </summary>
		public bool Salvar(OcorrenciaIdentificada ocorrenciaIdentificada)
		{
			// Values are bound by position, so the order of Add calls must match the order of the
			// ? placeholders in the chosen statement.
			List<object> lstValores = new List<object>();

			String sSql = null;
			// Update is the default. Only the -1 sentinel below switches the operation to insert.
			DCTipoOperacao operacao = DCTipoOperacao.UPDATE;

			// -1 marks an object that has never been saved. For example, an object created with id
			// -1 gets a new id here and is inserted, while one loaded by
			// findOcorrenciaIdentificada keeps its id and is updated.
			if (ocorrenciaIdentificada.idOcorrenciaIdentificada == -1)
			{
				// Assigned before the INSERT is built because the id is the first bound value. A
				// second call with the same object then takes the UPDATE path.
				ocorrenciaIdentificada.idOcorrenciaIdentificada = DralaTra.getInstance().getNextID("OCORRENCIAIDENTIFICADA");
				operacao = DCTipoOperacao.INCLUIR;
			}

			// Exactly one branch runs, and each branch sets both sSql and the full value list
			// before Execute runs.
			switch (operacao)
			{
				case DCTipoOperacao.INCLUIR:

					// Sixteen columns and sixteen placeholders; the sixteen Add calls below follow
					// this column order.
					sSql = "INSERT " +
					       "                                       INTO OCORRENCIAIDENTIFICADA(IDOCORRENCIAIDENTIFICADA,  " +
					       "                                                                   NECESSITACONTROLE,  " +
					       "                                                                   ESPECIFICACAO,  " +
					       "                                                                   RECOMENDACOESTECNICAS,  " +
					       "                                                                   PERCENTUALDEPERDA,  " +
					       "                                                                   IDTALHAO,  " +
					       "                                                                   IDNIVELDECOMPROMETIMENTO, " +
					       "                                                                   IDOCORRENCIADEGENERATIVA,  " +
					       "                                                                   IDATENDIMENTO,  " +
					       "                                                                   IDSAFRA,  " +
					       "                                                                   IDPROPRIEDADE,  " +
					       "                                                                   DATACADASTRO,  " +
					       "                                                                   PRODUTIVIDADEDOPRODUTOR,  " +
					       "                                                                   PRODUTIVIDADEPREVISTA, " +
					       "                                                                   PRODUTIVIDADEANTERIOR," +
					       "                                                                   AREA)" +
					       "                                       VALUES (?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?)";

					// The first value is the id just assigned.
					lstValores.Add(ocorrenciaIdentificada.idOcorrenciaIdentificada);
					// The boolean is stored as 1 or 0, matching the NECESSITACONTROLE = 1 style
					// used for flags in the query above.
					lstValores.Add(ocorrenciaIdentificada.necessitaControle ? 1 : 0);
					// A null text is stored as an empty string rather than NULL.
					lstValores.Add(ocorrenciaIdentificada.especificacao ?? "");
					lstValores.Add(ocorrenciaIdentificada.recomendacoesTecnicas ?? "");
					// Reading .Value on a null percentualDePerda throws InvalidOperationException
					// before anything is executed. Math.Abs stores only the magnitude, so -12.5 is
					// saved as 12.5.
					lstValores.Add(Math.Abs(ocorrenciaIdentificada.percentualDePerda.Value));
					// Sixth value, so idPlanoPlantio fills the IDTALHAO column.
					lstValores.Add(ocorrenciaIdentificada.idPlanoPlantio);
					lstValores.Add(ocorrenciaIdentificada.idNivelDeComprometimento);
					lstValores.Add(ocorrenciaIdentificada.idOcorrenciaDegenerativa);
					lstValores.Add(ocorrenciaIdentificada.idAtendimento);
					lstValores.Add(ocorrenciaIdentificada.idSafra);
					lstValores.Add(ocorrenciaIdentificada.idPropriedade);
					// DATACADASTRO takes the time from Contexto rather than from the object. It is
					// set only on insert and is never updated later.
					lstValores.Add(Contexto.Instance.DataHoraAtual);
					lstValores.Add(ocorrenciaIdentificada.produtividadeProdutor);
					lstValores.Add(ocorrenciaIdentificada.produtividadePrevista);
					lstValores.Add(ocorrenciaIdentificada.produtividadeAnterior);
					lstValores.Add(ocorrenciaIdentificada.area);
					
					break;

				case DCTipoOperacao.UPDATE:

					// Ten SET columns plus the WHERE id, eleven values in all. IDTALHAO,
					// IDATENDIMENTO, IDSAFRA, IDPROPRIEDADE and DATACADASTRO are not touched, so
					// they keep the values written at insert.
					sSql = "UPDATE OCORRENCIAIDENTIFICADA " +
					       "                                        SET NECESSITACONTROLE = ?, " +
					       "                                            ESPECIFICACAO = ?, " +
					       "                                            RECOMENDACOESTECNICAS = ?," +
					       "                                            PERCENTUALDEPERDA = ?, " +
					       "                                            IDNIVELDECOMPROMETIMENTO = ?, " +
					       "                                            IDOCORRENCIADEGENERATIVA = ?," +
					       "                                            PRODUTIVIDADEDOPRODUTOR = ?, " +
					       "                                            PRODUTIVIDADEPREVISTA = ?, " +
					       "                                            PRODUTIVIDADEANTERIOR = ?," +
					       "                                            AREA = ?" +
					       "                                      WHERE IDOCORRENCIAIDENTIFICADA = ?";

					// The same conversions as the insert apply: a 1/0 flag, empty strings for null
					// text, and an absolute loss percentage that throws when null.
					lstValores.Add(ocorrenciaIdentificada.necessitaControle ? 1 : 0);
					lstValores.Add(ocorrenciaIdentificada.especificacao ?? "");
					lstValores.Add(ocorrenciaIdentificada.recomendacoesTecnicas ?? "");
					lstValores.Add(Math.Abs(ocorrenciaIdentificada.percentualDePerda.Value));
					lstValores.Add(ocorrenciaIdentificada.idNivelDeComprometimento);
					lstValores.Add(ocorrenciaIdentificada.idOcorrenciaDegenerativa);
					lstValores.Add(ocorrenciaIdentificada.produtividadeProdutor);
					lstValores.Add(ocorrenciaIdentificada.produtividadePrevista);
					lstValores.Add(ocorrenciaIdentificada.produtividadeAnterior);
					lstValores.Add(ocorrenciaIdentificada.area);
					// Added last because the WHERE placeholder comes after all the SET
					// placeholders.
					lstValores.Add(ocorrenciaIdentificada.idOcorrenciaIdentificada);
					
					break;
			}			
			
			// An UPDATE whose id matches no row affects zero rows, so Salvar returns false instead
			// of throwing.
			return Execute(sSql, lstValores.ToArray(), true) > 0;
		}
	}
}
