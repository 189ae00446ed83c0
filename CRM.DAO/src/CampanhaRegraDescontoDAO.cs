/*
 * Loads the discount rules of a campaign from CAMPANHAREGRADESCONTO, adding a computed VIGENTE
 * flag to the persistable columns that the base GetStringPersistableAttributes lists. Rules can be
 * read one at a time or per campaign, and saved or removed through the base.
 * ExisteVinculoComItemPedidoVenda reports whether any sales order item points at a rule.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class CampanhaRegraDescontoDAO : AbstractDAO<CampanhaRegraDesconto>
    {
        public CampanhaRegraDescontoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public CampanhaRegraDesconto Get(long IDCampanhaRegraDesconto)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // VIGENTE is true when the current timestamp lies between start and end, with both
                // ends included. A null end is replaced by CURRENT_TIMESTAMP, so an open-ended
                // rule stays in effect from its start onward. The test uses full timestamps, not
                // whole days.
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes() + @",
                                     CURRENT_TIMESTAMP BETWEEN DATAINICIOVIGENCIA AND COALESCE(DATAFIMVIGENCIA, CURRENT_TIMESTAMP) VIGENTE
                                FROM CAMPANHAREGRADESCONTO
                               WHERE IDCAMPANHAREGRADESCONTO = @IDCAMPANHAREGRADESCONTO";
                oSQL.ParamByName["IDCAMPANHAREGRADESCONTO"] = IDCampanhaRegraDesconto;
                return oSQL.OpenFirstOrDefault<CampanhaRegraDesconto>();
            }
        }

        /// <summary>
        /// Gives each rule of the campaign the same VIGENTE flag as Get; rules out of effect are
        /// returned too, with the flag false.
        /// </summary>
        public List<CampanhaRegraDesconto> GetListPorCampanha(long IDCampanha)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes() + @",
                                     CURRENT_TIMESTAMP BETWEEN DATAINICIOVIGENCIA AND COALESCE(DATAFIMVIGENCIA, CURRENT_TIMESTAMP) VIGENTE
                                FROM CAMPANHAREGRADESCONTO
                               WHERE IDCAMPANHA = @IDCAMPANHA";
                oSQL.ParamByName["IDCAMPANHA"] = IDCampanha;
                return oSQL.Open<CampanhaRegraDesconto>();
            }
        }

        /// <summary>
        /// Async counterpart of GetListPorCampanha; the AS before the alias is the only textual
        /// difference in its SQL.
        /// </summary>
        public async Task<List<CampanhaRegraDesconto>> GetListPorCampanhaAsync(long IDCampanha)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Here VIGENTE uses the same timestamp test as Get and the sync list method.
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes() + @",
                                     CURRENT_TIMESTAMP BETWEEN DATAINICIOVIGENCIA AND COALESCE(DATAFIMVIGENCIA, CURRENT_TIMESTAMP) AS VIGENTE
                                FROM CAMPANHAREGRADESCONTO
                               WHERE IDCAMPANHA = @IDCAMPANHA";
                oSQL.ParamByName["IDCAMPANHA"] = IDCampanha;
                return await oSQL.OpenAsync<CampanhaRegraDesconto>();
            }
        }

        public void Salvar(CampanhaRegraDesconto CampanhaRegraDesconto)
        {
            SaveChanges(CampanhaRegraDesconto);
        }

        public void Remover(long IDCampanhaRegraDesconto)
        {
            Remove(IDCampanhaRegraDesconto);
        }

        /// <summary>
        /// Loads every ItemPedidoVenda row that references the rule and reports whether there is at
        /// least one.
        /// </summary>
        public bool ExisteVinculoComItemPedidoVenda(long iDCampanhaRegraDesconto)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = "SELECT * FROM ITEMPEDIDOVENDA WHERE IDCAMPANHAREGRADESCONTO = @IDCAMPANHAREGRADESCONTO";
                oSQL.ParamByName["IDCAMPANHAREGRADESCONTO"] = iDCampanhaRegraDesconto;
                var itensPedidoVenda = oSQL.Open<ItemPedidoVenda>();
                // The null-conditional makes a null list from Open compare as false, so the method
                // returns false instead of throwing.
                return itensPedidoVenda?.Count > 0;
            }
        }
    }
}
