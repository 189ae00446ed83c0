/*
 * Reads, saves and removes PVCampanhaTrocaItemTroca rows and lists them per campaign. Unlike the
 * sibling DAOs, Salvar passes the entity straight to SaveChanges without setting a registration
 * date or user, so any such values must already be on the entity. The sync and async list methods
 * share one private builder, which keeps their SQL and parameter identical.
 */
using CRM.Entidades.entidades;
using CRM.DAO.interfaces;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class PVCampanhaTrocaItemTrocaDAO : AbstractDAO<PVCampanhaTrocaItemTroca>
    {
        public PVCampanhaTrocaItemTrocaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public PVCampanhaTrocaItemTroca Get(long IDPVCampanhaTrocaItemTroca)
        {
            return base.GetGeneric(IDPVCampanhaTrocaItemTroca);
        }

        public async Task<PVCampanhaTrocaItemTroca> GetAsync(long IDPVCampanhaTrocaItemTroca)
        {
            return await base.GetGenericAsync(IDPVCampanhaTrocaItemTroca);
        }

        public void Salvar(PVCampanhaTrocaItemTroca PVCampanhaTrocaItemTroca)
        {
            base.SaveChanges(PVCampanhaTrocaItemTroca);
        }

        /// <summary>
        /// Takes the whole entity but uses only its IDPVCampanhaTrocaItemTroca, so that key must be
        /// filled in before calling.
        /// </summary>
        public void Excluir(PVCampanhaTrocaItemTroca PVCampanhaTrocaItemTroca)
        {
            base.Remove(PVCampanhaTrocaItemTroca.IDPVCampanhaTrocaItemTroca);
        }

        public List<PVCampanhaTrocaItemTroca> GetListByIDPVCampanhaTroca(long IDPVCampanhaTroca)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                this.PreparaSQLGetListByIDPVCampanhaTroca(IDPVCampanhaTroca, oSQL);
                return oSQL.Open<PVCampanhaTrocaItemTroca>();
            }
        }

        public async Task<List<PVCampanhaTrocaItemTroca>> GetListByIDPVCampanhaTrocaAsync(long IDPVCampanhaTroca)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                this.PreparaSQLGetListByIDPVCampanhaTroca(IDPVCampanhaTroca, oSQL);
                return await oSQL.OpenAsync<PVCampanhaTrocaItemTroca>(false);
            }
        }

        private void PreparaSQLGetListByIDPVCampanhaTroca(long IDPVCampanhaTroca, ISQLQuery oSQL)
        {
            // The inner JOIN to the parent campaign limits results to items whose campaign row
            // exists. No date filter is applied, and rows are ordered newest first by the item's
            // own DATAHORACADASTRO.
            oSQL.SQL = @"SELECT 
	                            " + base.GetStringPersistableAttributes("PCTIT") + @"
                            FROM PVCAMPANHATROCAITEMTROCA PCTIT
                            JOIN PVCAMPANHATROCA PCT ON PCT.IDPVCAMPANHATROCA = PCTIT.IDPVCAMPANHATROCA
                            WHERE PCT.IDPVCAMPANHATROCA = @IDPVCAMPANHATROCA
                            ORDER BY PCTIT.DATAHORACADASTRO DESC";
            oSQL.ParamByName["IDPVCAMPANHATROCA"] = IDPVCampanhaTroca;
        }
    }
}
