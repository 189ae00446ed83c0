/*
 * Reads, saves and deletes credit proposal scenario rows, which hang off a production-cost record.
 * Single-row reads, saves and deletes go to the AbstractDAO helpers. The list reads select from
 * PROPOSTACREDITOCENARIO under the alias CEN, for one production cost or for several at once.
 */
using CRM.DAO.utils.Attributes;
using CRM.DAO.contexto;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class PropostaCreditoCenarioDAO : AbstractDAO<PropostaCreditoCenario>
    {
        public PropostaCreditoCenarioDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0)
            : base(TransactionDB, Controller)
        { }

        /// <summary>
        /// The "CEN" argument makes the generated column list carry the same alias as the FROM
        /// clause, so the two must change together.
        /// </summary>
        private void PreparaSQLGetListPropostaCreditoCenario(long IDPropostaCreditoCustoProducao, ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes("CEN") + @"
                               FROM PROPOSTACREDITOCENARIO CEN
                               WHERE CEN.IDPROPOSTACREDITOCUSTOPRODUCAO = @IDPROPOSTACREDITOCUSTOPRODUCAO";

            oSQL.ParamByName["IDPROPOSTACREDITOCUSTOPRODUCAO"] = IDPropostaCreditoCustoProducao;
        }

        public PropostaCreditoCenario Get(long IDPropostaCreditoCenario)
        {
            return GetGeneric(IDPropostaCreditoCenario);
        }

        /// <summary>
        /// Returns every scenario of one production-cost record, disposing the query once Open has
        /// returned.
        /// </summary>
        public List<PropostaCreditoCenario> GetListPropostaCreditoCenarios(long IDPropostaCreditoCustoProducao)
        {
            using (ISQLQuery oSQL = CRM.DAO.Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                PreparaSQLGetListPropostaCreditoCenario(IDPropostaCreditoCustoProducao, oSQL);
                return oSQL.Open<PropostaCreditoCenario>();
            }
        }

        /// <summary>
        /// The ids are joined into the statement text instead of being bound as parameters. For
        /// example, a list of 3 and 7 yields "IN (3,7)" and returns the scenarios of both
        /// production costs in a single query.
        /// </summary>
        public async Task<List<PropostaCreditoCenario>> GetListPropostaCreditoCenariosByIdsAsync(List<long> IDsPropostaCreditoCustoProducao)
        {
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = $@"SELECT {this.GetStringPersistableAttributes("CEN")}
                               FROM PROPOSTACREDITOCENARIO CEN
                               WHERE CEN.IDPROPOSTACREDITOCUSTOPRODUCAO IN ({string.Join(",", IDsPropostaCreditoCustoProducao)})";

                return await oSQL.OpenAsync<PropostaCreditoCenario>();
            }
        }

        /// <summary>
        /// Saves through the synchronous SaveChanges helper; this DAO has no async save.
        /// </summary>
        public void Salvar(PropostaCreditoCenario PropostaCreditoCenario)
        {
            this.SaveChanges(PropostaCreditoCenario);
        }
        public void Excluir(long IDPropostaCreditoCenario)
        {
            Remove(IDPropostaCreditoCenario);
        }
    }
}
