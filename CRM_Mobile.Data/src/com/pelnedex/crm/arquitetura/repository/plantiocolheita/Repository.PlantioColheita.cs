/*
 * Reads and writes the PLANTIOCOLHEITA table, which holds plantings and harvests of the visits in
 * the local database. One shared instance of a Repository subclass does the work through the base
 * Select, Insert, Execute, Delete and transaction calls. Writes take either explicit parameter
 * lists or entities, and new records draw ids from the shared PLANTIOCOLHEITA sequence. Most reads
 * join the visit (ATENDIMENTO) and season (SAFRA) tables and drop inactive seasons, and the
 * partner lists also narrow by the current user's locals and by a configured visibility condition.
 * The area sum works with the current visit held by RegraAtendimento: it fills the visit's harvest
 * list once and replaces its planting list on every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CRM_Mobile.Data.com.pelnedex.arquitetura.repository.filialregiao;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.ocorrenciaidentificada;
using com.pelnedex.crm.domain.colheita;
using com.pelnedex.crm.domain.plantio;
using com.pelnedex.crm.domain.plantiocolheita;
using com.pelnedex.crm.domain.talhao;
using com.pelnedex.crm.utils.enuns;
using static com.pelnedex.crm.utils.enuns.Attributes;

namespace com.pelnedex.crm.arquitetura.repository.plantiocolheita
{
	/// <summary>
	/// Repository for the PLANTIOCOLHEITA table, where TIPO 1 marks a planting and 0 a harvest. All
	/// reads keep only seasons whose ATIVO is 1 or null.
	/// </summary>
	public partial class PlantioColheitaRepository: Repository, contracts.planocolheita.IPlantioColheitaRepository, contracts.IRepository<PlantioColheita>
	{
		/// <summary>
		/// Created on first read with no lock. All callers share this instance, including the
		/// SP_LOCALPORUSUARIO template that the list methods read.
		/// </summary>
		private static PlantioColheitaRepository _Instance = null;
		public static PlantioColheitaRepository Instance
		{
			get
			{
				if (_Instance == null)
				{
					_Instance = new PlantioColheitaRepository();
				}
				return _Instance;
			}
		}

		string SP_LOCALPORUSUARIO = KeyValueAttribute.GetFirst("Descricao", DCEnums.Procedures.USUARIO_SUPERVISOR).GetValue<string>();

		#region Manutenção
		/// <summary>
		/// Plantings and harvests share PLANTIOCOLHEITA and its id sequence, so both deletes go
		/// through the same routine.
		/// </summary>
		public bool deleteColheita(long idColheita)
		{
			return deletePlantioColheita(idColheita);
		}
		/// <summary>
		/// The same routine as for harvests. Nothing here checks that the id belongs to a planting,
		/// so a harvest id passed here deletes that harvest and its children as well.
		/// </summary>
		public bool deletePlantio(long idPlantio)
		{
			return deletePlantioColheita(idPlantio);
		}
		/// <summary>
		/// Removes child rows first and the PLANTIOCOLHEITA row last, all in one transaction. Any
		/// removal that reports failure, or a parent delete that does not affect exactly one row,
		/// throws into the catch. The catch rolls everything back, so a partial delete is never
		/// committed. The same id is tried as both IDPLANTIO and IDCOLHEITA, because one table
		/// holds both kinds of record.
		/// </summary>
		private bool deletePlantioColheita(long IDPlantioColheita)
		{
			try
			{
				// Opened before the first child removal so that the Rollback in the catch undoes
				// every removal made so far. An exception from BeginTransaction itself also ends
				// in the catch and returns false.
				BeginTransaction();
				// RemoverFilhos takes the child table, its key column and the id, and a false
				// result aborts the whole delete. Both activity-flow tables are cleared with the
				// same id because that id may be either a planting or a harvest.
				if (!RemoverFilhos("FLUXODEATIVIDADEACOMPANHAMENTOPLANTIO", "IDPLANTIO", IDPlantioColheita))
				{
					throw new Exception();
				}
				if (!RemoverFilhos("FLUXODEATIVIDADEACOMPANHAMENTOCOLHEITA", "IDCOLHEITA", IDPlantioColheita))
				{
					throw new Exception();
				}
				// Complement, image and input rows all point to the record through
				// IDPLANTIOCOLHEITA. They are removed in sequence, and each one must succeed
				// before the parent row is touched.
				if (!RemoverFilhos("PLANTIOCOLHEITACOMPLEMENTO", "IDPLANTIOCOLHEITA", IDPlantioColheita))
				{
					throw new Exception();
				}
				if (!RemoverFilhos("PLANTIOCOLHEITAIMAGEM", "IDPLANTIOCOLHEITA", IDPlantioColheita))
				{
					throw new Exception();
				}
				if (!RemoverFilhos("PLANTIOINSUMO", "IDPLANTIOCOLHEITA", IDPlantioColheita))
				{
					throw new Exception();
				}
				// The parent row goes last, after all of its children are gone. The count must be
				// exactly 1, so an id with no row (count 0) rolls back the child removals already
				// made, and the method returns false.
				if (Delete("PLANTIOCOLHEITA", IDPlantioColheita, true) != 1)
				{
					throw new Exception();
				}
				// Reached only when every removal above has succeeded, so true is returned only
				// after a commit.
				Commit(true);
				return true;
			}
			catch
			{
				// Every exception is swallowed here, including the bare ones thrown above. The
				// caller gets only false, with no message or cause.
				Rollback();
				return false;
			}
		}

		/// <summary>
		/// Inserts one planting with TIPO fixed to the planting code and returns the id it used.
		/// idPlanoPlantio is stored in IDTALHAO, and IDTalhaoFisico goes to its own column. Unlike
		/// Salvar(Plantio), this path also writes the physical plot, the harvest forecast and the
		/// last-update stamp.
		/// </summary>
		public long? insertPlantio(
												   long idAtendimento,
												   decimal areaPlantio,
												   long idUmArea,
												   long idUmProd,
												   long idSafra,
												   long? idVinculoImobiliario,
												   long? idPlanoPlantio,
												   long? idVariedade,
												   string observacao,
												   long? idNivelTecnologico,
												   decimal? produtividadePrevista,
												   decimal? potencialCompra,
												   long? idTipoDePlantio,
												   DateTime? dataInicial,
												   DateTime? dataFinal,

														   long? IDTalhaoFisico,

												   DateTime? PrevisaoColheita,
												   DateTime? DataHoraUltimaAtualizacao)
		{
			// A next id of 0 means the local sequence could not supply one, and the user is asked
			// to synchronize before saving.
			var idPlantioColheita = DralaTra.getInstance().getNextID("PLANTIOCOLHEITA");

			if (idPlantioColheita.Equals(0))
			{
				throw new Exception("Não foi possível inserir o registro. Realize uma sincronização.");
			}

			// The placeholders are positional, so each ? takes the next array element. Moving a
			// column in the list without moving its value would shift every later value into the
			// wrong column. TIPO receives the enum cast to decimal.
			Insert(
			   @"INSERT 
                       INTO PLANTIOCOLHEITA (IDPLANTIOCOLHEITA, 
                                             IDSAFRA, 
                                             IDVINCULOIMOBILIARIO, 
                                             IDTALHAO, 
                                             IDATENDIMENTO, 
                                             TIPO, 
                                             AREA, 
                                             IDUNIDADEDEMEDIDAAREA, 
                                             IDUNIDADEDEMEDIDAPROD, 
                                             OBSERVACAO, 
                                             IDVARIEDADE, 
                                             IDNIVELTECNOLOGICO, 
                                             PRODUTIVIDADEPREVISTA, 
                                             POTENCIALDECOMPRA,
                                             IDTIPODEPLANTIO,
                                             DATAINICIAL,
                                             DATAFINAL,
                                             IDTALHAOFISICO,
                                             PREVISAOCOLHEITA,
                                             DATAHORAULTIMAATUALIZACAO) 
                     VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)",
			   new object[] {
			   idPlantioColheita,
			   idSafra,
			   idVinculoImobiliario,
			   idPlanoPlantio,
			   idAtendimento,
			   (decimal)TipoPlantioColheita.Plantio,
			   areaPlantio,
			   idUmArea,
			   idUmProd,
			   observacao,
			   idVariedade,
			   idNivelTecnologico,
			   produtividadePrevista,
			   potencialCompra,
			   idTipoDePlantio,
			   dataInicial,
			   dataFinal,
			   IDTalhaoFisico,
			   PrevisaoColheita,
			   DataHoraUltimaAtualizacao }
			   , true, true);

			// The id drawn from the sequence is returned unchanged, so the caller can pass it
			// later to updatePlantio or deletePlantio.
			return idPlantioColheita;
		}
		/// <summary>
		/// TIPO is not in the SET list, so an update never turns a planting into a harvest. As on
		/// insert, idPlanoPlantio is written to IDTALHAO.
		/// </summary>
		public void updatePlantio(
												   long idPlantio,
												   decimal areaPlantio,
												   long idUmArea,
												   long idUmProd,
												   long idSafra,
												   long? idVinculoImobiliario,
												   long? idPlanoPlantio,
												   long? idVariedade,
												   string observacao,
												   long? idNivelTecnologico,
												   decimal? produtividadePrevista,
												   decimal? potencialCompra,
												   long? idTipoDePlantio,
												   DateTime? dataInicial,
												   DateTime? dataFinal,

														   long? IDTalhaoFisico,

												   long idAtendimento,
												   DateTime? PrevisaoColheita,
												   DateTime? DataHoraUltimaAtualizacao)
		{
			// idPlantio goes last because it fills the WHERE placeholder after the eighteen SET
			// values. The affected-row count from Execute is not returned, so the caller cannot
			// tell whether a row existed for idPlantio.
			Execute(
								   @"UPDATE PLANTIOCOLHEITA 
                        SET IDSAFRA = ?, 
                            IDVINCULOIMOBILIARIO = ?, 
                            IDTALHAO = ?, 
                            AREA = ?, 
                            IDUNIDADEDEMEDIDAAREA = ?, 
                            IDUNIDADEDEMEDIDAPROD = ?, 
                            OBSERVACAO = ?, 
                            IDVARIEDADE = ?, 
                            IDNIVELTECNOLOGICO = ?, 
                            PRODUTIVIDADEPREVISTA = ?, 
                            POTENCIALDECOMPRA = ?,
                            IDTIPODEPLANTIO = ?,
                            DATAINICIAL = ?,
                            DATAFINAL = ?,
                            IDTALHAOFISICO = ?,
                            IDATENDIMENTO = ?,
                            PREVISAOCOLHEITA = ?,
                            DATAHORAULTIMAATUALIZACAO = ?
                      WHERE IDPLANTIOCOLHEITA = ?", new object[] { idSafra,
							   idVinculoImobiliario,
							   idPlanoPlantio,
							   areaPlantio,
							   idUmArea,
							   idUmProd,
							   observacao,
							   idVariedade,
							   idNivelTecnologico,
							   produtividadePrevista,
							   potencialCompra,
							   idTipoDePlantio,
							   dataInicial,
							   dataFinal,
							   IDTalhaoFisico,
							   idAtendimento,
							   PrevisaoColheita,
							   DataHoraUltimaAtualizacao,
							   idPlantio }
												  , true);
		}

		/// <summary>
		/// The overloads below send "" as the season description and null for unused ids, and both
		/// mean "do not filter on this". The idPlanoPlantio overloads pass a null partner to the
		/// central method, which then reads the records of the current visit's partner.
		/// </summary>
		public decimal findAreaCultivavelUtilizada(TipoPlantioColheita Tipo, long idSafra, long idParceiro, long? idPlantioColheita)
		{
			// Example: season 12, partner 40 and record 7 reach the central method as idSafra 12,
			// descSafra "", no property and no plan. Only season, partner and record then shape
			// the sum.
			return findAreaCultivavelUtilizada(Tipo, idSafra, "", idParceiro, null, null, idPlantioColheita);
		}
		/// <summary>
		/// Filters the season by its description only. A null idSafra skips the id test in both
		/// branches.
		/// </summary>
		public decimal findAreaCultivavelUtilizada(TipoPlantioColheita Tipo, string safra, long idParceiro, long? idPlantioColheita)
		{
			return findAreaCultivavelUtilizada(Tipo, null, safra, idParceiro, null, null, idPlantioColheita);
		}
		/// <summary>
		/// Adds a property filter. A -1 here is turned into "every property" by the central method.
		/// </summary>
		public decimal findAreaCultivavelUtilizada(TipoPlantioColheita Tipo, long idSafra, long idParceiro, long? idPlantioColheita, long idPropriedade)
		{
			return findAreaCultivavelUtilizada(Tipo, idSafra, "", idParceiro, idPropriedade, null, idPlantioColheita);
		}
		/// <summary>
		/// Description-based twin of the property overload above. The description is compared on
		/// its first five characters.
		/// </summary>
		public decimal findAreaCultivavelUtilizada(TipoPlantioColheita Tipo, string Safra, long idParceiro, long? idPlantioColheita, long idPropriedade)
		{
			return findAreaCultivavelUtilizada(Tipo, null, Safra, idParceiro, idPropriedade, null, idPlantioColheita);
		}
		/// <summary>
		/// No record id is passed. Plantings therefore have nothing excluded, and harvests are not
		/// narrowed to one record.
		/// </summary>
		public decimal findAreaCultivavelUtilizada(TipoPlantioColheita Tipo, long idPlanoPlantio)
		{
			return findAreaCultivavelUtilizada(Tipo, null, "", null, null, idPlanoPlantio, null);
		}
		/// <summary>
		/// With a planting record id, that planting is left out of the total, so an edited record
		/// is not counted twice.
		/// </summary>
		public decimal findAreaCultivavelUtilizada(TipoPlantioColheita Tipo, long idPlanoPlantio, long? idPlantioColheita)
		{
			return findAreaCultivavelUtilizada(Tipo, null, "", null, null, idPlanoPlantio, idPlantioColheita);
		}
		/// <summary>
		/// Central sum of area already taken by plantings or harvests of one partner. A -1 for
		/// property, plan or record means "no filter", the same as null. An empty descSafra or a
		/// null/-1 idSafra also leaves the season unfiltered. The two branches treat
		/// idPlantioColheita in opposite ways: harvests are restricted to that record, while
		/// plantings exclude it so the record being edited is not counted against itself.
		/// </summary>
		public decimal findAreaCultivavelUtilizada(TipoPlantioColheita Tipo, long? idSafra, string descSafra, long? idParceiro, long? idPropriedade = null, long? idPlanoCultivo = null, long? idPlantioColheita = null, long? IdTalhaoFisicoPlanoCultivo = null)
		{
			// Para os casos onde a propriedade está desmarcada
			if (idPropriedade == -1)
			{
				// From here on, a null property means every property in both branches.
				idPropriedade = null;
			}
			// Normalized like the property because both branches test the plan with HasValue, and
			// -1 would otherwise be compared with real plan ids.
			if (idPlanoCultivo == -1)
			{
				idPlanoCultivo = null;
			}
			// Left as -1, the harvest branch would match only a record whose id is -1. The
			// planting branch would still drop every record with no idPlantio.
			if (idPlantioColheita == -1)
			{
				idPlantioColheita = null;
			}
			if (IdTalhaoFisicoPlanoCultivo == -1)
			{
				IdTalhaoFisicoPlanoCultivo = -1;
			}


			// Starts at zero, so an empty list or a filter that matches nothing returns 0.
			decimal areaCultivavelUtilizada = 0;

			// Tipo picks which list is used and how the record id is applied. Any value other than
			// Colheita falls into the planting branch.
			if (Tipo == TipoPlantioColheita.Colheita)
			{
				// The harvest list is loaded once and then reused for the rest of the visit, so
				// harvests saved after that first load are not seen here until the list is
				// cleared.
				if (RegraAtendimento.atendimento.listColheita == null)
				{
					// A null partner falls back to the current visit's partner. The second
					// argument is null, so the query applies no property filter and the cached
					// list holds every visible harvest of that partner. Property filtering is then
					// done in memory.
					RegraAtendimento.atendimento.listColheita = findColheitaDoParceiro(idParceiro ?? RegraAtendimento.atendimento.idParceiro, null);
				}
				// Harvests are filtered from the list cached on the current visit. An empty or
				// null safra_descricao always passes the season test. Otherwise the first five
				// characters are compared with descSafra as given, so a descSafra of any other
				// length never matches, and a non-empty description shorter than five characters
				// makes Substring throw.
				areaCultivavelUtilizada = RegraAtendimento.atendimento.listColheita
					.Where(pc =>
						pc.excluido == false
						&& pc.idSafra == (idSafra.HasValue && idSafra != -1 ? idSafra : pc.idSafra)
						&& (string.IsNullOrEmpty(pc.safra_descricao) || pc.safra_descricao.Substring(0, 5) == (!string.IsNullOrEmpty(descSafra) ? descSafra : pc.safra_descricao.Substring(0, 5)))
						&& (!idPropriedade.HasValue || pc.idPropriedade == idPropriedade)
						&& (!idPlanoCultivo.HasValue || pc.idPlanoCultivo == idPlanoCultivo)
						&& (!idPlantioColheita.HasValue || pc.idColheita == idPlantioColheita))
					.Sum(c => (decimal)c.area);
			}
			else
			{
				// Unlike the harvest branch, the planting list is reloaded from the database on
				// every call and replaces the one held by the visit.
				RegraAtendimento.atendimento.listPlantio = findPlantioDoParceiro(idParceiro ?? RegraAtendimento.atendimento.idParceiro, null);
				// Example: plantings of 10, 5 and 3 in the same season, with idPlantioColheita
				// pointing at the 3 one, give 15. Here descSafra is also cut to five characters,
				// so it must be at least that long when given. A record with no idPlantio is left
				// out whenever an id to exclude is passed. The plan filter also accepts a record
				// whose physical plot equals IdTalhaoFisicoPlanoCultivo.
				areaCultivavelUtilizada = RegraAtendimento.atendimento.listPlantio
					.Where(pc =>
						pc.excluido == false
						&& pc.idSafra == (idSafra.HasValue && idSafra != -1 ? idSafra : pc.idSafra)
						&& (string.IsNullOrEmpty(pc.safra_descricao) || pc.safra_descricao.Substring(0, 5) == (!string.IsNullOrEmpty(descSafra) ? descSafra.Substring(0, 5) : pc.safra_descricao.Substring(0, 5)))
						&& (!idPropriedade.HasValue || (pc.idPropriedade.HasValue && pc.idPropriedade == (idPropriedade.HasValue ? idPropriedade : pc.idPropriedade)))
						&& (!idPlanoCultivo.HasValue || (pc.idPlanoCultivo.HasValue && pc.idPlanoCultivo == (idPlanoCultivo.HasValue ? idPlanoCultivo : pc.idPlanoCultivo)) || pc.IDTalhaoFisico == IdTalhaoFisicoPlanoCultivo)
						&& (!idPlantioColheita.HasValue || (idPlantioColheita.HasValue && pc.idPlantio.HasValue && pc.idPlantio != idPlantioColheita.Value)))
					.Sum(c => (decimal)c.area);
			}

			// For a harvest call that names one record, the total is that record's area. It is 0
			// when the record is missing, excluded, or outside the given season, property or plan.
			return areaCultivavelUtilizada;
		}
		#endregion

		#region Consultas
		/// <summary>
		/// Plantings of one visit. COALESCE treats a season with null ATIVO as active. The ORDER BY
		/// clause is passed as a separate argument.
		/// </summary>
		public List<domain.plantio.Plantio> findPlantioPorAtendimento(long idAtendimento)
		{
			// Select takes the SQL, one bound value for the single ?, and the ORDER BY text. The
			// inner joins keep a planting only when its visit and season rows exist. The LEFT JOIN
			// keeps plantings with no link, and their property and local come back null.
			return Select<domain.plantio.Plantio>(@"SELECT PC.IDPLANTIOCOLHEITA, 
		                                                    PC.AREA, 
		                                                    PC.OBSERVACAO, 
		                                                    PC.DATAINICIAL,
		                                                    PC.DATAFINAL,
		                                                    PC.IDUNIDADEDEMEDIDAPROD,
		                                                    PC.IDUNIDADEDEMEDIDAAREA,
		                                                    PC.IDTALHAO,
		                                                    PC.IDATENDIMENTO,
		                                                    PC.IDSAFRA,
		                                                    VI.IDPROPRIEDADE AS IDPROPRIEDADE,
		                                                    VI.IDVINCULOIMOBILIARIO,
		                                                    VI.IDLOCAL,
                                                            PC.IDATENDIMENTO
	                                                FROM PLANTIOCOLHEITA PC 
	                                            INNER JOIN ATENDIMENTO A USING (IDATENDIMENTO) 
	                                            INNER JOIN SAFRA S USING (IDSAFRA) 	
                                                LEFT JOIN VINCULOIMOBILIARIO VI USING (IDVINCULOIMOBILIARIO)
	                                                WHERE TIPO = 1 
	                                                    AND COALESCE(S.ATIVO, 1) = 1
	                                                    AND PC.IDATENDIMENTO = ? ", idAtendimento,
																  " ORDER BY A.DATACADASTRO DESC ");
		}
		/// <summary>
		/// The complement join can return more than one row per record, and the first row is used.
		/// The result is null when the id is missing, is a harvest, or belongs to an inactive
		/// season.
		/// </summary>
		public domain.plantio.Plantio findPlantio(long idPlantio)
		{
			// Descriptions of season, property, plot, partner, variety, technology level, planting
			// type and units are resolved by joins in the same query. TALHAO_DESC is the physical
			// plot reached through the plan talhão, not through PC.IDTALHAOFISICO. PARCEIRO_NOME
			// is the owner of the link's local. Because || gives null when either side is null,
			// PROPRIEDADE_DESC is null when the link has no property or local.
			return Select<domain.plantio.Plantio>(@"SELECT PC.IDPLANTIOCOLHEITA, 
		                                                    PC.AREA, 
		                                                    PC.OBSERVACAO, 
		                                                    PC.DATAINICIAL,
		                                                    PC.DATAFINAL,
		                                                    PC.IDUNIDADEDEMEDIDAPROD,
		                                                    PC.IDUNIDADEDEMEDIDAAREA,
		                                                    PC.IDTALHAO,
		                                                    PC.IDATENDIMENTO,
		                                                    PC.IDSAFRA,
		                                                    VI.IDPROPRIEDADE AS IDPROPRIEDADE,
		                                                    VI.IDVINCULOIMOBILIARIO,
		                                                    VI.IDLOCAL,      
		                                                    S.DESCRICAO AS SAFRA_DESC,
		                                                    P.DESCRICAO ||' - '|| LO.DESCRICAO AS PROPRIEDADE_DESC,
		                                                    TF.NOME AS TALHAO_DESC,
		                                                    PAR.NOME AS PARCEIRO_NOME,
		                                                    PC.PRODUTIVIDADEPREVISTA,
		                                                    PC.POTENCIALDECOMPRA,
		                                                    PC.IDVARIEDADE,
		                                                    PRODUTO.DESCRICAO AS VARIEDADE_DESC,
		                                                    PC.IDNIVELTECNOLOGICO,
		                                                    N.DESCRICAO AS NIVELTECNOLOGICO_DESC,
		                                                    PC.IDTIPODEPLANTIO,
		                                                    TP.DESCRICAO AS TIPODEPLANTIO,
		                                                    PRODUTO.DESCRICAO AS VARIEDADE,
		                                                    PC.IDTALHAOFISICO,
		                                                    PCC.IDPLANTIOCOLHEITACOMPLEMENTO,
		                                                    UNMP.SIGLA AS UNIDADEMEDIDAPRODUCAO_DESC,
		                                                    UNMA.SIGLA AS UNIDADEMEDIDAAREA_DESC,
                                                            PAR.IDPARCEIRO,
                                                            PC.PREVISAOCOLHEITA,
                                                            PC.DATAHORAULTIMAATUALIZACAO
	                                                FROM PLANTIOCOLHEITA PC 
	                                            INNER JOIN ATENDIMENTO A USING (IDATENDIMENTO) 
	                                            INNER JOIN SAFRA S USING (IDSAFRA) 
	                                            LEFT JOIN NIVELTECNOLOGICO N USING (IDNIVELTECNOLOGICO)
                                                LEFT JOIN VARIEDADE VR ON VR.IDVARIEDADE = PC.IDVARIEDADE
	                                            LEFT JOIN PRODUTO ON PRODUTO.IDPRODUTO = VR.IDPRODUTO
	                                            LEFT JOIN TIPODEPLANTIO TP USING (IDTIPODEPLANTIO)
	                                            LEFT JOIN VINCULOIMOBILIARIO VI USING (IDVINCULOIMOBILIARIO)
	                                            LEFT JOIN LOCAL LO ON LO.IDLOCAL = VI.IDLOCAL 
	                                            LEFT JOIN PROPRIEDADE P ON P.IDPROPRIEDADE = VI.IDPROPRIEDADE  
	                                            LEFT JOIN TALHAO T USING (IDTALHAO) 
	                                            LEFT JOIN TALHAOFISICO TF ON TF.IDTALHAOFISICO = T.IDTALHAOFISICO
	                                            LEFT JOIN PARCEIRO PAR ON PAR.IDPARCEIRO = LO.IDPARCEIRO
	                                            LEFT JOIN PLANTIOCOLHEITACOMPLEMENTO PCC ON PC.IDPLANTIOCOLHEITA = PCC.IDPLANTIOCOLHEITA
	                                            LEFT JOIN UNIDADEDEMEDIDA UNMP ON PC.IDUNIDADEDEMEDIDAPROD = UNMP.IDUNIDADEDEMEDIDA
	                                            LEFT JOIN UNIDADEDEMEDIDA UNMA ON PC.IDUNIDADEDEMEDIDAAREA = UNMA.IDUNIDADEDEMEDIDA
	                                                WHERE TIPO = 1 
	                                                    AND COALESCE(S.ATIVO, 1) = 1
	                                                    AND PC.IDPLANTIOCOLHEITA = ? ", idPlantio,
																  " ORDER BY A.DATACADASTRO DESC ").FirstOrDefault();
		}
		/// <summary>
		/// Same shape as the visit's planting list, but TIPO 0 selects harvests. They are mapped to
		/// Plantio.
		/// </summary>
		public List<Plantio> findColheitaPorAtendimento(long idAtendimento)
		{
			// As in the planting list, a harvest is listed only when its visit and season rows
			// both exist. Harvests with no link still appear, with null property and local.
			return Select<domain.plantio.Plantio>(@"SELECT PC.IDPLANTIOCOLHEITA, 
		                                                    PC.AREA, 
		                                                    PC.OBSERVACAO, 
		                                                    PC.DATAINICIAL,
		                                                    PC.DATAFINAL,
		                                                    PC.IDUNIDADEDEMEDIDAPROD,
		                                                    PC.IDUNIDADEDEMEDIDAAREA,
		                                                    PC.IDTALHAO,
		                                                    PC.IDATENDIMENTO,
		                                                    PC.IDSAFRA,
		                                                    VI.IDPROPRIEDADE AS IDPROPRIEDADE,
		                                                    VI.IDVINCULOIMOBILIARIO,
		                                                    VI.IDLOCAL,
                                                            PC.IDATENDIMENTO
	                                                FROM PLANTIOCOLHEITA PC 
	                                            INNER JOIN ATENDIMENTO A USING (IDATENDIMENTO) 
	                                            INNER JOIN SAFRA S USING (IDSAFRA) 	    
                                                LEFT JOIN VINCULOIMOBILIARIO VI USING (IDVINCULOIMOBILIARIO)
	                                                WHERE TIPO = 0 
	                                                    AND COALESCE(S.ATIVO, 1) = 1
	                                                    AND PC.IDATENDIMENTO = ? ", idAtendimento,
																  " ORDER BY A.DATACADASTRO DESC ");
		}
		/// <summary>
		/// Harvest detail. The complement and activity-flow joins can multiply rows, and
		/// FirstOrDefault keeps one of them. The result is null when nothing matches.
		/// </summary>
		public Colheita findColheita(long idColheita)
		{
			// Unlike the planting detail, the property comes from the record's own IDPROPRIEDADE
			// column. TALHAO_DESC is the plan talhão's name and TALHAOFISICO_DESC is the name of
			// the record's own physical plot. AREAACOLHER, PRODUTIVIDADEAREAACOLHER,
			// ENTREGAAREAACOLHER and PRODUTIVIDADECOLHEITA are the harvest columns that
			// Salvar(Colheita) writes.
			return Select<domain.colheita.Colheita>(@"SELECT PC.IDPLANTIOCOLHEITA, 
                                                           PC.AREA, 
                                                           PC.OBSERVACAO, 
	                                                       PC.DATAINICIAL,
	                                                       PC.DATAFINAL,
	                                                       PC.IDUNIDADEDEMEDIDAPROD,
	                                                       UNPROD.SIGLA AS UNIDADEMEDIDAPRODUCAO_DESC,
	                                                       PC.IDUNIDADEDEMEDIDAAREA,
	                                                       UNAREA.SIGLA AS UNIDADEMEDIDAAREA_DESC,
	                                                       PC.IDTALHAO,
	                                                       PC.IDATENDIMENTO,
	                                                       PC.IDSAFRA,
                                                           PC.IDVARIEDADE,
                                                           PC.IDTALHAOFISICO,
	                                                       PC.IDPROPRIEDADE,
                                                           VI.IDVINCULOIMOBILIARIO,
                                                           VI.IDLOCAL,     
                                                           P.DESCRICAO ||' - '|| LO.DESCRICAO AS PROPRIEDADE_DESC,
                                                           S.DESCRICAO AS SAFRA_DESC,
                                                           T.NOME AS TALHAO_DESC,
                                                           TF.NOME AS TALHAOFISICO_DESC,
                                                           PRODUTO.DESCRICAO AS VARIEDADE_DESC,
                                                           PAR.NOME AS PARCEIRO_NOME,
	                                                       PC.PRODUCAO,
                                                           PCC.IDPLANTIOCOLHEITACOMPLEMENTO,
                                                           FLUXO.IDFLUXODEATIVIDADEACOMPANHAMENTO,
                                                           PC.AREAACOLHER,
                                                           PC.PRODUTIVIDADEAREAACOLHER,
                                                           PC.ENTREGAAREAACOLHER,
                                                            PC.PRODUTIVIDADECOLHEITA                                                     
                                                     FROM PLANTIOCOLHEITA PC 
                                                LEFT JOIN UNIDADEDEMEDIDA UNPROD ON UNPROD.IDUNIDADEDEMEDIDA = PC.IDUNIDADEDEMEDIDAPROD
                                                LEFT JOIN UNIDADEDEMEDIDA UNAREA ON UNAREA.IDUNIDADEDEMEDIDA = PC.IDUNIDADEDEMEDIDAAREA
                                                INNER JOIN ATENDIMENTO A USING (IDATENDIMENTO) 
                                                INNER JOIN SAFRA S USING (IDSAFRA) 
                                                 LEFT JOIN VINCULOIMOBILIARIO VI USING (IDVINCULOIMOBILIARIO)
                                                 LEFT JOIN LOCAL LO ON LO.IDLOCAL = VI.IDLOCAL 
                                                 LEFT JOIN PROPRIEDADE P ON P.IDPROPRIEDADE = VI.IDPROPRIEDADE  
                                                 LEFT JOIN TALHAO T USING (IDTALHAO) 
                                                 LEFT JOIN TALHAOFISICO TF  ON TF.IDTALHAOFISICO = PC.IDTALHAOFISICO
                                                 LEFT JOIN PARCEIRO PAR USING (IDPARCEIRO)
                                                 LEFT JOIN PLANTIOCOLHEITACOMPLEMENTO PCC ON PC.IDPLANTIOCOLHEITA = PCC.IDPLANTIOCOLHEITA
                                                 LEFT JOIN VARIEDADE VR ON VR.IDVARIEDADE = PC.IDVARIEDADE
                                                 LEFT JOIN PRODUTO ON PRODUTO.IDPRODUTO = VR.IDPRODUTO
                                                 LEFT JOIN FLUXODEATIVIDADEACOMPANHAMENTOCOLHEITA FLUXO ON PC.IDPLANTIOCOLHEITA = FLUXO.IDCOLHEITA

                                                     WHERE TIPO = 0 
                                                       AND COALESCE(S.ATIVO, 1) = 1
                                                       AND PC.IDPLANTIOCOLHEITA = ? ", idColheita,
														  " ORDER BY A.DATACADASTRO DESC ").FirstOrDefault();
		}
		/// <summary>
		/// Lists the plantings the current user may see for a partner, newest visit first, and is
		/// the source that the planting branch of findAreaCultivavelUtilizada reloads. Three
		/// filters narrow the rows: the partner or partners whose superior it is, the user's locals
		/// from the supervisor template, and either the configured visibility condition or the
		/// user's own visits. idPropriedade adds a bound property filter.
		/// </summary>
		public List<Plantio> findPlantioDoParceiro(long idParceiro, long? idPropriedade = null)
		{
			// The supervisor fragment is used inside IN (...), so it must expand to a list or a
			// subquery of local ids once @IDUSUARIO is substituted.
			string localPorUsuario = SP_LOCALPORUSUARIO.Replace("@IDUSUARIO", MobileContext.Instance.getIdUsuario().ToString());

			// Starts with the one value for the base query's single ?. The Format call below reads
			// p[0] before any rebuild, so the partner written as text and the partner bound always
			// agree.
			object[] p = new object[] { idParceiro };

			// The three expressions name columns through this query's aliases: A for the visit and
			// VI for the link. Any condition that comes back therefore refers to them and can be
			// appended to the WHERE as it is.
			var condTRR = ConfiguracaoRepository.Instance.GetFiltroSqlVisualizacaDeDados("VISUALIZACAODADOS_ASSISTENCIATECNICA"
																			, "A.IDUSUARIO"
																			, "A.IDPARCEIRO"
																			, "VI.IDLOCAL");

			// The partner id is both bound to "?" through p and written as text into {0}. This
			// covers the partner itself and any partner whose superior it is. Records with no
			// property link are kept whatever the user's locals are.
			string sql = string.Format(@"SELECT PC.IDPLANTIOCOLHEITA,
                                                               PC.AREA, 
                                                               PC.OBSERVACAO, 
	                                                           PC.DATAINICIAL,
	                                                           PC.DATAFINAL,
	                                                           PC.IDUNIDADEDEMEDIDAPROD,
	                                                           PC.IDUNIDADEDEMEDIDAAREA,
	                                                           PC.IDTALHAO AS IDTALHAO,
	                                                           PC.IDATENDIMENTO AS IDATENDIMENTO,
	                                                           PC.IDSAFRA AS IDSAFRA,
	                                                           VI.IDPROPRIEDADE,
                                                               VI.IDVINCULOIMOBILIARIO,
                                                               VI.IDLOCAL,     
                                                               P.DESCRICAO ||' - '|| LO.DESCRICAO AS PROPRIEDADE_DESC,
                                                               S.DESCRICAO AS SAFRA_DESC,
                                                               TF.NOME AS TALHAO_DESC,
                                                               TF.IDTALHAOFISICO AS IDTALHAOFISICOPLANOCULTIVO,
                                                               TALHAOFISICO.IDTALHAOFISICO,
                                                               PAR.NOME AS PARCEIRO_NOME,
	                                                           PC.PRODUTIVIDADEPREVISTA,
	                                                           PC.POTENCIALDECOMPRA,
	                                                           PC.IDVARIEDADE,
	                                                           PRODUTO.DESCRICAO AS VARIEDADE_DESC,
	                                                           PC.IDNIVELTECNOLOGICO,
	                                                           N.DESCRICAO AS NIVELTECNOLOGICO_DESC,
	                                                           PC.IDTIPODEPLANTIO,
	                                                           TP.DESCRICAO AS TIPODEPLANTIO,
                                                               UNIPROD.SIGLA AS UNIDADEMEDIDAPRODUCAO_DESC,
                                                               UNIAREA.SIGLA AS UNIDADEMEDIDAAREA_DESC,
                                                               A.IDPARCEIRO AS IDPARCEIRO,
                                                               PRODUTO.DESCRICAO AS VARIEDADE, 
                                                               PC.PREVISAOCOLHEITA
                                                          FROM PLANTIOCOLHEITA PC 
                                                         INNER JOIN ATENDIMENTO A USING (IDATENDIMENTO) 
                                                         INNER JOIN SAFRA S USING (IDSAFRA) 
                                                          LEFT JOIN NIVELTECNOLOGICO N USING (IDNIVELTECNOLOGICO)
                                                          LEFT JOIN VARIEDADE VR ON VR.IDVARIEDADE = PC.IDVARIEDADE
                                                          LEFT JOIN PRODUTO ON PRODUTO.IDPRODUTO = VR.IDPRODUTO
                                                          LEFT JOIN TIPODEPLANTIO TP USING (IDTIPODEPLANTIO)
                                                          LEFT JOIN VINCULOIMOBILIARIO VI USING (IDVINCULOIMOBILIARIO)
                                                          LEFT JOIN LOCAL LO ON LO.IDLOCAL = VI.IDLOCAL 
                                                          LEFT JOIN PROPRIEDADE P ON P.IDPROPRIEDADE = VI.IDPROPRIEDADE 
                                                          LEFT JOIN TALHAO T ON T.IDTALHAO = PC.IDTALHAO 
                                                          LEFT JOIN TALHAOFISICO TF ON T.IDTALHAOFISICO = TF.IDTALHAOFISICO 
                                                          LEFT JOIN TALHAOFISICO ON TALHAOFISICO.IDTALHAOFISICO = PC.IDTALHAOFISICO
                                                          LEFT JOIN PARCEIRO PAR USING (IDPARCEIRO)
					                                      LEFT JOIN UNIDADEDEMEDIDA UNIPROD ON UNIPROD.IDUNIDADEDEMEDIDA = PC.IDUNIDADEDEMEDIDAPROD
					                                      LEFT JOIN UNIDADEDEMEDIDA UNIAREA ON UNIAREA.IDUNIDADEDEMEDIDA = PC.IDUNIDADEDEMEDIDAAREA
                                                         WHERE TIPO = 1 
                                                           AND COALESCE(S.ATIVO, 1) = 1
                                                           AND(A.IDPARCEIRO = ? OR PAR.IDPARCEIROSUPERIOR = {0})
                                                           AND  (VI.IDLOCAL IN ({1}) OR VI.IDPROPRIEDADE IS NULL) ", p[0], localPorUsuario);

			// p is rebuilt so the bound values follow the order of the "?" placeholders in the
			// final SQL.
			if (idPropriedade.HasValue)
			{
				// P is the property reached through the link. Records with no link, which the base
				// query kept through VI.IDPROPRIEDADE IS NULL, fail this test and drop out once a
				// property is required.
				sql += " AND P.IDPROPRIEDADE = ? ";
				p = new object[] { idParceiro, idPropriedade.Value };
			}

			// "DESATIVADO" means the data-visibility rule is off, and then only records of visits
			// made by the current user are listed. Any other value is treated as an SQL condition
			// and appended as is.
			if (condTRR == "DESATIVADO")
			{
				// The user id is concatenated as a number rather than bound, so p keeps the same
				// length and order as the placeholders.
				sql = sql + " AND A.IDUSUARIO =  " + MobileContext.Instance.getIdUsuario() + "  ";
			}
			else
			{
				// The text is prefixed only with AND, so whatever the configuration returns must
				// be a complete boolean expression over the aliases given above.
				sql += string.Format(" AND {0}", condTRR);
			}

			// The ORDER BY is passed separately and comes after every appended condition, so those
			// conditions stay inside the WHERE clause.
			return Select<domain.plantio.Plantio>(sql, p, " ORDER BY A.DATACADASTRO DESC ");
		}
		/// <summary>
		/// Same visibility rules as the planting list, but only visits of the partner itself are
		/// taken, not those of subordinate partners.
		/// </summary>
		public List<Colheita> findColheitaDoParceiro(long idParceiro, long? idPropriedade = null)
		{
			// Bound values follow the same pattern as the planting list: the partner first, then
			// the property when one is given.
			object[] p = new object[] { idParceiro };
			// Starts empty and is replaced below by the full query text, to which the optional
			// conditions are then appended.
			string groupByIsValid = "";
			var condTRR = ConfiguracaoRepository.Instance.GetFiltroSqlVisualizacaDeDados("VISUALIZACAODADOS_ASSISTENCIATECNICA",
																		"A.IDUSUARIO"
																		, "A.IDPARCEIRO"
																		, "VI.IDLOCAL");

			// Put in at call time, so the fragment always carries the id of the user logged in at
			// that moment.
			string localPorUsuario = SP_LOCALPORUSUARIO.Replace("@IDUSUARIO", MobileContext.Instance.getIdUsuario().ToString());
			// The local fragment is concatenated straight into the text, so this query needs no
			// Format placeholders. The partner test has only a bound ?, with no superior-partner
			// branch. PRODUCAO and the visit's partner are part of the column list.
			groupByIsValid = @"SELECT PC.IDPLANTIOCOLHEITA, 
                                                                 PC.AREA, 
                                                                 PC.OBSERVACAO, 
	                                                             PC.DATAINICIAL,
	                                                             PC.DATAFINAL,
	                                                             PC.IDUNIDADEDEMEDIDAPROD,
	                                                             PC.IDUNIDADEDEMEDIDAAREA,
	                                                             PC.IDTALHAO AS IDTALHAO,
	                                                             PC.IDATENDIMENTO AS IDATENDIMENTO,
	                                                             PC.IDSAFRA AS IDSAFRA,
	                                                             VI.IDPROPRIEDADE AS IDPROPRIEDADE,
                                                                 VI.IDVINCULOIMOBILIARIO,
                                                                 VI.IDLOCAL,     
                                                                 P.DESCRICAO ||' - '|| LO.DESCRICAO AS PROPRIEDADE_DESC,
                                                                 S.DESCRICAO AS SAFRA_DESC,
                                                                 TF.NOME AS TALHAO_DESC,
                                                                 PAR.NOME AS PARCEIRO_NOME,
	                                                             PC.PRODUCAO,
                                                                 UNIPROD.SIGLA AS UNIDADEMEDIDAPRODUCAO_DESC,
                                                                 UNIAREA.SIGLA AS UNIDADEMEDIDAAREA_DESC,
                                                                 A.IDPARCEIRO AS IDPARCEIRO
                                                            FROM PLANTIOCOLHEITA PC 
                                                           INNER JOIN ATENDIMENTO A USING (IDATENDIMENTO) 
                                                           INNER JOIN SAFRA S USING (IDSAFRA) 
                                                            LEFT JOIN VINCULOIMOBILIARIO VI USING (IDVINCULOIMOBILIARIO)
                                                            LEFT JOIN LOCAL LO ON LO.IDLOCAL = VI.IDLOCAL 
                                                            LEFT JOIN PROPRIEDADE P ON P.IDPROPRIEDADE = VI.IDPROPRIEDADE 
                                                            LEFT JOIN TALHAO T USING (IDTALHAO) 
                                                            LEFT JOIN TALHAOFISICO TF USING (IDTALHAOFISICO) 
                                                            LEFT JOIN PARCEIRO PAR USING (IDPARCEIRO)
					                                        LEFT JOIN UNIDADEDEMEDIDA UNIPROD ON UNIPROD.IDUNIDADEDEMEDIDA = PC.IDUNIDADEDEMEDIDAPROD
					                                        LEFT JOIN UNIDADEDEMEDIDA UNIAREA ON UNIAREA.IDUNIDADEDEMEDIDA = PC.IDUNIDADEDEMEDIDAAREA
                                                           WHERE TIPO = 0 
                                                             AND COALESCE(S.ATIVO, 1) = 1
                                                             AND A.IDPARCEIRO = ?
                                                             AND  (VI.IDLOCAL IN (" + localPorUsuario + @") OR VI.IDPROPRIEDADE IS NULL) 
                                               ";

			if (idPropriedade.HasValue)
			{
				// Same rule as in the planting list: once a property is required, harvests with no
				// link drop out because P is null for them.
				groupByIsValid += " AND P.IDPROPRIEDADE = ? ";
				p = new object[] { idParceiro, idPropriedade.Value };
			}

			if (condTRR == "DESATIVADO")
			{
				groupByIsValid = groupByIsValid + " AND A.IDUSUARIO =  " + MobileContext.Instance.getIdUsuario() + "  ";
			}
			else
			{
				groupByIsValid += string.Format(" AND {0}", condTRR);
			}
			// Rows map to Colheita. This is the list that findAreaCultivavelUtilizada stores on
			// the current visit for harvest sums, so its visibility filters also bound those sums.
			return Select<domain.colheita.Colheita>(groupByIsValid, p, " ORDER BY A.DATACADASTRO DESC ");
		}
		#endregion
		#region IRepository
		/// <summary>
		/// Only the Colheita and Plantio overloads persist. The base entity has no save path.
		/// </summary>
		public bool Salvar(PlantioColheita entity)
		{
			throw new NotSupportedException();
		}
		/// <summary>
		/// Only novo == true inserts. Null or false updates the existing row by idColheita. On
		/// insert a caller-given id is kept unless it is null or 0. TIPO, season, plan talhão and
		/// property are written only on insert, and the update leaves them as they are. A null
		/// ColheitaMultipla is stored as 0. The casts to PlantioColheita require Colheita to be
		/// one.
		/// </summary>
		public bool Salvar(Colheita entity, bool? novo = null)
		{
			if (novo == true)
			{
				// GetValueOrDefault turns null into 0, so a null id and an id of 0 both draw a
				// fresh id from the shared sequence. No zero check follows here, while
				// insertPlantio has one.
				if (entity.idColheita.GetValueOrDefault() == 0)
					entity.idColheita = DralaTra.getInstance().getNextID("PLANTIOCOLHEITA");

				// entity.tipo is written as given, so the caller must set it to the harvest code.
				// IDTALHAO receives idPlanoCultivo. Twenty-two placeholders match twenty-two
				// values, and the method reports success when Insert returns a positive value.
				return Insert(@"INSERT INTO PLANTIOCOLHEITA (IDPLANTIOCOLHEITA, 
                                                             TIPO, 
                                                             AREA, 
                                                             OBSERVACAO, 
                                                             DATAINICIAL, 
                                                             DATAFINAL, 
                                                             IDUNIDADEDEMEDIDAPROD, 
                                                             IDUNIDADEDEMEDIDAAREA, 
                                                             IDTALHAO, 
                                                             IDATENDIMENTO, 
                                                             IDSAFRA, 
                                                             IDVINCULOIMOBILIARIO, 
                                                             PRODUCAO,
                                                             IDPROPRIEDADE,
                                                             IDTALHAOFISICO,
                                                             IDVARIEDADE,
                                                             PRODUTIVIDADECOLHEITA,
                                                             COLHEITAMULTIPLA,
                                                             AREAACOLHER,
                                                             ENTREGAAREAACOLHER,
                                                             PRODUTIVIDADEAREAACOLHER,
                                                             IDPARCEIROCONCORRENTE)
    				 VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?,?,?,?)", new object[] { entity.idColheita
										, entity.tipo
										, entity.area
										, entity.observacao
										, entity.dataInicial
										, entity.dataFinal
										, entity.idUnidadeDeMedidaProd
										, entity.idUnidadeDeMedidaArea
										, entity.idPlanoCultivo
										, entity.idAtendimento
										, entity.idSafra
										, entity.idVinculoImobiliario
										, entity.producao
										, entity.idPropriedade
										, entity.IDTalhaoFisico
										, entity.idVariedade
										, entity.ProdutividadeColheita
										, ((int?)entity.ColheitaMultipla).GetValueOrDefault()
										, entity.AreaAColher
										, entity.EntregaAreaAColher
										, entity.ProdutividadeAreaAColher
										, entity.IDParceiroConcorrente }
										, true, true) > 0;
			}

			// The update is keyed on idColheita. An id with no row gives 0 affected rows, and the
			// method returns false. The visit, the physical plot and the competitor partner can
			// all change here, while season and plan talhão stay as stored.
			return Execute(@"UPDATE PLANTIOCOLHEITA 
                                    SET AREA = ?, 
                                        OBSERVACAO = ?, 
                                        DATAINICIAL = ?, 
                                        DATAFINAL = ?,
                                        IDUNIDADEDEMEDIDAPROD = ?, 
                                        IDUNIDADEDEMEDIDAAREA = ?,
                                        IDVINCULOIMOBILIARIO = ?,
                                        PRODUCAO = ?,
                                        IDTALHAOFISICO = ?,
                                        IDVARIEDADE = ?,
                                        IDATENDIMENTO = ?,
                                        PRODUTIVIDADECOLHEITA = ?,
                                        COLHEITAMULTIPLA = ?,
                                        AREAACOLHER = ?,
                                        ENTREGAAREAACOLHER = ?,
                                        PRODUTIVIDADEAREAACOLHER = ?,
                                        IDPARCEIROCONCORRENTE = ?
                                  WHERE IDPLANTIOCOLHEITA = ?", new object[] { entity.area
							  , entity.observacao
							  , entity.dataInicial
							  , entity.dataFinal
							  , entity.idUnidadeDeMedidaProd
							  , entity.idUnidadeDeMedidaArea
							  , entity.idVinculoImobiliario
							  , entity.producao
							  , entity.IDTalhaoFisico
							  , entity.idVariedade
							  , entity.idAtendimento
							  , entity.ProdutividadeColheita
							  , ((int?)entity.ColheitaMultipla).GetValueOrDefault()
							  , entity.AreaAColher
							  , entity.EntregaAreaAColher
							  , entity.ProdutividadeAreaAColher
							  , entity.IDParceiroConcorrente
							  , entity.idColheita }
							  , true) > 0;
		}
		/// <summary>
		/// A null idPlantio means a new record, and its id is always taken from the sequence. The
		/// update changes only area, notes, dates, units, expected yield, purchase potential,
		/// technology level and planting type. Season, link, plan talhão and variety keep their
		/// stored values.
		/// </summary>
		public bool Salvar(Plantio entity)
		{
			// The null test, not a zero test, picks insert over update. An entity whose idPlantio
			// is 0 therefore takes the update path.
			if (entity.idPlantio == null)
			{
				// The drawn id is stored on the entity before the insert runs, so the caller sees
				// it on the entity afterwards.
				entity.idPlantio = DralaTra.getInstance().getNextID("PLANTIOCOLHEITA");

				// IDTALHAO receives idPlanoCultivo, and TIPO comes from entity.tipo as in the
				// harvest overload. Seventeen placeholders match seventeen values. Physical plot,
				// harvest forecast and last-update columns are not written on this path.
				return Insert(@"INSERT INTO PLANTIOCOLHEITA (IDPLANTIOCOLHEITA, 
                                                             TIPO, 
                                                             AREA, 
                                                             OBSERVACAO, 
                                                             DATAINICIAL, 
                                                             DATAFINAL, 
                                                             IDUNIDADEDEMEDIDAPROD, 
                                                             IDUNIDADEDEMEDIDAAREA, 
                                                             IDTALHAO, 
                                                             IDATENDIMENTO, 
                                                             IDSAFRA, 
                                                             IDVINCULOIMOBILIARIO, 
                                                             PRODUTIVIDADEPREVISTA, 
                                                             POTENCIALDECOMPRA, 
                                                             IDVARIEDADE, 
                                                             IDNIVELTECNOLOGICO, 
                                                             IDTIPODEPLANTIO)
    				 VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)", new object[] { entity.idPlantio
										, entity.tipo
										, entity.area
										, entity.observacao
										, entity.dataInicial
										, entity.dataFinal
										, entity.idUnidadeDeMedidaProd
										, entity.idUnidadeDeMedidaArea
										, entity.idPlanoCultivo
										, entity.idAtendimento
										, entity.idSafra
										, entity.idVinculoImobiliario
										, entity.produtividadePrevista
										, entity.potencialCompra
										, entity.idVariedade
										, entity.idNivelTecnologico
										, entity.idTipoPlantio }
										, true, true) > 0;
			}

			// Unlike updatePlantio, this update does not touch IDATENDIMENTO, IDTALHAOFISICO,
			// PREVISAOCOLHEITA or DATAHORAULTIMAATUALIZACAO. It returns false when no row has
			// idPlantio.
			return Execute(@"UPDATE PLANTIOCOLHEITA 
                                    SET AREA = ?, 
                                        OBSERVACAO = ?, 
                                        DATAINICIAL = ?, 
                                        DATAFINAL = ?,
                                        IDUNIDADEDEMEDIDAPROD = ?, 
                                        IDUNIDADEDEMEDIDAAREA = ?, 
                                        PRODUTIVIDADEPREVISTA = ?, 
                                        POTENCIALDECOMPRA = ?,
                                        IDNIVELTECNOLOGICO = ?, 
                                        IDTIPODEPLANTIO = ?
                                  WHERE IDPLANTIOCOLHEITA = ?", new object[] { entity.area
							  , entity.observacao
							  , entity.dataInicial
							  , entity.dataFinal
							  , entity.idUnidadeDeMedidaProd
							  , entity.idUnidadeDeMedidaArea
							  , entity.produtividadePrevista
							  , entity.potencialCompra
							  , entity.idNivelTecnologico
							  , entity.idTipoPlantio
							  , entity.idPlantio }
							  , true) > 0;
		}
		/// <summary>
		/// Generic delete, list and id lookup are not available here. Use deletePlantio,
		/// deleteColheita and the typed finders.
		/// </summary>
		public bool Excluir(long ID)
		{
			throw new NotSupportedException();
		}
		public List<PlantioColheita> Select()
		{
			throw new NotSupportedException();
		}
		public PlantioColheita GetPorID(long ID)
		{
			throw new NotSupportedException();
		}
		#endregion
		/// <summary>
		/// Lists plantings or harvests, chosen by tipo, from the visits of one branch and user,
		/// newest visit first, with joined descriptions. Missing talhão, property, season and
		/// variety ids come back as -1 through COALESCE. DESCRICAOTIPO labels TIPO 1 as PLANTIO and
		/// any other value as COLHEITA.
		/// </summary>
		public List<PlantioColheita> findPlantioDeSafraVigentePorData(
												   long IDPlantioColheita,
												   int tipo,
												   long? IDParceiro,
												   DateTime? DataAtendimento,
												   long idFilial,
												   long idUsuario,
												   long? idAtendimento = null
												  )
		{
			// A null idAtendimento or DataAtendimento skips its test, and -1 skips the record or
			// partner test. A null IDParceiro makes "? = -1" unknown, so no row passes.
			// DataAtendimento must equal DATAINICIO exactly. Branch and user are always required.
			// The object array pairs each optional value twice, in the order of the placeholders.
			return Select<PlantioColheita>(@"SELECT 
					IDPLANTIOCOLHEITA, 
					DATAINICIAL,
					DATAFINAL, 
					ATENDIMENTO.IDATENDIMENTO, 
					ATENDIMENTO.DATAINICIO AS DATAINICIO_ATENDIMENTO,
					(CASE WHEN TIPO = 1 THEN 'PLANTIO' ELSE 'COLHEITA' END) AS DESCRICAOTIPO, 
					TIPO, 
					PLANTIOCOLHEITA.AREA,
					PRODUCAO, 
					PLANTIOCOLHEITA.OBSERVACAO, 
					TALHAO.NOME as TALHAO, 
					COALESCE(TALHAO.IDTALHAO, -1) AS IDTALHAO,
					VI.IDVINCULOIMOBILIARIO,
                    VI.IDLOCAL,     
                    VI.DESCRICAO ||' - '|| LO.DESCRICAO AS PROPRIEDADE_DESC,
					COALESCE(PROPRIEDADE.IDPROPRIEDADE, -1) AS IDPROPRIEDADE,
					COALESCE(SAFRA.IDSAFRA, -1) AS IDSAFRA, 
					SAFRA.DESCRICAO AS SAFRA, 
					TALHAO.AREA AS TALHAO_AREA,
					COALESCE(PLANTIOCOLHEITA.IDVARIEDADE, -1) AS IDVARIEDADE,
					PRODUTO.DESCRICAO AS VARIEDADE,
					PLANTIOCOLHEITA.IDUNIDADEDEMEDIDAAREA as IDUNIDADEMEDIDAAREA,
					UNIAREA.SIGLA AS UNIDADEMEDIDAAREA,
					PLANTIOCOLHEITA.IDUNIDADEDEMEDIDAPROD as IDUNIDADEMEDIDAPRODUCAO, 
					UNIPROD.SIGLA AS UNIDADEMEDIDAPRODUCAO,
					NT.IDNIVELTECNOLOGICO,NT.DESCRICAO AS NIVELTECNOLOGICO,
					PLANTIOCOLHEITA.PRODUTIVIDADEPREVISTA,
					PLANTIOCOLHEITA.POTENCIALDECOMPRA,
					PARC.IDPARCEIRO,PARC.NOME AS NOME_PARCEIRO,
					TIPODEPLANTIO.IDTIPODEPLANTIO,
					TIPODEPLANTIO.DESCRICAO AS TIPODEPLANTIO 
				FROM PLANTIOCOLHEITA 
					INNER JOIN ATENDIMENTO ON (ATENDIMENTO.IDATENDIMENTO = PLANTIOCOLHEITA.IDATENDIMENTO)
					INNER JOIN SAFRA ON (SAFRA.IDSAFRA = PLANTIOCOLHEITA.IDSAFRA)
					LEFT JOIN TIPODEPLANTIO ON (PLANTIOCOLHEITA.IDTIPODEPLANTIO = TIPODEPLANTIO.IDTIPODEPLANTIO)
					LEFT JOIN VINCULOIMOBILIARIO VI USING (IDVINCULOIMOBILIARIO)
                    LEFT JOIN LOCAL LO ON LO.IDLOCAL = VI.IDLOCAL 
                    LEFT JOIN PROPRIEDADE ON PROPRIEDADE.IDPROPRIEDADE = VI.IDPROPRIEDADE 
					LEFT JOIN TALHAO ON (PLANTIOCOLHEITA.IDTALHAO = TALHAO.IDTALHAO)
					LEFT JOIN TALHAOFISICO ON (TALHAOFISICO.IDTALHAOFISICO = TALHAO.IDTALHAOFISICO)
                    LEFT JOIN VARIEDADE VR ON (PLANTIOCOLHEITA.IDVARIEDADE = VR.IDVARIEDADE)
					LEFT JOIN PRODUTO ON (VR.IDPRODUTO = PRODUTO.IDPRODUTO)
					LEFT JOIN UNIDADEDEMEDIDA UNIPROD ON UNIPROD.IDUNIDADEDEMEDIDA = PLANTIOCOLHEITA.IDUNIDADEDEMEDIDAPROD
					LEFT JOIN UNIDADEDEMEDIDA UNIAREA ON UNIAREA.IDUNIDADEDEMEDIDA = PLANTIOCOLHEITA.IDUNIDADEDEMEDIDAAREA
					LEFT JOIN NIVELTECNOLOGICO NT ON NT.IDNIVELTECNOLOGICO = PLANTIOCOLHEITA.IDNIVELTECNOLOGICO
					LEFT JOIN PARCEIRO PARC ON ATENDIMENTO.IDPARCEIRO = PARC.IDPARCEIRO
				WHERE  TIPO = ?
				AND (? IS NULL OR ATENDIMENTO.IDATENDIMENTO = ?)
				AND (SAFRA.ATIVO = 1 OR SAFRA.ATIVO IS NULL) AND (? = -1 OR IDPLANTIOCOLHEITA = ?)
				AND (? IS NULL OR ATENDIMENTO.DATAINICIO = ?)
				AND (? = -1 or ATENDIMENTO.IDPARCEIRO = ?)
				AND (ATENDIMENTO.IDFILIAL = ?)
				AND (ATENDIMENTO.IDUSUARIO = ?)
				ORDER BY ATENDIMENTO.DATAINICIO DESC"
				, new object[] { tipo, idAtendimento, idAtendimento, IDPlantioColheita, IDPlantioColheita, DataAtendimento, DataAtendimento
				, IDParceiro, IDParceiro, idFilial, idUsuario });
		}
		/// <summary>
		/// One row per link, season, partner and unit pair of plantings. DISTINCT also folds the
		/// duplicates made by the join to each of the partner's locals. The region condition is
		/// added only when the user has regions. Ids are formatted into the SQL text.
		/// </summary>
		public List<PlantioColheita> findPlantioPorSafraParaOcorrenciaMultipla(long IDSafra)
		{
			string local = string.Empty;
			// The region condition is added only when the user has regions. It is built against
			// alias L, the LOCAL join of each query below, and put after AND.
			if (MobileContext.Instance.getIdsRegiaoTRR().Count > 0)
			{
				local = " AND " + FilialRegiaoRepository.Instance.GetLocalCondicaoTRR("L");
			}

			// Type and season are numbers written into the text by Format. {2} is either empty or
			// the region condition, so the query ends correctly either way. The units are part of
			// DISTINCT, so one link and season with two unit pairs gives two rows.
			return base.Select<PlantioColheita>(string.Format(@"SELECT DISTINCT PC.IDVINCULOIMOBILIARIO,
                                                                           PC.IDSAFRA AS IDSAFRA, 
                                                                           P.IDPARCEIRO,
                                                                           P.NOME AS PARCEIRO_NOME,
                                                                           PC.TIPO,
                                                                           PC.IDUNIDADEDEMEDIDAAREA as IDUNIDADEMEDIDAAREA,
					                                                       PC.IDUNIDADEDEMEDIDAPROD as IDUNIDADEMEDIDAPRODUCAO
				                                                      FROM PLANTIOCOLHEITA PC
					                                                 INNER JOIN SAFRA S ON (S.IDSAFRA = PC.IDSAFRA)			                                                 	
					                                                 INNER JOIN ATENDIMENTO A ON (A.IDATENDIMENTO = PC.IDATENDIMENTO)			                                                 	
                                                                     INNER JOIN PARCEIRO P ON (P.IDPARCEIRO = A.IDPARCEIRO)
                                                                     INNER JOIN LOCAL L ON (L.IDPARCEIRO = P.IDPARCEIRO)
				                                                      WHERE (S.ATIVO = 1 OR S.ATIVO IS NULL)
                                                                        AND (PC.TIPO = {0})
                                                                        AND (S.IDSAFRA = {1}) {2}", (int)TipoPlantioColheita.Plantio, IDSafra, local));
		}
		/// <summary>
		/// A percentual of 0, the default, adds no percentage filter. Any positive value keeps only
		/// groups whose harvested percentage is below it. Example: percentual 50 keeps a group at
		/// 30 and drops one at 50 or more.
		/// </summary>
		public List<PlantioColheita> findPlantioPorSafraColheitaMultipla(long idSafra, decimal percentual = 0)
		{
			string local = string.Empty;
			// Same region rule as the other season queries. The condition lands in placeholder 6,
			// inside the inner query's WHERE.
			if (MobileContext.Instance.getIdsRegiaoTRR().Count > 0)
			{
				local = " AND " + FilialRegiaoRepository.Instance.GetLocalCondicaoTRR("L");
			}

			// Stays empty unless percentual is positive. The three optional placeholders test this
			// string, not percentual itself, so they switch on and off together.
			var percentualFilter = string.Empty;
			if (percentual > 0)
			{
				// Interpolating the decimal uses the current culture, so a comma may appear in the
				// filter, for example "50,5". The Replace at placeholder 7 turns it into "50.5"
				// for SQL. Placeholder 7 receives only the filter, so that Replace touches nothing
				// else.
				percentualFilter = $" AND PRODUCAOPERCENTUAL < {percentual}";
			}

			// Returns planting groups (link, season, partner) that have no harvest yet in the same
			// link, season and partner. A harvest row with null TIPO counts as a harvest because
			// of the COALESCE. When a percentage is given, placeholders 0 to 2 add the
			// harvested-percentage join and column, and only groups below that percentage stay.
			// Without a percentage those three placeholders are empty.
			var sql = string.Format(@"SELECT IDVINCULOIMOBILIARIO,
                                    IDSAFRA,
                                    IDPARCEIRO,
                                    PARCEIRO_NOME,
                                    TIPO,
                                    COALESCE(QTDECOLHEITA, 0) AS QTDECOLHEITA
                                    {0}
                                FROM (
                            SELECT DISTINCT PC.IDVINCULOIMOBILIARIO,
                                    PC.IDSAFRA AS IDSAFRA, 
                                    P.IDPARCEIRO,
                                    P.NOME AS PARCEIRO_NOME,
                                    PC.TIPO,
                                    (SELECT COUNT(1)
                                        FROM PLANTIOCOLHEITA COLHEITA
                                        INNER JOIN ATENDIMENTO ON (ATENDIMENTO.IDATENDIMENTO = COLHEITA.IDATENDIMENTO)
                                    WHERE COLHEITA.IDVINCULOIMOBILIARIO = PC.IDVINCULOIMOBILIARIO
                                        AND COLHEITA.IDSAFRA = PC.IDSAFRA
                                        AND ATENDIMENTO.IDPARCEIRO = P.IDPARCEIRO
                                        AND COALESCE(COLHEITA.TIPO, 0) = {5}
                                    ) AS QTDECOLHEITA
                                    {1}
                                FROM PLANTIOCOLHEITA PC
                                INNER JOIN SAFRA S ON (S.IDSAFRA = PC.IDSAFRA)			                                                 	
                                INNER JOIN ATENDIMENTO A ON (A.IDATENDIMENTO = PC.IDATENDIMENTO)			                                                 	
                                INNER JOIN PARCEIRO P ON (P.IDPARCEIRO = A.IDPARCEIRO)
                                INNER JOIN LOCAL L ON (L.IDPARCEIRO = P.IDPARCEIRO)
                                {2}
                            WHERE  (S.ATIVO = 1 OR S.ATIVO IS NULL) 
                                AND (PC.TIPO = {3})
                                AND (S.IDSAFRA = {4})
                                {6}
                                ) AS DADOS
                            WHERE QTDECOLHEITA = 0
                            {7}"
				, (!string.IsNullOrEmpty(percentualFilter) ? ",PRODUCAOPERCENTUAL" : "") /*0*/
				, (!string.IsNullOrEmpty(percentualFilter) ? ",CP.PRODUCAOPERCENTUAL" : "") /*1*/
				, (!string.IsNullOrEmpty(percentualFilter) ? "INNER JOIN (SELECT PCC.IDVINCULOIMOBILIARIO, PCC.IDPARCEIRO, PCC.IDSAFRA, PCC.PRODUCAOATUALIZADA, PCC.PRODUCAOCOLHIDA, PCC.PRODUCAOPERCENTUAL FROM PRODUCAOCOLHIDAPERCENTUAL PCC) CP ON (CP.IDPARCEIRO = P.IDPARCEIRO AND CP.IDSAFRA = S.IDSAFRA AND CP.IDVINCULOIMOBILIARIO = PC.IDVINCULOIMOBILIARIO)" : "") /*2*/
				, (int)TipoPlantioColheita.Plantio /*3*/
				, idSafra /*4*/
				, (int)TipoPlantioColheita.Colheita /*5*/
				, local /*6*/
				, percentualFilter.Replace(",", ".") /*7*/
				);
			// Every row returned has QTDECOLHEITA 0 because the outer WHERE keeps only groups with
			// no harvest. PRODUCAOPERCENTUAL is present only when a percentage was given.
			return base.Select<PlantioColheita>(sql);
		}

		/// <summary>
		/// No TIPO filter, so plantings and harvests are both listed. DISTINCT keeps one row per
		/// link, season, partner and type.
		/// </summary>
		public List<PlantioColheita> findPlantioPorSafra(long idSafra)
		{
			string local = string.Empty;
			// Same region rule as the two queries above, again against the LOCAL alias L.
			if (MobileContext.Instance.getIdsRegiaoTRR().Count > 0)
			{
				local = " AND " + FilialRegiaoRepository.Instance.GetLocalCondicaoTRR("L");
			}

			// Same joins and region rule as the multiple-occurrence query, but with no unit
			// columns and no TIPO filter. A link and season that have both plantings and harvests
			// therefore give one row per type.
			return base.Select<PlantioColheita>(string.Format(@"SELECT DISTINCT PC.IDVINCULOIMOBILIARIO,
                                                                           PC.IDSAFRA AS IDSAFRA, 
                                                                           P.IDPARCEIRO,
                                                                           P.NOME AS PARCEIRO_NOME,
                                                                           PC.TIPO
				                                                 FROM PLANTIOCOLHEITA PC
					                                                INNER JOIN SAFRA S ON (S.IDSAFRA = PC.IDSAFRA)			                                                 	
					                                                INNER JOIN ATENDIMENTO A ON (A.IDATENDIMENTO = PC.IDATENDIMENTO)			                                                 	
                                                                    INNER JOIN PARCEIRO P ON (P.IDPARCEIRO = A.IDPARCEIRO)
                                                                    INNER JOIN LOCAL L ON (L.IDPARCEIRO = P.IDPARCEIRO)
				                                                 WHERE  (S.ATIVO = 1 OR S.ATIVO IS NULL) 
                                                                    AND (S.IDSAFRA = {0}) {1}", idSafra, local));
		}

		/// <summary>
		/// -1 for link or season leaves that filter off, while null matches nothing because "? =
		/// -1" is unknown. The inner joins drop talhões without a variety, product or linked
		/// physical plot.
		/// </summary>
		public List<Talhao> findTalhoesPorParceiro(long? IDParceiro
															 , long? IDVinculoImobiliario
															 , long? IDSafra
															)
		{
			// The partner is bound once and must match the visit that recorded the talhão. Link
			// and season are bound twice each, once for the -1 test and once for the comparison.
			// Each talhão also needs a season row, and the result is ordered by talhão name.
			return Select<Talhao>(@"
										  SELECT DISTINCT TALHAO.IDTALHAO,
                                                      TALHAO.AREA,
                                                      TALHAO.NOME AS DESCRICAO,
                                                      SAFRA.DESCRICAO AS SAFRA,
                                                      TALHAO.IDSAFRA,
                                                      PRODUTO.DESCRICAO AS CULTIVAR,
                                                      VARIEDADE.IDVARIEDADE,
                                                      PROPRIEDADE.IDPROPRIEDADE,
                                                      VI.IDVINCULOIMOBILIARIO,
                                                      VI.IDLOCAL,     
                                                      --VI.DESCRICAO ||' - '|| LO.DESCRICAO AS PROPRIEDADE_DESC,
                                                      PROPRIEDADE.DESCRICAO AS PROPRIEDADE,
                                                      TALHAO.DATAPREVISTAPLANTIO,
                                                      TALHAO.DATAPREVISTACOLHEITA,
                                                      TALHAO.IDATENDIMENTO
                                               FROM ATENDIMENTO AT
                                               INNER JOIN TALHAO ON (AT.IDATENDIMENTO = TALHAO.IDATENDIMENTO)
                                               INNER JOIN TALHAOFISICO ON (TALHAOFISICO.IDTALHAOFISICO = TALHAO.IDTALHAOFISICO)
                                               INNER JOIN VINCULOIMOBILIARIOTALHAOFISICO VITF ON (VITF.IDTALHAOFISICO = TALHAOFISICO.IDTALHAOFISICO)
                                               INNER JOIN VINCULOIMOBILIARIO VI ON (VI.IDVINCULOIMOBILIARIO = VITF.IDVINCULOIMOBILIARIO)
                                               LEFT JOIN LOCAL LO ON LO.IDLOCAL = VI.IDLOCAL 
                                               LEFT JOIN PROPRIEDADE ON PROPRIEDADE.IDPROPRIEDADE = VI.IDPROPRIEDADE 
                                               INNER JOIN VARIEDADE ON (VARIEDADE.IDVARIEDADE = TALHAO.IDVARIEDADE)
                                               INNER JOIN PRODUTO ON (PRODUTO.IDPRODUTO = VARIEDADE.IDPRODUTO)
                                               INNER JOIN SAFRA ON (SAFRA.IDSAFRA = TALHAO.IDSAFRA)
                                               WHERE (SAFRA.ATIVO = 1 OR SAFRA.ATIVO IS NULL)
                                               AND AT.IDPARCEIRO = ?
                                               AND (? = -1 OR VI.IDVINCULOIMOBILIARIO = ?)
                                               AND (? = -1 OR SAFRA.IDSAFRA = ?)
                                               ORDER BY TALHAO.NOME", new object[] { IDParceiro, IDVinculoImobiliario, IDVinculoImobiliario, IDSafra, IDSafra });
		}

		/// <summary>
		/// A null expected yield reads as 0.
		/// </summary>
		public decimal GetProdutividadePlanoPorTalhao(long idTalhao)
		{
			// The talhão is looked up directly in TALHAO, with no season filter, unlike
			// findAreaTalhao.
			return base.ExecuteScalar<decimal>("SELECT COALESCE(TALHAO.PRODUTIVIDADEPREVISTA,0) AS PRODUTIVIDADEPREVISTA FROM TALHAO WHERE IDTALHAO = ?", new object[] { idTalhao });
		}

		/// <summary>
		/// Expects the talhão to exist in an active or unset season, because the area is read from
		/// the first row.
		/// </summary>
		public decimal findAreaTalhao(long idTalhao)
		{
			return Select<Talhao>(@"SELECT TALHAO.AREA 
                                                    FROM TALHAO  
                                              INNER JOIN SAFRA S USING (IDSAFRA) 
                                                   WHERE COALESCE(S.ATIVO, 1) = 1
                                                     AND TALHAO.IDTALHAO = ? ", idTalhao).FirstOrDefault().area;
		}

		/// <summary>
		/// UNION rather than UNION ALL removes rows that are identical in every column. The 'O' and
		/// 'V' tags keep an occurrence and an inspection apart even when all their other columns
		/// match. The inner join to ATENDIMENTO drops events whose visit row is missing.
		/// </summary>
		public OcorrenciaIdentificadaRepository.ProdutividadeDoPlanoDeInsumo GetUltimoEventoOcorrenciaVistoria(long IDSafra, long? IDParceiro, long IDVinculoImobiliario, long IDTalhao)
		{
			// The order follows the placeholders: season and link twice each for each half of the
			// UNION, then the partner twice.
			object[] p = new object[] { IDSafra
				, IDVinculoImobiliario
				, IDVinculoImobiliario
				, IDSafra
				, IDVinculoImobiliario
				, IDVinculoImobiliario
				, IDParceiro
				, IDParceiro };
			// Latest occurrence ('O') or inspection ('V') of the season, ordered by registration
			// date, with only one row kept. Rows without DATACADASTRO are left out. A null
			// IDParceiro takes all partners, and an IDVinculoImobiliario of -1 takes all links.
			// Occurrence area defaults to 0, while inspection area is passed through as stored.
			// The result is null when nothing matches.
			return Select<OcorrenciaIdentificadaRepository.ProdutividadeDoPlanoDeInsumo>(@"SELECT EV.* 
                                                               FROM (SELECT 'O' AS TIPO,
                                                                            OCORRENCIAIDENTIFICADA.IDOCORRENCIAIDENTIFICADA AS ID,
                                                                            OCORRENCIAIDENTIFICADA.IDSAFRA,
                                                                            VI.IDVINCULOIMOBILIARIO,
                                                                            VI.IDPROPRIEDADE,
                                                                            OCORRENCIAIDENTIFICADA.IDTALHAO,
                                                                            OCORRENCIAIDENTIFICADA.PRODUTIVIDADEDOPRODUTOR,
                                                                            OCORRENCIAIDENTIFICADA.PERCENTUALDEPERDA,
                                                                            OCORRENCIAIDENTIFICADA.PRODUTIVIDADEPREVISTA,
                                                                            OCORRENCIAIDENTIFICADA.PRODUTIVIDADEANTERIOR,
                                                                            OCORRENCIAIDENTIFICADA.DATACADASTRO,
                                                                            OCORRENCIAIDENTIFICADA.IDATENDIMENTO,
                                                                            COALESCE(OCORRENCIAIDENTIFICADA.AREA, 0) AS AREA
                                                                       FROM OCORRENCIAIDENTIFICADA
                                                                       INNER JOIN VINCULOIMOBILIARIO VI ON OCORRENCIAIDENTIFICADA.IDVINCULOIMOBILIARIO = VI.IDVINCULOIMOBILIARIO
                                                                      WHERE DATACADASTRO IS NOT NULL
                                                                        AND IDSAFRA = ?
                                                                        AND (? = -1 OR VI.IDVINCULOIMOBILIARIO = ?)
                                                                     UNION
                                                                     SELECT 'V' AS TIPO,
                                                                            VISTORIA.IDVISTORIA AS ID,
                                                                            VISTORIA.IDSAFRA,
                                                                            VI.IDVINCULOIMOBILIARIO,
                                                                            VI.IDPROPRIEDADE,
                                                                            VISTORIA.IDTALHAO,
                                                                            VISTORIA.PRODUTIVIDADEDOPRODUTOR,
                                                                            VISTORIA.PERCENTUALDEPERDA,
                                                                            VISTORIA.PRODUTIVIDADEPREVISTA,
                                                                            VISTORIA.PRODUTIVIDADEANTERIOR,
                                                                            VISTORIA.DATACADASTRO,
                                                                            VISTORIA.IDATENDIMENTO,
                                                                            VISTORIA.AREA
                                                                       FROM VISTORIA
                                                                       INNER JOIN VINCULOIMOBILIARIO VI ON VISTORIA.IDVINCULOIMOBILIARIO = VI.IDVINCULOIMOBILIARIO
                                                                      WHERE DATACADASTRO IS NOT NULL
                                                                        AND IDSAFRA = ?
                                                                        AND (? = -1 OR VI.IDVINCULOIMOBILIARIO = ?)) EV
                                                              INNER JOIN ATENDIMENTO A ON A.IDATENDIMENTO = EV.IDATENDIMENTO
                                                              WHERE (A.IDPARCEIRO = ? OR ? IS NULL)
                                                              ORDER BY DATACADASTRO DESC
                                                                LIMIT 1", p).FirstOrDefault();
		}

		/// <summary>
		/// Returns the area-weighted expected yield and total area of the partner's plantings in a
		/// season. Example: plantings of 10 at 50 and 30 at 60 give (500 + 1800) / 40 = 57.5 with
		/// area 40. A null area adds 0 to the numerator and to AREA but weighs 1 in the
		/// denominator. A null yield adds 0 to the numerator while its area still counts below it.
		/// </summary>
		public OcorrenciaIdentificadaRepository.ProdutividadeDoPlanoDeInsumo GetAreaProdutividadePlantio(long idSafra, long idParceiro, long? idVinculoImobiliario)
		{
			//Buscar primeiro com base nos plantios
			var plantios = Select<OcorrenciaIdentificadaRepository.ProdutividadeDoPlanoDeInsumo>(
																						 @"SELECT CAST(SUM(COALESCE(PC.AREA * PC.PRODUTIVIDADEPREVISTA, 0)) AS DOUBLE) / SUM(COALESCE(PC.AREA,1)) AS PRODUTIVIDADEDOPRODUTOR,
                                                                                                                    SUM(COALESCE(PC.AREA,0)) AS AREA
                                                                                                             FROM PLANTIOCOLHEITA PC
                                                                                                              INNER JOIN ATENDIMENTO A  ON (A.IDATENDIMENTO = PC.IDATENDIMENTO)
                                                                                                              INNER JOIN VINCULOIMOBILIARIO VI ON VI.IDVINCULOIMOBILIARIO = PC.IDVINCULOIMOBILIARIO
                                                                                                             WHERE A.IDPARCEIRO = ?
                                                                                                               AND PC.IDSAFRA = ?
                                                                                                               AND (VI.IDVINCULOIMOBILIARIO = ? OR ? = -1)
                                                                                                               AND PC.TIPO = 1", new object[] { idParceiro
																						, idSafra
																						, idVinculoImobiliario
																						, idVinculoImobiliario });
			// The aggregate has no GROUP BY and yields at most one row, which is returned as it
			// is.
			if (plantios != null && plantios.Count > 0)
			{
				return plantios.FirstOrDefault();
			}

			// Plans of inputs are read only when the planting query returns no rows.
			var planos = Select<OcorrenciaIdentificadaRepository.ProdutividadeDoPlanoDeInsumo>(@"SELECT CAST(SUM(COALESCE(PI.AREA * PI.PRODUTIVIDADEPREVISTA, 0)) AS DOUBLE) / SUM(COALESCE(PI.AREA,1)) AS PRODUTIVIDADEDOPRODUTOR,
                                                                                                                  SUM(COALESCE(PI.AREA,0)) AS AREA
                                                                                                           FROM PLANODEINSUMO PI
                                                                                                            INNER JOIN VINCULOIMOBILIARIO VI ON VI.IDVINCULOIMOBILIARIO = PI.IDVINCULOIMOBILIARIO
                                                                                                            INNER JOIN ATENDIMENTO A  ON (A.IDATENDIMENTO = PI.IDATENDIMENTO)
                                                                                                           WHERE A.IDPARCEIRO = ? 
                                                                                                             AND PI.IDSAFRA = ?
                                                                                                             AND (PI.IDVINCULOIMOBILIARIO = ? OR ? = -1)", new object[] { idParceiro
																			, idSafra
																			, idVinculoImobiliario
																			, idVinculoImobiliario });
			// Same weighting as the planting query, read from PLANODEINSUMO, with the link tested
			// on the plan's own IDVINCULOIMOBILIARIO. Null is returned only when this query also
			// yields no row.
			if (planos != null && planos.Count > 0)
			{
				return planos.FirstOrDefault();
			}

			return null;
		}

		/// <summary>
		/// Name shown as "name - area+unit", for example "A1 - 12.5ha". Plots of the partner and of
		/// partners whose superior it is are included.
		/// </summary>
		public List<TalhaoFisico> findGetTalhoesAreaPlantio(long IDParceiro, long IDVinculoImobiliario)
		{
			// Every join is inner, so a plot missing its unit, property, local or partner row is
			// not listed. Because || yields null when any part is null, a null area or unit makes
			// the whole NOME null.
			return Select<TalhaoFisico>(@"SELECT TF.IDTALHAOFISICO AS IDTALHAOFISICO,
                                                                         TF.NOME || ' - ' || TF.AREA || UM.SIGLA AS NOME
                                                                     FROM 
                                                                         TALHAOFISICO TF
                                                                     INNER JOIN VINCULOIMOBILIARIOTALHAOFISICO VITF ON VITF.IDTALHAOFISICO = TF.IDTALHAOFISICO
                                                                     INNER JOIN VINCULOIMOBILIARIO VI ON VI.IDVINCULOIMOBILIARIO = VITF.IDVINCULOIMOBILIARIO
                                                                     INNER JOIN PROPRIEDADE P ON P.IDPROPRIEDADE = VI.IDPROPRIEDADE
                                                                     INNER JOIN LOCAL L ON L.IDLOCAL = VI.IDLOCAL
                                                                     INNER JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = TF.IDUNIDADEDEMEDIDA
                                                                     INNER JOIN PARCEIRO PA ON PA.IDPARCEIRO = L.IDPARCEIRO
                                                                     WHERE 
                                                                           (PA.IDPARCEIRO = ? OR PA.IDPARCEIROSUPERIOR = ?)
                                                                        AND VI.IDVINCULOIMOBILIARIO = ?
                                                                        ORDER BY TF.NOME", new object[] { IDParceiro, IDParceiro, IDVinculoImobiliario });
		}

		/// <summary>
		/// Same listing narrowed to one plot. The result is null when the plot is not linked to
		/// that partner and link.
		/// </summary>
		public TalhaoFisico findGetTalhaoAreaPlantio(long IDParceiro, long IDVinculoImobiliario, long IDTalhaoFisico)
		{
			// FirstOrDefault keeps a single row when the plot is tied to the same link more than
			// once.
			return Select<TalhaoFisico>(@"SELECT TF.IDTALHAOFISICO AS IDTALHAOFISICO,
                                                                   TF.NOME || ' - ' || TF.AREA || UM.SIGLA AS NOME
                                                                     FROM 
                                                                         TALHAOFISICO TF
                                                                     INNER JOIN VINCULOIMOBILIARIOTALHAOFISICO VITF ON VITF.IDTALHAOFISICO = TF.IDTALHAOFISICO
                                                                     INNER JOIN VINCULOIMOBILIARIO VI ON VI.IDVINCULOIMOBILIARIO = VITF.IDVINCULOIMOBILIARIO
                                                                     INNER JOIN PROPRIEDADE P ON P.IDPROPRIEDADE = VI.IDPROPRIEDADE
                                                                     INNER JOIN LOCAL L ON L.IDLOCAL = VI.IDLOCAL
                                                                     INNER JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = TF.IDUNIDADEDEMEDIDA
                                                                     INNER JOIN PARCEIRO PA ON PA.IDPARCEIRO = L.IDPARCEIRO
                                                                     WHERE 
                                                                           (PA.IDPARCEIRO = ? OR PA.IDPARCEIROSUPERIOR = ?)
                                                                        AND VI.IDVINCULOIMOBILIARIO = ?
                                                                        AND TF.IDTALHAOFISICO = ?
                                                                        ORDER BY TF.NOME", new object[] { IDParceiro, IDParceiro, IDVinculoImobiliario, IDTalhaoFisico }).FirstOrDefault();
		}

		/// <summary>
		/// Planted area of one physical plot for partner and season, with 0 when there is none. An
		/// IDPropriedade of -1 takes every property.
		/// </summary>
		public Decimal GetAreaTotalVinculadaPorAreaTalhao(long IDParceiro, long IDSafra, long IDPropriedade, long IDTalhaoFisico)
		{
			// The inner and outer COALESCE give 0 both for null areas and for no matching rows, so
			// the single row always carries a number. The property is bound twice, for the -1 test
			// and for the comparison. With a real property, records with no link drop out because
			// VI.IDPROPRIEDADE is null for them.
			return Select<TalhaoFisico>(@"SELECT COALESCE(SUM(COALESCE(PLANTIOCOLHEITA.AREA, 0)),0) AS AREA 
	                                                                 FROM PLANTIOCOLHEITA
                                                                 INNER JOIN ATENDIMENTO A ON A.IDATENDIMENTO = PLANTIOCOLHEITA.IDATENDIMENTO
                                                                 LEFT JOIN VINCULOIMOBILIARIO VI ON VI.IDVINCULOIMOBILIARIO = PLANTIOCOLHEITA.IDVINCULOIMOBILIARIO
                                                                 INNER JOIN TALHAOFISICO TF ON TF.IDTALHAOFISICO = PLANTIOCOLHEITA.IDTALHAOFISICO
                                                                 WHERE (? = -1 or VI.IDPROPRIEDADE = ?)
                                                                       AND PLANTIOCOLHEITA.IDSAFRA = ?
                                                                       AND PLANTIOCOLHEITA.TIPO = 1
                                                                       AND A.IDPARCEIRO = ?
                                                                       AND TF.IDTALHAOFISICO = ?", new object[] { IDPropriedade, IDPropriedade, IDSafra, IDParceiro, IDTalhaoFisico }).FirstOrDefault().AreaTalhaoFisico;
		}

		/// <summary>
		/// Returns the area already used on one physical plot by a partner's records of the given
		/// type and season, or 0 when none match. A record counts whether the plot is set on the
		/// record itself or reached through its plan talhão.
		/// </summary>
		public Decimal GetAreaTotalUtilizadaPorAreaTalhao(long IDParceiro, long IDSafra, TipoPlantioColheita Tipo, long IDTalhaoFisico)
		{
			// The AUX subquery picks records of this partner, season and type whose physical plot
			// matches either directly or through the plan talhão. The outer WHERE on
			// AUX.IDPARCEIRO drops rows that found no AUX match. Properties are compared after
			// COALESCE to 0, so two records with no property count as the same one. The parameter
			// order must follow the placeholders: season twice, partner, type, plot twice, type.
			return Select<TalhaoFisico>(@"SELECT COALESCE(SUM(A.AREA),0) AS AREA_CULTIVAVEL_CONSUMIDA
                                                                FROM PLANTIOCOLHEITA A
                                                                    LEFT JOIN VINCULOIMOBILIARIO VI ON A.IDVINCULOIMOBILIARIO = VI.IDVINCULOIMOBILIARIO
                                                                    INNER JOIN ATENDIMENTO B ON B.IDATENDIMENTO = A.IDATENDIMENTO
                                                                    INNER JOIN SAFRA C ON C.IDSAFRA = A.IDSAFRA
                                                                    LEFT JOIN (SELECT DISTINCT A.IDATENDIMENTO,
		                                                                          A.IDSAFRA,
		                                                                          VI.IDPROPRIEDADE,
		                                                                          B.IDPARCEIRO,
		                                                                          C.DESCRICAO,
		                                                                          A.IDPLANTIOCOLHEITA
		                                                                       FROM PLANTIOCOLHEITA A
		                                                                       LEFT JOIN VINCULOIMOBILIARIO VI ON A.IDVINCULOIMOBILIARIO = VI.IDVINCULOIMOBILIARIO
	                                                                           INNER JOIN ATENDIMENTO B ON B.IDATENDIMENTO = A.IDATENDIMENTO AND A.IDSAFRA = ?
                                                                               LEFT JOIN SAFRA C ON C.IDSAFRA = ?
                                                                               LEFT JOIN TALHAOFISICO TF ON TF.IDTALHAOFISICO = A.IDTALHAOFISICO
                                                                               LEFT JOIN TALHAO T ON T.IDTALHAO = A.IDTALHAO
                                                                               LEFT JOIN TALHAOFISICO TFPL ON TFPL.IDTALHAOFISICO = T.IDTALHAOFISICO
                                                                                  WHERE B.IDPARCEIRO = ?
                                                                                  AND A.TIPO = ?
                                                                                  AND (TF.IDTALHAOFISICO = ? OR TFPL.IDTALHAOFISICO = ?)) AUX ON AUX.IDPLANTIOCOLHEITA = A.IDPLANTIOCOLHEITA
                                                                   WHERE B.IDPARCEIRO = AUX.IDPARCEIRO
                                                                   AND COALESCE(VI.IDPROPRIEDADE, 0) = COALESCE(AUX.IDPROPRIEDADE, 0)
                                                                   AND A.TIPO = ? ", new object[] { IDSafra, IDSafra, IDParceiro, (int)Tipo, IDTalhaoFisico, IDTalhaoFisico, Tipo }).FirstOrDefault().AreaCultivavelConsumida;
		}

		/// <summary>
		/// Example: links of 100 and 40 under an open lease, plus one of 25 whose possession was
		/// sold before today with no lease, give 140. A link that has both a possession and a lease
		/// is still one joined row and counts once.
		/// </summary>
		public Decimal GetAreaCultivavelPorParceiro(long IDParceiro)
		{
			// Sums cultivable area of links of the partner or of its children. Only links held by
			// a possession not sold before today or a lease not ended before today are counted,
			// and only when they sit in an active, non-eliminated local. Possession and lease rows
			// are joined on the link's own id. The COALESCE around SUM yields 0 when nothing
			// matches, which keeps AreaCultivavel non-null for .Value. The partner id is bound
			// four times, twice in the join and twice in WHERE.
			return Select<PlantioColheita>(@"SELECT COALESCE(SUM(VI.AREACULTIVAVEL),0) AS AREA_CULTIVAVEL 
                                                                       FROM PROPRIEDADE PROP 
                                                                      INNER JOIN VINCULOIMOBILIARIO VI USING(IDPROPRIEDADE) 
                                                                      INNER JOIN LOCAL L USING(IDLOCAL) 
                                                                      INNER JOIN PARCEIRO ON PARCEIRO.IDPARCEIRO = L.IDPARCEIRO 
                                                                                         AND (PARCEIRO.IDPARCEIRO = ? OR PARCEIRO.IDPARCEIROSUPERIOR = ?)
                                                                       LEFT JOIN POSSE P ON P.IDPOSSE = VI.IDVINCULOIMOBILIARIO 
                                                                                        AND COALESCE(P.DATAVENDA, CURRENT_DATE) >= CURRENT_DATE
                                                                       LEFT JOIN ARRENDAMENTO A ON A.IDARRENDAMENTO = VI.IDVINCULOIMOBILIARIO 
                                                                                        AND COALESCE(A.DATATERMINO, CURRENT_DATE) >= CURRENT_DATE
                                                                      WHERE (P.IDPOSSE IS NOT NULL OR A.IDARRENDAMENTO IS NOT NULL) 
                                                                        AND COALESCE(L.ATIVO, 1) = 1 AND COALESCE(L.ELIMINADO,0) = 0
                                                                        AND (PARCEIRO.IDPARCEIRO = ? OR PARCEIRO.IDPARCEIROSUPERIOR = ?)"
												   , new object[] { IDParceiro
												   , IDParceiro
												   , IDParceiro
												   , IDParceiro }).FirstOrDefault().AreaCultivavel.Value;
		}

		/// <summary>
		/// Lists plots of the partner and of partners whose superior it is. The display text has
		/// the same shape as in findGetTalhoesAreaPlantio.
		/// </summary>
		public List<TalhaoFisico> GetTalhoesPorParceiro(long IDParceiro, long IDSafra, long IDPropriedade)
		{
			// AREATALHAOFISICO carries the plot's raw area next to the formatted text.
			// L.IDPARCEIRO shows which partner owns the plot: the given one or a subordinate.
			// ToList builds a new list from what Select returns.
			return Select<TalhaoFisico>(@"SELECT 
                                                  TF.IDTALHAOFISICO AS IDTALHAOFISICO,
                                                  TF.NOME || ' - ' || TF.AREA || UM.SIGLA AS DESCRICAOAREATALHAO,
                                                  L.IDPARCEIRO,
                                                  VI.IDPROPRIEDADE,
                                                  PA.NOME, 
                                                  TF.AREA AS AREATALHAOFISICO
                                              FROM 
                                                  TALHAOFISICO TF
                                              INNER JOIN VINCULOIMOBILIARIOTALHAOFISICO VITF ON VITF.IDTALHAOFISICO = TF.IDTALHAOFISICO
                                              INNER JOIN VINCULOIMOBILIARIO VI ON VI.IDVINCULOIMOBILIARIO = VITF.IDVINCULOIMOBILIARIO
                                              INNER JOIN PROPRIEDADE P ON P.IDPROPRIEDADE = VI.IDPROPRIEDADE
                                              INNER JOIN LOCAL L ON L.IDLOCAL = VI.IDLOCAL
                                              INNER JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = TF.IDUNIDADEDEMEDIDA
                                              INNER JOIN PARCEIRO PA ON PA.IDPARCEIRO = L.IDPARCEIRO
                                              WHERE 
                                                    PA.IDPARCEIRO = ? OR PA.IDPARCEIROSUPERIOR = ?
                                                ORDER BY TF.NOME", new object[] { IDParceiro, IDParceiro }).ToList();
		}

		/// <summary>
		/// The value passed as IDPropriedade is compared with VI.IDVINCULOIMOBILIARIO. Only
		/// harvests (TIPO 0) are read, and the result is null when none exist.
		/// </summary>
		public ColheitaOPP GetColheitaAnterior(long IDPropriedade, long IDParceiro, long IDSafra)
		{
			// Every join except the complement is inner, so the harvest needs a season, link,
			// property, visit and partner row. PLANTASPORMETRO is null when the harvest has no
			// complement. The query has no ORDER BY, so which harvest comes last follows the
			// database's row order.
			return Select<ColheitaOPP>(@"SELECT  PC.OBSERVACAO, 
                                          PC.PRODUCAO,
                                          PCC.PLANTASPORMETRO 
                                    FROM PLANTIOCOLHEITA PC
                                    INNER JOIN SAFRA S ON PC.IDSAFRA = S.IDSAFRA
                                    INNER JOIN VINCULOIMOBILIARIO VI ON PC.IDVINCULOIMOBILIARIO = VI.IDVINCULOIMOBILIARIO
                                    INNER JOIN PROPRIEDADE PROP ON VI.IDPROPRIEDADE = PROP.IDPROPRIEDADE
                                    INNER JOIN ATENDIMENTO A ON PC.IDATENDIMENTO = A.IDATENDIMENTO
                                    INNER JOIN PARCEIRO P ON A.IDPARCEIRO = P.IDPARCEIRO
                                    LEFT JOIN PLANTIOCOLHEITACOMPLEMENTO PCC ON PC.IDPLANTIOCOLHEITA = PCC.IDPLANTIOCOLHEITA
                                        WHERE A.IDPARCEIRO = ? AND VI.IDVINCULOIMOBILIARIO = ? AND S.IDSAFRA = ? AND PC.TIPO = 0 ", new object[] { IDParceiro, IDPropriedade, IDSafra }).LastOrDefault();
		}

		public decimal? GetAreaPlantioPorTalhaoFisico(long IDTalhaoFisico, long IDSafra)
		{
			return Select<PlantioColheita>(@"SELECT SUM(P.AREA) FROM PLANTIOCOLHEITA P
                                                                INNER JOIN TALHAOFISICO TF ON P.IDTALHAOFISICO = TF.IDTALHAOFISICO 
                                                                INNER JOIN VARIEDADE VR ON P.IDVARIEDADE = VR.IDVARIEDADE
                                                                INNER JOIN PRODUTO PROD ON VR.IDPRODUTO = PROD.IDPRODUTO 
                                                                WHERE P.TIPO = 1 AND TF.IDTALHAOFISICO = ? AND P.IDSAFRA = ? AND PROD.IDPRODUTO = ?", new object[] { IDTalhaoFisico, IDSafra }).FirstOrDefault().area;
		}

		/// <summary>
		/// Expects the talhão to exist, because the area is read from the first row.
		/// </summary>
		public Decimal? GetAreaPlanoPorIDTalhao(long IDTalhao)
		{
			// AREA is read from TALHAO, the plan table, and not from PLANTIOCOLHEITA. It is taken
			// from the first row's area.
			return Select<PlantioColheita>(@"SELECT AREA FROM TALHAO WHERE IDTALHAO = ?", new object[] { IDTalhao }).FirstOrDefault().area;
		}

		public List<PlantioColheita> GetListPlantioByChaveValidaUnicidadePlantio(long? IdTalhaoFisico, long? IdVariedade, long IdParceiro, long IdSafra, long? IdPropriedade, bool ChaveParcial = false)
		{
			// Lists records that share the uniqueness key: partner, season, property, physical
			// plot and variety, with no TIPO filter. Values are formatted into the SQL text rather
			// than bound.
			string sql = string.Format(@"SELECT DISTINCT
	                            PC.*
                            FROM ATENDIMENTO AT
                            INNER JOIN PLANTIOCOLHEITA PC ON (AT.IDATENDIMENTO = PC.IDATENDIMENTO)
                            LEFT JOIN VINCULOIMOBILIARIO VI ON PC.IDVINCULOIMOBILIARIO = VI.IDVINCULOIMOBILIARIO
                            LEFT JOIN PROPRIEDADE ON (PROPRIEDADE.IDPROPRIEDADE = VI.IDPROPRIEDADE)
                            INNER JOIN SAFRA ON (SAFRA.IDSAFRA = PC.IDSAFRA)
	                            WHERE AT.IDPARCEIRO = {0}
	                            AND PC.IDSAFRA = {1}
	                            AND PROPRIEDADE.IDPROPRIEDADE {2} ", IdParceiro, IdSafra, IdPropriedade.HasValue ? "= " + IdPropriedade.Value : "IS NULL");

			// With ChaveParcial false, a null plot or variety must also be null on the stored
			// record. With it true, a null leaves that part of the key unfiltered. Example: plot 7
			// and a null variety with ChaveParcial false match only plot-7 records that have no
			// variety.
			if (IdTalhaoFisico.HasValue)
			{
				sql += $" AND PC.IDTALHAOFISICO = {IdTalhaoFisico} ";
			}
			else if (!ChaveParcial)
			{
				// IS NULL is needed here because "= NULL" never matches in SQL, so a null key part
				// could not be compared any other way.
				sql += " AND PC.IDTALHAOFISICO IS NULL ";
			}

			if (IdVariedade.HasValue)
			{
				sql += $" AND PC.IDVARIEDADE = {IdVariedade} ";
			}
			else if (!ChaveParcial)
			{
				// Same rule for the variety. With ChaveParcial false, a record that has a variety
				// never matches a search whose variety is null.
				sql += " AND PC.IDVARIEDADE IS NULL ";
			}

			// PC.* maps every stored column onto PlantioColheita, and DISTINCT lists a record once
			// even if a join repeats it. With a null IdPropriedade, only records whose link has no
			// property, or that have no link at all, are returned.
			return Select<PlantioColheita>(sql);
		}
	}
}
