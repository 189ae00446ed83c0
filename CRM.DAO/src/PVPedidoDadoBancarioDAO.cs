/*
 * Stores the bank data of an order in PVPEDIDODADOBANCARIO, where each row belongs either to the
 * order as a whole or to one installment through IDPVPEDIDOPARCELA. Single-row reads, saves and
 * removal delegate to the AbstractDAO base, each in a blocking and an awaitable form. The two
 * listings split rows on IDPVPEDIDOPARCELA. Each listing's sync and async methods call one shared
 * private builder, so both run identical SQL on a query opened over the constructor's
 * TransactionDB.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class PVPedidoDadoBancarioDAO : AbstractDAO<PVPedidoDadoBancario>
    {
        public PVPedidoDadoBancarioDAO(ITransactionDB TransactionDB = null,
                                       DralaTraController Controller = null) : base(TransactionDB, Controller) { }



        public PVPedidoDadoBancario Get(long IDPVPedidoDadoBancario)
        {
            return GetGeneric(IDPVPedidoDadoBancario);
        }

        public async Task<PVPedidoDadoBancario> GetAsync(long IDPVPedidoDadoBancario)
        {
            return await GetGenericAsync(IDPVPedidoDadoBancario, null, null);
        }


        #region PreparaSQLGetListByPedido
        public List<PVPedidoDadoBancario> GetListByPedido(long IDPVPedido)
        {
            // The query object is disposed when the block ends, after Open has already built the
            // list.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListByPedido(IDPVPedido, oSQL);
                return oSQL.Open<PVPedidoDadoBancario>();
            }
        }

        public async Task<List<PVPedidoDadoBancario>> GetListByPedidoAsync(long IDPVPedido)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListByPedido(IDPVPedido, oSQL);
                return await oSQL.OpenAsync<PVPedidoDadoBancario>(false);
            }
        }

        /// <summary>
        /// The IS NULL test keeps only order-level rows. With row A (order 7, no installment) and
        /// row B (order 7, installment 12), the order listing for 7 returns A alone.
        /// </summary>
        private void PreparaSQLGetListByPedido(long IDPVPedido, ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT 
                                " + GetStringPersistableAttributes("P") + @"
                               FROM PVPEDIDODADOBANCARIO P 
                              WHERE P.IDPVPEDIDO = @IDPVPEDIDO
                                AND P.IDPVPEDIDOPARCELA IS NULL";
            oSQL.ParamByName["IDPVPEDIDO"] = IDPVPedido;
        }
        #endregion

        #region PreparaSQLGetListByParcela
        public List<PVPedidoDadoBancario> GetListByParcela(long IDPVPedidoParcela)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListByParcela(IDPVPedidoParcela, oSQL);
                return oSQL.Open<PVPedidoDadoBancario>();
            }
        }

        public async Task<List<PVPedidoDadoBancario>> GetListByParcelaAsync(long IDPVPedidoParcela)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListByParcela(IDPVPedidoParcela, oSQL);
                return await oSQL.OpenAsync<PVPedidoDadoBancario>(false);
            }
        }

        /// <summary>
        /// IDPVPEDIDO is not tested, so the installment ID alone picks the rows. In the example
        /// above, listing installment 12 returns B alone.
        /// </summary>
        private void PreparaSQLGetListByParcela(long IDPVPedidoParcela, ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT 
                                " + GetStringPersistableAttributes("P") + @"
                               FROM PVPEDIDODADOBANCARIO P 
                              WHERE P.IDPVPEDIDOPARCELA = @IDPVPEDIDOPARCELA";
            oSQL.ParamByName["IDPVPEDIDOPARCELA"] = IDPVPedidoParcela;
        }
        #endregion


        public void Salvar(PVPedidoDadoBancario PVPedidoDadoBancario)
        {
            SaveChanges(PVPedidoDadoBancario);
        }

        public async Task SalvarAsync(PVPedidoDadoBancario PVPedidoDadoBancario)
        {
            await SaveChangesAsync(PVPedidoDadoBancario);
        }

        /// <summary>
        /// Removal goes through the base Remove by ID; this class writes no EXCLUIDO flag of its
        /// own.
        /// </summary>
        public void Excluir(long IDPVPedidoDadoBancario)
        {
            Remove(IDPVPedidoDadoBancario);
        }
    }
}
