/*
 * Loads, lists, saves and deletes PEDIDOVENDACOTAAREANEGOCIO rows in both sync and async forms.
 * Single reads, the save and the delete go through AbstractDAO's generic helpers. The two list
 * methods run the same SELECT of the persistable columns filtered by IDPEDIDOVENDACOTA.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class PedidoVendaCotaAreaNegocioDAO : AbstractDAO<PedidoVendaCotaAreaNegocio>
    {
        public PedidoVendaCotaAreaNegocioDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Passes only the key and leaves GetGenericAsync's two extra arguments null.
        /// </summary>
        public async Task<PedidoVendaCotaAreaNegocio> GetAsync(long IDPedidoVendaCotaAreaNegocio)
        {
            return await GetGenericAsync(IDPedidoVendaCotaAreaNegocio, null, null);
        }

        public PedidoVendaCotaAreaNegocio Get(long IDPedidoVendaCotaAreaNegocio)
        {
            return GetGeneric(IDPedidoVendaCotaAreaNegocio);
        }

        /// <summary>
        /// Returns every row of one IDPEDIDOVENDACOTA, in no ORDER BY order.
        /// </summary>
        public List<PedidoVendaCotaAreaNegocio> GetListByPedidoVendaCota(long IDPedidoVendaCota)
        {
            using (var SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                SQL.SQL = $@"SELECT
                                {GetStringPersistableAttributes()}
                            FROM PEDIDOVENDACOTAAREANEGOCIO
                            WHERE IDPEDIDOVENDACOTA = @IDPEDIDOVENDACOTA";

                SQL.ParamByName["IDPEDIDOVENDACOTA"] = IDPedidoVendaCota;
                return SQL.Open<PedidoVendaCotaAreaNegocio>();
            }
        }

        /// <summary>
        /// The await sits inside the using block, so oSQL is disposed only after OpenAsync has
        /// completed.
        /// </summary>
        public async Task<List<PedidoVendaCotaAreaNegocio>> GetListByPedidoVendaCotaAsync(long IDPedidoVendaCota)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT
                                {GetStringPersistableAttributes()}
                            FROM PEDIDOVENDACOTAAREANEGOCIO
                            WHERE IDPEDIDOVENDACOTA = @IDPEDIDOVENDACOTA";

                oSQL.ParamByName["IDPEDIDOVENDACOTA"] = IDPedidoVendaCota;
                return await oSQL.OpenAsync<PedidoVendaCotaAreaNegocio>(false);
            }
        }

        /// <summary>
        /// Calls SaveChangesAsync directly and assigns no key beforehand.
        /// </summary>
        public async Task SalvarAsync(PedidoVendaCotaAreaNegocio PedidoVendaCotaAreaNegocio)
        {
            await SaveChangesAsync(PedidoVendaCotaAreaNegocio);
        }

        /// <summary>
        /// Takes the row key as a long and passes it to AbstractDAO.Remove.
        /// </summary>
        public void Excluir(long PedidoVendaCotaAreaNegocio)
        {
            Remove(PedidoVendaCotaAreaNegocio);
        }
    }
}
