/*
 * Data access for PVPEDIDOAVALISTA rows tied to a PVPEDIDO. Key-based get, save and delete
 * delegate to AbstractDAO; the two order-based lists share one private helper.
 */
using CRM.DAO.interfaces;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    public class PVPedidoAvalistaDAO : AbstractDAO<Entidades.entidades.PVPedidoAvalista>
    {
        public PVPedidoAvalistaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        public Entidades.entidades.PVPedidoAvalista Get(long IDPVPedidoAvalista)
        {
            return GetGeneric(IDPVPedidoAvalista);
        }
        /// <summary>
        /// Returns all rows for one order in no fixed order, since the SQL has no ORDER BY.
        /// </summary>
        public List<Entidades.entidades.PVPedidoAvalista> GetListByPedido(long IDPVPedido)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetListByPedido(IDPVPedido, oSQL);

                return oSQL.Open<Entidades.entidades.PVPedidoAvalista>();
            }
        }
        public async System.Threading.Tasks.Task<List<Entidades.entidades.PVPedidoAvalista>> GetListByPedidoAsync(long IDPVPedido)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetListByPedido(IDPVPedido, oSQL);

                return await oSQL.OpenAsync<Entidades.entidades.PVPedidoAvalista>();
            }
        }
        /// <summary>
        /// Sets the SQL and binds IDPVPEDIDO on the caller's query object, which the caller then
        /// opens and disposes; keeping both list methods on this helper keeps their SQL identical.
        /// </summary>
        private void PreparaSQLGetListByPedido(long IDPVPedido, ISQLQuery oSQL)
        {
            oSQL.SQL = $@"SELECT 
                                {GetStringPersistableAttributes("P")}
                               FROM PVPEDIDOAVALISTA P 
                              WHERE P.IDPVPEDIDO = @IDPVPEDIDO";

            oSQL.ParamByName["IDPVPEDIDO"] = IDPVPedido;
        }
        /// <summary>
        /// Both save methods hand the whole entity to the base class's SaveChanges; whether a row
        /// is inserted or updated is decided there.
        /// </summary>
        public void Salvar(Entidades.entidades.PVPedidoAvalista PVPedidoAvalista)
        {
            SaveChanges(PVPedidoAvalista);
        }
        public async System.Threading.Tasks.Task SalvarAsync(Entidades.entidades.PVPedidoAvalista PVPedidoAvalista)
        {
            await SaveChangesAsync(PVPedidoAvalista);
        }
        public void Excluir(long IDPVPedidoAvalista)
        {
            Remove(IDPVPedidoAvalista);
        }
    }
}
