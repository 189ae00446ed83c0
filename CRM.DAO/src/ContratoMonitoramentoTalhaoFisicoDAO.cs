/*
 * Reads and saves the links between a monitoring contract and physical plots, the
 * CONTRATOMONITORAMENTOTALHAOFISICO rows, on top of AbstractDAO. Every public read opens a query
 * with Contexto.Util.SQLQueryNewInstance in a using block and fills it through a private preparer.
 * It then maps the rows with Open or OpenAsync, and sync/async pairs share the same preparer. The
 * in-force and integration-key reads follow the same rules as the future-contract link reads. The
 * partner/harvest/property read reaches the contract through a join.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
	public class ContratoMonitoramentoTalhaoFisicoDAO : AbstractDAO<Entidades.entidades.ContratoMonitoramentoTalhaoFisico>
	{
        public ContratoMonitoramentoTalhaoFisicoDAO(DAO.interfaces.ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }



        /// <summary>
        /// Plain select on the link table with no join. WHERE 1 = 1 lets the optional contract
        /// filter be appended with " AND ". A null ID returns every link.
        /// </summary>
        private void PreparaSQLGet(DAO.interfaces.ISQLQuery oSQL, long? IDContratoMonitoramento = null)
        {
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                            FROM CONTRATOMONITORAMENTOTALHAOFISICO
                           WHERE 1 = 1 ";

            if (IDContratoMonitoramento != null)
            {
                oSQL.SQL += " AND IDCONTRATOMONITORAMENTO = @IDCONTRATOMONITORAMENTO ";
                // Bound only when the placeholder is appended, so the SQL text and the parameters
                // match.
                oSQL.ParamByName["IDCONTRATOMONITORAMENTO"] = IDContratoMonitoramento;
            }
        }



        public List<Entidades.entidades.ContratoMonitoramentoTalhaoFisico> GetList()
        {
            using (DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                this.PreparaSQLGet(oSQL);
                return oSQL.Open<Entidades.entidades.ContratoMonitoramentoTalhaoFisico>();
            }
        }



        public async Task<List<Entidades.entidades.ContratoMonitoramentoTalhaoFisico>> GetListAsync()
		{
			using (DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
			{
                // Passes no ID, so all links are returned.
                this.PreparaSQLGet(oSQL);
				return await oSQL.OpenAsync<Entidades.entidades.ContratoMonitoramentoTalhaoFisico>();
			}
		}



        public List<Entidades.entidades.ContratoMonitoramentoTalhaoFisico> GetListPorContratoMonitoramento(long IDContratoMonitoramento)
        {
            using (DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(oSQL, IDContratoMonitoramento);
                return oSQL.Open<Entidades.entidades.ContratoMonitoramentoTalhaoFisico>();
            }
        }



        public async Task<List<Entidades.entidades.ContratoMonitoramentoTalhaoFisico>> GetListPorContratoMonitoramentoAsync(long IDContratoMonitoramento)
        {
            using (DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                this.PreparaSQLGet(oSQL, IDContratoMonitoramento);
                // Awaited inside the using block so disposal waits for the rows.
                return await oSQL.OpenAsync<Entidades.entidades.ContratoMonitoramentoTalhaoFisico>();
            }
        }



        /// <summary>
        /// Hands the entity unchanged to the base SaveChanges.
        /// </summary>
        public void Salvar(Entidades.entidades.ContratoMonitoramentoTalhaoFisico ContratoMonitoramentoTalhao)
		{
			this.SaveChanges(ContratoMonitoramentoTalhao);
		}



		public async Task SalvarAsync(Entidades.entidades.ContratoMonitoramentoTalhaoFisico ContratoMonitoramentoTalhao)
		{
			await this.SaveChangesAsync(ContratoMonitoramentoTalhao);
        }



        /// <summary>
        /// In force means CURRENT_TIMESTAMP lies inclusively between start and end, with a null end
        /// read as now, so open-ended links count. Example: start last month, end null, so the row
        /// is kept; end yesterday, so it is dropped. A null start makes BETWEEN unknown and drops
        /// the row.
        /// </summary>
        private void PrepareSQLGetListVigentes(DAO.interfaces.ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                            FROM CONTRATOMONITORAMENTOTALHAOFISICO
                           WHERE 1 = 1 
                             AND CURRENT_TIMESTAMP BETWEEN DATAHORAINICIOVIGENCIA AND COALESCE(DATAHORAFIMVIGENCIA, CURRENT_TIMESTAMP) ";
        }
        


        public List<Entidades.entidades.ContratoMonitoramentoTalhaoFisico> GetListVigentes()
        {
            using (DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                this.PrepareSQLGetListVigentes(oSQL);
                return oSQL.Open<Entidades.entidades.ContratoMonitoramentoTalhaoFisico>();
            }
        }



        public async Task<List<Entidades.entidades.ContratoMonitoramentoTalhaoFisico>> GetListVigentesAsync()
        {
            using (DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                this.PrepareSQLGetListVigentes(oSQL);
                return await oSQL.OpenAsync<Entidades.entidades.ContratoMonitoramentoTalhaoFisico>();
            }
        }



        /// <summary>
        /// Adds a non-blank integration key to the in-force window. TRIM then COALESCE maps null,
        /// empty and whitespace-only keys to the same empty value, which is rejected. Example: 'X1'
        /// is kept; '  ' is dropped.
        /// </summary>
        private void PrepareSQLGetListVigentesComChaveIntegracao(DAO.interfaces.ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                            FROM CONTRATOMONITORAMENTOTALHAOFISICO
                           WHERE 1 = 1 
                             AND CURRENT_TIMESTAMP BETWEEN DATAHORAINICIOVIGENCIA AND COALESCE(DATAHORAFIMVIGENCIA, CURRENT_TIMESTAMP)
                             AND COALESCE(TRIM(CHAVEINTEGRACAO), '') != '' ";
        }
        


        public List<Entidades.entidades.ContratoMonitoramentoTalhaoFisico> GetListVigentesComChaveIntegracao()
        {
            using (DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                this.PrepareSQLGetListVigentesComChaveIntegracao(oSQL);
                return oSQL.Open<Entidades.entidades.ContratoMonitoramentoTalhaoFisico>();
            }
        }



        public async Task<List<Entidades.entidades.ContratoMonitoramentoTalhaoFisico>> GetListVigentesComChaveIntegracaoAsync()
        {
            using (DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                this.PrepareSQLGetListVigentesComChaveIntegracao(oSQL);
                return await oSQL.OpenAsync<Entidades.entidades.ContratoMonitoramentoTalhaoFisico>();
            }
        }


        /// <summary>
        /// Returns the links to one plot whose monitoring contract matches the given partner,
        /// harvest and property. The join with CONTRATOMONITORAMENTO supplies those columns, and no
        /// in-force filter is applied. Only an async form exists.
        /// </summary>
        public async Task<List<Entidades.entidades.ContratoMonitoramentoTalhaoFisico>> GetListPorParceiroSafraPropriedadeETalhaoFisicoAsync(long IDParceiro, long IDSafra, long IDPropriedade,
            long IDTalhaoFisico)
        {
            using (DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // The alias CMTF restricts the selected columns to the link table; the contract
                // table is used only for filtering.
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("CMTF") + @"
                                FROM CONTRATOMONITORAMENTOTALHAOFISICO CMTF
                               INNER JOIN CONTRATOMONITORAMENTO CM USING (IDCONTRATOMONITORAMENTO)
                               WHERE CMTF.IDTALHAOFISICO = @IDTALHAOFISICO
                                 AND CM.IDPROPRIEDADE = @IDPROPRIEDADE
                                 AND CM.IDSAFRA = @IDSAFRA
                                 AND CM.IDPARCEIRO = @IDPARCEIRO";
				// One parameter per placeholder in the SQL above; all four are required.
				oSQL.ParamByName["IDTALHAOFISICO"] = IDTalhaoFisico;
                oSQL.ParamByName["IDPROPRIEDADE"] = IDPropriedade;
                oSQL.ParamByName["IDSAFRA"] = IDSafra;
                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;

                return await oSQL.OpenAsync<Entidades.entidades.ContratoMonitoramentoTalhaoFisico>();
            }
        }
	}
}
