/*
 * Reads and writes the links between load orders and sales orders in table
 * ORDEMCARREGAMENTOPEDIDO, through the generic AbstractDAO helpers. Filtered reads go through
 * PreparaSQLGet, which writes the SELECT and its parameters onto a query that the caller opened on
 * the shared TransactionDB; the caller then runs it. Saving fills in a new id and audit fields
 * only when the record does not exist yet, then hands the entity to SaveChanges.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class OrdemCarregamentoPedidoDAO
        : AbstractDAO<OrdemCarregamentoPedido>
    {

        #region Construtores

        /// <summary>
        /// Both arguments are optional and go straight to AbstractDAO; Salvar later reads
        /// Controller and TransactionDB from the base class.
        /// </summary>
        public OrdemCarregamentoPedidoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        { }

        #endregion

        #region Métodos Públicos

        public OrdemCarregamentoPedido Get(long IDOrdemCarregamentoPedido)
        {
            return GetGeneric(IDOrdemCarregamentoPedido);
        }

        /// <summary>
        /// Returns the order's load-order links whose STATUS is 2, in any number, or an empty list
        /// when none match.
        /// </summary>
        public List<OrdemCarregamentoPedido> GetPorPedido(long IDPVPedido)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // The statement text set here is replaced just below; only the IDPVPEDIDO
                // parameter it sets carries forward.
                PreparaSQLGet(oSQL, IDPVPedido: IDPVPedido);

                // Explicit column list with a fixed STATUS = 2 filter, which the generic builder
                // cannot express.
                oSQL.SQL = @"SELECT 
                                ORDEMCARREGAMENTOPEDIDO.IDORDEMCARREGAMENTOPEDIDO AS IDORDEMCARREGAMENTOPEDIDO, 
	                            ORDEMCARREGAMENTOPEDIDO.IDORDEMCARREGAMENTO AS IDORDEMCARREGAMENTO, 
	                            ORDEMCARREGAMENTOPEDIDO.IDPVPEDIDO AS IDPVPEDIDO, 
	                            ORDEMCARREGAMENTOPEDIDO.IDUSUARIOCADASTRO AS IDUSUARIOCADASTRO,
	                             ORDEMCARREGAMENTOPEDIDO.DATAHORACADASTRO AS DATAHORACADASTRO
                            FROM ORDEMCARREGAMENTOPEDIDO 
                           WHERE ORDEMCARREGAMENTOPEDIDO.IDPVPEDIDO = @IDPVPEDIDO AND ORDEMCARREGAMENTOPEDIDO.STATUS = 2  ";
                oSQL.SQL ??= "";
                oSQL.ParamByName["IDPVPEDIDO"] = IDPVPedido;

                return oSQL.Open<OrdemCarregamentoPedido>();
            }
        }
        public async Task<OrdemCarregamentoPedido> GetAsync(long IDOrdemCarregamentoPedido)
        {
            return await GetGenericAsync(IDOrdemCarregamentoPedido);
        }

        private void PreparaSQLGet(ISQLQuery oSQL, long? IDOrdemCarregamentoPedido = null, long? IDOrdemCarregamento = null, long? IDPVPedido = null)
        {
            oSQL.SQL = "SELECT " + GetStringPersistableAttributes() + @"
                            FROM ORDEMCARREGAMENTOPEDIDO
                           WHERE 1 = 1 ";

            if (IDOrdemCarregamentoPedido != null)
            {
                oSQL.SQL += " AND IDORDEMCARREGAMENTOPEDIDO = @IDORDEMCARREGAMENTOPEDIDO ";
                oSQL.ParamByName["IDORDEMCARREGAMENTOPEDIDO"] = IDOrdemCarregamentoPedido;
            }

            if (IDOrdemCarregamento != null)
            {
                oSQL.SQL += " AND IDORDEMCARREGAMENTO = @IDORDEMCARREGAMENTO ";
                oSQL.ParamByName["IDORDEMCARREGAMENTO"] = IDOrdemCarregamento;
            }

            if (IDPVPedido != null)
            {
                oSQL.SQL += " AND IDPVPEDIDO = @IDPVPEDIDO ";
                oSQL.ParamByName["IDPVPEDIDO"] = IDPVPedido;
            }
        }

        /// <summary>
        /// Loads every row, because no filter is passed.
        /// </summary>
        public List<OrdemCarregamentoPedido> GetList()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(oSQL);

                return oSQL.Open<OrdemCarregamentoPedido>();
            }
        }
        public async Task<List<OrdemCarregamentoPedido>> GetListAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(oSQL);

                return await oSQL.OpenAsync<OrdemCarregamentoPedido>();
            }
        }
        /// <summary>
        /// A using declaration disposes the query when the method returns, after Open has produced
        /// the list.
        /// </summary>
        public List<OrdemCarregamentoPedido> GetListPorOrdemCarregamento(long IDOrdemCarregamento)
        {
            using ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true);
            PreparaSQLGet(oSQL, IDOrdemCarregamento: IDOrdemCarregamento);

            return oSQL.Open<OrdemCarregamentoPedido>();
        }
        public async Task<List<OrdemCarregamentoPedido>> GetListPorOrdemCarregamentoAsync(long IDOrdemCarregamento)
        {
            using ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true);
            PreparaSQLGet(oSQL, IDOrdemCarregamento: IDOrdemCarregamento);

            return await oSQL.OpenAsync<OrdemCarregamentoPedido>();
        }

        /// <summary>
        /// For a record not yet in the database, assigns a new id and stamps the current user and
        /// time before saving. An existing record keeps its id and original audit fields. nameof
        /// here yields the parameter name, so the sequence key passed to GetNextID is
        /// "ORDEMCARREGAMENTOPEDIDO".
        /// </summary>
        public void Salvar(OrdemCarregamentoPedido OrdemCarregamentoPedido)
        {
            if (!GetGenericExists(OrdemCarregamentoPedido))
            {
                OrdemCarregamentoPedido.IDOrdemCarregamentoPedido = Controller.GetNextID(nameof(OrdemCarregamentoPedido).ToUpper(), TransactionDB: TransactionDB);
                OrdemCarregamentoPedido.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
                OrdemCarregamentoPedido.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
            }

            SaveChanges(OrdemCarregamentoPedido);
        }
        /// <summary>
        /// Same flow as Salvar, with the existence check and the save awaited. GetNextID is still
        /// called synchronously.
        /// </summary>
        public async Task SalvarAsync(OrdemCarregamentoPedido OrdemCarregamentoPedido)
        {
            if (!await GetGenericExistsAsync(OrdemCarregamentoPedido))
            {
                OrdemCarregamentoPedido.IDOrdemCarregamentoPedido = Controller.GetNextID(nameof(OrdemCarregamentoPedido).ToUpper(), TransactionDB: TransactionDB);
                OrdemCarregamentoPedido.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
                OrdemCarregamentoPedido.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
            }

            await SaveChangesAsync(OrdemCarregamentoPedido);
        }

        /// <summary>
        /// Deletes by primary key through the base Remove.
        /// </summary>
        public void Remover(long IDOrdemCarregamentoPedido)
        {
            Remove(IDOrdemCarregamentoPedido);
        }

        #endregion

    }
}
