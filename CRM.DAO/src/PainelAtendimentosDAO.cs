/*
 * Reads and writes customer-service panel entries, and builds the candidate lists from which new
 * entries are made for each kind of scheduled follow-up. The SQL uses PostgreSQL syntax. Every
 * public reader creates a query object from Contexto.Util with the DAO's TransactionDB. It passes
 * that object to a private PreparaSQL method, which sets the SQL text and parameters, and the
 * using block disposes it after the rows are read. The sync and async variants therefore run the
 * same statement. Get, GetList and Salvar take the business group, branch, user and clock from
 * Contexto.Instance. The candidate queries read no context and span every branch. Duplicate rules
 * live only in VerificarUnicidade, and Salvar runs no duplicate check of its own.
 */
using CRM.DAO.interfaces;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
	/// <summary>
	/// Data access for customer-service panel entries. It covers loading, listing, saving and
	/// duplicate checks, plus the queries that list the follow-up candidates the panel schedules.
	/// When a TransactionDB is given, every query runs inside it.
	/// </summary>
	public class PainelAtendimentosDAO : AbstractDAO<Entidades.entidades.PainelAtendimentos>
	{
		/// <summary>
		/// Both arguments are optional and are passed straight to the base DAO, which supplies the
		/// sequence controller used by Salvar.
		/// </summary>
		public PainelAtendimentosDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
		{
		}

		/// <summary>
		/// Loads one entry with its display columns, limited to the context's branch. The result is
		/// null when the ID belongs to another branch or does not exist.
		/// </summary>
		public Entidades.entidades.PainelAtendimentos Get(Int64 IDPainelAtendimentos)
		{
			// The query object is created for this call and tied to the DAO's TransactionDB. It is
			// disposed when the using block ends, after OpenFirstOrDefault has produced its
			// result, so nothing of it outlives the method.
			using (var SQLAux = Contexto.Util.SQLQueryNewInstance(TransactionDB))
			{
				SQLAux.SQL = @"SELECT PA.IDPAINELATENDIMENTOS,
                                     PA.DATAAGENDA,
                                     PA.DATAREPROGRAMACAO,
                                     PA.DATAREPROGRAMACAO, 
                                     DATE_PART('DAYS', CURRENT_TIMESTAMP - COALESCE(PA.DATAREPROGRAMACAO, PA.DATAAGENDA)) AS ATRASO,
                                     PA.IDUSUARIORESPONSAVEL, 
                                     RES.NOME AS RESPONSAVEL,
                                     PA.SITUACAO, 
                                     PA.IDTIPODEJUSTIFICATIVA, 
                                     TDJ.DESCRICAO AS TIPODEJUSTIFICATIVA,
                                     PA.IDPARCEIRO, 
                                     PAR.NOME AS PARCEIRO,
                                     PPE.COR || '|' || PPE.SIGLA || '|' || PPE.DESCRICAO AS SEGMENTO,
                                     PA.IDLOCALFATURAMENTO, 
                                     LFA.DESCRICAO AS LOCALFATURAMENTO,
                                     CID.DESCRICAO AS CIDADE,
                                     UFL.SIGLA AS UF,
                                     PA.IDPRODUTO, 
                                     PRO.DESCRICAO AS PRODUTO,
                                     FAP.QUANTIDADE AS QUANTIDADE,
                                     UMV.SIGLA AS EMBALAGEM,
                                     FAP.DIASPARARECORRENCIAPRODUTO AS DIASRECORRENCIA,
                                     PAF.IDFLUXODEATIVIDADE, 
                                     FDA.DESCRICAO AS FLUXODEATIVIDADE,
                                     PAF.IDFLUXODEATIVIDADEETAPA, 
                                     FAE.DESCRICAO AS FLUXODEATIVIDADEETAPA,
                                     PA.DETALHAMENTOJUSTIFICATIVA, 
                                     PA.DATAFINALIZADO, 
                                     PA.IDUSUARIOCADASTRO, 
                                     PA.DATAHORACADASTRO, 
                                     PA.IDATENDIMENTO, 
                                     PA.IDFILIAL, 
                                     LFI.DESCRICAO AS FILIAL,
                                     PA.IDPVPEDIDO, 
                                     PV.CODIGO AS NUMEROULTIMOPEDIDO,
                                     PV.DATAHORACADASTRO AS DATAULTIMOPEDIDO,
                                     PA.ATIVIDADE, 
                                     PA.NUMEROTITULO,
                                     PA.LEMBRETEGERARPEDIDO,
                                     PAF.IDPAINELATENDIMENTOSFLUXO,
                                     PA.DATALIMITEREPROGRAMACAO
                                FROM PAINELATENDIMENTOS PA
                               INNER JOIN FILIAL FIL ON FIL.IDFILIAL = PA.IDFILIAL
                               INNER JOIN LOCAL LFI ON LFI.IDLOCAL = FIL.IDLOCAL
                                LEFT JOIN USUARIO RES ON RES.IDUSUARIO = PA.IDUSUARIORESPONSAVEL
                               INNER JOIN TIPODEJUSTIFICATIVA TDJ ON TDJ.IDTIPODEJUSTIFICATIVA = PA.IDTIPODEJUSTIFICATIVA
                               INNER JOIN PARCEIRO PAR ON PAR.IDPARCEIRO = PA.IDPARCEIRO
                                LEFT JOIN SEGMENTACAO2 SEG ON SEG.IDPARCEIRO = PAR.IDPARCEIRO 
                                                          AND SEG.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
                                LEFT JOIN PERFILPOTENCIALECONOMICO PPE ON PPE.IDPERFILPOTENCIALECONOMICO = SEG.IDPERFILPOTENCIALECONOMICO
                               INNER JOIN LOCAL LFA ON LFA.IDLOCAL = PA.IDLOCALFATURAMENTO
                                LEFT JOIN CIDADE CID ON CID.IDCIDADE = LFA.IDCIDADE
                                LEFT JOIN UNIDADEFEDERATIVA UFL ON UFL.IDUNIDADEFEDERATIVA = CID.IDUNIDADEFEDERATIVA
                                LEFT JOIN PRODUTO PRO ON PRO.IDPRODUTO = PA.IDPRODUTO
                                LEFT JOIN UNIDADEDEMEDIDA UMV ON UMV.IDUNIDADEDEMEDIDA = PRO.IDUNIDADEDEMEDIDAVENDA
                                LEFT JOIN FREQUENCIADEATIVIDADESPRODUTO FAP ON FAP.IDPRODUTO = PRO.IDPRODUTO
                                LEFT JOIN FREQUENCIADEATIVIDADESLOCALFATURAMENTOPRODUTO FLP ON FLP.IDFREQUENCIADEATIVIDADESLOCALFATURAMENTOPRODUTO = FAP.IDFREQUENCIADEATIVIDADESLOCALFATURAMENTOPRODUTO
                                                                                           AND FLP.IDLOCAL = LFA.IDLOCAL
                                LEFT JOIN PVPEDIDO PV ON PA.IDPVPEDIDO = PV.IDPVPEDIDO
                                LEFT JOIN PAINELATENDIMENTOSFLUXO PAF ON PAF.IDPAINELATENDIMENTOSFLUXO = PA.IDPAINELATENDIMENTOSFLUXO
                                LEFT JOIN FLUXODEATIVIDADE FDA ON FDA.IDFLUXODEATIVIDADE = PAF.IDFLUXODEATIVIDADE
                                LEFT JOIN FLUXODEATIVIDADEETAPA FAE ON FAE.IDFLUXODEATIVIDADEETAPA = PAF.IDFLUXODEATIVIDADEETAPA
                               WHERE PA.IDFILIAL = @IDFILIAL AND PA.IDPAINELATENDIMENTOS = @IDPAINELATENDIMENTOS";

				// The business group only narrows the SEGMENTACAO2 join, which picks the partner's
				// segmentation for the current group. A partner with no segmentation keeps its row
				// because the join is LEFT. In that case SEGMENTO comes back NULL, since
				// concatenating NULL with || yields NULL in PostgreSQL. Otherwise SEGMENTO reads
				// as color, abbreviation and description separated by "|".
				SQLAux.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
				// The branch always comes from the context and never from the caller. ATRASO is
				// the day field of the interval from the effective date to now, where the
				// effective date is the rescheduled date when set and the agenda date otherwise.
				// An entry due 3 days and 5 hours ago gives 3. One due 5 hours from now gives 0,
				// and one due 2 days ahead gives -2.
				SQLAux.ParamByName["IDFILIAL"] = Contexto.Instance.IDFilial;
				// The ID is combined with the branch filter by AND, so a correct ID under the
				// wrong context branch still finds nothing.
				SQLAux.ParamByName["IDPAINELATENDIMENTOS"] = IDPainelAtendimentos;

				// Only the first row read is returned. Besides the stored columns, the row carries
				// display text from the joins, such as RESPONSAVEL, PARCEIRO, FILIAL, PRODUTO and
				// the last order's code and date.
				return SQLAux.OpenFirstOrDefault<Entidades.entidades.PainelAtendimentos>();
			}
		}

		/// <summary>
		/// Does not run the SQL written in Get. The lookup is delegated to the base DAO's
		/// GetGenericAsync, so the branch filter and display columns of Get are not applied here by
		/// this class. What the result holds depends on that base method.
		/// </summary>
		public async Task<Entidades.entidades.PainelAtendimentos> GetAsync(Int64 IDPainelAtendimentos)
		{
			// Awaiting the base task passes its result, or its exception, straight to the caller.
			return await GetGenericAsync(IDPainelAtendimentos);
		}

		/// <summary>
		/// IDUsuario null means the context's user, not every user. A null DataInicial or DataFinal
		/// leaves that side of the date range open. ApenasFinalizados false selects every situation
		/// except Finalizado.
		/// </summary>
		public async Task<List<Entidades.entidades.PainelAtendimentos>> GetListAsync(Int64? IDUsuario = null, DateTime? DataInicial = null, DateTime? DataFinal = null, bool ApenasFinalizados = false)
		{
			// The await sits inside the using, so the query is disposed only after OpenAsync has
			// finished reading. Returning the task without awaiting it here would dispose the
			// query while it may still be running.
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
			{
				// PreparaSQLGetList replaces the SQL text with = and then appends to it, and it
				// adds parameters by name. It must therefore run once, on this fresh object,
				// before the query is opened.
				PreparaSQLGetList(IDUsuario, DataInicial, DataFinal, ApenasFinalizados, oSQL);

				// Each result row becomes one PainelAtendimentos. The DISTINCT in the statement
				// drops rows that the joins repeat with identical values.
				return await oSQL.OpenAsync<Entidades.entidades.PainelAtendimentos>(false);
			}
		}

		/// <summary>
		/// Same filters, defaults and SQL as GetListAsync. It blocks the calling thread until all
		/// rows are read.
		/// </summary>
		public List<Entidades.entidades.PainelAtendimentos> GetList(Int64? IDUsuario = null, DateTime? DataInicial = null, DateTime? DataFinal = null, bool ApenasFinalizados = false)
		{
			// A new query object per call keeps parameters from an earlier list from leaking into
			// this one.
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
			{
				PreparaSQLGetList(IDUsuario, DataInicial, DataFinal, ApenasFinalizados, oSQL);

				return oSQL.Open<Entidades.entidades.PainelAtendimentos>();
			}
		}

		/// <summary>
		/// Shared by GetList and GetListAsync so both run identical SQL. The list is limited to the
		/// context's branch, to the user's hierarchy plus unassigned entries, and to finalized or
		/// non-finalized entries as asked.
		/// </summary>
		private void PreparaSQLGetList(Int64? IDUsuario, DateTime? DataInicial, DateTime? DataFinal, bool ApenasFinalizados, ISQLQuery oSQL)
		{
			// The POTENCIALECONOMICO CTE picks one SEGMENTACAO2 row per partner within the
			// business group. ORDER BY (SEG2.IDUSUARIO = @IDUSUARIO) DESC puts the row owned by
			// the filtering user first, because true sorts above false. The result is that user's
			// own segmentation when it exists, otherwise another row of the group. @IDUSUARIO is
			// referenced here, so it must be bound on every path through the code below.
			oSQL.SQL = @"WITH POTENCIALECONOMICO AS (SELECT SEGMENTACAO2.IDPARCEIRO,
                                                             PPE.SIGLA,
                                                             PPE.COR,
                                                             PPE.DESCRICAO
                                                        FROM SEGMENTACAO2
                                                       INNER JOIN PERFILPOTENCIALECONOMICO PPE ON PPE.IDPERFILPOTENCIALECONOMICO = SEGMENTACAO2.IDPERFILPOTENCIALECONOMICO
                                                       WHERE SEGMENTACAO2.IDSEGMENTACAO2 = (SELECT SEG2.IDSEGMENTACAO2
                                                                                              FROM SEGMENTACAO2 SEG2 
                                                                                             WHERE SEGMENTACAO2.IDPARCEIRO = SEG2.IDPARCEIRO 
                                                                                               AND SEG2.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
                                                                                             ORDER BY (SEG2.IDUSUARIO = @IDUSUARIO) DESC 
                                                                                             LIMIT 1)),
                               PARCEIROSEGMENTACAO AS (SELECT MAX(SEG2.IDSEGMENTACAO2) AS IDSEGMENTACAO2, 
                                                              SEG2.IDPERFILPOTENCIALECONOMICO, 
                                                              SEG2.IDPARCEIRO
                                                         FROM SEGMENTACAO2 SEG2 
                                                        WHERE SEG2.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
                                                        GROUP BY 2, 3),
                               SEGMENTACAO AS (SELECT P.IDPARCEIRO, 
                                                      PPE.SIGLA,
                                                      PPE.COR,
                                                      PPE.DESCRICAO
                                                 FROM PARCEIRO P
                                                 LEFT JOIN POTENCIALECONOMICO PPE ON PPE.IDPARCEIRO = P.IDPARCEIRO),
                               FREQUENCIA AS (SELECT FRE.IDPARCEIRO,
                                                     FRE.IDFILIAL,
                                                     FRE.IDGRUPOEMPRESARIAL,
                                                     FAP.IDPRODUTO,
                                                     FAP.QUANTIDADE,
                                                     FAP.DIASPARARECORRENCIAPRODUTO,
                                                     LOC.IDLOCAL
                                                FROM FREQUENCIADEATIVIDADESPRODUTO FAP
                                               INNER JOIN FREQUENCIADEATIVIDADESDOPARCEIRO PAR ON PAR.IDFREQUENCIADEATIVIDADESDOPARCEIRO = FAP.IDFREQUENCIADEATIVIDADESDOPARCEIRO
                                               INNER JOIN FREQUENCIADEATIVIDADESLOCALFATURAMENTOPRODUTO LOC ON LOC.IDFREQUENCIADEATIVIDADESLOCALFATURAMENTOPRODUTO = FAP.IDFREQUENCIADEATIVIDADESLOCALFATURAMENTOPRODUTO
                                               INNER JOIN FREQUENCIADEATIVIDADES FRE ON FRE.IDFREQUENCIADEATIVIDADES = FAP.IDFREQUENCIADEATIVIDADES
                                                                                    AND FRE.IDFREQUENCIADEATIVIDADES = PAR.IDFREQUENCIADEATIVIDADES
                                                                                    AND FRE.IDFREQUENCIADEATIVIDADES = LOC.IDFREQUENCIADEATIVIDADES) 
                          SELECT DISTINCT PA.IDPAINELATENDIMENTOS, 
                                          CASE WHEN PA.DATAREPROGRAMACAO IS NOT NULL THEN 'R' ELSE '' END || 
                                          CASE WHEN LTR.IDLOCAL IS NOT NULL THEN 'L' ELSE '' END || 
                                          CASE WHEN PA.LEMBRETEGERARPEDIDO = 1 THEN 'P' ELSE '' END AS SINALIZACAO,
                                          COALESCE(PA.DATAREPROGRAMACAO, PA.DATAAGENDA) AS DATAAGENDA,
                                          PA.DATAREPROGRAMACAO, 
                                          DATE_PART('DAYS', CURRENT_TIMESTAMP - COALESCE(PA.DATAREPROGRAMACAO, PA.DATAAGENDA)) AS ATRASO,
                                          PA.IDUSUARIORESPONSAVEL, 
                                          RES.NOME AS RESPONSAVEL,
                                          PA.SITUACAO, 
                                          PA.IDTIPODEJUSTIFICATIVA, 
                                          TDJ.DESCRICAO AS TIPODEJUSTIFICATIVA,
                                          PA.IDPARCEIRO, 
                                          PAR.NOME AS PARCEIRO,
                                          SEG.COR || '|' || SEG.SIGLA || '|' || SEG.DESCRICAO AS SEGMENTO,
                                          PA.IDLOCALFATURAMENTO, 
                                          LFA.DESCRICAO AS LOCALFATURAMENTO,
                                          CID.DESCRICAO AS CIDADE,
                                          UFL.SIGLA AS UF,
                                          PA.IDPRODUTO, 
                                          PRO.DESCRICAO AS PRODUTO,
                                          FAP.QUANTIDADE AS QUANTIDADE,
                                          UMV.SIGLA AS EMBALAGEM,
                                          FAP.DIASPARARECORRENCIAPRODUTO AS DIASRECORRENCIA,
                                          PAF.IDFLUXODEATIVIDADE, 
                                          FDA.DESCRICAO AS FLUXODEATIVIDADE,
                                          PAF.IDFLUXODEATIVIDADEETAPA, 
                                          FAE.DESCRICAO AS FLUXODEATIVIDADEETAPA,
                                          PA.DETALHAMENTOJUSTIFICATIVA, 
                                          PA.DATAFINALIZADO, 
                                          PA.IDUSUARIOCADASTRO, 
                                          PA.DATAHORACADASTRO, 
                                          PA.IDATENDIMENTO, 
                                          PA.IDFILIAL, 
                                          LFI.DESCRICAO AS FILIAL,
                                          PA.IDPVPEDIDO, 
                                          PA.ATIVIDADE, 
                                          PA.NUMEROTITULO,
                                          PA.LEMBRETEGERARPEDIDO
                            FROM PAINELATENDIMENTOS PA
                           INNER JOIN FILIAL FIL ON FIL.IDFILIAL = PA.IDFILIAL
                           INNER JOIN LOCAL LFI ON LFI.IDLOCAL = FIL.IDLOCAL
                            LEFT JOIN USUARIO RES ON RES.IDUSUARIO = PA.IDUSUARIORESPONSAVEL
                           INNER JOIN TIPODEJUSTIFICATIVA TDJ ON TDJ.IDTIPODEJUSTIFICATIVA = PA.IDTIPODEJUSTIFICATIVA
                           INNER JOIN PARCEIRO PAR ON PAR.IDPARCEIRO = PA.IDPARCEIRO
                            LEFT JOIN SEGMENTACAO SEG ON SEG.IDPARCEIRO = PAR.IDPARCEIRO
                           INNER JOIN LOCAL LFA ON LFA.IDLOCAL = PA.IDLOCALFATURAMENTO
                            LEFT JOIN LOCALTIPORESTRICAO LTR ON LTR.IDLOCAL = LFA.IDLOCAL
                                                            AND CURRENT_DATE BETWEEN LTR.DATAINICIOVIGENCIA AND COALESCE(LTR.DATAFIMVIGENCIA, CURRENT_DATE)                            
                            LEFT JOIN CIDADE CID ON CID.IDCIDADE = LFA.IDCIDADE
                            LEFT JOIN UNIDADEFEDERATIVA UFL ON UFL.IDUNIDADEFEDERATIVA = CID.IDUNIDADEFEDERATIVA
                            LEFT JOIN PRODUTO PRO ON PRO.IDPRODUTO = PA.IDPRODUTO
                            LEFT JOIN UNIDADEDEMEDIDA UMV ON UMV.IDUNIDADEDEMEDIDA = PRO.IDUNIDADEDEMEDIDAVENDA
                            LEFT JOIN FREQUENCIA FAP ON FAP.IDPRODUTO = PRO.IDPRODUTO
                                                    AND FAP.IDFILIAL = @IDFILIAL
                                                    AND FAP.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
                                                    AND FAP.IDPARCEIRO = PAR.IDPARCEIRO
                                                    AND FAP.IDLOCAL = LFA.IDLOCAL
                            LEFT JOIN PAINELATENDIMENTOSFLUXO PAF ON PAF.IDPAINELATENDIMENTOSFLUXO = PA.IDPAINELATENDIMENTOSFLUXO
                            LEFT JOIN FLUXODEATIVIDADE FDA ON FDA.IDFLUXODEATIVIDADE = PAF.IDFLUXODEATIVIDADE
                            LEFT JOIN FLUXODEATIVIDADEETAPA FAE ON FAE.IDFLUXODEATIVIDADEETAPA = PAF.IDFLUXODEATIVIDADEETAPA
                           WHERE PA.IDFILIAL = @IDFILIAL";

			// SINALIZACAO concatenates flags. R marks an entry with a reschedule date, L a billing
			// location with a LOCALTIPORESTRICAO row in force today, and P an entry whose
			// LEMBRETEGERARPEDIDO equals 1. A rescheduled entry with the reminder set therefore
			// shows "RP", and one with none of these shows an empty string. A restriction with no
			// end date counts as in force from its start date onward.
			oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
			// The branch parameter serves both the final WHERE and the FREQUENCIA join. That join
			// must match product, branch, group, partner and billing location together. When no
			// frequency is configured for that exact combination, QUANTIDADE and DIASRECORRENCIA
			// come back NULL and the entry is still listed.
			oSQL.ParamByName["IDFILIAL"] = Contexto.Instance.IDFilial;
			// The parentheses opened here and closed after the IS NULL test keep the OR inside one
			// group. Without them, unassigned entries from every branch would slip past the
			// PA.IDFILIAL filter.
			oSQL.SQL += " AND ( ";

			// Both branches bind @IDUSUARIO. The CTE at the top of the query uses it as well as
			// this filter, so leaving it unbound in either branch would break the whole statement,
			// not just this condition.
			if (IDUsuario.HasValue)
			{
				// The IN list is whatever the database function SP_USUARIOHIERARQUIA returns for
				// the given user, so the filter follows the hierarchy stored in the database
				// rather than a list built here.
				oSQL.SQL += " PA.IDUSUARIORESPONSAVEL IN(SELECT SP_USUARIOHIERARQUIA(@IDUSUARIO)) ";
				// The explicit user is bound under the same name the CTE reads. That user's own
				// segmentation is then preferred when the SEGMENTO column is chosen.
				oSQL.ParamByName["IDUSUARIO"] = IDUsuario.Value;
			}
			else
			{
				// The SQL text is the same in both branches; only the bound value differs.
				oSQL.SQL += " PA.IDUSUARIORESPONSAVEL IN(SELECT SP_USUARIOHIERARQUIA(@IDUSUARIO)) ";
				// With no user given, the context's logged-in user is used. A null argument still
				// filters by a hierarchy and does not return every user's entries.
				oSQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;
			}

			// Entries with no responsible user are always listed, whatever the hierarchy filter
			// returns.
			oSQL.SQL += " OR PA.IDUSUARIORESPONSAVEL IS NULL) ";

			// Dates are compared as whole days, and both bounds are inclusive. A DataFinal at
			// midnight still includes entries later that same day.
			if (DataInicial.HasValue)
			{
				// Both sides are cast to DATE before comparing. With DataInicial at 15:00 on day
				// D, an entry whose effective date is 08:00 on day D is still included.
				oSQL.SQL += " AND COALESCE(PA.DATAREPROGRAMACAO, PA.DATAAGENDA)::DATE >= @DATAINICIAL::DATE ";
				// The parameter is bound only on this path, because only this path puts
				// @DATAINICIAL into the text.
				oSQL.ParamByName["DATAINICIAL"] = DataInicial.Value;
			}
			// The two bounds are independent, so either may be set alone. When DataInicial falls
			// on a later day than DataFinal, no row can satisfy both and the list is empty.
			if (DataFinal.HasValue)
			{
				oSQL.SQL += " AND COALESCE(PA.DATAREPROGRAMACAO, PA.DATAAGENDA)::DATE <= @DATAFINAL::DATE ";
				// Bound only when the matching condition was appended, like DATAINICIAL above.
				oSQL.ParamByName["DATAFINAL"] = DataFinal.Value;
			}
			// The situation value is inlined from the enum. ApenasFinalizados = false returns
			// every situation except Finalizado, not only open entries.
			if (ApenasFinalizados)
			{
				// The enum is cast to int and written into the text as a number, so no parameter
				// is involved.
				oSQL.SQL += $" AND PA.SITUACAO = {(int)Entidades.enums.PainelAtendimentos_Situacao.Finalizado}";
			}
			else
			{
				// A row whose SITUACAO is NULL fails both = and <>, because SQL comparisons with
				// NULL are unknown, so it appears in neither list.
				oSQL.SQL += $" AND PA.SITUACAO <> {(int)Entidades.enums.PainelAtendimentos_Situacao.Finalizado}";
			}
		}

		/// <summary>
		/// The entity passed in is changed in place. On insert its ID, registering user and
		/// registering time are overwritten, so the caller can read the new ID from the same object
		/// after the call.
		/// </summary>
		public void Salvar(Entidades.entidades.PainelAtendimentos PainelAtendimentos)
		{
			// Existence is checked through Get, which only finds entries of the context's current
			// branch. When no entry is found, the incoming ID is replaced by the next value of the
			// PAINELATENDIMENTOS sequence, whatever it held.
			if (Get(PainelAtendimentos.IDPainelAtendimentos) == null)
			{
				// GetNextID receives the same TransactionDB as this DAO's queries. The ID is
				// assigned before SaveChanges, so the value written is the new one.
				PainelAtendimentos.IDPainelAtendimentos = Controller.InstanceNew.GetNextID("PAINELATENDIMENTOS", "", TransactionDB: TransactionDB);
				// The registering user and time are set only on insert, so later saves keep the
				// original author and timestamp.
				PainelAtendimentos.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
				// The registering time comes from the context's DataHoraAtual and not from the
				// database clock.
				PainelAtendimentos.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
			}

			// Runs for both new and existing entries. At this point the ID is final, either the
			// incoming one that Get found or the one just generated.
			SaveChanges(PainelAtendimentos);
		}

		/// <summary>
		/// Same steps as Salvar, but existence is decided by GetAsync, which goes through the base
		/// DAO's generic lookup and not through Get's branch-limited SQL.
		/// </summary>
		public async Task SalvarAsync(Entidades.entidades.PainelAtendimentos PainelAtendimentos)
		{
			// The async path asks GetAsync whether the entry exists, then follows the same insert
			// rules as Salvar.
			if (await GetAsync(PainelAtendimentos.IDPainelAtendimentos) == null)
			{
				PainelAtendimentos.IDPainelAtendimentos = Controller.InstanceNew.GetNextID("PAINELATENDIMENTOS", "", TransactionDB: TransactionDB);
				PainelAtendimentos.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
				PainelAtendimentos.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
			}

			// Awaited, so any error from the base save reaches the caller of SalvarAsync.
			await SaveChangesAsync(PainelAtendimentos);
		}

		/// <summary>
		/// Takes no filter and reads nothing from the context. Rows for every branch come back,
		/// each with its own IDFILIAL.
		/// </summary>
		public async Task<List<Entidades.entidades.PainelAtendimentos>> GetListPainelConfirmarCargaAsync()
		{
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
			{
				// In ULTIMOPEDIDO, the first subquery keeps the order with the latest registration
				// time per branch, partner, billing location and product. The second subquery,
				// among orders with the same movement date, keeps the highest IDPVPEDIDO. If
				// orders 101 and 105 share the latest registration time and movement date, only
				// 105 remains.
				PreparaSQLGetListPainelConfirmarCarga(oSQL);

				return await oSQL.OpenAsync<Entidades.entidades.PainelAtendimentos>(false);
			}
		}

		/// <summary>
		/// Blocking counterpart of GetListPainelConfirmarCargaAsync over the same statement.
		/// </summary>
		public List<Entidades.entidades.PainelAtendimentos> GetListPainelConfirmarCarga()
		{
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
			{
				// ULTIMAEXECUCAO holds the latest history time recorded for this query kind. The
				// LEFT JOIN ON 1 = 1 attaches that single value to every row, and it is NULL on
				// every row when this kind has never been recorded.
				PreparaSQLGetListPainelConfirmarCarga(oSQL);

				return oSQL.Open<Entidades.entidades.PainelAtendimentos>();
			}
		}

		private static void PreparaSQLGetListPainelConfirmarCarga(ISQLQuery oSQL)
		{
			// Confirm-delivery candidates. There is one row per latest non-cancelled order per
			// branch, partner, billing location and product, and only where that combination is
			// configured in the partner's activity frequency. DATAAGENDA is the order's
			// registration day plus the product's recurrence days. For example, an order
			// registered on day D with 30 recurrence days is scheduled for D + 30. A NULL
			// recurrence makes DATAAGENDA NULL.
			oSQL.SQL = $@"WITH ULTIMAEXECUCAO AS (SELECT MAX(DATAHORA) DATAHORAULTIMAEXECUCAO FROM PAINELATENDIMENTOSEXECUCAOHISTORICO WHERE CONSULTAPARAEXECUCAO = {(int)Entidades.enums.ConfiguradorPainelAtendimentos_ConsultaParaExecucao.ConfirmarCarga}),
                                   ATIVIDADES AS (SELECT P.IDPARCEIRO, 
                                                         FLP.IDLOCAL, 
                                                         FAP.IDPRODUTO, 
                                                         FAP.DIASPARARECORRENCIAPRODUTO, 
                                                         FP.ATIVIDADE
                                                    FROM PARCEIRO P
                                                   INNER JOIN FREQUENCIADEATIVIDADES F ON P.IDPARCEIRO = F.IDPARCEIRO
                                                   INNER JOIN FREQUENCIADEATIVIDADESDOPARCEIRO FP ON F.IDFREQUENCIADEATIVIDADES = FP.IDFREQUENCIADEATIVIDADES
                                                   INNER JOIN FREQUENCIADEATIVIDADESLOCALFATURAMENTOPRODUTO FLP ON FP.IDFREQUENCIADEATIVIDADESDOPARCEIRO = FLP.IDFREQUENCIADEATIVIDADESDOPARCEIRO
                                                   INNER JOIN FREQUENCIADEATIVIDADESPRODUTO FAP ON FAP.IDFREQUENCIADEATIVIDADESLOCALFATURAMENTOPRODUTO = FLP.IDFREQUENCIADEATIVIDADESLOCALFATURAMENTOPRODUTO
                                                   INNER JOIN LOCAL L ON FLP.IDLOCAL = L.IDLOCAL
                                                   WHERE P.ATIVO = 1
                                                     AND P.CHAVEERP IS NOT NULL),
                                   ULTIMOPEDIDO AS (SELECT PEDIDO.IDFILIAL, 
                                                           PEDIDO.IDPARCEIRO, 
                                                           PEDIDO.IDLOCALFATURAMENTO, 
                                                           ITEM.IDPRODUTO, 
                                                           PEDIDO.IDPVPEDIDO, 
                                                           PEDIDO.DATAMOVIMENTO
                                                      FROM PVPEDIDO PEDIDO 
                                                     INNER JOIN PVPEDIDOITEM ITEM ON ITEM.IDPVPEDIDO = PEDIDO.IDPVPEDIDO
                                                     WHERE PEDIDO.SITUACAO <> {(int)Entidades.enums.PVPedidoSituacao.Cancelado}
                                                       AND PEDIDO.DATAHORACADASTRO = (SELECT MAX(PVPEDIDO.DATAHORACADASTRO) 
                                                                                        FROM PVPEDIDO 
                                                                                       INNER JOIN PVPEDIDOITEM USING(IDPVPEDIDO)
                                                                                       WHERE IDFILIAL = PEDIDO.IDFILIAL 
                                                                                         AND IDPARCEIRO = PEDIDO.IDPARCEIRO
                                                                                         AND IDLOCALFATURAMENTO = PEDIDO.IDLOCALFATURAMENTO
                                                                                         AND PVPEDIDOITEM.IDPRODUTO = ITEM.IDPRODUTO)                                         
                                                       AND PEDIDO.IDPVPEDIDO = (SELECT MAX(PVPEDIDO.IDPVPEDIDO) 
                                                                                  FROM PVPEDIDO 
                                                                                 INNER JOIN PVPEDIDOITEM USING(IDPVPEDIDO)
                                                                                 WHERE IDFILIAL = PEDIDO.IDFILIAL 
                                                                                   AND IDPARCEIRO = PEDIDO.IDPARCEIRO
                                                                                   AND IDLOCALFATURAMENTO = PEDIDO.IDLOCALFATURAMENTO
                                                                                   AND PVPEDIDOITEM.IDPRODUTO = ITEM.IDPRODUTO
                                                                                   AND PVPEDIDO.DATAMOVIMENTO = PEDIDO.DATAMOVIMENTO))
                              SELECT FIL.IDFILIAL,
                                     LFI.DESCRICAO AS FILIAL, 
                                     PED.DATAHORACADASTRO::DATE + ATI.DIASPARARECORRENCIAPRODUTO::INTEGER AS DATAAGENDA,
                                     PED.DATAHORACADASTRO AS DATAULTIMOPEDIDO, 
                                     PED.IDPVPEDIDO, 
                                     PAR.IDPARCEIRO,
                                     PAR.NOME AS PARCEIRO, 
                                     ATI.ATIVIDADE, 
                                     LFA.IDLOCAL AS IDLOCALFATURAMENTO,
                                     LFA.DESCRICAO AS LOCALFATURAMENTO, 
                                     PRO.IDPRODUTO,
                                     PRO.DESCRICAO AS PRODUTO, 
                                     ATI.DIASPARARECORRENCIAPRODUTO AS DIASRECORRENCIA,
                                     ULTIMAEXECUCAO.DATAHORAULTIMAEXECUCAO
                                FROM PVPEDIDO PED
                               INNER JOIN PARCEIRO PAR ON PAR.IDPARCEIRO = PED.IDPARCEIRO
                               INNER JOIN FILIAL FIL ON FIL.IDFILIAL = PED.IDFILIAL
                               INNER JOIN LOCAL LFI ON LFI.IDLOCAL = FIL.IDLOCAL
                               INNER JOIN ULTIMOPEDIDO ULT ON PED.IDPVPEDIDO = ULT.IDPVPEDIDO
			                   INNER JOIN ATIVIDADES ATI ON ATI.IDPARCEIRO = ULT.IDPARCEIRO
				                   AND ATI.IDLOCAL = ULT.IDLOCALFATURAMENTO
				                   AND ATI.IDPRODUTO = ULT.IDPRODUTO
                               INNER JOIN LOCAL LFA ON ULT.IDLOCALFATURAMENTO = LFA.IDLOCAL
                               INNER JOIN PRODUTO PRO ON PRO.IDPRODUTO = ULT.IDPRODUTO
                                LEFT JOIN ULTIMAEXECUCAO ON 1 = 1
                               WHERE 1 = 1";
		}

		/// <summary>
		/// NumeroDias is written into the SQL as an integer literal. With 0, every latest order
		/// dated today or earlier qualifies.
		/// </summary>
		public async Task<List<Entidades.entidades.PainelAtendimentos>> GetListPainelReativacaoAsync(int NumeroDias = 60)
		{
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
			{
				// ATIVIDADES keeps only partners with ATIVO = 1 and a non-null CHAVEERP. It yields
				// one row per configured activity, so a combination configured with two activities
				// returns the same order twice, once per ATIVIDADE.
				PreparaSQLGetListPainelReativacao(NumeroDias, oSQL);

				return await oSQL.OpenAsync<Entidades.entidades.PainelAtendimentos>(false);
			}
		}

		/// <summary>
		/// Blocking variant with the same default of 60 days.
		/// </summary>
		public List<Entidades.entidades.PainelAtendimentos> GetListPainelReativacao(int NumeroDias = 60)
		{
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
			{
				// Because DATAAGENDA is CURRENT_DATE, every candidate from one run shares the
				// run's date, whatever the order's age.
				PreparaSQLGetListPainelReativacao(NumeroDias, oSQL);

				return oSQL.Open<Entidades.entidades.PainelAtendimentos>();
			}
		}

		private static void PreparaSQLGetListPainelReativacao(int NumeroDias, ISQLQuery oSQL)
		{
			// Reactivation candidates use the same latest-order and frequency rules as
			// confirm-delivery. They are scheduled for today and kept only when the last order is
			// at least NumeroDias whole days old. With the default of 60, an order registered 60
			// days ago qualifies and one registered 59 days ago does not.
			oSQL.SQL = $@"WITH ULTIMAEXECUCAO AS (SELECT MAX(DATAHORA) DATAHORAULTIMAEXECUCAO FROM PAINELATENDIMENTOSEXECUCAOHISTORICO WHERE CONSULTAPARAEXECUCAO = {(int)Entidades.enums.ConfiguradorPainelAtendimentos_ConsultaParaExecucao.Reativacao}),
                                   ATIVIDADES AS (SELECT P.IDPARCEIRO, 
                                                         FLP.IDLOCAL, 
                                                         FAP.IDPRODUTO, 
                                                         FAP.DIASPARARECORRENCIAPRODUTO, 
                                                         FP.ATIVIDADE
                                                    FROM PARCEIRO P
                                                   INNER JOIN FREQUENCIADEATIVIDADES F ON P.IDPARCEIRO = F.IDPARCEIRO
                                                   INNER JOIN FREQUENCIADEATIVIDADESDOPARCEIRO FP ON F.IDFREQUENCIADEATIVIDADES = FP.IDFREQUENCIADEATIVIDADES
                                                   INNER JOIN FREQUENCIADEATIVIDADESLOCALFATURAMENTOPRODUTO FLP ON FP.IDFREQUENCIADEATIVIDADESDOPARCEIRO = FLP.IDFREQUENCIADEATIVIDADESDOPARCEIRO
                                                   INNER JOIN FREQUENCIADEATIVIDADESPRODUTO FAP ON FAP.IDFREQUENCIADEATIVIDADESLOCALFATURAMENTOPRODUTO = FLP.IDFREQUENCIADEATIVIDADESLOCALFATURAMENTOPRODUTO
                                                   INNER JOIN LOCAL L ON FLP.IDLOCAL = L.IDLOCAL
                                                   WHERE P.ATIVO = 1
                                                     AND P.CHAVEERP IS NOT NULL),
                                   ULTIMOPEDIDO AS (SELECT PEDIDO.IDFILIAL, 
                                                           PEDIDO.IDPARCEIRO, 
                                                           PEDIDO.IDLOCALFATURAMENTO, 
                                                           ITEM.IDPRODUTO, 
                                                           PEDIDO.IDPVPEDIDO, 
                                                           PEDIDO.DATAMOVIMENTO
                                                      FROM PVPEDIDO PEDIDO 
                                                     INNER JOIN PVPEDIDOITEM ITEM ON ITEM.IDPVPEDIDO = PEDIDO.IDPVPEDIDO
                                                     WHERE PEDIDO.SITUACAO <> {(int)Entidades.enums.PVPedidoSituacao.Cancelado}
                                                       AND PEDIDO.DATAHORACADASTRO = (SELECT MAX(PVPEDIDO.DATAHORACADASTRO) 
                                                                                        FROM PVPEDIDO 
                                                                                       INNER JOIN PVPEDIDOITEM USING(IDPVPEDIDO)
                                                                                       WHERE IDFILIAL = PEDIDO.IDFILIAL 
                                                                                         AND IDPARCEIRO = PEDIDO.IDPARCEIRO
                                                                                         AND IDLOCALFATURAMENTO = PEDIDO.IDLOCALFATURAMENTO
                                                                                         AND PVPEDIDOITEM.IDPRODUTO = ITEM.IDPRODUTO)
                                                       AND PEDIDO.IDPVPEDIDO = (SELECT MAX(PVPEDIDO.IDPVPEDIDO) 
                                                                                  FROM PVPEDIDO 
                                                                                 INNER JOIN PVPEDIDOITEM USING(IDPVPEDIDO)
                                                                                 WHERE IDFILIAL = PEDIDO.IDFILIAL 
                                                                                   AND IDPARCEIRO = PEDIDO.IDPARCEIRO
                                                                                   AND IDLOCALFATURAMENTO = PEDIDO.IDLOCALFATURAMENTO
                                                                                   AND PVPEDIDOITEM.IDPRODUTO = ITEM.IDPRODUTO
                                                                                   AND PVPEDIDO.DATAMOVIMENTO = PEDIDO.DATAMOVIMENTO))
                              SELECT FIL.IDFILIAL,
                                     LFI.DESCRICAO AS FILIAL, 
                                     CURRENT_DATE AS DATAAGENDA,
                                     PED.DATAHORACADASTRO AS DATAULTIMOPEDIDO, 
                                     PED.IDPVPEDIDO, 
                                     PAR.IDPARCEIRO,
                                     PAR.NOME AS PARCEIRO, 
                                     ATI.ATIVIDADE, 
                                     LFA.IDLOCAL AS IDLOCALFATURAMENTO,
                                     LFA.DESCRICAO AS LOCALFATURAMENTO, 
                                     PRO.IDPRODUTO,
                                     PRO.DESCRICAO AS PRODUTO,
                                     ULTIMAEXECUCAO.DATAHORAULTIMAEXECUCAO
                                FROM PVPEDIDO PED
                               INNER JOIN PARCEIRO PAR ON PAR.IDPARCEIRO = PED.IDPARCEIRO
                               INNER JOIN FILIAL FIL ON FIL.IDFILIAL = PED.IDFILIAL
                               INNER JOIN LOCAL LFI ON LFI.IDLOCAL = FIL.IDLOCAL
                               INNER JOIN ULTIMOPEDIDO ULT ON PED.IDPVPEDIDO = ULT.IDPVPEDIDO
			                   INNER JOIN ATIVIDADES ATI ON ATI.IDPARCEIRO = ULT.IDPARCEIRO
				                        AND ATI.IDLOCAL = ULT.IDLOCALFATURAMENTO
				                        AND ATI.IDPRODUTO = ULT.IDPRODUTO
                               INNER JOIN LOCAL LFA ON ULT.IDLOCALFATURAMENTO = LFA.IDLOCAL
                               INNER JOIN PRODUTO PRO ON PRO.IDPRODUTO = ULT.IDPRODUTO
                                LEFT JOIN ULTIMAEXECUCAO ON 1 = 1
                               WHERE (CURRENT_DATE::DATE - PED.DATAHORACADASTRO::DATE) >= {NumeroDias}";
		}

		/// <summary>
		/// NumeroDias is added to the order's registration day as an integer literal. With 5, an
		/// order registered on day D is scheduled for D + 5, and a negative value would date the
		/// entry before the order.
		/// </summary>
		public async Task<List<Entidades.entidades.PainelAtendimentos>> GetListPainelPosVendaAsync(int NumeroDias = 2)
		{
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
			{
				// DIASRECORRENCIA is returned for display only. DATAAGENDA in this query does not
				// use it.
				PreparaSQLGetListPainelPosVenda(NumeroDias, oSQL);

				return await oSQL.OpenAsync<Entidades.entidades.PainelAtendimentos>(false);
			}
		}

		/// <summary>
		/// Blocking variant with the same default of 2 days.
		/// </summary>
		public List<Entidades.entidades.PainelAtendimentos> GetListPainelPosVenda(int NumeroDias = 2)
		{
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
			{
				// The questionnaire test sits inside ULTIMOPEDIDO. An order whose service already
				// has an applied questionnaire is dropped before the latest-order rule is checked.
				PreparaSQLGetListPainelPosVenda(NumeroDias, oSQL);

				return oSQL.Open<Entidades.entidades.PainelAtendimentos>();
			}
		}

		private static void PreparaSQLGetListPainelPosVenda(int NumeroDias, ISQLQuery oSQL)
		{
			// Post-sale survey candidates also use the latest-order and frequency rules. Orders
			// whose IDATENDIMENTO already has an applied questionnaire are left out. An order with
			// a NULL IDATENDIMENTO never matches the NOT EXISTS subquery, so it stays in.
			// DATAAGENDA is the order day plus NumeroDias; with the default of 2, an order
			// registered on day D is scheduled for D + 2.
			oSQL.SQL = $@"WITH ULTIMAEXECUCAO AS (SELECT MAX(DATAHORA) DATAHORAULTIMAEXECUCAO FROM PAINELATENDIMENTOSEXECUCAOHISTORICO WHERE CONSULTAPARAEXECUCAO = {(int)Entidades.enums.ConfiguradorPainelAtendimentos_ConsultaParaExecucao.PosVenda}),
                                   ATIVIDADES AS (SELECT P.IDPARCEIRO, 
                                                         FLP.IDLOCAL, 
                                                         FAP.IDPRODUTO, 
                                                         FAP.DIASPARARECORRENCIAPRODUTO, 
                                                         FP.ATIVIDADE
                                                    FROM PARCEIRO P
                                                   INNER JOIN FREQUENCIADEATIVIDADES F ON P.IDPARCEIRO = F.IDPARCEIRO
                                                   INNER JOIN FREQUENCIADEATIVIDADESDOPARCEIRO FP ON F.IDFREQUENCIADEATIVIDADES = FP.IDFREQUENCIADEATIVIDADES
                                                   INNER JOIN FREQUENCIADEATIVIDADESLOCALFATURAMENTOPRODUTO FLP ON FP.IDFREQUENCIADEATIVIDADESDOPARCEIRO = FLP.IDFREQUENCIADEATIVIDADESDOPARCEIRO
                                                   INNER JOIN FREQUENCIADEATIVIDADESPRODUTO FAP ON FAP.IDFREQUENCIADEATIVIDADESLOCALFATURAMENTOPRODUTO = FLP.IDFREQUENCIADEATIVIDADESLOCALFATURAMENTOPRODUTO
                                                   INNER JOIN LOCAL L ON FLP.IDLOCAL = L.IDLOCAL
                                                   WHERE P.ATIVO = 1
                                                     AND P.CHAVEERP IS NOT NULL),
                                   ULTIMOPEDIDO AS (SELECT PEDIDO.IDFILIAL, 
                                                           PEDIDO.IDPARCEIRO, 
                                                           PEDIDO.IDLOCALFATURAMENTO, 
                                                           ITEM.IDPRODUTO, 
                                                           PEDIDO.IDPVPEDIDO, 
                                                           PEDIDO.DATAMOVIMENTO
                                                      FROM PVPEDIDO PEDIDO 
                                                     INNER JOIN PVPEDIDOITEM ITEM ON ITEM.IDPVPEDIDO = PEDIDO.IDPVPEDIDO
                                                     WHERE NOT EXISTS (SELECT IDATENDIMENTO FROM QUESTIONARIOPOSVENDAAPLICADO WHERE IDATENDIMENTO = PEDIDO.IDATENDIMENTO)
                                                       AND PEDIDO.SITUACAO <> {(int)Entidades.enums.PVPedidoSituacao.Cancelado}
                                                       AND PEDIDO.DATAHORACADASTRO = (SELECT MAX(PVPEDIDO.DATAHORACADASTRO) 
                                                                                        FROM PVPEDIDO 
                                                                                       INNER JOIN PVPEDIDOITEM USING(IDPVPEDIDO)
                                                                                       WHERE IDFILIAL = PEDIDO.IDFILIAL 
                                                                                         AND IDPARCEIRO = PEDIDO.IDPARCEIRO
                                                                                         AND IDLOCALFATURAMENTO = PEDIDO.IDLOCALFATURAMENTO
                                                                                         AND PVPEDIDOITEM.IDPRODUTO = ITEM.IDPRODUTO)
                                                       AND PEDIDO.IDPVPEDIDO = (SELECT MAX(PVPEDIDO.IDPVPEDIDO) 
                                                                                  FROM PVPEDIDO 
                                                                                 INNER JOIN PVPEDIDOITEM USING(IDPVPEDIDO)
                                                                                 WHERE IDFILIAL = PEDIDO.IDFILIAL 
                                                                                   AND IDPARCEIRO = PEDIDO.IDPARCEIRO
                                                                                   AND IDLOCALFATURAMENTO = PEDIDO.IDLOCALFATURAMENTO
                                                                                   AND PVPEDIDOITEM.IDPRODUTO = ITEM.IDPRODUTO
                                                                                   AND PVPEDIDO.DATAMOVIMENTO = PEDIDO.DATAMOVIMENTO))
                              SELECT FIL.IDFILIAL,
                                     LFI.DESCRICAO AS FILIAL, 
                                     PED.DATAHORACADASTRO::DATE + {NumeroDias} AS DATAAGENDA,
                                     PED.DATAHORACADASTRO AS DATAULTIMOPEDIDO, 
                                     PED.IDPVPEDIDO,
                                     PAR.IDPARCEIRO, 
                                     PAR.NOME AS PARCEIRO, 
                                     ATI.ATIVIDADE, 
                                     LFA.IDLOCAL AS IDLOCALFATURAMENTO,
                                     LFA.DESCRICAO AS LOCALFATURAMENTO, 
                                     PRO.IDPRODUTO,
                                     PRO.DESCRICAO AS PRODUTO, 
                                     ATI.DIASPARARECORRENCIAPRODUTO AS DIASRECORRENCIA,
                                     ULTIMAEXECUCAO.DATAHORAULTIMAEXECUCAO
                                FROM PVPEDIDO PED
                               INNER JOIN PARCEIRO PAR ON PAR.IDPARCEIRO = PED.IDPARCEIRO
                               INNER JOIN FILIAL FIL ON FIL.IDFILIAL = PED.IDFILIAL
                               INNER JOIN LOCAL LFI ON LFI.IDLOCAL = FIL.IDLOCAL
                               INNER JOIN ULTIMOPEDIDO ULT ON PED.IDPVPEDIDO = ULT.IDPVPEDIDO
			                   INNER JOIN ATIVIDADES ATI ON ATI.IDPARCEIRO = ULT.IDPARCEIRO
						            AND ATI.IDLOCAL = ULT.IDLOCALFATURAMENTO
						            AND ATI.IDPRODUTO = ULT.IDPRODUTO
                               INNER JOIN LOCAL LFA ON ULT.IDLOCALFATURAMENTO = LFA.IDLOCAL
                               INNER JOIN PRODUTO PRO ON PRO.IDPRODUTO = ULT.IDPRODUTO
                                LEFT JOIN ULTIMAEXECUCAO ON 1 = 1
                               WHERE 1 = 1";
		}

		/// <summary>
		/// Both descriptions are matched with ILIKE, which compares case-insensitively. Text
		/// without % or _ must match the whole description. A % or _ in an argument acts as a
		/// wildcard.
		/// </summary>
		public async Task<List<Entidades.entidades.PainelAtendimentos>> GetListPainelLeadSemContatoInicialAsync(string ClassificacaoAtiva = "LEAD Sem Contato Inicial", string ItemClassificacaoVigente = "LEADs")
		{
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
			{
				// DISTINCT merges the rows from a partner's many orders, leaving one row per
				// branch, partner, billing location and city. CIDADEUF is the city description, a
				// hyphen and the state abbreviation. The inner joins drop billing locations
				// without a city or state.
				PreparaSQLGetListPainelLeadSemContatoInicial(ClassificacaoAtiva, ItemClassificacaoVigente, oSQL);

				return await oSQL.OpenAsync<Entidades.entidades.PainelAtendimentos>(false);
			}
		}

		/// <summary>
		/// Blocking variant with the same default descriptions.
		/// </summary>
		public List<Entidades.entidades.PainelAtendimentos> GetListPainelLeadSemContatoInicial(string ClassificacaoAtiva = "LEAD Sem Contato Inicial", string ItemClassificacaoVigente = "LEADs")
		{
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
			{
				// PCP.ATIVO = 1 limits the match to the partner's active classification links. A
				// partner with an inactive link is listed only if it has another active one that
				// matches.
				PreparaSQLGetListPainelLeadSemContatoInicial(ClassificacaoAtiva, ItemClassificacaoVigente, oSQL);

				return oSQL.Open<Entidades.entidades.PainelAtendimentos>();
			}
		}

		private static void PreparaSQLGetListPainelLeadSemContatoInicial(string ClassificacaoAtiva, string ItemClassificacaoVigente, ISQLQuery oSQL)
		{
			// Lead candidates are active partners whose active classification and classification
			// item match the given descriptions. Only partners with at least one order are listed,
			// because branch and billing location come from their orders. There is one row per
			// branch, partner and billing location, scheduled for today.
			oSQL.SQL = $@"WITH ULTIMAEXECUCAO AS (SELECT MAX(DATAHORA) DATAHORAULTIMAEXECUCAO FROM PAINELATENDIMENTOSEXECUCAOHISTORICO WHERE CONSULTAPARAEXECUCAO = {(int)Entidades.enums.ConfiguradorPainelAtendimentos_ConsultaParaExecucao.LEADSemContatoInicial})
                              SELECT DISTINCT FIL.IDFILIAL,
                                              LFI.DESCRICAO AS FILIAL, 
                                              CURRENT_DATE AS DATAAGENDA, 
                                              CID.DESCRICAO || '-' || UF.SIGLA AS CIDADEUF, 
                                              PAR.IDPARCEIRO,
                                              PAR.NOME AS PARCEIRO, 
                                              LFA.IDLOCAL AS IDLOCALFATURAMENTO,
                                              LFA.DESCRICAO AS LOCALFATURAMENTO,
                                              ULTIMAEXECUCAO.DATAHORAULTIMAEXECUCAO
                                FROM PARCEIRO PAR
                               INNER JOIN PARCEIROCLASSIFICACAOPARCEIRO PCP ON PCP.IDPARCEIRO = PAR.IDPARCEIRO
                               INNER JOIN PARCEIROCLASSIFICACAO PC ON PC.IDPARCEIROCLASSIFICACAOPARCEIRO = PCP.IDPARCEIROCLASSIFICACAOPARCEIRO
                               INNER JOIN CLASSIFICACAOPARCEIRO CP ON CP.IDCLASSIFICACAOPARCEIRO = PC.IDCLASSIFICACAOPARCEIRO
                               INNER JOIN ITEMCLASSIFICACAOPARCEIRO ICP ON CP.IDITEMCLASSIFICACAOPARCEIRO = ICP.IDITEMCLASSIFICACAOPARCEIRO
                               INNER JOIN PVPEDIDO PED ON PED.IDPARCEIRO = PAR.IDPARCEIRO
                               INNER JOIN FILIAL FIL ON PED.IDFILIAL = FIL.IDFILIAL
                               INNER JOIN LOCAL LFI ON LFI.IDLOCAL = FIL.IDLOCAL
                               INNER JOIN LOCAL LFA ON PED.IDLOCALFATURAMENTO = LFA.IDLOCAL
                               INNER JOIN CIDADE CID ON LFA.IDCIDADE = CID.IDCIDADE
                               INNER JOIN UNIDADEFEDERATIVA UF ON UF.IDUNIDADEFEDERATIVA = CID.IDUNIDADEFEDERATIVA
                                LEFT JOIN ULTIMAEXECUCAO ON 1 = 1
                               WHERE PAR.ATIVO = 1
                                 AND PCP.ATIVO = 1
                                 AND CP.DESCRICAO ILIKE @CLASSIFICACAOATIVA
                                 AND ICP.DESCRICAO ILIKE @ITEMCLASSIFICACAOVIGENTE";
			// A null argument becomes an empty string. ILIKE '' matches only empty descriptions,
			// so a null here normally yields an empty list.
			oSQL.ParamByName["CLASSIFICACAOATIVA"] = ClassificacaoAtiva ?? "";
			// Same null handling for the classification item description.
			oSQL.ParamByName["ITEMCLASSIFICACAOVIGENTE"] = ItemClassificacaoVigente ?? "";
		}

		/// <summary>
		/// No parameters. The only inputs are the stored partners, orders and frequencies.
		/// </summary>
		public async Task<List<Entidades.entidades.PainelAtendimentos>> GetListPainelClienteSemFrequenciaAsync()
		{
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
			{
				// Branch and billing location come from the partner's orders, so an active partner
				// with no orders is not listed.
				PreparaSQLGetListPainelClienteSemFrequencia(oSQL);

				return await oSQL.OpenAsync<Entidades.entidades.PainelAtendimentos>(false);
			}
		}

		/// <summary>
		/// Blocking variant over the same statement.
		/// </summary>
		public List<Entidades.entidades.PainelAtendimentos> GetListPainelClienteSemFrequencia()
		{
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
			{
				// The joins to CIDADE and UNIDADEFEDERATIVA are inner, so orders whose billing
				// location has no city are left out. The DISTINCT then collapses repeated orders.
				PreparaSQLGetListPainelClienteSemFrequencia(oSQL);

				return oSQL.Open<Entidades.entidades.PainelAtendimentos>();
			}
		}

		private static void PreparaSQLGetListPainelClienteSemFrequencia(ISQLQuery oSQL)
		{
			// No-frequency candidates are active partners with an ERP key that have no
			// FREQUENCIADEATIVIDADES row at all. The LEFT JOIN plus IS NULL keeps exactly those.
			// There is one row per branch and billing location taken from their orders.
			oSQL.SQL = $@"WITH ULTIMAEXECUCAO AS (SELECT MAX(DATAHORA) DATAHORAULTIMAEXECUCAO FROM PAINELATENDIMENTOSEXECUCAOHISTORICO WHERE CONSULTAPARAEXECUCAO = {(int)Entidades.enums.ConfiguradorPainelAtendimentos_ConsultaParaExecucao.ClienteSemFrequencia})
                              SELECT DISTINCT FIL.IDFILIAL,
                                              LFI.DESCRICAO AS FILIAL, 
                                              CURRENT_DATE AS DATAAGENDA, 
                                              CID.DESCRICAO || '-' || UF.SIGLA AS CIDADEUF, 
                                              PAR.IDPARCEIRO,
                                              PAR.NOME AS PARCEIRO, 
                                              LFA.IDLOCAL AS IDLOCALFATURAMENTO,
                                              LFA.DESCRICAO AS LOCALFATURAMENTO,
                                              ULTIMAEXECUCAO.DATAHORAULTIMAEXECUCAO
                                FROM PARCEIRO PAR
                               INNER JOIN PVPEDIDO PED ON PED.IDPARCEIRO = PAR.IDPARCEIRO
                               INNER JOIN FILIAL FIL ON PED.IDFILIAL = FIL.IDFILIAL
                               INNER JOIN LOCAL LFI ON FIL.IDLOCAL = LFI.IDLOCAL
                               INNER JOIN LOCAL LFA ON PED.IDLOCALFATURAMENTO = LFA.IDLOCAL
                               INNER JOIN CIDADE CID ON LFA.IDCIDADE = CID.IDCIDADE
                               INNER JOIN UNIDADEFEDERATIVA UF ON UF.IDUNIDADEFEDERATIVA = CID.IDUNIDADEFEDERATIVA
                                LEFT JOIN FREQUENCIADEATIVIDADES FRE ON FRE.IDPARCEIRO = PAR.IDPARCEIRO
                                LEFT JOIN ULTIMAEXECUCAO ON 1 = 1
                               WHERE PAR.ATIVO = 1
                                 AND PAR.CHAVEERP IS NOT NULL 
                                 AND FRE.IDFREQUENCIADEATIVIDADES IS NULL";
		}

		/// <summary>
		/// The day count is written into the SQL as an integer literal and compared for equality
		/// with the days since the due date.
		/// </summary>
		public async Task<List<Entidades.entidades.PainelAtendimentos>> GetListPainelTitulosAPagarVencidosAsync(int NumeroDiasTitulosVencidos = 3)
		{
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
			{
				// IDLOCALFATURAMENTO is the partner's IDLOCALPADRAO when set. Otherwise it is the
				// partner's smallest LOCAL ID above zero, and it is NULL when the partner has no
				// such location.
				PreparaSQLGetListPainelTitulosAPagarVencidos(NumeroDiasTitulosVencidos, oSQL);

				return await oSQL.OpenAsync<Entidades.entidades.PainelAtendimentos>(false);
			}
		}

		/// <summary>
		/// Blocking variant with the same default of 3 days.
		/// </summary>
		public List<Entidades.entidades.PainelAtendimentos> GetListPainelTitulosAPagarVencidos(int NumeroDiasTitulosVencidos = 3)
		{
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
			{
				// Here the branch is the partner's own IDFILIAL and not an order's branch.
				// VALORPENDENTE is the bill's VALOR column as stored.
				PreparaSQLGetListPainelTitulosAPagarVencidos(NumeroDiasTitulosVencidos, oSQL);

				return oSQL.Open<Entidades.entidades.PainelAtendimentos>();
			}
		}

		private static void PreparaSQLGetListPainelTitulosAPagarVencidos(int NumeroDiasTitulosVencidos, ISQLQuery oSQL)
		{
			// Overdue-bill candidates come from open bills of active partners that have an ERP
			// key. A payment or end date later than today still counts as open. The age test is an
			// exact equality. With the default of 3, only bills due exactly three days ago are
			// listed, so a bill appears on a single day and a run skipped on that day never lists
			// it. A bill with no due date counts as 0 days overdue and matches only when
			// NumeroDiasTitulosVencidos is 0.
			oSQL.SQL = $@"WITH ULTIMAEXECUCAO AS (SELECT MAX(DATAHORA) DATAHORAULTIMAEXECUCAO FROM PAINELATENDIMENTOSEXECUCAOHISTORICO WHERE CONSULTAPARAEXECUCAO = {(int)Entidades.enums.ConfiguradorPainelAtendimentos_ConsultaParaExecucao.TitulosAPagarVencidos})
                              SELECT DISTINCT FIL.IDFILIAL,
                                              LFI.DESCRICAO AS FILIAL, 
                                              CURRENT_DATE AS DATAAGENDA, 
                                              PAR.IDPARCEIRO,
                                              PAR.NOME AS PARCEIRO,
                                              TIT.NUMEROTITULO,
                                              TIT.VALOR AS VALORPENDENTE,
                                              TIT.DATAVENCIMENTO AS VENCIMENTO,
                                              ULTIMAEXECUCAO.DATAHORAULTIMAEXECUCAO,
                                              CASE 
                                                WHEN PAR.IDLOCALPADRAO IS NOT NULL THEN PAR.IDLOCALPADRAO
                                                ELSE (SELECT IDLOCAL FROM LOCAL WHERE IDPARCEIRO = PAR.IDPARCEIRO AND IDLOCAL > 0 ORDER BY IDLOCAL LIMIT 1)
                                              END AS IDLOCALFATURAMENTO

                                FROM PARCEIRO PAR        
                               INNER JOIN TITULO TIT ON TIT.IDPARCEIRO = PAR.IDPARCEIRO
                               INNER JOIN FILIAL FIL ON FIL.IDFILIAL = PAR.IDFILIAL
                               INNER JOIN LOCAL LFI ON FIL.IDLOCAL = LFI.IDLOCAL
                                LEFT JOIN ULTIMAEXECUCAO ON 1 = 1
                               WHERE PAR.ATIVO = 1
                                 AND PAR.CHAVEERP IS NOT NULL  
                                 AND (TIT.DATAPAGAMENTO IS NULL OR TIT.DATAPAGAMENTO > CURRENT_DATE)
                                 AND (TIT.DATATERMINO IS NULL OR TIT.DATATERMINO > CURRENT_DATE)
                                 AND (CURRENT_DATE - COALESCE(TIT.DATAVENCIMENTO, CURRENT_DATE)) = {NumeroDiasTitulosVencidos}";
		}

		/// <summary>
		/// Returns true when no conflicting panel entry exists. Each query kind has its own
		/// duplicate key. Only the default branch excludes the entry's own ID, so in the other
		/// branches an entry that is already saved is found as its own duplicate and the method
		/// returns false.
		/// </summary>
		public bool VerificarUnicidade(Entidades.entidades.PainelAtendimentos PainelAtendimentos, Entidades.enums.ConfiguradorPainelAtendimentos_ConsultaParaExecucao? ConsultaParaExecucao = null)
		{
			// One query object serves whichever switch branch runs. Only the SQL and parameters
			// set in that branch are used when it is opened.
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
			{
				// A null ConsultaParaExecucao, like any value with no case of its own, falls to
				// the default branch used for manual entries.
				switch (ConsultaParaExecucao)
				{
					case Entidades.enums.ConfiguradorPainelAtendimentos_ConsultaParaExecucao.ConfirmarCarga:
					case Entidades.enums.ConfiguradorPainelAtendimentos_ConsultaParaExecucao.Reativacao:
					// The three order-driven kinds share one duplicate key, so an entry made by
					// one of them also blocks the others for the same order, activity, location
					// and product.
					case Entidades.enums.ConfiguradorPainelAtendimentos_ConsultaParaExecucao.PosVenda:
						// Order-driven kinds conflict on branch, order, partner, activity, billing
						// location and product. A new candidate from the same order is rejected
						// even after the existing entry is finalized, because situation and date
						// are not checked.
						oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()} 
                                        FROM PAINELATENDIMENTOS
                                            LEFT JOIN PAINELATENDIMENTOSFLUXO ON PAINELATENDIMENTOS.IDPAINELATENDIMENTOSFLUXO = PAINELATENDIMENTOSFLUXO.IDPAINELATENDIMENTOSFLUXO
                                       WHERE IDFILIAL = @IDFILIAL
                                         AND IDPVPEDIDO = @IDPVPEDIDO
                                         AND IDPARCEIRO = @IDPARCEIRO
                                         AND ATIVIDADE = @ATIVIDADE
                                         AND IDLOCALFATURAMENTO = @IDLOCALFATURAMENTO
                                         AND IDPRODUTO = @IDPRODUTO";
						// Each value is bound from the candidate entity. A value that is null
						// compares as unknown in SQL, so that condition matches no row.
						oSQL.ParamByName["IDFILIAL"] = PainelAtendimentos.IDFilial;
						oSQL.ParamByName["IDPVPEDIDO"] = PainelAtendimentos.IDPVPedido;
						oSQL.ParamByName["IDPARCEIRO"] = PainelAtendimentos.IDParceiro;
						oSQL.ParamByName["ATIVIDADE"] = PainelAtendimentos.Atividade;
						oSQL.ParamByName["IDLOCALFATURAMENTO"] = PainelAtendimentos.IDLocalFaturamento;
						// With a null IDProduto, no stored row can match. The method then returns
						// true for any such candidate.
						oSQL.ParamByName["IDPRODUTO"] = PainelAtendimentos.IDProduto;
						break;
					case Entidades.enums.ConfiguradorPainelAtendimentos_ConsultaParaExecucao.LEADSemContatoInicial:
					// Lead and no-frequency share one key, so an existing entry of either kind
					// blocks a new one of the other for the same branch, partner and location.
					case Entidades.enums.ConfiguradorPainelAtendimentos_ConsultaParaExecucao.ClienteSemFrequencia:
						// Lead and no-frequency kinds allow only one entry ever per branch,
						// partner and billing location, whatever its date or situation.
						oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()} 
                                        FROM PAINELATENDIMENTOS
                                            LEFT JOIN PAINELATENDIMENTOSFLUXO ON PAINELATENDIMENTOS.IDPAINELATENDIMENTOSFLUXO = PAINELATENDIMENTOSFLUXO.IDPAINELATENDIMENTOSFLUXO
                                       WHERE IDFILIAL = @IDFILIAL
                                         AND IDPARCEIRO = @IDPARCEIRO
                                         AND IDLOCALFATURAMENTO = @IDLOCALFATURAMENTO";
						// These three values are the entire key, so product, order and date do not
						// affect the result for these kinds.
						oSQL.ParamByName["IDFILIAL"] = PainelAtendimentos.IDFilial;
						oSQL.ParamByName["IDPARCEIRO"] = PainelAtendimentos.IDParceiro;
						oSQL.ParamByName["IDLOCALFATURAMENTO"] = PainelAtendimentos.IDLocalFaturamento;
						break;
					// The bill number is compared as stored, together with branch and partner.
					case Entidades.enums.ConfiguradorPainelAtendimentos_ConsultaParaExecucao.TitulosAPagarVencidos:
						// Overdue bills conflict on branch, partner and bill number, so each bill
						// yields at most one entry.
						oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()} 
                                        FROM PAINELATENDIMENTOS
                                            LEFT JOIN PAINELATENDIMENTOSFLUXO ON PAINELATENDIMENTOS.IDPAINELATENDIMENTOSFLUXO = PAINELATENDIMENTOSFLUXO.IDPAINELATENDIMENTOSFLUXO
                                       WHERE IDFILIAL = @IDFILIAL
                                         AND IDPARCEIRO = @IDPARCEIRO
                                         AND NUMEROTITULO = @NUMEROTITULO";
						oSQL.ParamByName["IDFILIAL"] = PainelAtendimentos.IDFilial;
						oSQL.ParamByName["IDPARCEIRO"] = PainelAtendimentos.IDParceiro;
						// A null NumeroTitulo matches nothing, so such a candidate counts as
						// unique.
						oSQL.ParamByName["NUMEROTITULO"] = PainelAtendimentos.NumeroTitulo;
						break;
					// In this branch the date is part of the key. For example, an entry dated D
					// conflicts only with stored entries whose effective date is D.
					default:
						// Manual entries conflict when they fall on the same effective day (the
						// rescheduled date when present, otherwise the scheduled date). They must
						// also share partner, billing location, justification type, product and
						// flow stage.
						oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()} 
                                        FROM PAINELATENDIMENTOS
                                            LEFT JOIN PAINELATENDIMENTOSFLUXO ON PAINELATENDIMENTOS.IDPAINELATENDIMENTOSFLUXO = PAINELATENDIMENTOSFLUXO.IDPAINELATENDIMENTOSFLUXO
                                       WHERE IDFILIAL = @IDFILIAL
                                         AND COALESCE(DATAREPROGRAMACAO, DATAAGENDA)::DATE = @DATAAGENDA::DATE
                                         AND IDPARCEIRO = @IDPARCEIRO
                                         AND IDLOCALFATURAMENTO = @IDLOCALFATURAMENTO
                                         AND IDTIPODEJUSTIFICATIVA = @IDTIPODEJUSTIFICATIVA";
						oSQL.ParamByName["IDFILIAL"] = PainelAtendimentos.IDFilial;
						// The candidate's DataAgenda is compared with the stored entry's effective
						// date. A stored entry scheduled for D but rescheduled to D + 2 conflicts
						// with a new entry dated D + 2, not with one dated D.
						oSQL.ParamByName["DATAAGENDA"] = PainelAtendimentos.DataAgenda;
						oSQL.ParamByName["IDPARCEIRO"] = PainelAtendimentos.IDParceiro;
						oSQL.ParamByName["IDLOCALFATURAMENTO"] = PainelAtendimentos.IDLocalFaturamento;
						// The justification type is part of the key, so entries of different types
						// on the same day and partner do not conflict.
						oSQL.ParamByName["IDTIPODEJUSTIFICATIVA"] = PainelAtendimentos.IDTipodeJustificativa;

						// The product condition is appended after the base WHERE, so it adds to it
						// with AND.
						if (PainelAtendimentos.IDProduto.HasValue)
						{
							oSQL.SQL += " AND IDPRODUTO = @IDPRODUTO";
							oSQL.ParamByName["IDPRODUTO"] = PainelAtendimentos.IDProduto;
						}
						else
						{
							// A SQL comparison with NULL never matches, so a missing product needs
							// IS NULL to pair entries without a product with each other.
							oSQL.SQL += " AND IDPRODUTO IS NULL";
						}

						// An IDFluxoDeAtividade of -1 is treated as no flow. The IS NULL branch
						// also matches entries with no PAINELATENDIMENTOSFLUXO row at all, because
						// the LEFT JOIN leaves those columns NULL.
						if (PainelAtendimentos.PainelAtendimentosFluxoEntidade != null && PainelAtendimentos.PainelAtendimentosFluxoEntidade.IDFluxoDeAtividade != -1)
						{
							// Both flow and stage must match. The same flow at another stage is
							// not a conflict.
							oSQL.SQL += @" AND PAINELATENDIMENTOSFLUXO.IDFLUXODEATIVIDADE = @IDFLUXODEATIVIDADE 
                                            AND PAINELATENDIMENTOSFLUXO.IDFLUXODEATIVIDADEETAPA = @IDFLUXODEATIVIDADEETAPA";
							oSQL.ParamByName["IDFLUXODEATIVIDADE"] = PainelAtendimentos.PainelAtendimentosFluxoEntidade.IDFluxoDeAtividade;
							// Values come from the candidate's PainelAtendimentosFluxoEntidade,
							// which the test above guarantees is not null here.
							oSQL.ParamByName["IDFLUXODEATIVIDADEETAPA"] = PainelAtendimentos.PainelAtendimentosFluxoEntidade.IDFluxoDeAtividadeEtapa;
						}
						else
						{
							// Requiring both columns to be NULL pairs a candidate without a flow
							// only with stored entries that have none.
							oSQL.SQL += @" AND PAINELATENDIMENTOSFLUXO.IDFLUXODEATIVIDADEETAPA IS NULL 
                                           AND PAINELATENDIMENTOSFLUXO.IDFLUXODEATIVIDADE IS NULL";
						}

						// -1 marks an entry not yet saved. Only saved entries exclude themselves
						// here, so editing an entry does not report a conflict with its own row.
						if (PainelAtendimentos.IDPainelAtendimentos != -1)
						{
							// The ID is written into the text as a number and not as a parameter.
							// The <> test removes only that one row.
							oSQL.SQL += $" AND PAINELATENDIMENTOS.IDPAINELATENDIMENTOS != {PainelAtendimentos.IDPainelAtendimentos}";
						}
						break;
				}

				// Any row found means a conflict; the rows themselves are not used.
				return oSQL.Open<Entidades.entidades.PainelAtendimentos>().Count == 0;
			}
		}

		/// <summary>
		/// Returns the partner's recurrence data for one product. CHAVESTRING is "QUANTIDADE /
		/// SIGLA", for example "10 / CX", and CHAVELONG is the recurrence in days. When several
		/// frequency rows match, only the first row read is returned, with no defined order. Both
		/// IDs are longs, so the interpolated text can only hold numbers.
		/// </summary>
		public Entidades.entidades.EntidadeGenerica GetDadosFrequenciaDeAtividadesProduto(long IDProduto, long IDParceiro)
		{
			// The query object is disposed after the single row, or null, has been read.
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
			{
				// The product's sales unit comes through PRODUTO.IDUNIDADEDEMEDIDAVENDA. The join
				// is inner, so a product without a sales unit gives no row.
				oSQL.SQL = $@"SELECT (FREP.QUANTIDADE || ' / ' ||UM.SIGLA) CHAVESTRING,  FREP.DIASPARARECORRENCIAPRODUTO CHAVELONG FROM FREQUENCIADEATIVIDADES FRE
                                INNER JOIN FREQUENCIADEATIVIDADESPRODUTO FREP ON FRE.IDFREQUENCIADEATIVIDADES = FREP.IDFREQUENCIADEATIVIDADES 
                                INNER JOIN PRODUTO P ON FREP.IDPRODUTO = P.IDPRODUTO
                                INNER JOIN UNIDADEDEMEDIDA UM ON P.IDUNIDADEDEMEDIDAVENDA = UM.IDUNIDADEDEMEDIDA 
                            WHERE P.IDPRODUTO = {IDProduto} AND FRE.IDPARCEIRO = {IDParceiro}";
				// The result is null when the partner has no frequency row for the product.
				// Otherwise it is the first matching row read.
				return oSQL.OpenFirstOrDefault<Entidades.entidades.EntidadeGenerica>();
			}

		}
	}
}
