/*
 * Reads and saves the links between a future contract and physical plots, the
 * CONTRATOFUTUROTALHAOFISICO rows, on top of AbstractDAO. Each public read opens a query from
 * Contexto.Util.SQLQueryNewInstance inside a using block. A private Prepara/Prepare method then
 * writes the SQL text and binds the parameters, and Open or OpenAsync maps the rows. Sync and
 * async reads come in pairs that call the same preparer, so a filter changed in the preparer
 * changes both forms. Saving is handed straight to the base class SaveChanges methods.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{

	public class ContratoFuturoTalhaoFisicoDAO : AbstractDAO<Entidades.entidades.ContratoFuturoTalhaoFisico>
	{
        public ContratoFuturoTalhaoFisicoDAO(DAO.interfaces.ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }



        /// <summary>
        /// Joins TALHAOFISICO so each link row also carries the plot area as AREATALHAO. The INNER
        /// JOIN drops any link whose IDTALHAOFISICO has no matching plot row. WHERE 1 = 1 lets
        /// optional filters be appended as plain " AND ..." text.
        /// </summary>
        private void PreparaSQLGet(DAO.interfaces.ISQLQuery oSQL, long? IDContratoFuturo = null)
        {
            // GetStringPersistableAttributes receives CFTF, the alias used for the link table in
            // the FROM clause, because a second table is joined in the same query.
            oSQL.SQL = @" SELECT " + GetStringPersistableAttributes("CFTF") + @", TF.AREA AS AREATALHAO
                            FROM CONTRATOFUTUROTALHAOFISICO CFTF
                                INNER JOIN TALHAOFISICO TF ON TF.IDTALHAOFISICO = CFTF.IDTALHAOFISICO
                           WHERE 1 = 1 ";

            // A null ID leaves the query unfiltered and returns every link. The parameter is bound
            // only when its placeholder is appended, so the SQL text and the parameter list stay
            // in step.
            if (IDContratoFuturo != null)
            {
                oSQL.SQL += " AND IDCONTRATOFUTURO = @IDCONTRATOFUTURO ";
                oSQL.ParamByName["IDCONTRATOFUTURO"] = IDContratoFuturo;
            }
        }



        public List<Entidades.entidades.ContratoFuturoTalhaoFisico> GetList()
        {
            using (DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                this.PreparaSQLGet(oSQL);
                return oSQL.Open<Entidades.entidades.ContratoFuturoTalhaoFisico>();
            }
        }



        public async Task<List<Entidades.entidades.ContratoFuturoTalhaoFisico>> GetListAsync()
		{
			// The await runs inside the using block, so the query object is disposed only after
			// OpenAsync has finished reading.
			using (DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
			{
                this.PreparaSQLGet(oSQL);
				return await oSQL.OpenAsync<Entidades.entidades.ContratoFuturoTalhaoFisico>();
			}
		}



        public List<Entidades.entidades.ContratoFuturoTalhaoFisico> GetListPorContratoFuturo(long IDContratoFuturo)
        {
            using (DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(oSQL, IDContratoFuturo);
                return oSQL.Open<Entidades.entidades.ContratoFuturoTalhaoFisico>();
            }
        }



        public async Task<List<Entidades.entidades.ContratoFuturoTalhaoFisico>> GetListPorContratoFuturoAsync(long IDContratoFuturo)
        {
            using (DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                this.PreparaSQLGet(oSQL, IDContratoFuturo);
                return await oSQL.OpenAsync<Entidades.entidades.ContratoFuturoTalhaoFisico>();
            }
        }



        /// <summary>
        /// Passes the entity unchanged to the base SaveChanges; no checks or defaults are applied
        /// here.
        /// </summary>
        public void Salvar(Entidades.entidades.ContratoFuturoTalhaoFisico ContratoFuturoTalhaoFisico)
		{
			this.SaveChanges(ContratoFuturoTalhaoFisico);
		}



		public async Task SalvarAsync(Entidades.entidades.ContratoFuturoTalhaoFisico ContratoFuturoTalhaoFisico)
		{
			await this.SaveChangesAsync(ContratoFuturoTalhaoFisico);
        }



        /// <summary>
        /// Keeps only links in force now. CURRENT_TIMESTAMP must lie between start and end
        /// inclusive, and a null end is replaced by the current time, so it counts as open-ended.
        /// Example: start yesterday, end null gives bounds yesterday..now, so the row is kept;
        /// start tomorrow, so it is dropped. A null start makes BETWEEN unknown, which drops the
        /// row. There is no join here, so AREATALHAO is not selected.
        /// </summary>
        private void PrepareSQLGetListVigentes(DAO.interfaces.ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                            FROM CONTRATOFUTUROTALHAOFISICO
                           WHERE 1 = 1 
                             AND CURRENT_TIMESTAMP BETWEEN DATAHORAINICIOVIGENCIA AND COALESCE(DATAHORAFIMVIGENCIA, CURRENT_TIMESTAMP) ";
        }
        


        public List<Entidades.entidades.ContratoFuturoTalhaoFisico> GetListVigentes()
        {
            using (DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                this.PrepareSQLGetListVigentes(oSQL);
                return oSQL.Open<Entidades.entidades.ContratoFuturoTalhaoFisico>();
            }
        }



        public async Task<List<Entidades.entidades.ContratoFuturoTalhaoFisico>> GetListVigentesAsync()
        {
            using (DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                this.PrepareSQLGetListVigentes(oSQL);
                return await oSQL.OpenAsync<Entidades.entidades.ContratoFuturoTalhaoFisico>();
            }
        }



        /// <summary>
        /// Uses the same in-force window as PrepareSQLGetListVigentes and also requires a non-blank
        /// CHAVEINTEGRACAO. TRIM followed by COALESCE turns null, empty and whitespace-only keys
        /// into the same empty value, and the last condition rejects it. Example: ' ABC ' is kept;
        /// '   ' or NULL is dropped.
        /// </summary>
        private void PrepareSQLGetListVigentesComChaveIntegracao(DAO.interfaces.ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                            FROM CONTRATOFUTUROTALHAOFISICO
                           WHERE 1 = 1 
                             AND CURRENT_TIMESTAMP BETWEEN DATAHORAINICIOVIGENCIA AND COALESCE(DATAHORAFIMVIGENCIA, CURRENT_TIMESTAMP)
                             AND COALESCE(TRIM(CHAVEINTEGRACAO), '') != '' ";
        }
        


        public List<Entidades.entidades.ContratoFuturoTalhaoFisico> GetListVigentesComChaveIntegracao()
        {
            using (DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                this.PrepareSQLGetListVigentesComChaveIntegracao(oSQL);
                return oSQL.Open<Entidades.entidades.ContratoFuturoTalhaoFisico>();
            }
        }



        public async Task<List<Entidades.entidades.ContratoFuturoTalhaoFisico>> GetListVigentesComChaveIntegracaoAsync()
        {
            using (DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                this.PrepareSQLGetListVigentesComChaveIntegracao(oSQL);
                return await oSQL.OpenAsync<Entidades.entidades.ContratoFuturoTalhaoFisico>();
            }
        }


        /// <summary>
        /// Returns the links to one plot whose future contract matches the given partner, harvest
        /// and property. The join with CONTRATOFUTURO supplies those three columns. Only the link
        /// columns (alias CFTF) are selected, and there is no in-force filter. Only an async form
        /// of this read exists.
        /// </summary>
        public async Task<List<Entidades.entidades.ContratoFuturoTalhaoFisico>> GetListPorParceiroSafraPropriedadeETalhaoFisicoAsync(long IDParceiro, long IDSafra, long IDPropriedade, 
            long IDTalhaoFisico)
        {
            using (DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("CFTF") + @"
                                FROM CONTRATOFUTUROTALHAOFISICO CFTF
                               INNER JOIN CONTRATOFUTURO CF USING (IDCONTRATOFUTURO)
                               WHERE CFTF.IDTALHAOFISICO = @IDTALHAOFISICO
                                 AND CF.IDPROPRIEDADE = @IDPROPRIEDADE
                                 AND CF.IDSAFRA = @IDSAFRA
                                 AND CF.IDPARCEIRO = @IDPARCEIRO";
                // Each ParamByName key matches an @ placeholder in the SQL text above; all four
                // are required.
                oSQL.ParamByName["IDTALHAOFISICO"] = IDTalhaoFisico;
                oSQL.ParamByName["IDPROPRIEDADE"] = IDPropriedade;
                oSQL.ParamByName["IDSAFRA"] = IDSafra;
                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;

                return await oSQL.OpenAsync<Entidades.entidades.ContratoFuturoTalhaoFisico>();
            }
        }
    }
}
