/*
 * Reads and saves monitoring contracts, the CONTRATOMONITORAMENTO rows, on top of AbstractDAO.
 * Public reads come in sync/async pairs. Each pair opens a query via
 * Contexto.Util.SQLQueryNewInstance in a using block, lets a private PreparaSQL method write the
 * SQL and bind parameters, then maps rows with Open, OpenAsync or their FirstOrDefault forms.
 * PreparaSQLGet serves the unfiltered, in-force and per-contract reads by combining optional
 * filters. The partner/harvest/property reads have their own preparers, one of which joins the
 * plot link table.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ContratoMonitoramentoDAO : AbstractDAO<Entidades.entidades.ContratoMonitoramento>
    {
        public ContratoMonitoramentoDAO(DAO.interfaces.ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }



        /// <summary>
        /// Each optional filter is appended after WHERE 1 = 1 and joined with AND. Passing both a
        /// contract ID and ApenasVigentes would return that contract's rows that are in force. Null
        /// on both returns every row.
        /// </summary>
        private void PreparaSQLGet(DAO.interfaces.ISQLQuery oSQL, long? IDContrato = null, bool? ApenasVigentes = null)
        {
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                            FROM CONTRATOMONITORAMENTO
                           WHERE 1 = 1 ";

            if (IDContrato != null)
            {
                oSQL.SQL += " AND IDCONTRATO = @IDCONTRATO ";
                // The parameter is bound only together with its placeholder, keeping the SQL text
                // and the parameters in step.
                oSQL.ParamByName["IDCONTRATO"] = IDContrato;
            }

            // The in-force clause is added whenever ApenasVigentes has a value, and it binds no
            // parameter.
            if(ApenasVigentes != null)
            {
                // Keeps rows whose start is at or before now and whose end, with null read as now,
                // is at or after now, the same inclusive window as the BETWEEN checks elsewhere.
                // Example: end yesterday, so the row is dropped; end null with a past start, so
                // the row is kept.
                oSQL.SQL += " AND (DATAHORAINICIOVIGENCIA <= CURRENT_TIMESTAMP AND COALESCE(DATAHORAFIMVIGENCIA, CURRENT_TIMESTAMP) >= CURRENT_TIMESTAMP) ";
            }
        }



        public List<Entidades.entidades.ContratoMonitoramento> GetList()
        {
            using (DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                this.PreparaSQLGet(oSQL);
                return oSQL.Open<Entidades.entidades.ContratoMonitoramento>();
            }
        }



        public async Task<List<Entidades.entidades.ContratoMonitoramento>> GetListAsync()
        {
            using (DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                this.PreparaSQLGet(oSQL);
                return await oSQL.OpenAsync<Entidades.entidades.ContratoMonitoramento>();
            }
        }



        public List<Entidades.entidades.ContratoMonitoramento> GetListVigentes()
        {
            using (DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // Null for the contract ID means only the in-force filter applies.
                this.PreparaSQLGet(oSQL, null, true);
                return oSQL.Open<Entidades.entidades.ContratoMonitoramento>();
            }
        }



        public async Task<List<Entidades.entidades.ContratoMonitoramento>> GetListVigentesAsync()
        {
            using (DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                this.PreparaSQLGet(oSQL, null, true);
                return await oSQL.OpenAsync<Entidades.entidades.ContratoMonitoramento>();
            }
        }



        /// <summary>
        /// Filters by contract only, with no in-force clause and no ORDER BY. If several rows share
        /// IDCONTRATO, which one OpenFirstOrDefault returns is not fixed by this query.
        /// </summary>
        public Entidades.entidades.ContratoMonitoramento GetPorContrato(long IDContrato)
        {
            using (DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                this.PreparaSQLGet(oSQL, IDContrato);
                return oSQL.OpenFirstOrDefault<Entidades.entidades.ContratoMonitoramento>();
            }
        }



        public async Task<Entidades.entidades.ContratoMonitoramento> GetPorContratoAsync(long IDContrato)
        {
            using (DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                this.PreparaSQLGet(oSQL, IDContrato);
                // Awaited inside the using block so the query lives until the row has been read.
                return await oSQL.OpenFirstOrDefaultAsync<Entidades.entidades.ContratoMonitoramento>();
            }
        }



        /// <summary>
        /// Passes the entity unchanged to the base SaveChanges.
        /// </summary>
        public void Salvar(Entidades.entidades.ContratoMonitoramento ContratoMonitoramento)
        {
            this.SaveChanges(ContratoMonitoramento);
        }



        public async Task SalvarAsync(Entidades.entidades.ContratoMonitoramento ContratoMonitoramento)
        {
            await this.SaveChangesAsync(ContratoMonitoramento);
        }



        /// <summary>
        /// All three filters are required columns of CONTRATOMONITORAMENTO itself, so the WHERE
        /// starts directly with them instead of 1 = 1. No in-force filter is applied.
        /// </summary>
        private void PreparaSQLGetListPorParceiroSafraEPropriedade(DAO.interfaces.ISQLQuery oSQL, 
            long IDParceiro, long IDSafra, long IDPropriedade)
        {
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                            FROM CONTRATOMONITORAMENTO
                           WHERE IDPARCEIRO = @IDPARCEIRO 
                             AND IDSAFRA = @IDSAFRA
                             AND IDPROPRIEDADE = @IDPROPRIEDADE";

            // Keys match the @ placeholders above; a wrong key would leave a placeholder unbound.
            oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
            oSQL.ParamByName["IDSAFRA"] = IDSafra;
            oSQL.ParamByName["IDPROPRIEDADE"] = IDPropriedade;
        }



        public List<Entidades.entidades.ContratoMonitoramento> GetListPorParceiroSafraEPropriedade(long IDParceiro, long IDSafra, long IDPropriedade)
        {
            using (DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                this.PreparaSQLGetListPorParceiroSafraEPropriedade(oSQL, IDParceiro, IDSafra, IDPropriedade);
                return oSQL.Open<Entidades.entidades.ContratoMonitoramento>();
            }
        }



        public async Task<List<Entidades.entidades.ContratoMonitoramento>> GetListPorParceiroSafraEPropriedadeAsync(long IDParceiro, long IDSafra, long IDPropriedade)
        {
            using (DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                this.PreparaSQLGetListPorParceiroSafraEPropriedade(oSQL, IDParceiro, IDSafra, IDPropriedade);
                return await oSQL.OpenAsync<Entidades.entidades.ContratoMonitoramento>();
            }
        }



        /// <summary>
        /// Joins the plot link table on IDCONTRATOMONITORAMENTO through USING, so only contracts
        /// linked to the given plot match. The alias CM limits the selected columns to the contract
        /// table. The result has one row per matching link, so a contract linked twice to the same
        /// plot appears twice.
        /// </summary>
        private void PreparaSQLGetListPorParceiroSafraPropriedadeETalhaoFisico(DAO.interfaces.ISQLQuery oSQL
            , long IDParceiro, long IDSafra, long IDPropriedade, long IDTalhaoFisico)
        {
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("CM") + @"
                            FROM CONTRATOMONITORAMENTO CM
                           INNER JOIN CONTRATOMONITORAMENTOTALHAOFISICO CMTF USING (IDCONTRATOMONITORAMENTO)
                           WHERE CM.IDPARCEIRO = @IDPARCEIRO 
                             AND CM.IDSAFRA = @IDSAFRA
                             AND CM.IDPROPRIEDADE = @IDPROPRIEDADE
                             AND CMTF.IDTALHAOFISICO = @IDTALHAOFISICO";

            // Four parameters, one per placeholder; IDTALHAOFISICO filters the joined link table,
            // the rest filter the contract.
            oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
            oSQL.ParamByName["IDSAFRA"] = IDSafra;
            oSQL.ParamByName["IDPROPRIEDADE"] = IDPropriedade;
            oSQL.ParamByName["IDTALHAOFISICO"] = IDTalhaoFisico;
        }



        public List<Entidades.entidades.ContratoMonitoramento> GetListPorParceiroSafraPropriedadeETalhaoFisico(long IDParceiro, long IDSafra, 
            long IDPropriedade, long IDTalhaoFisico)
        {
            using (DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                this.PreparaSQLGetListPorParceiroSafraPropriedadeETalhaoFisico(oSQL, IDParceiro, IDSafra
                    , IDPropriedade, IDTalhaoFisico);

                return oSQL.Open<Entidades.entidades.ContratoMonitoramento>();
            }
        }



        public async Task<List<Entidades.entidades.ContratoMonitoramento>> GetListPorParceiroSafraPropriedadeETalhaoFisicoAsync(long IDParceiro, long IDSafra,
            long IDPropriedade, long IDTalhaoFisico)
        {
            using (DAO.interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // Shares the preparer with the sync form above, so both return the same rows.
                this.PreparaSQLGetListPorParceiroSafraPropriedadeETalhaoFisico(oSQL, IDParceiro, IDSafra
                    , IDPropriedade, IDTalhaoFisico);

                return await oSQL.OpenAsync<Entidades.entidades.ContratoMonitoramento>();
            }
        }
    }
}
