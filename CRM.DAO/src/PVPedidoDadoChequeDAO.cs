/*
 * Stores the cheque data of an order in PVPEDIDODADOCHEQUE, with the same layout as the bank-data
 * rows: a row belongs to the whole order when IDPVPEDIDOPARCELA is null and to one installment
 * otherwise. Get, Salvar and Excluir, along with their async forms, delegate to the AbstractDAO
 * base. Listing by order and listing by installment each have a sync and an async entry point that
 * share one private SQL builder, so changing a filter there changes both.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class PVPedidoDadoChequeDAO : AbstractDAO<PVPedidoDadoCheque>
    {
        public PVPedidoDadoChequeDAO(ITransactionDB TransactionDB = null,
                                     DralaTraController Controller = null) : base(TransactionDB, Controller) { }



        /// <summary>
        /// Blocking read of one cheque row by its ID through the base GetGeneric; GetAsync below is
        /// the awaitable form.
        /// </summary>
        public PVPedidoDadoCheque Get(long IDPVPedidoDadoCheque)
        {
            return GetGeneric(IDPVPedidoDadoCheque);
        }

        public async Task<PVPedidoDadoCheque> GetAsync(long IDPVPedidoDadoCheque)
        {
            return await GetGenericAsync(IDPVPedidoDadoCheque, null, null);
        }


        #region PreparaSQLGetListByPedido
        public List<PVPedidoDadoCheque> GetListByPedido(long IDPVPedido)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListByPedido(IDPVPedido, oSQL);
                return oSQL.Open<PVPedidoDadoCheque>();
            }
        }

        /// <summary>
        /// The await sits inside the using block, so the query is disposed only after the rows are
        /// read.
        /// </summary>
        public async Task<List<PVPedidoDadoCheque>> GetListByPedidoAsync(long IDPVPedido)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListByPedido(IDPVPedido, oSQL);
                return await oSQL.OpenAsync<PVPedidoDadoCheque>(false);
            }
        }

        /// <summary>
        /// Rows tied to an installment are left out. If order 5 has two cheques, one with
        /// IDPVPEDIDOPARCELA null and one with 9, only the first comes back here.
        /// </summary>
        private void PreparaSQLGetListByPedido(long IDPVPedido, ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT 
                                " + GetStringPersistableAttributes("P") + @"
                               FROM PVPEDIDODADOCHEQUE P 
                              WHERE P.IDPVPEDIDO = @IDPVPEDIDO
                                AND P.IDPVPEDIDOPARCELA IS NULL";
            oSQL.ParamByName["IDPVPEDIDO"] = IDPVPedido;
        }
        #endregion

        #region PreparaSQLGetListByParcela
        public List<PVPedidoDadoCheque> GetListByParcela(long IDPVPedidoParcela)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListByParcela(IDPVPedidoParcela, oSQL);
                return oSQL.Open<PVPedidoDadoCheque>();
            }
        }

        public async Task<List<PVPedidoDadoCheque>> GetListByParcelaAsync(long IDPVPedidoParcela)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListByParcela(IDPVPedidoParcela, oSQL);
                return await oSQL.OpenAsync<PVPedidoDadoCheque>(false);
            }
        }

        /// <summary>
        /// Filters on the installment alone, without IDPVPEDIDO. In the example above, installment
        /// 9 yields only the second cheque.
        /// </summary>
        private void PreparaSQLGetListByParcela(long IDPVPedidoParcela, ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT 
                                " + GetStringPersistableAttributes("P") + @"
                               FROM PVPEDIDODADOCHEQUE P 
                              WHERE P.IDPVPEDIDOPARCELA = @IDPVPEDIDOPARCELA";
            oSQL.ParamByName["IDPVPEDIDOPARCELA"] = IDPVPedidoParcela;
        }
        #endregion


        public void Salvar(PVPedidoDadoCheque PVPedidoDadoCheque)
        {
            SaveChanges(PVPedidoDadoCheque);
        }

        public async Task SalvarAsync(PVPedidoDadoCheque PVPedidoDadoCheque)
        {
            await SaveChangesAsync(PVPedidoDadoCheque);
        }

        /// <summary>
        /// Deletion uses the base Remove by ID with no SQL here, unlike the EXCLUIDO flag written
        /// by the quota-movement DAO.
        /// </summary>
        public void Excluir(long IDPVPedidoDadoCheque)
        {
            Remove(IDPVPedidoDadoCheque);
        }
    }
}
