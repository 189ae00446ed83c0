/*
 * Reads, saves and deletes the branch links of a segmentation configurator in
 * CONFIGURADORSEGMENTACAOFILIAL through the base AbstractDAO. Every query opens its own ISQLQuery
 * bound to the optional TransactionDB. Rows can be fetched one at a time by their own ID or all
 * together by the parent configurator's ID.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;
using static CRM.DAO.Contexto;

namespace CRM.DAO.dao
{
    public class ConfiguradorSegmentacaoFilialDAO : AbstractDAO<ConfiguradorSegmentacaoFilial>

    {
        public ConfiguradorSegmentacaoFilialDAO(ITransactionDB TransactionDB = null) : base(TransactionDB)
        {
        }

        /// <summary>
        /// Returns the row with this ID, or the default value when no row matches; the SQL text
        /// comes from PreparaSQLGet.
        /// </summary>
        public async Task<ConfiguradorSegmentacaoFilial> GetAsync(long IDConfiguradorSegmentacaoFilial)
        {
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(this.TransactionDB))
            {
                this.PreparaSQLGet(IDConfiguradorSegmentacaoFilial, oSQL);
                return await oSQL.OpenFirstOrDefaultAsync<ConfiguradorSegmentacaoFilial>();
            }
        }

        /// <summary>
        /// Returns every branch row that belongs to the given configurator, in the order the
        /// database returns them.
        /// </summary>
        public async Task<List<ConfiguradorSegmentacaoFilial>> GetByIDConfiguradorSegmentacaoAsync(long IDConfiguradorSegmentacao)
        {
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT 
                                 " + GetStringPersistableAttributes() + @"
                               FROM CONFIGURADORSEGMENTACAOFILIAL 
                              WHERE IDCONFIGURADORSEGMENTACAO = @IDCONFIGURADORSEGMENTACAO";
                oSQL.ParamByName["IDCONFIGURADORSEGMENTACAO"] = IDConfiguradorSegmentacao;
                return await oSQL.OpenAsync<ConfiguradorSegmentacaoFilial>();
            }
        }

        /// <summary>
        /// An ID of -1 marks a new row, which receives the next ID for this table. Unlike the
        /// parent configurator's Salvar, no audit user or time fields are set here.
        /// </summary>
        public void Salvar(ConfiguradorSegmentacaoFilial ConfiguradorSegmentacaoFilial)
        {
            if (ConfiguradorSegmentacaoFilial.IDConfiguradorSegmentacaoFilial == -1)
                ConfiguradorSegmentacaoFilial.IDConfiguradorSegmentacaoFilial = DralaTraController.Instance.GetNextID("CONFIGURADORSEGMENTACAOFILIAL", "", null, TransactionDB);
            
            SaveChanges(ConfiguradorSegmentacaoFilial);
        }

        /// <summary>
        /// Deletes by ID through the base class, without any check for dependent rows.
        /// </summary>
        public void Remover(long IDConfiguradorSegmentacaoFilial)
        {
            this.Remove(IDConfiguradorSegmentacaoFilial);
        }

        #region Helpers

        /// <summary>
        /// Fills the caller's query with a lookup by this table's primary key; the caller owns and
        /// disposes the query.
        /// </summary>
        private void PreparaSQLGet(long IDConfiguradorSegmentacaoFilial, ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT 
                                 " + GetStringPersistableAttributes() + @"
                               FROM CONFIGURADORSEGMENTACAOFILIAL 
                              WHERE IDCONFIGURADORSEGMENTACAOFILIAL = @IDCONFIGURADORSEGMENTACAOFILIAL";
            oSQL.ParamByName["IDCONFIGURADORSEGMENTACAOFILIAL"] = IDConfiguradorSegmentacaoFilial;
        }

        #endregion
    }
}
