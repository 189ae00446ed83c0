/*
 * Reads and saves Contrato rows and builds the contract listing. GetList and GetListAsync share
 * PreparaSQLGet, and GetDadosListagem and its async twin share PreparaSQLListagem, so each pair
 * runs the same SQL and differs only in how rows are opened. The two
 * GetPorFluxoDeAtividadeAcompanhamento methods start from a fixed join and append optional crop
 * and plot clauses, with their parameters, before opening. Saving is left to the base SaveChanges
 * methods. Each query lives in a using block on an ISQLQuery created over the constructor's
 * TransactionDB.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
	///<summary>
	///Classe responsável pela lógica de persistência e reconstituição dos dados da Entidade Contrato.
	///</summary>
	public class ContratoDAO : AbstractDAO<Contrato>
	{

		/// <summary>
		/// Both arguments are optional and are handed to AbstractDAO. The stored TransactionDB is
		/// the one every query here passes to SQLQueryNewInstance.
		/// </summary>
		public ContratoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base (TransactionDB, Controller) { }


		/// <summary>
		/// Prepara a consulta para obter os Contratos
		/// </summary>
		private void PreparaSQLGet(ISQLQuery oSQL)
		{
			// There is no WHERE clause, so every contract row is returned.
			oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                            FROM CONTRATO ";
		}

		/// <summary>
		/// Obtem uma lista de Contratos
		/// </summary>
		public List<Contrato> GetList()
		{
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
                        {
				PreparaSQLGet(oSQL);

				return oSQL.Open<Contrato>();
                        }
		}

		/// <summary>
		/// Obtem uma lista de Contratos
		/// </summary>
		public async Task<List<Contrato>> GetListAsync()
		{
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
                        {
				PreparaSQLGet(oSQL);

				return await oSQL.OpenAsync<Contrato>(false);
                        }
		}


		/// <summary>
		/// Salva as alterações de um Contrato
		/// </summary>
		/// <param name="Contrato"></param>
		public void Salvar(Contrato Contrato)
		{
			// Persistence of the contract is left entirely to the base SaveChanges.
			SaveChanges(Contrato);
		}

		/// <summary>
		/// Salva as alterações de um Contrato
		/// </summary>
		/// <param name="Contrato"></param>
		public async Task SalvarAsync(Contrato Contrato)
		{
			await SaveChangesAsync(Contrato);
		}


		/// <summary>
		/// Obtem a lista de Container de Contratos
		/// </summary>
		public List<ContainerContratoListagem> GetDadosListagem()
		{
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
                        {
				// The listing combines monitoring and future contracts, so rows map to
				// ContainerContratoListagem rather than Contrato.
				PreparaSQLListagem(oSQL);

				return oSQL.Open<ContainerContratoListagem>();
                        }
		}

		/// <summary>
		/// Obtem a lista de Container de Contratos
		/// </summary>
		public async Task<List<ContainerContratoListagem>> GetDadosListagemAsync()
		{
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
                        {
				PreparaSQLListagem(oSQL);

				return await oSQL.OpenAsync<ContainerContratoListagem>(false);
                        }
		}

		/// <summary>
		/// Monta SQL de Listagem do Container
		/// </summary>
		private static void PreparaSQLListagem(ISQLQuery oSQL)
		{
      // UNION pairs columns by position, so both branches must keep the same count and order, and
      // the first branch's aliases name the result. The monitoring branch fills status, flow,
      // consultant and percentages with NULL or ' - '. The future branch needs a matching USUARIO
      // row and sums plot areas per future contract, hence the GROUP BY. For example, 600 sacks at
      // productivity 60 over plots of 4 and 6 gives 600/(60*10)*100 = 100. With no plots, SUM is
      // null and so is the percentage. A property linked to several locals yields one row per
      // local.
      oSQL.SQL = @"SELECT C.IDCONTRATO,
                                     CM.IDCONTRATOMONITORAMENTO AS IDCONTRATOCOMPLEMENTAR, 
                                     C.CODIGO,
                                     C.TIPOCONTRATO,
                                     P.IDPARCEIRO,
                                     P.DESCRICAO AS PARCEIRO,
                                     S.IDSAFRA,
                                     S.DESCRICAO AS SAFRA,
                                     PR.IDPROPRIEDADE,
                                     PR.DESCRICAO AS PROPRIEDADE,
				                     L.IDLOCAL,
				                     L.DESCRICAO AS LOCAL,
                                     NULL AS IDFLUXODEATIVIDADE,
                                     CM.DATAHORAINICIOVIGENCIA,
                                     CM.DATAHORAFIMVIGENCIA,
                                     NULL AS STATUS,
                                     ' - ' AS CONSULTORRESPONSAVEL,
                                     ' - ' AS ETAPADOFLUXO,
                                     NULL AS PERCENTUALTOLERANCIA,
                                     NULL AS PERCENTUALCOMPROMETIMENTO,
                                     ' - ' AS ATENCAO
                                FROM CONTRATO C
                                INNER JOIN CONTRATOMONITORAMENTO CM ON CM.IDCONTRATO = C.IDCONTRATO
                                LEFT JOIN PARCEIRO P ON P.IDPARCEIRO = CM.IDPARCEIRO
                                LEFT JOIN PROPRIEDADE PR ON PR.IDPROPRIEDADE = CM.IDPROPRIEDADE
				                LEFT JOIN VINCULOIMOBILIARIO VI ON VI.IDPROPRIEDADE = PR.IDPROPRIEDADE
				                LEFT JOIN LOCAL L ON L.IDLOCAL = VI.IDLOCAL
                                LEFT JOIN SAFRA S ON S.IDSAFRA = CM.IDSAFRA
                        UNION

                            SELECT   C.IDCONTRATO,
                                     CF.IDCONTRATOFUTURO AS IDCONTRATOCOMPLEMENTAR, 
                                     C.CODIGO,
                                     C.TIPOCONTRATO,
                                     P.IDPARCEIRO,
                                     P.DESCRICAO AS PARCEIRO,
                                     S.IDSAFRA,
                                     S.DESCRICAO AS SAFRA,
                                     PR.IDPROPRIEDADE, 
                                     PR.DESCRICAO AS PROPRIEDADE,
				                     L.IDLOCAL,
				                     L.DESCRICAO AS LOCAL,
                                     CF.IDFLUXODEATIVIDADE,
                                     CF.DATAHORAINICIOVIGENCIA,
                                     CF.DATAHORAFIMVIGENCIA,
                                     CF.STATUS,
                                     U.NOME AS CONSULTORRESPONSAVEL,
                                     '' AS ETAPADOFLUXO,
                                     CF.PERCENTUALTOLERANCIA,
                                     ((CF.QTDESACAS/(CF.PRODUTIVIDADEMEDIA * SUM(CFTF.AREA))) * 100) AS PERCENTUALCOMPROMETIMENTO,
                                     '' AS ATENCAO
                                FROM CONTRATO C
                                INNER JOIN CONTRATOFUTURO CF ON CF.IDCONTRATO = C.IDCONTRATO
                                LEFT JOIN PARCEIRO P ON P.IDPARCEIRO = CF.IDPARCEIRO
                                LEFT JOIN PROPRIEDADE PR ON PR.IDPROPRIEDADE = CF.IDPROPRIEDADE
				                LEFT JOIN VINCULOIMOBILIARIO VI ON VI.IDPROPRIEDADE = PR.IDPROPRIEDADE
				                LEFT JOIN LOCAL L ON L.IDLOCAL = VI.IDLOCAL
                                LEFT JOIN SAFRA S ON S.IDSAFRA = CF.IDSAFRA
				                INNER JOIN USUARIO U ON U.IDUSUARIO = CF.IDUSUARIO
				                LEFT JOIN FLUXODEATIVIDADE FA ON FA.IDFLUXODEATIVIDADE = CF.IDFLUXODEATIVIDADE
				                LEFT JOIN CONTRATOFUTUROTALHAOFISICO CFTF ON CFTF.IDCONTRATOFUTURO = CF.IDCONTRATOFUTURO
                                                GROUP BY C.IDCONTRATO,C.CODIGO,C.TIPOCONTRATO,P.IDPARCEIRO,
                                                     P.DESCRICAO,S.IDSAFRA,S.DESCRICAO,PR.IDPROPRIEDADE,PR.DESCRICAO, L.IDLOCAL,
                                                     CF.DATAHORAINICIOVIGENCIA,CF.DATAHORAFIMVIGENCIA,CF.STATUS,
                                                     U.NOME,CF.QTDESACAS, CF.PRODUTIVIDADEMEDIA, CF.PERCENTUALTOLERANCIA, CF.IDCONTRATOFUTURO  ";
		}

		/// <summary>
		/// Retorna o Contratofuturo que possui um fluxo de atividade
		/// </summary>
		/// <param name="FluxoDeAtividadeAcompanhamento"></param>
		/// <returns></returns>
		public async Task<Contrato> GetPorFluxoDeAtividadeAcompanhamentoAsync(FluxoDeAtividadeAcompanhamento FluxoDeAtividadeAcompanhamento)
		{
			// Partner, property, crop and plot are tested on the future contract itself. The join
			// to FLUXODEATIVIDADEACOMPANHAMENTO only requires at least one follow-up row for the
			// same flow. Several such rows repeat the contract, and only the first row is
			// returned.
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
			{
				oSQL.SQL = $@"
                SELECT {GetStringPersistableAttributes("C")} FROM CONTRATO C
                    INNER JOIN CONTRATOFUTURO CF ON CF.IDCONTRATO = C.IDCONTRATO
                    INNER JOIN FLUXODEATIVIDADEACOMPANHAMENTO FAA ON FAA.IDFLUXODEATIVIDADE = CF.IDFLUXODEATIVIDADE
                WHERE 1 = 1
                    AND CF.IDFLUXODEATIVIDADE = @IDFLUXODEATIVIDADE
                    AND CF.IDPARCEIRO = @IDPARCEIRO
                    AND CF.IDPROPRIEDADE = @IDPROPRIEDADE
                    ";

				// FluxoDeAtividadeAcompanhamento must not be null. Its flow, partner and property
				// are always bound, while crop and plot below are optional.
				oSQL.ParamByName["IDFLUXODEATIVIDADE"] = FluxoDeAtividadeAcompanhamento.IDFluxoDeAtividade;
				oSQL.ParamByName["IDPARCEIRO"] = FluxoDeAtividadeAcompanhamento.IDParceiro;
				oSQL.ParamByName["IDPROPRIEDADE"] = FluxoDeAtividadeAcompanhamento.IDPropriedade;

				// A null crop adds no clause, so future contracts of any crop for that flow,
				// partner and property match.
				if (FluxoDeAtividadeAcompanhamento.IDSafra.HasValue)
				{
					oSQL.SQL += " AND CF.IDSAFRA = @IDSAFRA ";
					oSQL.ParamByName["IDSAFRA"] = FluxoDeAtividadeAcompanhamento.IDSafra;
				}

				if (FluxoDeAtividadeAcompanhamento.IDTalhaoFisico.HasValue)
				{
					// The plot is checked by membership in the future contract's plot list, so a
					// contract covering several plots matches any one of them.
					oSQL.SQL += " AND @IDTALHAOFISICO IN (SELECT IDTALHAOFISICO FROM CONTRATOFUTUROTALHAOFISICO WHERE IDCONTRATOFUTURO = CF.IDCONTRATOFUTURO) ";
					oSQL.ParamByName["IDTALHAOFISICO"] = FluxoDeAtividadeAcompanhamento.IDTalhaoFisico;
				}


				return await oSQL.OpenFirstOrDefaultAsync<Contrato>(false);
			}
		}

		/// <summary>
		/// Retorna o Contratofuturo que possui um fluxo de atividade
		/// </summary>
		/// <param name="FluxoDeAtividadeAcompanhamento"></param>
		/// <returns></returns>
		public Contrato GetPorFluxoDeAtividadeAcompanhamento(FluxoDeAtividadeAcompanhamento FluxoDeAtividadeAcompanhamento)
		{
			// Unlike the async version, this one filters on the follow-up row's own columns, and
			// crop and plot are added only when present.
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
                        {
				// Partner and property of the future contract itself are not compared. Any future
				// contract on the flow qualifies once a follow-up row for that flow carries the
				// given values.
				oSQL.SQL = $@"
                SELECT {GetStringPersistableAttributes("C")} FROM CONTRATO C
                    INNER JOIN CONTRATOFUTURO CF ON CF.IDCONTRATO = C.IDCONTRATO
                    INNER JOIN FLUXODEATIVIDADEACOMPANHAMENTO FAA ON FAA.IDFLUXODEATIVIDADE = CF.IDFLUXODEATIVIDADE
                WHERE 1 = 1
                    AND CF.IDFLUXODEATIVIDADE = @IDFLUXODEATIVIDADE
                    AND FAA.IDPARCEIRO = @IDPARCEIRO
                    AND FAA.IDPROPRIEDADE = @IDPROPRIEDADE
                ";


				oSQL.ParamByName["IDFLUXODEATIVIDADE"] = FluxoDeAtividadeAcompanhamento.IDFluxoDeAtividade;
				oSQL.ParamByName["IDPARCEIRO"] = FluxoDeAtividadeAcompanhamento.IDParceiro;
				oSQL.ParamByName["IDPROPRIEDADE"] = FluxoDeAtividadeAcompanhamento.IDPropriedade;

				if (FluxoDeAtividadeAcompanhamento.IDSafra.HasValue)
				{
					oSQL.SQL += " AND FAA.IDSAFRA = @IDSAFRA ";
					oSQL.ParamByName["IDSAFRA"] = FluxoDeAtividadeAcompanhamento.IDSafra;
				}

				if (FluxoDeAtividadeAcompanhamento.IDTalhaoFisico.HasValue)
				{
					// The plot is compared directly with the follow-up row's single plot column,
					// not with the contract's plot list.
					oSQL.SQL += " AND FAA.IDTALHAOFISICO = @IDTALHAOFISICO ";
					oSQL.ParamByName["IDTALHAOFISICO"] = FluxoDeAtividadeAcompanhamento.IDTalhaoFisico;
				}


				// Several future contracts on the same flow can pass these filters, and only the
				// first row returned is mapped.
				return oSQL.OpenFirstOrDefault<Contrato>();
			}
		}


		/// <summary>
		/// Retorna a lista de Contratos que possuem contrato futuro vigente que utiliza fluxo
		/// </summary>
		/// <returns></returns>
		public async Task<List<Contrato>> GetContratosFuturosVigentesComFluxo()
		{

			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
			{
				// A future contract counts as current when its start is at or before now and its
				// end is unset or not yet passed, and UTILIZAFLUXO must equal 2. There is no
				// DISTINCT, so a contract with several qualifying future contracts is listed once
				// for each.
				oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("C")} FROM CONTRATO C
                        INNER JOIN CONTRATOFUTURO CF USING(IDCONTRATO)
                        WHERE CF.UTILIZAFLUXO = 2 AND 
                        (CF.DATAHORAINICIOVIGENCIA <= NOW() AND (CF.DATAHORAFIMVIGENCIA >= NOW() OR CF.DATAHORAFIMVIGENCIA IS NULL))";


				return await oSQL.OpenAsync<Contrato>(false);
			}
		}

	}
}
