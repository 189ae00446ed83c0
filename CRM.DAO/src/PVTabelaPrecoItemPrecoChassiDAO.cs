/*
 * Loads, saves and removes the chassis-price rows that belong to price-table items. Each list
 * lookup fills an ISQLQuery through a private Prepara helper that selects the persistable columns
 * under alias P and then runs it synchronously or asynchronously. Salvar stamps the creation date
 * and user only when GetGenericExists reports the row as absent, and then calls SaveChanges.
 */
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class PVTabelaPrecoItemPrecoChassiDAO : AbstractDAO<PVTabelaPrecoItemPrecoChassi>
    {
        public PVTabelaPrecoItemPrecoChassiDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0) : base(TransactionDB, Controller) 
        {                        
        }

        /// <summary>
        /// Only the entity's IDPVTabelaPrecoItemPrecoChassi is used; the row is removed by that
        /// key.
        /// </summary>
        public void Excluir(PVTabelaPrecoItemPrecoChassi PVTabelaPrecoItemPrecoChassi)
        {
            Remove(PVTabelaPrecoItemPrecoChassi.IDPVTabelaPrecoItemPrecoChassi);
        }

        public void Salvar(PVTabelaPrecoItemPrecoChassi PVTabelaPrecoItemPrecoChassi)
        {
            // Creation fields are set only for a row not yet stored, so an update keeps whatever
            // DataHoraCadastro and IDUsuarioCadastro the entity already carries.
            if (!GetGenericExists(PVTabelaPrecoItemPrecoChassi))
            {
                PVTabelaPrecoItemPrecoChassi.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
                PVTabelaPrecoItemPrecoChassi.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
            }

            SaveChanges(PVTabelaPrecoItemPrecoChassi);
        }

        public List<PVTabelaPrecoItemPrecoChassi> GetListByPVTabelaPrecoItem(long IDPVTabelaPrecoItem)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListByPVTabelaPrecoItem(IDPVTabelaPrecoItem, oSQL);

                return oSQL.Open<PVTabelaPrecoItemPrecoChassi>();
            }
        }

        public async Task<List<PVTabelaPrecoItemPrecoChassi>> GetListByPVTabelaPrecoItemAsync(long IDPVTabelaPrecoItem)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListByPVTabelaPrecoItem(IDPVTabelaPrecoItem, oSQL);
                
                return await oSQL.OpenAsync<PVTabelaPrecoItemPrecoChassi>();
            }
        }

        /// <summary>
        /// Binds the item ID as a parameter and orders ascending by row ID; the list variant below
        /// orders descending.
        /// </summary>
        private void PreparaSQLGetListByPVTabelaPrecoItem(long IDPVTabelaPrecoItem, ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("P") + @"
                               FROM PVTABELAPRECOITEMPRECOCHASSI P 
                               WHERE P.IDPVTABELAPRECOITEM = @IDPVTABELAPRECOITEM
                              ORDER BY P.IDPVTABELAPRECOITEMPRECOCHASSI";

            oSQL.ParamByName["IDPVTABELAPRECOITEM"] = IDPVTabelaPrecoItem;
            
        }

        public async Task<List<PVTabelaPrecoItemPrecoChassi>> GetListByListIDPVTabelaPrecoItemAsync(long[] IDsPVTabelaPrecoItem)
        {
            // A null or empty array is replaced with a one-element array holding the default long,
            // so the built IN list is never empty.
            if (IDsPVTabelaPrecoItem == null || IDsPVTabelaPrecoItem.Length == 0)
                IDsPVTabelaPrecoItem = new long[1];

            // Opened with TransactionDB, like the single-item lookups above.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListByListIDPVTabelaPrecoItem(IDsPVTabelaPrecoItem, oSQL);

                return await oSQL.OpenAsync<PVTabelaPrecoItemPrecoChassi>();
            }
        }

        public List<PVTabelaPrecoItemPrecoChassi> GetListByListIDPVTabelaPrecoItem(long[] IDsPVTabelaPrecoItem)
        {
            if (IDsPVTabelaPrecoItem == null || IDsPVTabelaPrecoItem.Length == 0)
                IDsPVTabelaPrecoItem = new long[1];

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListByListIDPVTabelaPrecoItem(IDsPVTabelaPrecoItem, oSQL);

                return oSQL.Open<PVTabelaPrecoItemPrecoChassi>();
            }
        }

        /// <summary>
        /// The IDs are written into the text joined by ", ", e.g. {5, 9} gives IN (5, 9); no
        /// parameter is bound here.
        /// </summary>
        private void PreparaSQLGetListByListIDPVTabelaPrecoItem(long[] IDsPVTabelaPrecoItem, ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("P") + @"
                               FROM PVTABELAPRECOITEMPRECOCHASSI P 
                               WHERE P.IDPVTABELAPRECOITEM IN (" + string.Join(", ", IDsPVTabelaPrecoItem) + @")
                              ORDER BY P.IDPVTABELAPRECOITEMPRECOCHASSI DESC";
        }
    }
}
