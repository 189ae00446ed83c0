/*
 * Reads and updates rows of the AGENDA table by running SQL text on query objects created per call
 * from the DAO's TransactionDB, each disposed when its using block ends. Each sync and async pair
 * shares a private builder that sets the SQL and parameters, so both variants run the same query.
 * Pending means not cancelled, not realized and without an AGENDAATENDIMENTO row, with null flags
 * counted as 0. The map query uses PostgreSQL syntax (:: casts, STRING_AGG) and returns display
 * rows rather than Agenda entities, while the overlap check reports whether a work post is already
 * booked for a period.
 */
namespace CRM.DAO.dao
{
    using CRM.Entidades.entidades;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    public class AgendaDAO : AbstractDAO<Agenda>
    {
        /// <summary>
        /// Both arguments are optional and go straight to the base class, which holds the
        /// TransactionDB used by every query here.
        /// </summary>
        public AgendaDAO(interfaces.ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Delegates to the base class's generic lookup by primary key.
        /// </summary>
        public Agenda Get(long IDAgenda)
        {
            return GetGeneric(IDAgenda);
        }

        public async Task<Agenda> GetAsync(long IDAgenda)
        {
            return await GetGenericAsync(IDAgenda);
        }

        /// <summary>
        /// Busca as agendas do usuário
        /// logado entre 2 datas.
        /// </summary>
        /// <param name="IDParceiro"></param>
        /// <param name="dias"></param>
        /// <param name="dataInicio"></param>
        /// <returns></returns>
        public List<Agenda> GetAgendasPendentesPorDias(long IDParceiro, int dias, DateTime dataInicio)
        {
            using (var oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                // The window is centred on dataInicio: with dias = 3 and dataInicio on the 10th it
                // runs from the 7th to the 13th at the same time of day, both ends inclusive.
                PreparaSQLGetAgendasPendentesPorDias(IDParceiro, dias, dataInicio, oSQL);

                return oSQL.Open<Agenda>();
            }
        }

        /// <summary>
        /// Busca as agendas pendentes do parceiro.
        /// </summary>
        /// <param name="IDParceiro"></param>
        /// <returns></returns>
        public async Task<List<Agenda>> GetAgendasPendentesPorParceiroAsync(long IDParceiro)
        {
            using (var oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                // Unlike the date-window query, this one does not filter on the user and has no
                // date limit, so it returns every pending agenda of the partner.
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("A") + @" 
                            FROM AGENDA A
                           INNER JOIN USUARIO U ON U.IDUSUARIO = A.IDUSUARIO
                           INNER JOIN PARCEIRO P ON P.IDPARCEIRO = A.IDPARCEIRO
                            LEFT JOIN LOCAL L ON L.IDLOCAL = A.IDLOCAL
                            LEFT JOIN AGENDAATENDIMENTO AA ON AA.IDAGENDA = A.IDAGENDA
                           WHERE A.IDPARCEIRO = @IDPARCEIRO 
                             AND COALESCE(A.CANCELADA, 0) = 0 
                             AND COALESCE(A.REALIZADA, 0) = 0 
                             AND AA.IDAGENDAATENDIMENTO IS NULL";

                oSQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;
                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;

                // Awaiting inside the using block keeps the query object alive until the rows have
                // been read.
                return await oSQL.OpenAsync<Agenda>(false);
            }
        }

        public async Task<List<Agenda>> GetAgendasPendentesPorDiasAsync(long IDParceiro, int dias, DateTime dataInicio)
        {
            using (var oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetAgendasPendentesPorDias(IDParceiro, dias, dataInicio, oSQL);

                return await oSQL.OpenAsync<Agenda>(false);
            }
        }


        /// <summary>
        /// The USUARIO, PARCEIRO and LOCAL joins add no columns, but the inner joins drop agendas
        /// whose user or partner row is missing. The LEFT JOIN on AGENDAATENDIMENTO with IS NULL
        /// keeps only agendas that have no attendance row.
        /// </summary>
        private void PreparaSQLGetAgendasPendentesPorDias(long IDParceiro, int dias, DateTime dataInicio, interfaces.ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("A") + @" 
                            FROM AGENDA A
                           INNER JOIN USUARIO U ON U.IDUSUARIO = A.IDUSUARIO
                           INNER JOIN PARCEIRO P ON P.IDPARCEIRO = A.IDPARCEIRO
                            LEFT JOIN LOCAL L ON L.IDLOCAL = A.IDLOCAL
                            LEFT JOIN AGENDAATENDIMENTO AA ON AA.IDAGENDA = A.IDAGENDA
                           WHERE A.IDUSUARIO = @IDUSUARIO 
                             AND A.IDPARCEIRO = @IDPARCEIRO 
                             AND A.DATAHORAINICIO BETWEEN @DATAINICIAL AND @DATAFINAL
                             AND COALESCE(A.CANCELADA, 0) = 0 
                             AND COALESCE(A.REALIZADA, 0) = 0 
                             AND AA.IDAGENDAATENDIMENTO IS NULL";

            // The user comes from Contexto.Instance, so the result depends on who is logged in.
            oSQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;
            oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
            // A negative dias makes DATAINICIAL later than DATAFINAL, and a plain SQL BETWEEN then
            // matches no rows.
            oSQL.ParamByName["DATAINICIAL"] = dataInicio.AddDays(dias * -1);
            oSQL.ParamByName["DATAFINAL"] = dataInicio.AddDays(dias);
        }

        /// <summary>
        /// Atualiza a agenda para realizada.
        /// </summary>
        /// <param name="IDAgenda"></param>
        public void updateStatusAgendaRealizada(long IDAgenda)
        {
            using (var oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                // Marking an agenda realized also clears CANCELADA, so it drops out of the pending
                // queries and gets Situacao 1 on the map.
                oSQL.SQL = @"UPDATE AGENDA 
                                SET REALIZADA = @REALIZADA, 
                                    CANCELADA = @CANCELADA
                              WHERE IDAGENDA = @IDAGENDA";

                oSQL.ParamByName["REALIZADA"] = 1m;
                oSQL.ParamByName["CANCELADA"] = 0m;
                oSQL.ParamByName["IDAGENDA"] = IDAgenda;

                oSQL.ExecSQL();
            }
        }

        /// <summary>
        /// Retorna os pontos do mapa agenda 
        /// </summary>
        /// <param name="IdUsuario"></param>
        public List<AgendaPontoMapa> GetAgendaPontosMapa(long IdUsuario, DateTime DataInicio, DateTime DataFim, long? IdParceiro, long AgendaGeolocalizacao)
        {
            using (var oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                PrepareSqlToGetAgendaPontosMapa(IdUsuario, DataInicio, DataFim, IdParceiro, AgendaGeolocalizacao, oSQL);

                return oSQL.Open<AgendaPontoMapa>();
            }
        }

        public async Task<List<AgendaPontoMapa>> GetAgendaPontosMapaAsync(long IdUsuario, DateTime DataInicio, DateTime DataFim, long? IdParceiro, long AgendaGeolocalizacao)
        {
            using (var oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                PrepareSqlToGetAgendaPontosMapa(IdUsuario, DataInicio, DataFim, IdParceiro, AgendaGeolocalizacao, oSQL);

                return await oSQL.OpenAsync<AgendaPontoMapa>(false);
            }
        }

        /// <summary>
        /// Shared by both map variants. When an agenda starts exactly at 00:00:00, its start and
        /// end each lose one second from their time part. Under PostgreSQL operator precedence the
        /// subtraction runs before the date is concatenated back, so 00:00:00 becomes 23:59:59 on
        /// the same date.
        /// </summary>
        private static void PrepareSqlToGetAgendaPontosMapa(long IdUsuario, DateTime DataInicio, DateTime DataFim, long? IdParceiro, long AgendaGeolocalizacao, interfaces.ISQLQuery oSQL)
        {
            string StringFiltroLocalLatLng = @"L.LATITUDE,
                                        L.LONGITUDE";

            // These fragments are inserted right after an INNER JOIN's ON clause, so they become
            // part of the join condition and rows with null or empty-text coordinates are left
            // out.
            string StringFiltroLocalIsNotNull = @"AND L.LATITUDE IS NOT NULL AND L.LONGITUDE IS NOT NULL
                                  AND L.LATITUDE <> '' AND L.LONGITUDE <> ''";


            string StringFiltroPropriedadeIsNotNull = "";

            // A value of 1 takes coordinates from the PROPRIEDADE linked through
            // VINCULOIMOBILIARIO; any other value keeps those of the agenda's LOCAL.
            if (AgendaGeolocalizacao == 1)
            {
                StringFiltroLocalLatLng = @"PR.LATITUDE,
                                      PR.LONGITUDE";

                // Only one of the two coordinate filters is applied, matching the source chosen
                // for LATITUDE and LONGITUDE.
                StringFiltroLocalIsNotNull = "";

                StringFiltroPropriedadeIsNotNull = @"AND PR.LATITUDE IS NOT NULL AND PR.LONGITUDE IS NOT NULL
                               AND PR.LATITUDE <> '' AND PR.LONGITUDE <> ''";

            }

            string paramIdParceiro = string.Empty;
            // The IDPARCEIRO parameter is still set below when null; this clause alone decides
            // whether it filters.
            if (IdParceiro.HasValue)
            {
                paramIdParceiro = " AND A.IDPARCEIRO = @IDPARCEIRO";
            }


            // Situacao is decided in order: 1 if realized or answered in AGENDAATENDIMENTO, else 2
            // if cancelled, else 4 if PARTICULAR, else 3 if started and its end (now when null)
            // has passed, else 0 if under way, else 3 if it starts on or before today, else 0.
            // Grouping lets STRING_AGG join all service descriptions into one comma list, 'N/D'
            // when none. Phones come from LOCAL.TELEFONE unless the partner has a PESSOAFISICA
            // row.
            oSQL.SQL = $@"SELECT DISTINCT  
       		  A.IDAGENDA,
              A.DESCRICAO,
              FL.Descricao as FILIAL,
              L.DESCRICAO AS LOCAL,
              UA.NOME AS USUARIO,
              P.NOME AS PARCEIRO, 
              P.EMAIL,
              COALESCE(O.DESCRICAO,'N/D') AS OPORTUNIDADE,
              COALESCE(STRING_AGG(S.DESCRICAO,','),'N/D') AS SERVICO,
               COALESCE(CASE
                 	WHEN PF.IDPESSOAFISICA IS NULL THEN L.TELEFONE
                                      ELSE PFC.CELULAR
                                    END,'N/D' )AS CELULAR,
               COALESCE( CASE
                 	WHEN PF.IDPESSOAFISICA IS NULL THEN L.TELEFONE
                                      ELSE PF.FONETRABALHO
                                    END,'N/D') AS TELEFONE,
              CASE (A.DATAHORAINICIO::TIME)
                                      WHEN '00:00:00' THEN (A.DATAHORAINICIO::DATE || ' ' || A.DATAHORAINICIO::TIME - INTERVAL '1 SECOND' )::TIMESTAMP
                                      ELSE A.DATAHORAINICIO
              END AS DATAHORAINICIO,
              CASE (A.DATAHORAINICIO::TIME)
                                      WHEN '00:00:00' THEN (A.DATAHORAFIM::DATE || ' ' || A.DATAHORAFIM::TIME - INTERVAL '1 SECOND')::TIMESTAMP 
                                      ELSE A.DATAHORAFIM
              END AS DATAHORAFIM,
              CASE COALESCE(CASE 
                              WHEN COALESCE(A.REALIZADA, 0) <> 0 THEN 1
                              WHEN COALESCE(AA.IDAGENDAATENDIMENTO, 0) <> 0 THEN 1
                              ELSE  0 
                            END, 0) WHEN 1 THEN 1 
                ELSE CASE COALESCE(A.CANCELADA, 0) 
                       WHEN 1 THEN 2 
                       ELSE CASE COALESCE(A.PARTICULAR, 0) 
                              WHEN 1 THEN 4 
                              ELSE CASE 
                                     WHEN (A.DATAHORAINICIO::TIMESTAMP <= CURRENT_TIMESTAMP::TIMESTAMP AND COALESCE(A.DATAHORAFIM, CURRENT_TIMESTAMP::TIMESTAMP) <= CURRENT_TIMESTAMP::TIMESTAMP) THEN 3 
                                     ELSE
                                       CASE 
                                         WHEN (A.DATAHORAINICIO::TIMESTAMP <= CURRENT_TIMESTAMP::TIMESTAMP AND COALESCE(A.DATAHORAFIM, CURRENT_TIMESTAMP::TIMESTAMP) >= CURRENT_TIMESTAMP::TIMESTAMP) THEN 0 
                                         ELSE
                                           CASE 
                                             WHEN (A.DATAHORAINICIO <= CURRENT_DATE) THEN 3 
                                             ELSE 0
                                           END
                                       END
                                   END
                            END
                     END
              END Situacao,
              PR.DESCRICAO AS Propriedade,
              {StringFiltroLocalLatLng}
              FROM USUARIO U
			  INNER JOIN AGENDA A USING(IDUSUARIO)
              INNER JOIN LOCAL L ON L.IDLOCAL = A.IDLOCAL 
              {StringFiltroLocalIsNotNull}
              INNER JOIN PARCEIRO P ON P.IDPARCEIRO = A.IDPARCEIRO
              INNER JOIN FILIAL F ON F.IDFILIAL = A.IDFILIAL
              INNER JOIN LOCAL FL ON FL.IDLOCAL = F.IDLOCAL 
              INNER JOIN VINCULOIMOBILIARIO V ON V.IDLOCAL = L.IDLOCAL
              INNER JOIN PROPRIEDADE PR ON PR.IDPROPRIEDADE = V.IDPROPRIEDADE 
              {StringFiltroPropriedadeIsNotNull}
              LEFT JOIN AGENDAATENDIMENTO AA  on AA.idagenda = A.IDAGENDA
              LEFT JOIN AGENDASERVICO AGS ON AGS.IDAGENDA = A.IDAGENDA
              LEFT JOIN SERVICO S ON S.IDSERVICO = AGS.IDSERVICO
              LEFT JOIN USUARIO UA ON UA.IDUSUARIO = A.IDUSUARIOAGENDADOR
              LEFT JOIN OPORTUNIDADE O ON O.IDOPORTUNIDADE = A.IDOPORTUNIDADE
              LEFT JOIN PESSOAFISICA PF ON PF.IDPESSOAFISICA = P.IDPARCEIRO
              LEFT JOIN PESSOAFISICACOMPLEMENTAR PFC ON PFC.IDPESSOAFISICA = PF.IDPESSOAFISICA
              WHERE U.IDUSUARIO = @IDUSUARIO 
              AND A.DATAHORAINICIO::DATE BETWEEN @DATAINICIO::DATE AND @DATAFIM::DATE
              {paramIdParceiro}
              GROUP BY A.IDAGENDA,FL.DESCRICAO,L.DESCRICAO,UA.NOME,
              P.NOME,P.EMAIL,L.LATITUDE,L.LONGITUDE,
              O.DESCRICAO,PF.IDPESSOAFISICA,L.TELEFONE,
              PFC.CELULAR,
              PF.FONETRABALHO,
              AA.IDAGENDAATENDIMENTO,
              V.IDVINCULOIMOBILIARIO,
              PR.IDPROPRIEDADE";

            oSQL.ParamByName["IDUSUARIO"] = IdUsuario;
            // Start and end are compared as dates, so their time of day is ignored and both days
            // are inclusive; a DataFim of 08:00 on the 5th still includes an agenda starting at
            // 22:00 on the 5th.
            oSQL.ParamByName["DATAINICIO"] = DataInicio;
            oSQL.ParamByName["DATAFIM"] = DataFim;
            oSQL.ParamByName["IDPARCEIRO"] = IdParceiro;
        }

        /// <summary>
        /// Finds the earliest future start among open agendas of the partner at the given local.
        /// GROUP BY 2,3 groups by IDLOCAL and IDPARCEIRO, both fixed by the filter, so at most one
        /// row comes back and it fills only those three columns of the Agenda.
        /// </summary>
        public Agenda GetAgendaVisitasParceiro(long iDParceiro, long iDLocal)
        {
            using (var oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT MIN(AG.DATAHORAINICIO) AS DATAHORAINICIO,
                                                                    AG.IDLOCAL, 
                                                                    AG.IDPARCEIRO
                                                              FROM AGENDA AG
                                                                WHERE DATAHORAINICIO > CURRENT_TIMESTAMP
                                                                 AND COALESCE(AG.CANCELADA, 0) = 0
                                                                 AND COALESCE(AG.REALIZADA, 0) = 0
                                                                 AND AG.IDPARCEIRO = @IDPARCEIRO
                                                                 AND AG.IDLOCAL = @IDLOCAL
                                                                GROUP BY 2,3;";

                oSQL.ParamByName["IDPARCEIRO"] = iDParceiro;
                oSQL.ParamByName["IDLOCAL"] = iDLocal;

                return oSQL.OpenFirstOrDefault<Agenda>();
            }
        }



        /// <summary>
        /// Delegates to the base class's SaveChanges.
        /// </summary>
        public void Salvar(Agenda Agenda)
        {
            SaveChanges(Agenda);
        }

        /// <summary>
        /// Reports whether any agenda of the work post overlaps the given period. An existing
        /// agenda without an end counts as ending at the current time.
        /// </summary>
        public bool GetExistAgendaParaOPeriodoEPostoDeTrabalho(DateTime DataHoraInicio, DateTime? DataHoraFim, long IDPostoDeTrabalho, long? IDAgenda = null)
        {
            string QueryParaAgenda = string.Empty;
            // When an agenda ID is given, that agenda is excluded so it is not counted as clashing
            // with itself.
            if (IDAgenda != null)
            {
                QueryParaAgenda = " AND A.IDAGENDA != @IDAGENDA";
            }

            using (var oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                // Example: an existing 09:00-10:00 booking and a new 09:30-11:00 period match the
                // first test. When IDAgenda is null, the literal false fills the last OR slot so
                // the list stays valid SQL. A null DataHoraFim makes every test that uses it yield
                // null, so only the start test can match.
                oSQL.SQL = @"SELECT 1 FROM AGENDA A
                                WHERE A.IDPOSTODETRABALHO = @IDPOSTODETRABALHO
                                " + QueryParaAgenda + @"
                                AND ((@DATAHORAINICIO BETWEEN A.DATAHORAINICIO AND COALESCE(A.DATAHORAFIM, CURRENT_TIMESTAMP)) OR
                                     (@DATAHORAFIM BETWEEN A.DATAHORAINICIO AND COALESCE(A.DATAHORAFIM, CURRENT_TIMESTAMP)) OR
                                     (@DATAHORAFIM >= COALESCE(A.DATAHORAFIM, CURRENT_TIMESTAMP) AND @DATAHORAINICIO <= A.DATAHORAINICIO) OR
                                     (@DATAHORAFIM <= COALESCE(A.DATAHORAFIM, CURRENT_TIMESTAMP) AND @DATAHORAINICIO >= A.DATAHORAINICIO) OR
								 " + (IDAgenda == null ? "false" : "(@DATAHORAINICIO <= A.DATAHORAINICIO AND @DATAHORAFIM >= COALESCE(A.DATAHORAFIM, CURRENT_TIMESTAMP))") + ")";

                oSQL.ParamByName["IDPOSTODETRABALHO"] = IDPostoDeTrabalho;
                oSQL.ParamByName["DATAHORAINICIO"] = DataHoraInicio;
                oSQL.ParamByName["DATAHORAFIM"] = DataHoraFim;
                oSQL.ParamByName["IDAGENDA"] = IDAgenda;

                // SELECT 1 yields a row for each overlapping agenda; the check only needs the
                // first one.
                return oSQL.OpenFirstOrDefault<int?>() != null;
            }
        }
    }
}
