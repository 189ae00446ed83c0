/*
 * Reads and writes the partner types attached to a per-partner-type discount table. SalvarAsync
 * hands the entity unchanged to the base SaveChangesAsync, so ID, creator and group come from the
 * entity as given. Three methods list rows by parent key.
 * GetByPVCampanhaOfertaTabelaDescontoPorTipoParceiro keeps only rows whose validity window
 * contains now. The async and blocking list methods share a private helper with no date filter and
 * return every row of the parent. GetAsync fetches one row by its own key.
 */
using CRM.DAO.interfaces;
using System;
using System.Collections.Generic;
using CRM.Entidades;
using CRM.Entidades.entidades;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class PVCampanhaOfertaTabelaDescontoPorTipoParceiroTipoParceiroDAO : AbstractDAO<PVCampanhaOfertaTabelaDescontoPorTipoParceiroTipoParceiro>
    {
        public PVCampanhaOfertaTabelaDescontoPorTipoParceiroTipoParceiroDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public async Task SalvarAsync(PVCampanhaOfertaTabelaDescontoPorTipoParceiroTipoParceiro PVCampanhaOfertaTabelaDescontoPorTipoParceiroTipoParceiro)
        {
            await SaveChangesAsync(PVCampanhaOfertaTabelaDescontoPorTipoParceiroTipoParceiro);
        }

        public void Exluir(long IDPVCampanhaOfertaTabelaDescontoPorTipoParceiroTipoParceiro)
        {
            Remove(IDPVCampanhaOfertaTabelaDescontoPorTipoParceiroTipoParceiro);
        }

        /// <summary>
        /// Uses the same window rule as
        /// PVCampanhaOfertaTabelaDescontoPorTipoParceiroDAO.GetListByCampanhaOferta: a null end
        /// date means open-ended, and a start still in the future excludes the row.
        /// </summary>
        public async Task<List<PVCampanhaOfertaTabelaDescontoPorTipoParceiroTipoParceiro>> GetByPVCampanhaOfertaTabelaDescontoPorTipoParceiro(long IDPVCampanhaOfertaTabelaDescontoPorTipoParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes(null)}
                                FROM PVCAMPANHAOFERTATABELADESCONTOPORTIPOPARCEIROTIPOPARCEIRO
                                WHERE IDPVCAMPANHAOFERTATABELADESCONTOPORTIPOPARCEIRO = @IDPVCAMPANHAOFERTATABELADESCONTOPORTIPOPARCEIRO
                                AND CURRENT_TIMESTAMP BETWEEN DATETIME(DATAHORAINICIOVIGENCIA) AND COALESCE(DATAHORAFIMVIGENCIA, CURRENT_TIMESTAMP)";
                oSQL.ParamByName["IDPVCAMPANHAOFERTATABELADESCONTOPORTIPOPARCEIRO"] = IDPVCampanhaOfertaTabelaDescontoPorTipoParceiro;

                return await oSQL.OpenAsync<PVCampanhaOfertaTabelaDescontoPorTipoParceiroTipoParceiro>();
            }
        }

        /// <summary>
        /// The parameter name in the SQL and the ParamByName key must stay identical for the
        /// binding to apply. OpenFirstOrDefaultAsync returns the default value when the key is
        /// absent.
        /// </summary>
        public async Task<PVCampanhaOfertaTabelaDescontoPorTipoParceiroTipoParceiro> GetAsync(long IDPVCampanhaOfertaTabelaDescontoPorTipoParceiroTipoParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes(null)}
                                FROM PVCAMPANHAOFERTATABELADESCONTOPORTIPOPARCEIROTIPOPARCEIRO
                                WHERE IDPVCAMPANHAOFERTATABELADESCONTOPORTIPOPARCEIROTIPOPARCEIRO = @PVCAMPANHAOFERTATABELADESCONTOPORTIPOPARCEIROTIPOPARCEIRO";
                oSQL.ParamByName["PVCAMPANHAOFERTATABELADESCONTOPORTIPOPARCEIROTIPOPARCEIRO"] = IDPVCampanhaOfertaTabelaDescontoPorTipoParceiroTipoParceiro;

                return await oSQL.OpenFirstOrDefaultAsync<PVCampanhaOfertaTabelaDescontoPorTipoParceiroTipoParceiro>();
            }
        }

        /// <summary>
        /// The caller creates and disposes oSQL; this method only sets its text and binds the
        /// parent key, so both list methods below run the same statement.
        /// </summary>
        private void PreparaSQLGetListByPVCampanhaOfertaTabelaDescontoPorTipoParceiro(ISQLQuery oSQL, long IDPVCampanhaOfertaTabelaDescontoPorTipoParceiro)
        {
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes(null)}
                FROM PVCAMPANHAOFERTATABELADESCONTOPORTIPOPARCEIROTIPOPARCEIRO
                WHERE IDPVCAMPANHAOFERTATABELADESCONTOPORTIPOPARCEIRO = @PVCAMPANHAOFERTATABELADESCONTOPORTIPOPARCEIRO";

            oSQL.ParamByName["PVCAMPANHAOFERTATABELADESCONTOPORTIPOPARCEIRO"] = IDPVCampanhaOfertaTabelaDescontoPorTipoParceiro;
        }

        /// <summary>
        /// Unlike GetByPVCampanhaOfertaTabelaDescontoPorTipoParceiro, this includes rows outside
        /// their validity window. Choose between the two by whether expired partner types should be
        /// returned.
        /// </summary>
        public async Task<List<PVCampanhaOfertaTabelaDescontoPorTipoParceiroTipoParceiro>> GetListAsyncByPVCampanhaOfertaTabelaDescontoPorTipoParceiro(long IDPVCampanhaOfertaTabelaDescontoPorTipoParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListByPVCampanhaOfertaTabelaDescontoPorTipoParceiro(oSQL, IDPVCampanhaOfertaTabelaDescontoPorTipoParceiro);
                return await oSQL.OpenAsync<PVCampanhaOfertaTabelaDescontoPorTipoParceiroTipoParceiro>();
            }
        }

        /// <summary>
        /// Blocking twin of the async list; the ISQLQuery is disposed when the using block ends,
        /// after Open has returned the rows.
        /// </summary>
        public List<PVCampanhaOfertaTabelaDescontoPorTipoParceiroTipoParceiro> GetListByPVCampanhaOfertaTabelaDescontoPorTipoParceiro(long IDPVCampanhaOfertaTabelaDescontoPorTipoParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListByPVCampanhaOfertaTabelaDescontoPorTipoParceiro(oSQL, IDPVCampanhaOfertaTabelaDescontoPorTipoParceiro);

                return oSQL.Open<PVCampanhaOfertaTabelaDescontoPorTipoParceiroTipoParceiro>();
            }
        }
    }
}
