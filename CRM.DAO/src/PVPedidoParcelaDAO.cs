/*
 * Stores and reads the installments of a sales order. The sync and async list readers share
 * PreparaSQLGetListByPedido, which returns installments ordered by NUMERO. GetExistsByPedidoAsync
 * answers presence with a count. Atualizar and AtualizarAsync hand Update both the new state and a
 * previous one, reading the previous state by key when the caller supplies none.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class PVPedidoParcelaDAO : AbstractDAO<PVPedidoParcela>
    {
        #region Construtor
        public PVPedidoParcelaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }
        #endregion
        #region Metodos Públicos

        public PVPedidoParcela Get(long IDPVPedidoParcela)
        {          
            return GetGeneric(IDPVPedidoParcela);
        }

        public List<PVPedidoParcela> GetListByPedido(long IDPVPedido)
        {
            
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListByPedido(IDPVPedido, oSQL);
                return oSQL.Open<PVPedidoParcela>();
            }
        }

        public async Task<List<PVPedidoParcela>> GetListByPedidoAsync(long IDPVPedido)
        {
            
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListByPedido(IDPVPedido, oSQL);

                return await oSQL.OpenAsync<PVPedidoParcela>();
            }
        }

        /// <summary>
        /// ORDER BY NUMERO returns installments in their numbered sequence instead of insertion
        /// order.
        /// </summary>
        private void PreparaSQLGetListByPedido(long IDPVPedido, ISQLQuery oSQL)
        {
            oSQL.SQL = $@"SELECT 
                                    {GetStringPersistableAttributes("P")}
                               FROM PVPEDIDOPARCELA P
                               WHERE P.IDPVPEDIDO = @IDPVPEDIDO ORDER BY NUMERO";

            oSQL.ParamByName["IDPVPEDIDO"] = IDPVPedido;
        }

        /// <summary>
        /// Counts the order's installments and compares the count with zero. For example, three
        /// installments give 3 &gt; 0, which is true, and none gives 0, which is false. Only the
        /// count is read, never the rows.
        /// </summary>
        public async Task<bool> GetExistsByPedidoAsync(long IDPVPedido)
        {
            
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT COUNT(1)
                               FROM PVPEDIDOPARCELA P
                               WHERE P.IDPVPEDIDO = @IDPVPEDIDO";

                oSQL.ParamByName["IDPVPEDIDO"] = IDPVPedido;

                return await oSQL.OpenFirstOrDefaultAsync<int>() > 0;
            }
        }

        public void Salvar(PVPedidoParcela PVPedidoParcela)
        {
            SaveChanges(PVPedidoParcela);
        }

        public async Task SalvarAsync(PVPedidoParcela PVPedidoParcela)
        {
            await SaveChangesAsync(PVPedidoParcela);
        }

        /// <summary>
        /// When no previous version is passed, it is loaded by IDPVPedidoParcela before Update
        /// runs, which costs one extra read. Callers that already hold the stored version can pass
        /// it and skip that read.
        /// </summary>
        public async Task AtualizarAsync(PVPedidoParcela PVPedidoParcela, PVPedidoParcela PVPedidoParcelaOld = null)
        {
            if (PVPedidoParcelaOld == null) PVPedidoParcelaOld = await GetGenericAsync(PVPedidoParcela.IDPVPedidoParcela);
            Update(PVPedidoParcela, PVPedidoParcelaOld);
        }

        /// <summary>
        /// Synchronous counterpart of AtualizarAsync. It loads the stored version with GetGeneric
        /// when none is given.
        /// </summary>
        public void Atualizar(PVPedidoParcela PVPedidoParcela, PVPedidoParcela PVPedidoParcelaOld = null)
        {
            if (PVPedidoParcelaOld == null) PVPedidoParcelaOld = GetGeneric(PVPedidoParcela.IDPVPedidoParcela);
            Update(PVPedidoParcela, PVPedidoParcelaOld);
        }

        public void Excluir(long IDPVPedidoParcela)
        {            
            Remove(IDPVPedidoParcela);
        }
        #endregion
    }
}
