/*
 * Reads, validates, saves and deletes segmentation configurator rows in CONFIGURADORSEGMENTACAO
 * through the base AbstractDAO and the ISQLQuery helper. Each query method opens its own query
 * bound to the optional TransactionDB, so calls made on one DAO instance share that transaction.
 * The validation methods return true when a conflicting or dependent row exists: an overlapping
 * validity window, applied questionnaires dated after a proposed end of validity, or partner
 * segmentation rows that reference the configurator. Salvar stamps identity and audit fields
 * before the base SaveChanges persists the entity.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using static CRM.DAO.Contexto;

namespace CRM.DAO.dao
{
    public class ConfiguradorSegmentacaoDAO : AbstractDAO<ConfiguradorSegmentacao>

    {
        public ConfiguradorSegmentacaoDAO(ITransactionDB TransactionDB = null) : base(TransactionDB)
        {
        }

        /// <summary>
        /// Returns the row with this ID, or the default value when no row matches; the SQL text
        /// comes from PreparaSQLGet.
        /// </summary>
        public async Task<ConfiguradorSegmentacao> GetAsync(long IDConfiguradorSegmentacao)
        {
            // Awaiting inside the using block keeps the query alive until the read completes, and
            // it is disposed afterwards.
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(this.TransactionDB))
            {
                this.PreparaSQLGet(IDConfiguradorSegmentacao, oSQL);
                return await oSQL.OpenFirstOrDefaultAsync<ConfiguradorSegmentacao>();
            }
        }

        public List<ConfiguradorSegmentacao> GetList()
        {
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT 
                                 " + GetStringPersistableAttributes() + @"
                               FROM CONFIGURADORSEGMENTACAO";

                return oSQL.Open<ConfiguradorSegmentacao>();
            }
        }

        /// <summary>
        /// Lists the configurators whose period matches and whose validity window contains today's
        /// date.
        /// </summary>
        public List<ConfiguradorSegmentacao> GetListVigentePorPeriodo(string periodo)
        {
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // A null INICIOVIGENCIA or FIMVIGENCIA is replaced by today's date, which makes
                // that side of the window open. A row with no start and an end before today still
                // fails, because BETWEEN then runs from today to an earlier day.
                oSQL.SQL = @"SELECT 
                                 " + GetStringPersistableAttributes() + @"
                               FROM CONFIGURADORSEGMENTACAO
                               WHERE PERIODO ILIKE @PERIODO
                               AND @DATAVIGENCIA BETWEEN COALESCE(INICIOVIGENCIA, @DATAVIGENCIA) AND COALESCE(FIMVIGENCIA, @DATAVIGENCIA) = TRUE";

                // ILIKE matches without regard to case, and the value is used as a pattern, so %
                // or _ inside periodo act as wildcards. A null periodo becomes an empty pattern,
                // which matches only empty PERIODO values.
                oSQL.ParamByName["PERIODO"] = periodo ?? "";
                oSQL.ParamByName["DATAVIGENCIA"] = Contexto.Instance.DataHoraAtual.Date;

                return oSQL.Open<ConfiguradorSegmentacao>();
            }
        }

        /// <summary>
        /// Returns true when another configurator with the same profile and period has a validity
        /// window that overlaps this one. The entity's own ID is excluded, so saving an existing
        /// record does not conflict with itself.
        /// </summary>
        public async Task<bool> ValidarUnicidade(ConfiguradorSegmentacao ConfiguradorSegmentacao)
        {
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // A missing end date, on either side, is treated as the current date in the four
                // overlap tests. Any other row with a null FIMVIGENCIA counts as a conflict
                // whatever its dates are.
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @" 
	                            FROM CONFIGURADORSEGMENTACAO 
                                WHERE IDCONFIGURADORSEGMENTACAO != @IDCONFIGURADORSEGMENTACAO
	                                AND PERFILSEGMENTACAO = @PERFILSEGMENTACAO
	                                AND PERIODO = @PERIODO 
	                                AND (DATE(@INICIOVIGENCIA) BETWEEN INICIOVIGENCIA AND COALESCE(FIMVIGENCIA,CURRENT_DATE) 
		                                OR DATE(COALESCE(@FIMVIGENCIA,CURRENT_DATE)) BETWEEN INICIOVIGENCIA AND DATE(COALESCE(FIMVIGENCIA,CURRENT_DATE))
                                        OR INICIOVIGENCIA BETWEEN DATE(@INICIOVIGENCIA) AND DATE(COALESCE(@FIMVIGENCIA,CURRENT_DATE))
                                        OR DATE(COALESCE(FIMVIGENCIA,CURRENT_DATE)) BETWEEN DATE(@INICIOVIGENCIA) AND DATE(COALESCE(@FIMVIGENCIA,CURRENT_DATE))
                                        OR FIMVIGENCIA IS NULL)";

                oSQL.ParamByName["PERIODO"] = ConfiguradorSegmentacao.Periodo;
                oSQL.ParamByName["IDCONFIGURADORSEGMENTACAO"] = ConfiguradorSegmentacao.IDConfiguradorSegmentacao;
                oSQL.ParamByName["INICIOVIGENCIA"] = ConfiguradorSegmentacao.InicioVigencia;
                oSQL.ParamByName["FIMVIGENCIA"] = ConfiguradorSegmentacao.FimVigencia;
                oSQL.ParamByName["PERFILSEGMENTACAO"] = ConfiguradorSegmentacao.PerfilSegmentacao;
                oSQL.ParamByName["HOJE"] = Contexto.Instance.DataHoraAtual.Date;


                // Only the number of rows is used, so any match makes the result true.
                return (await oSQL.OpenAsync<ConfiguradorSegmentacao>()).Count > 0;
            }
        }

        /// <summary>
        /// Returns true when the configurator's general questionnaire has applied questionnaires
        /// registered on a later day than the proposed FimVigencia. The two are linked through
        /// IDQUESTIONARIOGERAL.
        /// </summary>
        public async Task<bool> ValidarFimVigencia(ConfiguradorSegmentacao ConfiguradorSegmentacao)
        {
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // The selected columns are mapped into ConfiguradorSegmentacao only so that the
                // rows can be counted. Comparisons are made on whole days, so a questionnaire
                // registered on the end day itself does not count.
                oSQL.SQL = @"  SELECT 
		                            CS.IDCONFIGURADORSEGMENTACAO, 
		                            DATE(QA.DATAHORACADASTRO) AS DATAQUESTIONARIO  ,
		                            DATE(CS.FIMVIGENCIA) AS FIMFIGENCIA, 
		                            QA.IDQUESTIONARIOGERAL, QA.IDQUESTIONARIOGERALAPLICADO 
	                            FROM CONFIGURADORSEGMENTACAO CS
		                            INNER JOIN QUESTIONARIOGERAL QG ON CS.IDQUESTIONARIOGERAL = QG.IDQUESTIONARIOGERAL
		                            INNER JOIN QUESTIONARIOGERALAPLICADO QA ON QA.IDQUESTIONARIOGERAL = QG.IDQUESTIONARIOGERAL
	                            WHERE 
	                                 DATE(QA.DATAHORACADASTRO) > DATE(@FIMVIGENCIA) AND CS.IDCONFIGURADORSEGMENTACAO = @IDCONFIGURADORSEGMENTACAO
                                ";

                oSQL.ParamByName["IDCONFIGURADORSEGMENTACAO"] = ConfiguradorSegmentacao.IDConfiguradorSegmentacao;
                oSQL.ParamByName["FIMVIGENCIA"] = ConfiguradorSegmentacao.FimVigencia;

                return (await oSQL.OpenAsync<ConfiguradorSegmentacao>()).Count > 0;
            }
        }
        /// <summary>
        /// An ID of -1 marks a new entity. It receives the next table ID and the creation user and
        /// time, and every save refreshes the update user and time from the current context.
        /// </summary>
        public void Salvar(ConfiguradorSegmentacao ConfiguradorSegmentacao)
        {
            if (ConfiguradorSegmentacao.IDConfiguradorSegmentacao == -1)
            {
                ConfiguradorSegmentacao.IDConfiguradorSegmentacao = DralaTraController.Instance.GetNextID("CONFIGURADORSEGMENTACAO", "", null, TransactionDB);
                ConfiguradorSegmentacao.IDUsuarioCadastro = Instance.IDUsuario;
                ConfiguradorSegmentacao.DataHoraCadastro = Instance.DataHoraAtual;
            }
            ConfiguradorSegmentacao.IDUsuarioAtualizacao = Instance.IDUsuario;
            ConfiguradorSegmentacao.DataHoraAtualizacao = Instance.DataHoraAtual;

            SaveChanges(ConfiguradorSegmentacao);
        }

        /// <summary>
        /// Returns true when any SEGMENTACAOQUESTIONARIOPARCEIRO row references this configurator.
        /// DISTINCT reduces many references to a single row.
        /// </summary>
        public async Task<bool> ValidarExclusao(long IDConfiguradorSegmentacao)
        {
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @" SELECT DISTINCT " + GetStringPersistableAttributes("C") + @" 
                                    FROM CONFIGURADORSEGMENTACAO C 
                                INNER JOIN SEGMENTACAOQUESTIONARIOPARCEIRO S ON C.IDCONFIGURADORSEGMENTACAO = S.IDCONFIGURADORSEGMENTACAO
                                WHERE C.IDCONFIGURADORSEGMENTACAO = @IDCONFIGURADORSEGMENTACAO";
                oSQL.ParamByName["IDCONFIGURADORSEGMENTACAO"] = IDConfiguradorSegmentacao;
                return (await oSQL.OpenAsync<ConfiguradorSegmentacao>()).Count > 0;
            }
        }

        /// <summary>
        /// Deletes by ID through the base class. It does not run ValidarExclusao itself.
        /// </summary>
        public void Remover(long IDConfiguradorSegmentacao)
        {
            this.Remove(IDConfiguradorSegmentacao);
        }

        #region Helpers

        /// <summary>
        /// Fills the caller's query with a lookup by primary key; the caller owns and disposes the
        /// query.
        /// </summary>
        private void PreparaSQLGet(long IDConfiguradorSegmentacao, ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT 
                                 " + GetStringPersistableAttributes() + @"
                               FROM CONFIGURADORSEGMENTACAO 
                              WHERE IDCONFIGURADORSEGMENTACAO = @IDCONFIGURADORSEGMENTACAO";
            oSQL.ParamByName["IDCONFIGURADORSEGMENTACAO"] = IDConfiguradorSegmentacao;
        }

        #endregion
    }
}
