/*
 * Reads, saves and deletes the production-cost rows of a credit proposal. Single-row reads, saves
 * and deletes go to the AbstractDAO helpers. The sync and async list reads share one preparation
 * method that selects from PROPOSTACREDITOCUSTOPRODUCAO under the alias CUS and filters on the
 * proposal id.
 */
using CRM.DAO.utils.Attributes;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class PropostaCreditoCustoProducaoDAO : AbstractDAO<PropostaCreditoCustoProducao>
    {
        public PropostaCreditoCustoProducaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0)
            : base(TransactionDB, Controller)
        { }

        private void PreparaSQLGetListPropostaCreditoCustoProducao(long IDPropostaCredito, ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes("CUS") + @"
                               FROM PROPOSTACREDITOCUSTOPRODUCAO CUS
                               WHERE CUS.IDPROPOSTACREDITO = @IDPROPOSTACREDITO";

            oSQL.ParamByName["IDPROPOSTACREDITO"] = IDPropostaCredito;
        }

        public PropostaCreditoCustoProducao Get(long IDPropostaCreditoCustoProducao)
        {
            return GetGeneric(IDPropostaCreditoCustoProducao);
        }

        /// <summary>
        /// Returns all production-cost rows of one proposal; their ids can be passed to the
        /// scenario DAO's list reads.
        /// </summary>
        public List<PropostaCreditoCustoProducao> GetListPropostaCreditoCustosProducao(long IDPropostaCredito)
        {
            using (ISQLQuery oSQL = CRM.DAO.Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                PreparaSQLGetListPropostaCreditoCustoProducao(IDPropostaCredito, oSQL);
                return oSQL.Open<PropostaCreditoCustoProducao>();
            }
        }

        /// <summary>
        /// Awaits OpenAsync inside the using block, so the query stays open until the rows are
        /// read.
        /// </summary>
        public async Task<List<PropostaCreditoCustoProducao>> GetListPropostaCreditoCustosProducaoAsync(long IDPropostaCredito)
        {
            using (ISQLQuery oSQL = CRM.DAO.Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                PreparaSQLGetListPropostaCreditoCustoProducao(IDPropostaCredito, oSQL);
                return await oSQL.OpenAsync<PropostaCreditoCustoProducao>();
            }
        }

        public void Salvar(PropostaCreditoCustoProducao PropostaCreditoCustoProducao)
        {
            this.SaveChanges(PropostaCreditoCustoProducao);
        }
        /// <summary>
        /// Deletes by primary key through the base Remove helper. Nothing here removes the
        /// scenarios that reference this production cost.
        /// </summary>
        public void Excluir(long IDPropostaCreditoCustoProducao)
        {
            Remove(IDPropostaCreditoCustoProducao);
        }
    }
}
