using System;
using System.Threading.Tasks;
using System.Xml.Serialization;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;


namespace CRM.DAO.dao
{
    /// <summary>
    /// Data access for AGENDAATENDIMENTO rows, which link an agenda to an atendimento.
    /// </summary>
    public class AgendaAtendimentoDAO : AbstractDAO<AgendaAtendimento>
    {
        #region Methods

        #region AgendaAtendimentoDAO

        /// <summary>
        /// Construtor sem ITransactionDB
        /// </summary>
        public AgendaAtendimentoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        { }
        #endregion

        #region Get

        public AgendaAtendimento Get(long IDAgendaAtendimento)
        {
            return this.GetGeneric(IDAgendaAtendimento);
        }

        public async Task<AgendaAtendimento> GetAsync(long IDAgendaAtendimento)
        {
            return await this.GetGenericAsync(IDAgendaAtendimento);
        }

        #endregion

        #region Salvar

        public void Salvar(AgendaAtendimento AgendaAtendimento)
        {
            // A new ID is drawn from the sequence only when the record is not found, so an
            // existing record keeps its ID. The ID must be set before SaveChanges, and it is read
            // under the same transaction as the save.
            if (!this.GetGenericExists(AgendaAtendimento))
                AgendaAtendimento.IDAgendaAtendimento = this.Controller.InstanceNew.GetNextID("AGENDAATENDIMENTO", "IDAGENDAATENDIMENTO", TransactionDB: this.TransactionDB);

            this.SaveChanges(AgendaAtendimento);
        }

        public async Task SalvarAsync(AgendaAtendimento AgendaAtendimento)
        {
            // Same rule as Salvar. The existence check is awaited before the ID is drawn.
            if (!await this.GetGenericExistsAsync(AgendaAtendimento))
                AgendaAtendimento.IDAgendaAtendimento = this.Controller.InstanceNew.GetNextID("AGENDAATENDIMENTO", "IDAGENDAATENDIMENTO", TransactionDB: this.TransactionDB);

            await this.SaveChangesAsync(AgendaAtendimento);
        }

        #endregion

        #region Exists

        /// <summary>
        /// Busca quantidade de itens na AGENDAATENDIMENTO para pertencentes uma determinada Agenda e/ou um determinado Atendimento
        /// </summary>
        /// <param name="IDAgenda">ID de seleção das AGENDAATENDIMENTO a serem retornados (opcional)</param>
        /// <param name="IDAtendimento">ID de seleção das AGENDAATENDIMENTO a serem retornados (opcional)</param>
        /// <returns>bool</returns>
        public bool ExisteAgendaAtendimento(long? IDAgenda = null, long? IDAtendimento = null)
        {
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLExisteAgendaAtendimento(IDAgenda, IDAtendimento, oSQL);

                // True when at least one row matches the filters.
                return oSQL.Open<AgendaAtendimento>().Count > 0;
            }
        }

        /// <summary>
        /// Busca quantidade de itens na AGENDAATENDIMENTO para pertencentes uma determinada Agenda e/ou um determinado Atendimento
        /// </summary>
        /// <param name="IDAgenda">ID de seleção das AGENDAATENDIMENTO a serem retornados (opcional)</param>
        /// <param name="IDAtendimento">ID de seleção das AGENDAATENDIMENTO a serem retornados (opcional)</param>
        /// <returns>bool</returns>
        public async Task<bool> ExisteAgendaAtendimentoAsync(long? IDAgenda = null, long? IDAtendimento = null)
        {
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLExisteAgendaAtendimento(IDAgenda, IDAtendimento, oSQL);

                return (await oSQL.OpenAsync<AgendaAtendimento>()).Count > 0;
            }
        }

        #endregion

        #region PreparaSQLExisteAgendaAtendimento

        /// <summary>
        /// Prepara SQL para a busca AgendaAtendimento
        /// </summary>
        /// <param name="IDAgenda">Agenda</param>
        /// <param name="IDAtendimento">Atendimento</param>
        /// <param name="oSQL">SQL QUERY</param>
        private void PreparaSQLExisteAgendaAtendimento(long? IDAgenda, long? IDAtendimento, ISQLQuery oSQL)
        {
            // "WHERE 1 = 1" lets each optional filter be appended as " AND ..." without tracking
            // whether it is the first condition.
            oSQL.SQL = "SELECT " + this.GetStringPersistableAttributes() + @" 
                            FROM AGENDAATENDIMENTO 
                           WHERE 1 = 1 ";

            // Each filter is added only when its ID is given. With both IDs given, a row must
            // match both. With neither, every row in the table counts, so the check is true
            // whenever the table holds any row.
            if (IDAgenda != null)
            {
                oSQL.SQL += " AND IDAGENDA = @IDAGENDA";
                oSQL.ParamByName["IDAGENDA"] = IDAgenda;
            }

            if (IDAtendimento != null)
            {
                oSQL.SQL += " AND IDATENDIMENTO = @IDATENDIMENTO";
                oSQL.ParamByName["IDATENDIMENTO"] = IDAtendimento;
            }
        }

        #endregion

        #endregion
    }
}
