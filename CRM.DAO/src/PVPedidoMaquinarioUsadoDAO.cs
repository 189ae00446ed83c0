/*
 * Stores and reads used-machinery entries of a sales order. An entry belongs either to the order
 * as a whole or to one of its installments (IDPVPEDIDOPARCELA). Each pair of sync and async
 * readers shares one private method that writes the SQL and binds the parameter before the query
 * is opened. Saving and deleting delegate to the inherited SaveChanges, SaveChangesAsync and
 * Remove.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class PVPedidoMaquinarioUsadoDAO : AbstractDAO<PVPedidoMaquinarioUsado>
    {
        #region Construtor
        public PVPedidoMaquinarioUsadoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }
        #endregion
        #region Metodos Públicos

        public PVPedidoMaquinarioUsado Get(long IDPVPedidoMaquinarioUsado)
        {          
            return GetGeneric(IDPVPedidoMaquinarioUsado);
        }

        /// <summary>
        /// The query object lives only inside the using block. PreparaSQLGetListByPedido must set
        /// SQL and parameter before Open runs, which keeps this method and its async twin
        /// identical.
        /// </summary>
        public List<PVPedidoMaquinarioUsado> GetListByPedido(long IDPVPedido)
        {
            
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListByPedido(IDPVPedido, oSQL);
                return oSQL.Open<PVPedidoMaquinarioUsado>();
            }
        }

        public async Task<List<PVPedidoMaquinarioUsado>> GetListByPedidoAsync(long IDPVPedido)
        {
            
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListByPedido(IDPVPedido, oSQL);

                return await oSQL.OpenAsync<PVPedidoMaquinarioUsado>();
            }
        }

        /// <summary>
        /// Keeps only entries with no installment, through IDPVPEDIDOPARCELA IS NULL. Entries tied
        /// to an installment are left out here and come from GetListByParcela instead, so the two
        /// lists never share a row.
        /// </summary>
        private void PreparaSQLGetListByPedido(long IDPVPedido, ISQLQuery oSQL)
        {
            oSQL.SQL = $@"SELECT 
                                {GetStringPersistableAttributes("P")}
                               FROM PVPEDIDOMAQUINARIOUSADO P 
                              WHERE P.IDPVPEDIDO = @IDPVPEDIDO
                                AND P.IDPVPEDIDOPARCELA IS NULL";

            oSQL.ParamByName["IDPVPEDIDO"] = IDPVPedido;            
        }

        public List<PVPedidoMaquinarioUsado> GetListByParcela(long IDPVPedidoParcela)
        {
            
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListByParcela(IDPVPedidoParcela, oSQL);
                return oSQL.Open<PVPedidoMaquinarioUsado>();
            }
        }

        public async Task<List<PVPedidoMaquinarioUsado>> GetListByParcelaAsync(long IDPVPedidoParcela)
        {
            
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListByParcela(IDPVPedidoParcela, oSQL);

                return await oSQL.OpenAsync<PVPedidoMaquinarioUsado>();
            }
        }

        /// <summary>
        /// Filters only on the installment ID and does not check IDPVPEDIDO. Every row linked to
        /// that installment is returned.
        /// </summary>
        private void PreparaSQLGetListByParcela(long IDPVPedidoParcela, ISQLQuery oSQL)
        {
            oSQL.SQL = $@"SELECT 
                                {GetStringPersistableAttributes("P")}
                               FROM PVPEDIDOMAQUINARIOUSADO P 
                              WHERE P.IDPVPEDIDOPARCELA = @IDPVPEDIDOPARCELA";

            oSQL.ParamByName["IDPVPEDIDOPARCELA"] = IDPVPedidoParcela;
        }

        public void Salvar(PVPedidoMaquinarioUsado PVPedidoMaquinarioUsado)
        {
            SaveChanges(PVPedidoMaquinarioUsado);
        }

        public async Task SalvarAsync(PVPedidoMaquinarioUsado PVPedidoMaquinarioUsado)
        {
            await SaveChangesAsync(PVPedidoMaquinarioUsado);
        }

        /// <summary>
        /// Removal takes the key only, through the inherited Remove.
        /// </summary>
        public void Excluir(long IDPVPedidoMaquinarioUsado)
        {            
            Remove(IDPVPedidoMaquinarioUsado);
        }
        #endregion
    }
}
