/*
 * Data access for PVPEDIDOANEXO rows tied to a PVPEDIDO: get, save and delete by key go straight
 * to the AbstractDAO generics, while listing by order builds its own query through one shared
 * helper.
 */
using CRM.DAO.interfaces;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    public class PVPedidoAnexoDAO : AbstractDAO<Entidades.entidades.PVPedidoAnexo>
    {
        public PVPedidoAnexoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        public Entidades.entidades.PVPedidoAnexo Get(long IDPVPedidoAnexo)
        {
            return GetGeneric(IDPVPedidoAnexo);
        }
        public void Salvar(Entidades.entidades.PVPedidoAnexo PVPedidoAnexo)
        {
            SaveChanges(PVPedidoAnexo);
        }
        public async System.Threading.Tasks.Task SalvarAsync(Entidades.entidades.PVPedidoAnexo PVPedidoAnexo)
        {
            await SaveChangesAsync(PVPedidoAnexo);
        }
        public void Excluir(long IDPVPedidoAnexo)
        {
            Remove(IDPVPedidoAnexo);
        }
        /// <summary>
        /// Both list methods call PreparaSQLGetListByPedido, so they run identical SQL with the
        /// same bound order ID; only the Open call differs.
        /// </summary>
        public async System.Threading.Tasks.Task<List<Entidades.entidades.PVPedidoAnexo>> GetListByPedidoAsync(long IDPVPedido)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetListByPedido(IDPVPedido, oSQL);

                return await oSQL.OpenAsync<Entidades.entidades.PVPedidoAnexo>();
            }
        }
        public List<Entidades.entidades.PVPedidoAnexo> GetListByPedido(long IDPVPedido)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetListByPedido(IDPVPedido, oSQL);

                return oSQL.Open<Entidades.entidades.PVPedidoAnexo>();
            }
        }
        /// <summary>
        /// Fills a query object owned by the caller: sets the SELECT with columns from
        /// GetStringPersistableAttributes under alias P and binds IDPVPEDIDO. It neither opens nor
        /// disposes oSQL; the caller's using block does.
        /// </summary>
        private void PreparaSQLGetListByPedido(long IDPVPedido, ISQLQuery oSQL)
        {
            oSQL.SQL = $@"SELECT 
                                {GetStringPersistableAttributes("P")}
                               FROM PVPEDIDOANEXO P 
                              WHERE P.IDPVPEDIDO = @IDPVPEDIDO";

            oSQL.ParamByName["IDPVPEDIDO"] = IDPVPedido;
        }
    }
}
