/*
 * Reads and writes the items of a load-order/sales-order link in table
 * ORDEMCARREGAMENTOPEDIDOITEM. Most reads build their SELECT with PreparaSQLGet, which can also
 * keep only items that still have a positive SALDOACARREGAR. The two GetListPorIDPedido methods
 * instead join from the sales-order items, so each row carries PVPEDIDOITEM's id and QUANTIDADE
 * next to the load item's balance. Saving assigns an id and audit fields only to new items, then
 * calls SaveChanges.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class OrdemCarregamentoPedidoItemDAO
        : AbstractDAO<OrdemCarregamentoPedidoItem>
    {

        #region Construtores

        public OrdemCarregamentoPedidoItemDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        { }

        #endregion

        #region Métodos Públicos

        public OrdemCarregamentoPedidoItem Get(long IDOrdemCarregamentoPedidoItem)
        {
            return GetGeneric(IDOrdemCarregamentoPedidoItem);
        }
        public async Task<OrdemCarregamentoPedidoItem> GetAsync(long IDOrdemCarregamentoPedidoItem)
        {
            return await GetGenericAsync(IDOrdemCarregamentoPedidoItem);
        }

        private void PreparaSQLGet(ISQLQuery oSQL, long? IDOrdemCarregamentoPedidoItem = null, long? IDOrdemCarregamentoPedido = null, bool ConsideraQuantidadeACarregar = false)
        {
            oSQL.SQL = "SELECT " + GetStringPersistableAttributes() + @"
                            FROM ORDEMCARREGAMENTOPEDIDOITEM
                           WHERE 1 = 1 ";

            if (IDOrdemCarregamentoPedidoItem != null)
            {
                oSQL.SQL += " AND IDORDEMCARREGAMENTOPEDIDOITEM = @IDORDEMCARREGAMENTOPEDIDOITEM ";
                oSQL.ParamByName["IDORDEMCARREGAMENTOPEDIDOITEM"] = IDOrdemCarregamentoPedidoItem;
            }

            if (IDOrdemCarregamentoPedido != null)
            {
                oSQL.SQL += " AND IDORDEMCARREGAMENTOPEDIDO = @IDORDEMCARREGAMENTOPEDIDO ";
                oSQL.ParamByName["IDORDEMCARREGAMENTOPEDIDO"] = IDOrdemCarregamentoPedido;
            }

            if (ConsideraQuantidadeACarregar)
            {
                oSQL.SQL += " AND SALDOACARREGAR > 0 ";
            }
        }

        /// <summary>
        /// Loads every item, with no id filter and no balance filter.
        /// </summary>
        public List<OrdemCarregamentoPedidoItem> GetList()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(oSQL, ConsideraQuantidadeACarregar: false);

                return oSQL.Open<OrdemCarregamentoPedidoItem>();
            }
        }
        /// <summary>
        /// Unlike GetList, this version filters by the parent link id, but it never applies the
        /// balance filter.
        /// </summary>
        public async Task<List<OrdemCarregamentoPedidoItem>> GetListAsync(long IDOrdemCarregamentoPedido)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(oSQL, IDOrdemCarregamentoPedido: IDOrdemCarregamentoPedido, ConsideraQuantidadeACarregar: false);

                return await oSQL.OpenAsync<OrdemCarregamentoPedidoItem>();
            }
        }
        /// <summary>
        /// With the default false, items whose balance is zero are returned as well.
        /// </summary>
        public List<OrdemCarregamentoPedidoItem> GetListPorOrdemCarregamentoPedido(long IDOrdemCarregamentoPedido, bool ConsideraQuantidadeACarregar = false)
        {
            using ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true);
            PreparaSQLGet(oSQL, IDOrdemCarregamentoPedido: IDOrdemCarregamentoPedido, ConsideraQuantidadeACarregar: ConsideraQuantidadeACarregar);

            return oSQL.Open<OrdemCarregamentoPedidoItem>();
        }
        public async Task<List<OrdemCarregamentoPedidoItem>> GetListPorOrdemCarregamentoPedidoAsync(long IDOrdemCarregamentoPedido, bool ConsideraQuantidadeACarregar = false)
        {
            using ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true);
            PreparaSQLGet(oSQL, IDOrdemCarregamentoPedido: IDOrdemCarregamentoPedido, ConsideraQuantidadeACarregar: ConsideraQuantidadeACarregar);

            return await oSQL.OpenAsync<OrdemCarregamentoPedidoItem>();
        }

        /// <summary>
        /// The query starts from the sales-order items, but OC.STATUS = 2 sits in WHERE. Any item
        /// with no linked load order gets a NULL status, fails that test and drops out. The result
        /// therefore holds only items tied to a load order with status 2, with one row per matching
        /// load item.
        /// </summary>
        public List<OrdemCarregamentoPedidoItem> GetListPorIDPedido(long IDPVPedido)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // COALESCE turns a NULL SALDOACARREGAR into 0, so the mapped balance is always
                // numeric.
                oSQL.SQL = @"SELECT 
	                            OCI.IDORDEMCARREGAMENTOPEDIDOITEM, 
	                            OCI.IDORDEMCARREGAMENTOPEDIDO, 
	                            COALESCE(OCI.SALDOACARREGAR,0) AS SALDOACARREGAR,  
	                            OCI.IDUSUARIOCADASTRO, 
	                            OCI.DATAHORACADASTRO,
                                OCI.IDLOCALENTREGA,
                                OCI.DESCRICAOLOCALENTREGA,
                                OCI.COMPLEMENTO,
                                OCI.DATAENTREGA,
	                            PI.IDPVPEDIDOITEM,	
	                            PI.QUANTIDADE
                              FROM

                                PVPEDIDOITEM PI

                                LEFT JOIN ORDEMCARREGAMENTOPEDIDOITEM OCI ON PI.IDPVPEDIDOITEM = OCI.IDPVPEDIDOITEM
                                LEFT JOIN ORDEMCARREGAMENTOPEDIDO OCP ON OCP.IDORDEMCARREGAMENTOPEDIDO = OCI.IDORDEMCARREGAMENTOPEDIDO

                                LEFT JOIN ORDEMCARREGAMENTO OC ON OC.IDORDEMCARREGAMENTO = OCP.IDORDEMCARREGAMENTO
                            WHERE
                                PI.IDPVPEDIDO = @IDPVPEDIDO AND OC.STATUS = 2";
                oSQL.ParamByName["IDPVPEDIDO"] = IDPVPedido;

                return oSQL.Open<OrdemCarregamentoPedidoItem>();
            }
        }
        /// <summary>
        /// Same query and parameter as GetListPorIDPedido, run asynchronously.
        /// </summary>
        public async Task<List<OrdemCarregamentoPedidoItem>> GetListPorIDPedidoAsync(long IDPVPedido)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"SELECT 
	                            OCI.IDORDEMCARREGAMENTOPEDIDOITEM, 
	                            OCI.IDORDEMCARREGAMENTOPEDIDO, 
	                            COALESCE(OCI.SALDOACARREGAR,0) AS SALDOACARREGAR,  
	                            OCI.IDUSUARIOCADASTRO, 
	                            OCI.DATAHORACADASTRO,
                                OCI.IDLOCALENTREGA,
                                OCI.DESCRICAOLOCALENTREGA,
                                OCI.COMPLEMENTO,
                                OCI.DATAENTREGA,
	                            PI.IDPVPEDIDOITEM,	
	                            PI.QUANTIDADE
                              FROM

                                PVPEDIDOITEM PI

                                LEFT JOIN ORDEMCARREGAMENTOPEDIDOITEM OCI ON PI.IDPVPEDIDOITEM = OCI.IDPVPEDIDOITEM
                                LEFT JOIN ORDEMCARREGAMENTOPEDIDO OCP ON OCP.IDORDEMCARREGAMENTOPEDIDO = OCI.IDORDEMCARREGAMENTOPEDIDO

                                LEFT JOIN ORDEMCARREGAMENTO OC ON OC.IDORDEMCARREGAMENTO = OCP.IDORDEMCARREGAMENTO
                            WHERE
                                PI.IDPVPEDIDO = @IDPVPEDIDO AND OC.STATUS = 2";
                oSQL.ParamByName["IDPVPEDIDO"] = IDPVPedido;

                return await oSQL.OpenAsync<OrdemCarregamentoPedidoItem>();
            }
        }

        /// <summary>
        /// Decides whether the item is new by loading it by id: a null result triggers a fresh id
        /// from GetNextID under key "ORDEMCARREGAMENTOPEDIDOITEM", plus the current user and time.
        /// Existing items keep their id and audit fields.
        /// </summary>
        public void Salvar(OrdemCarregamentoPedidoItem OrdemCarregamentoPedidoItem)
        {
            if (Get(OrdemCarregamentoPedidoItem.IDOrdemCarregamentoPedidoItem) == null)
            {
                OrdemCarregamentoPedidoItem.IDOrdemCarregamentoPedidoItem = Controller.GetNextID(nameof(OrdemCarregamentoPedidoItem).ToUpper(), TransactionDB: TransactionDB);
                OrdemCarregamentoPedidoItem.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
                OrdemCarregamentoPedidoItem.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
            }

            SaveChanges(OrdemCarregamentoPedidoItem);
        }
        /// <summary>
        /// Uses the base GetGenericExistsAsync check rather than a full Get, then follows the same
        /// new-record steps before saving.
        /// </summary>
        public async Task SalvarAsync(OrdemCarregamentoPedidoItem OrdemCarregamentoPedidoItem)
        {
            if (!await GetGenericExistsAsync(OrdemCarregamentoPedidoItem))
            {
                OrdemCarregamentoPedidoItem.IDOrdemCarregamentoPedidoItem = Controller.GetNextID(nameof(OrdemCarregamentoPedidoItem).ToUpper(), TransactionDB: TransactionDB);
                OrdemCarregamentoPedidoItem.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
                OrdemCarregamentoPedidoItem.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
            }

            await SaveChangesAsync(OrdemCarregamentoPedidoItem);
        }

        /// <summary>
        /// Deletes by primary key through the base Remove.
        /// </summary>
        public void Remover(long IDOrdemCarregamentoPedidoItem)
        {
            Remove(IDOrdemCarregamentoPedidoItem);
        }

        #endregion

    }
}
