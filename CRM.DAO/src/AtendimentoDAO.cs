/*
 * Reads and writes Atendimento rows with hand-written SQL. It loads one record by id, finds the
 * current user's latest record for a partner today, and checks which activity tables reference a
 * record. It also builds an agenda report, lists a user's current records and computes the next
 * service-order number. Most methods open an ISQLQuery from Contexto.Util, bound to the inherited
 * TransactionDB, inside a using block. They set SQL text and named parameters, then read or
 * execute. Contexto.Instance supplies the current branch, user and clock. GerarAtendimento
 * combines the read and write paths into an insert-or-update.
 */
using CRM.DAO.contexto;
using CRM.DAO.interfaces;
using CRM.DAO.utils;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Each method runs its own statement on the shared TransactionDB, so several calls can take
    /// part in one caller-managed transaction. The class keeps no other state between calls.
    /// </summary>
    public class AtendimentoDAO : AbstractDAO<Atendimento>
    {
        /// <summary>
        /// Both arguments are optional and are passed unchanged to AbstractDAO.
        /// </summary>
        public AtendimentoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base (TransactionDB, Controller) { }

        /// <summary>
        /// Returns null when no row matches. Otherwise it clears the novo flag on the loaded
        /// entity, and GerarAtendimento relies on the null result to pick the insert path.
        /// </summary>
        public Atendimento GetPorID(long IDAtendimento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, true))
            {
                PreparaSQLGetPorID(IDAtendimento, oSQL);
                // Because of the LEFT JOIN to AGENDAATENDIMENTO, one attendance linked to several
                // agendas yields several rows. Only the first is mapped, so IDAGENDA comes from
                // whichever row the database returns first.
                Atendimento oAtendimento = oSQL.OpenFirstOrDefault<Atendimento>();
                if (oAtendimento != null)
                {
                    oAtendimento.novo = false;
                }
                return oAtendimento;
            }
        }

        /// <summary>
        /// Async counterpart of GetPorID, with the same query and the same novo handling.
        /// GerarAtendimentoAsync uses it for its existence check.
        /// </summary>
        [Obsolete("Este método parece não estar funcionando de acordo!")]
        public async Task<Atendimento> GetPorIDAsync(long IDAtendimento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, true))
            {
                PreparaSQLGetPorID(IDAtendimento, oSQL);
                Atendimento oAtendimento = await oSQL.OpenFirstOrDefaultAsync<Atendimento>();
                if (oAtendimento != null)
                {
                    oAtendimento.novo = false;
                }
                return oAtendimento;
            }
        }

        /// <summary>
        /// Unlike GetPorIDAsync, this builds no SQL here. The field list comes from
        /// GetCamposConsulta over the entity itself plus its TipoDeAtendimentoEntidade relation,
        /// and the base GetGenericAsync loads the row. This method does not set novo.
        /// </summary>
        public async Task<Atendimento> GetNewAsync(long IDAtendimento)
        {
            var campos = GetCamposConsulta(m => m,
                                           m => m.TipoDeAtendimentoEntidade);
            return await GetGenericAsync(IDAtendimento, campos);
        }

        /// <summary>
        /// Shared by the sync and async GetPorID so both read the same columns. The aliases give
        /// the names the result is mapped by. The INNER JOIN to PARCEIRO means an attendance
        /// without a matching partner row is not found at all.
        /// </summary>
        private void PreparaSQLGetPorID(long IDAtendimento, ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT ATENDIMENTO.IDATENDIMENTO AS IDATENDIMENTO, 
                                                                   ATENDIMENTO.DATAINICIO AS DATAINICIO, 
                                                                   PARCEIRO.NOME AS PARCEIRO_NOME,
                                                                   ATENDIMENTO.HORAINICIO AS HORAINICIO,
                                                                   ATENDIMENTO.IDPARCEIRO AS IDPARCEIRO,
                                                                   ATENDIMENTO.CONTATO AS CONTATO, 
                                                                   ATENDIMENTO.IDTIPODEATENDIMENTO,
                                                                   TIPODEATENDIMENTO.DESCRICAO AS TIPO_ATENDIMENTO_DESCRICAO,
                                                                   TIPODEATENDIMENTO.IDTIPODEATENDIMENTO AS IDTIPODEATENDIMENTO,
                                                                   PARCEIRO.BLOQUEIO AS PARCEIRO_BLOQUEIO, 
                                                                   PARCEIRO.BLOQUEADO AS PARCEIRO_BLOQUEADO, 
                                                                   ATENDIMENTO.IDVIAGEM AS IDVIAGEM, 
                                                                   AA.IDAGENDA AS IDAGENDA, 
                                                                   ATENDIMENTO.IDLOCAL AS IDLOCAL,
                                                                   ATENDIMENTO.LATITUDE, 
                                                                   ATENDIMENTO.LONGITUDE, 
                                                                   ATENDIMENTO.STATUSGPS, 
                                                                   ATENDIMENTO.ENDERECO AS ENDERECO, 
                                                                   ATENDIMENTO.DATAFIM AS DATAFIM, 
                                                                   ATENDIMENTO.HORAFIM AS HORAFIM,
                                                                   ATENDIMENTO.ASSINATURA AS ASSINATURA,
                                                                   ATENDIMENTO.IDUSUARIO AS IDUSUARIO,
                                                                   ATENDIMENTO.IDFILIAL AS IDFILIAL,
                                                                   ATENDIMENTO.IDGRUPODECOMPRA AS IDGRUPODECOMPRA,
                                                                   ATENDIMENTO.IDLEAD AS IDLEAD,
                                                                   ATENDIMENTO.NUMEROORDEMSERVICO AS NUMEROORDEMSERVICO,
                                                                   ATENDIMENTO.DATACADASTRO AS DATACADASTRO
                                                              FROM ATENDIMENTO
                                                             INNER JOIN PARCEIRO ON ATENDIMENTO.IDPARCEIRO = PARCEIRO.IDPARCEIRO
                                                              LEFT JOIN VIAGEM ON VIAGEM.IDVIAGEM = ATENDIMENTO.IDVIAGEM
                                                              LEFT JOIN AGENDAATENDIMENTO AA ON AA.IDATENDIMENTO = ATENDIMENTO.IDATENDIMENTO
                                                              LEFT JOIN TIPODEATENDIMENTO ON TIPODEATENDIMENTO.IDTIPODEATENDIMENTO = ATENDIMENTO.IDTIPODEATENDIMENTO
                                                             WHERE ATENDIMENTO.IDATENDIMENTO = @IDATENDIMENTO ";
            // Binds the single parameter the WHERE clause uses. The SQL text must already be set,
            // as done just above.
            oSQL.ParamByName["IDATENDIMENTO"] = IDAtendimento;
        }

        /// <summary>
        /// Returns the id of the most recent attendance started today for this partner, in the
        /// current branch, by the current user. It returns null when there is none, because the
        /// result type is nullable rather than long. Example: today's rows at 08:00 and 14:30 give
        /// the 14:30 id; two rows at the same hour give the higher id.
        /// </summary>
        public Int64? findAtendimentoNaData(long IDParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLfindAtendimentoNaDataAsync(IDParceiro, oSQL);
                oSQL.ParamByName["DATAINICIO"] = Contexto.Instance.DataHoraAtual.Date;
                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
                oSQL.ParamByName["IDFILIAL"] = Contexto.Instance.IDFilial;
                oSQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;
                   return oSQL.OpenFirstOrDefault<Nullable<long>>();
            }
        }

        /// <summary>
        /// Async twin of findAtendimentoNaData, with the same query, parameters and null-on-no-row
        /// result.
        /// </summary>
        public async Task<Int64?> findAtendimentoNaDataAsync(long IDParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLfindAtendimentoNaDataAsync(IDParceiro, oSQL);
                oSQL.ParamByName["DATAINICIO"] = Contexto.Instance.DataHoraAtual.Date;
                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
                oSQL.ParamByName["IDFILIAL"] = Contexto.Instance.IDFilial;
                oSQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;
                return await oSQL.OpenFirstOrDefaultAsync<Nullable<long>>();
            }
        }

        /// <summary>
        /// The ids are joined into the statement text, not bound as parameters. For example, [5, 9]
        /// becomes "IN (5,9)" and an empty list becomes "IN ()". GetStringPersistableAttributes
        /// supplies the column list, and DISTINCT drops identical rows.
        /// </summary>
        public List<Atendimento> GetListByIDS(List<long> idsAtendimento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @" SELECT DISTINCT " + GetStringPersistableAttributes() + @"
                                    FROM ATENDIMENTO
                                    WHERE IDATENDIMENTO IN (" + string.Join(",", idsAtendimento) + ")";
                return oSQL.Open<Atendimento>();
            }
        }

        /// <summary>
        /// Sets the SQL and all four parameters. Date() on both sides compares only the calendar
        /// day, so the time stored in DATAINICIO does not matter. ORDER BY with LIMIT 1 keeps just
        /// the latest row.
        /// </summary>
        private void PreparaSQLfindAtendimentoNaDataAsync(long IDParceiro, ISQLQuery oSQL)
        {
            oSQL.SQL = @" SELECT 
                                IDATENDIMENTO 
                            FROM 
                                ATENDIMENTO 
                            WHERE 
                                Date(DATAINICIO) = Date(@DATAINICIO) 
                                AND IDPARCEIRO = @IDPARCEIRO 
                                AND ATENDIMENTO.IDFILIAL = @IDFILIAL 
                                AND IDUSUARIO = @IDUSUARIO
                            ORDER BY 
                                HORAINICIO DESC, 
                                IDATENDIMENTO DESC 
                            LIMIT 1";
            oSQL.ParamByName["DATAINICIO"] = Contexto.Instance.DataHoraAtual.Date;
            oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
            oSQL.ParamByName["IDFILIAL"] = Contexto.Instance.IDFilial;
            oSQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;
        }

        /// <summary>
        /// Finds the attendance for this partner that is linked to the given applied general
        /// questionnaire through the QUESTIONARIOGERAL_ATENDIMENTO link table. It returns null when
        /// no link exists. The query selects only the attendance id and the questionnaire's
        /// DATAHORACADASTRO, so other properties of the returned object are not filled by it.
        /// </summary>
        public async Task<Atendimento> GetAtendimentoQuestionarioMultiPosVendaAsync(long IDParceiro, long IDQuestionarioGeralAplicado)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @" SELECT ATE.IDATENDIMENTO,
                                     QGA.DATAHORACADASTRO
                                FROM QUESTIONARIOGERALAPLICADO QGA
                                INNER JOIN QUESTIONARIOGERAL_ATENDIMENTO QAT ON QAT.IDQUESTIONARIOGERALAPLICADO = QGA.IDQUESTIONARIOGERALAPLICADO
                                INNER JOIN ATENDIMENTO ATE ON ATE.IDATENDIMENTO = QAT.IDATENDIMENTO
                                WHERE ATE.IDPARCEIRO = @IDPARCEIRO
                                  AND QAT.IDQUESTIONARIOGERALAPLICADO = @IDQUESTIONARIOGERALAPLICADO";
                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
                oSQL.ParamByName["IDQUESTIONARIOGERALAPLICADO"] = IDQuestionarioGeralAplicado;
                return await oSQL.OpenFirstOrDefaultAsync<Atendimento>();
            }
        }

        /// <summary>
        /// The caller must supply IDAtendimento, because no id is generated here. Returns true only
        /// when exactly one row was written.
        /// </summary>
        public bool Inserir(Atendimento atendimento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"INSERT INTO ATENDIMENTO (IDATENDIMENTO,
                                                 DATAINICIO,
                                                 HORAINICIO,
                                                 DATAFIM,
                                                 HORAFIM, 
                                                 IDPARCEIRO,
                                                 IDFILIAL,
                                                 IDUSUARIO,
                                                 IDVIAGEM,
                                                 DATACADASTRO,
                                                 CONTATO,
                                                 IDTIPODEATENDIMENTO, 
                                                 LATITUDE,
                                                 LONGITUDE,
                                                 ALTITUDE,
                                                 IDUSUARIOLOGIN,
                                                 IDLOCAL,
                                                 STATUSGPS,
                                                 ENDERECO,
                                                 ASSINATURA,
                                                 DATAULTIMAATUALIZACAO,
                                                 IDGRUPODECOMPRA,
                                                 NUMEROORDEMSERVICO)
                             VALUES (@IDATENDIMENTO,
                                     @DATAINICIO,
                                     @HORAINICIO,
                                     @DATAFIM,
                                     @HORAFIM, 
                                     @IDPARCEIRO,
                                     @IDFILIAL,
                                     @IDUSUARIO,
                                     @IDVIAGEM,
                                     @DATACADASTRO,
                                     @CONTATO,
                                     @IDTIPODEATENDIMENTO, 
                                     @LATITUDE,
                                     @LONGITUDE,
                                     @ALTITUDE,
                                     @IDUSUARIOLOGIN,
                                     @IDLOCAL,
                                     @STATUSGPS,
                                     @ENDERECO,
                                     @ASSINATURA,
                                     @DATAULTIMAATUALIZACAO,
                                     @IDGRUPODECOMPRA,
                                     @NUMEROORDEMSERVICO)";
                oSQL.ParamByName["IDATENDIMENTO"] = atendimento.IDAtendimento;
                oSQL.ParamByName["DATAINICIO"] = atendimento.DataInicio;
                oSQL.ParamByName["HORAINICIO"] = atendimento.horaInicio;
                oSQL.ParamByName["DATAFIM"] = atendimento.dataFim;
                oSQL.ParamByName["HORAFIM"] = atendimento.horaFim;
                oSQL.ParamByName["IDPARCEIRO"] = atendimento.IDParceiro;
                // Branch, user, login user and both timestamps come from Contexto.Instance, not
                // from the entity. Whatever those properties hold on the object being saved is
                // ignored on insert.
                oSQL.ParamByName["IDFILIAL"] = Contexto.Instance.IDFilial;
                oSQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;
                oSQL.ParamByName["IDVIAGEM"] = atendimento.idViagem;
                oSQL.ParamByName["DATACADASTRO"] = Contexto.Instance.DataHoraAtual;
                oSQL.ParamByName["CONTATO"] = atendimento.Contato;
                oSQL.ParamByName["IDTIPODEATENDIMENTO"] = atendimento.IDTipoDeAtendimento;
                oSQL.ParamByName["LATITUDE"] = atendimento.latitude;
                oSQL.ParamByName["LONGITUDE"] = atendimento.longitude;
                oSQL.ParamByName["ALTITUDE"] = atendimento.altitude;
                // IDUSUARIOLOGIN is read from the UsuarioLogin object, separately from the
                // IDUSUARIO value bound above.
                oSQL.ParamByName["IDUSUARIOLOGIN"] = Contexto.Instance.UsuarioLogin.IDUsuario;
                oSQL.ParamByName["IDLOCAL"] = atendimento.IDLocal;
                oSQL.ParamByName["STATUSGPS"] = atendimento.statusgps;
                oSQL.ParamByName["ENDERECO"] = atendimento.Endereco;
                oSQL.ParamByName["ASSINATURA"] = atendimento.assinatura;
                oSQL.ParamByName["DATAULTIMAATUALIZACAO"] = Contexto.Instance.DataHoraAtual;
                oSQL.ParamByName["IDGRUPODECOMPRA"] = atendimento.IDGrupoDeCompra;
                oSQL.ParamByName["NUMEROORDEMSERVICO"] = atendimento.NumeroOrdemServico;
                return (oSQL.ExecSQL() == 1);
            }
        }

        /// <summary>
        /// Updates the row matching IDAtendimento and returns true only when exactly one row
        /// changed. An id with no row gives false. The partner, branch, user, creation date and
        /// altitude are not in the SET list, so their inserted values stay as they were.
        /// </summary>
        public bool Atualizar(Atendimento atendimento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"UPDATE ATENDIMENTO 
                                 SET CONTATO = @CONTATO, 
                                     IDTIPODEATENDIMENTO = @IDTIPODEATENDIMENTO, 
                                     IDVIAGEM = @IDVIAGEM, 
                                     LATITUDE = @LATITUDE , 
                                     LONGITUDE = @LONGITUDE , 
                                     STATUSGPS = @STATUSGPS , 
                                     ENDERECO = @ENDERECO , 
                                     DATAINICIO = @DATAINICIO , 
                                     HORAINICIO = @HORAINICIO , 
                                     DATAFIM = @DATAFIM , 
                                     HORAFIM  = @HORAFIM  , 
                                     IDLOCAL = @IDLOCAL ,
                                     ASSINATURA = @ASSINATURA ,
                                     DATAULTIMAATUALIZACAO = @DATAULTIMAATUALIZACAO ,
                                     IDGRUPODECOMPRA = @IDGRUPODECOMPRA,
                                     NUMEROORDEMSERVICO = @NUMEROORDEMSERVICO
                               WHERE IDATENDIMENTO = @IDATENDIMENTO ";
                oSQL.ParamByName["CONTATO"] = atendimento.Contato;
                oSQL.ParamByName["IDTIPODEATENDIMENTO"] = atendimento.IDTipoDeAtendimento;
                oSQL.ParamByName["IDVIAGEM"] = atendimento.idViagem;
                oSQL.ParamByName["LATITUDE"] = atendimento.latitude;
                oSQL.ParamByName["LONGITUDE"] = atendimento.longitude;
                oSQL.ParamByName["STATUSGPS"] = atendimento.statusgps;
                oSQL.ParamByName["ENDERECO"] = atendimento.Endereco;
                oSQL.ParamByName["DATAINICIO"] = atendimento.DataInicio;
                oSQL.ParamByName["HORAINICIO"] = atendimento.horaInicio;
                oSQL.ParamByName["DATAFIM"] = atendimento.dataFim;
                oSQL.ParamByName["HORAFIM"] = atendimento.horaFim;
                oSQL.ParamByName["IDLOCAL"] = atendimento.IDLocal;
                oSQL.ParamByName["ASSINATURA"] = atendimento.assinatura;
                // The last-update stamp is always the context clock at save time, whatever the
                // entity carries.
                oSQL.ParamByName["DATAULTIMAATUALIZACAO"] = Contexto.Instance.DataHoraAtual;
                oSQL.ParamByName["IDGRUPODECOMPRA"] = atendimento.IDGrupoDeCompra;
                oSQL.ParamByName["NUMEROORDEMSERVICO"] = atendimento.NumeroOrdemServico;
                oSQL.ParamByName["IDATENDIMENTO"] = atendimento.IDAtendimento;
                return (oSQL.ExecSQL() == 1);
            }
        }

        /// <summary>
        /// Insert-or-update keyed on IDAtendimento. Existence is judged through GetPorID's joined
        /// query, so the row must also have a matching PARCEIRO row to count as existing.
        /// </summary>
        public bool GerarAtendimento(Atendimento atendimento)
        {
            if (GetPorID(atendimento.IDAtendimento) == null)
            {
                return Inserir(atendimento);
            }
            else
            {
                return Atualizar(atendimento);
            }
        }

        /// <summary>
        /// Only the existence check is awaited. The chosen Inserir or Atualizar then runs
        /// synchronously on the calling thread.
        /// </summary>
        public async Task<bool> GerarAtendimentoAsync(Atendimento atendimento)
        {
            if (await GetPorIDAsync(atendimento.IDAtendimento) == null)
            {
                return Inserir(atendimento);
            }
            else
            {
                return Atualizar(atendimento);
            }
        }

        /// <summary>
        /// Returns one row per attendance activity for the given agenda. An empty list means no
        /// linked attendance has any recorded activity.
        /// </summary>
        public List<ContainerRelatorioAgendaAtendimento> GetDadosRelatorioAgendaAtendimento(long IDAgenda)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetDadosRelatorioAgendaAtendimento(IDAgenda, oSQL);
                return oSQL.Open<ContainerRelatorioAgendaAtendimento>();
            }
        }

        /// <summary>
        /// Async twin of GetDadosRelatorioAgendaAtendimento, using the same SQL helper.
        /// </summary>
        public async Task<List<ContainerRelatorioAgendaAtendimento>> GetDadosRelatorioAgendaAtendimentoAsync(long IDAgenda)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetDadosRelatorioAgendaAtendimento(IDAgenda, oSQL);
                return await oSQL.OpenAsync<ContainerRelatorioAgendaAtendimento>();
            }
        }

        /// <summary>
        /// The derived table ATIV unions one source per activity kind. Within most sources, GROUP
        /// BY collapses many rows to one per attendance (per TIPO for PLANTIOCOLHEITA). Service
        /// rows are not grouped, so each service appears. For example, an attendance with three
        /// PEDIDO rows and two services yields one PEDIDO line and two service-description lines.
        /// Because ATIV is joined with INNER JOIN, attendances with no activity in any source are
        /// left out.
        /// </summary>
        private void PreparaSQLGetDadosRelatorioAgendaAtendimento(long IDAgenda, ISQLQuery oSQL)
        {
            // When the agenda has a lead, the lead's name plus " (Lead)" replaces the partner
            // name. CPFCNPJ takes the individual document when TIPOPESSOA is 1 and the company
            // document otherwise. PLANTIOCOLHEITA TIPO 1 is reported as planting and any other
            // value as harvest. Rows sort by newest agenda date, then professional, attendance
            // type and activity.
            oSQL.SQL = @"SELECT A.DATAHORAINICIO AS DATAAGENDA,
	                             AT.DATAINICIO AS DATAREALIZADA,
	                             CASE WHEN L.IDLEAD IS NOT NULL THEN L.NOME || ' (Lead)' ELSE P.NOME END AS PARCEIRONOME,
	                             U.NOME AS PROFISSIONALNOME,
	                             U.LOGIN AS PROFISSIONALLOGIN,
	                             U.IDUSUARIO AS IDUSUARIO,
	                             CASE P.TIPOPESSOA
                                   WHEN 1 THEN PF.CPF 
		                           ELSE PJ.CGC 
                                 END AS CPFCNPJ,
	                             TA.DESCRICAO AS TIPOATENDIMENTO,
	                             ATIV.ATIVIDADE
	                        FROM AGENDA A
	                       INNER JOIN AGENDAATENDIMENTO AAT ON A.IDAGENDA = AAT.IDAGENDA
	                       INNER JOIN ATENDIMENTO AT ON AAT.IDATENDIMENTO = AT.IDATENDIMENTO
	                       INNER JOIN PARCEIRO P ON AT.IDPARCEIRO = P.IDPARCEIRO
	                       INNER JOIN TIPODEATENDIMENTO TA ON AT.IDTIPODEATENDIMENTO = TA.IDTIPODEATENDIMENTO
	                       INNER JOIN USUARIO U ON AT.IDUSUARIO = U.IDUSUARIO
	                        LEFT JOIN PESSOAFISICA PF ON P.IDPARCEIRO = PF.IDPESSOAFISICA
	                        LEFT JOIN PESSOAJURIDICA PJ ON P.IDPARCEIRO = PJ.IDPESSOAJURIDICA
                            LEFT JOIN LEAD L ON A.IDLEAD = L.IDLEAD
	                       INNER JOIN (SELECT PC.IDATENDIMENTO, 
                                              CASE PC.TIPO 
                                                WHEN 1 THEN 'REGISTRO DE PLANTIO' 
                                                ELSE 'REGISTRO DE COLHEITA' 
                                              END AS ATIVIDADE 
			                             FROM PLANTIOCOLHEITA PC 
			                            GROUP BY IDATENDIMENTO, PC.TIPO
		                               UNION ALL
		                               SELECT PP.IDATENDIMENTO, 
                                              'REGISTRO DE PRÉ PLANTIO' AS ATIVIDADE 
			                             FROM PREPLANTIO PP 
			                            GROUP BY IDATENDIMENTO
		                               UNION ALL
		                               SELECT CA.IDATENDIMENTO, 
                                              'COLETA DE AMOSTRA' AS ATIVIDADE 
			                             FROM COLETAAMOSTRA CA 
			                            GROUP BY IDATENDIMENTO
		                               UNION ALL
		                               SELECT V.IDATENDIMENTO, 
                                              'VISTORIA' AS ATIVIDADE 
			                             FROM VISTORIA V 
			                            GROUP BY IDATENDIMENTO
		                               UNION ALL
		                               SELECT OI.IDATENDIMENTO, 
                                              'OCORRENCIA IDENTIFICADA' AS ATIVIDADE 
			                             FROM OCORRENCIAIDENTIFICADA OI 
			                            GROUP BY IDATENDIMENTO
		                               UNION ALL
		                               SELECT T.IDATENDIMENTO, 
                                              'PLANO DE CULTIVO' AS ATIVIDADE 
			                             FROM TALHAO T 
			                            GROUP BY IDATENDIMENTO
		                               UNION ALL
		                               SELECT SA.IDATENDIMENTO, 
                                              S.DESCRICAO AS ATIVIDADE 
			                             FROM SERVICOATENDIMENTO SA  
			                            INNER JOIN SERVICO S ON SA.IDSERVICO = S.IDSERVICO 
		                               UNION ALL
		                               SELECT QA.IDATENDIMENTO, 
                                              'QUESTIONÁRIO' AS ATIVIDADE
			                             FROM QUESTIONARIOAPLICADO QA 
			                            GROUP BY IDATENDIMENTO
		                               UNION ALL
		                               SELECT QP.IDATENDIMENTO, 
                                              'QUESTIONÁRIO PÓS VENDA' AS ATIVIDADE
			                             FROM QUESTIONARIOPOSVENDAAPLICADO QP 
			                            GROUP BY IDATENDIMENTO
		                               UNION ALL
		                               SELECT PE.IDATENDIMENTO, 
                                              'PEDIDO' AS ATIVIDADE
			                             FROM PEDIDO PE 
			                            GROUP BY IDATENDIMENTO
		                               UNION ALL
		                               SELECT IA.IDATENDIMENTO, 
                                              'INSUMO APLICADO' AS ATIVIDADE
			                             FROM INSUMOAPLICADO IA 
			                            GROUP BY IDATENDIMENTO
		                               UNION ALL
		                               SELECT PV.IDATENDIMENTO, 
                                              'PEDIDO VENDA'
			                             FROM PEDIDOVENDA PV
			                            GROUP BY IDATENDIMENTO) AS ATIV ON AT.IDATENDIMENTO = ATIV.IDATENDIMENTO
                           WHERE A.IDAGENDA = @IDAGENDA
                           ORDER BY DATAAGENDA DESC, PROFISSIONALNOME, TIPOATENDIMENTO, ATIVIDADE";
            // Binds the agenda id that the outer WHERE filters on.
            oSQL.ParamByName["IDAGENDA"] = IDAgenda;
        }

        /// <summary>
        /// Returns one row holding the attendance id and, per activity table, the id of a matching
        /// child row. A null column means that activity has no record. The method returns null when
        /// the attendance id itself does not exist.
        /// </summary>
        public async Task<ContainerAtividadesAtendimento> VerificaAtividadeExisteNoAtendimentoAsync(long IDAtendimento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                GetSQLVerificaAtividadesExistentesNoAtendimento(oSQL, IDAtendimento);
                return await oSQL.OpenFirstOrDefaultAsync<ContainerAtividadesAtendimento>();
            }
        }
        /// <summary>
        /// Sync twin of VerificaAtividadeExisteNoAtendimentoAsync. When an attendance has several
        /// rows in one child table, the LEFT JOINs multiply rows and only the first is read, so
        /// each column holds one arbitrary matching id rather than all of them.
        /// </summary>
        public ContainerAtividadesAtendimento VerificaAtividadeExisteNoAtendimento(long IDAtendimento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                GetSQLVerificaAtividadesExistentesNoAtendimento(oSQL, IDAtendimento);
                return oSQL.OpenFirstOrDefault<ContainerAtividadesAtendimento>();
            }
        }

        /// <summary>
        /// The id is written into the statement as a numeric literal, and no parameter is bound.
        /// PLANTIOCOLHEITA is joined twice under two aliases: TIPO 1 fills IDPLANTIO and TIPO 0
        /// fills IDCOLHEITA, so rows with other TIPO values appear in neither.
        /// </summary>
        private void GetSQLVerificaAtividadesExistentesNoAtendimento(ISQLQuery oSQL, long IDAtendimento)
        {
            oSQL.SQL = $@"
                    SELECT 
                        ATENDIMENTO             .IDATENDIMENTO, 
                        PREPLANTIO              .IDPREPLANTIO, 
                        PLANTIO                 .IDPLANTIOCOLHEITA AS IDPLANTIO, 
                        VISTORIA                .IDVISTORIA, 
                        OCORRENCIAIDENTIFICADA  .IDOCORRENCIAIDENTIFICADA, 
                        RECOMENDACAO            .IDRECOMENDACAO, 
                        COLHEITA                .IDPLANTIOCOLHEITA AS IDCOLHEITA, 
                        SERVICOATENDIMENTO      .IDSERVICOATENDIMENTO, 
                        INSUMOAPLICADO          .IDINSUMOAPLICADO
                    FROM ATENDIMENTO
                        LEFT JOIN PREPLANTIO                    ON PREPLANTIO.IDATENDIMENTO =               ATENDIMENTO.IDATENDIMENTO
                        LEFT JOIN PLANTIOCOLHEITA AS PLANTIO    ON PLANTIO.IDATENDIMENTO =                  ATENDIMENTO.IDATENDIMENTO AND PLANTIO.TIPO = 1	
                        LEFT JOIN VISTORIA                      ON VISTORIA.IDATENDIMENTO =                 ATENDIMENTO.IDATENDIMENTO
                        LEFT JOIN OCORRENCIAIDENTIFICADA        ON OCORRENCIAIDENTIFICADA.IDATENDIMENTO =   ATENDIMENTO.IDATENDIMENTO
                        LEFT JOIN RECOMENDACAO                  ON RECOMENDACAO.IDATENDIMENTO =             ATENDIMENTO.IDATENDIMENTO
                        LEFT JOIN PLANTIOCOLHEITA AS COLHEITA   ON COLHEITA.IDATENDIMENTO =                 ATENDIMENTO.IDATENDIMENTO AND COLHEITA.TIPO = 0	
                        LEFT JOIN SERVICOATENDIMENTO            ON SERVICOATENDIMENTO.IDATENDIMENTO =       ATENDIMENTO.IDATENDIMENTO	
                        LEFT JOIN INSUMOAPLICADO                ON INSUMOAPLICADO.IDATENDIMENTO =           ATENDIMENTO.IDATENDIMENTO	
                    WHERE 
                        ATENDIMENTO.IDATENDIMENTO = {IDAtendimento} ";
        }

        /// <summary>
        /// Obtem a lista de atendimentos vigentes de um determinado usuario 
        /// Ou seja que está acontecendo na data atual
        /// Se a data fim ou inicio forem nulas, é levado em consideração o dia atual
        /// </summary>
        public List<Atendimento> GetAtendimentosVigentesPorUsuario(long iDUsuario)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // The SQL dialect depends on Contexto.Instance.Tipo. Web and any unlisted type use
                // CURRENT_DATE with COALESCE, where a null start or end is replaced by today. For
                // example, a row starting yesterday with no end date counts as current. Smart uses
                // SQLite DATE() functions instead, with DATAFIM null meaning open-ended.
                switch (Contexto.Instance.Tipo)
                {
                    case TipoContexto.Web:
                        // The user id is inserted into the text as a number, and no parameter is
                        // bound. The same applies to the other two branches.
                        oSQL.SQL = $@" SELECT {GetStringPersistableAttributes()}
                                    FROM ATENDIMENTO
                                    WHERE IDUSUARIO = {iDUsuario}
                                    AND CURRENT_DATE BETWEEN COALESCE(DATAINICIO, CURRENT_DATE) AND COALESCE(DATAFIM, CURRENT_DATE)";
                        return oSQL.Open<Atendimento>();
                    case TipoContexto.Smart:
                        oSQL.SQL = $@" SELECT {GetStringPersistableAttributes()}
                                    FROM ATENDIMENTO
                                    WHERE IDUSUARIO = {iDUsuario}
                                    AND DATE() >= DATE(DATAINICIO) AND (DATAFIM IS NULL OR DATE() <= DATAFIM)";
                        return oSQL.Open<Atendimento>();
                    default:
                        oSQL.SQL = $@" SELECT {GetStringPersistableAttributes()}
                                    FROM ATENDIMENTO
                                    WHERE IDUSUARIO = {iDUsuario}
                                    AND CURRENT_DATE BETWEEN COALESCE(DATAINICIO, CURRENT_DATE) AND COALESCE(DATAFIM, CURRENT_DATE)";
                        return oSQL.Open<Atendimento>();
                }
            }
        }

        /// <summary>
        /// Computes the next service-order number across the whole ATENDIMENTO table, with no
        /// branch or user filter. For example, existing values 7, null and 12 become 7, 0 and 12,
        /// the maximum is 12, and the result is 13.
        /// </summary>
        public int GetSequenciaNumeroOrdemServico(long iDAtendimento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // COALESCE makes null numbers count as 0, so a table with rows whose numbers are
                // all null yields 1. With no rows at all, MAX is NULL and so is the sum.
                oSQL.SQL = @"SELECT MAX(COALESCE(NUMEROORDEMSERVICO, 0)) + 1 AS NUMEROORDEMSEQUENCIAL
	                                    FROM ATENDIMENTO";

                // The generated number is not reserved or stored here. Two callers reading before
                // either inserts receive the same value.
                return oSQL.OpenFirstOrDefault<int>();
            }
        }

    }
}
