/*
 * Reads and saves PVPedidoItemEntregaDetalhada rows of the PVPEDIDOITEMENTREGADETALHADA table
 * through the generic base DAO it inherits. Each read creates its own ISQLQuery from
 * Contexto.Util, bound to the instance's TransactionDB. It sets SQL whose select list comes from
 * the base's persistable-column list, binds named parameters and maps the rows, and the using
 * block disposes the query after the result is read. Reads come in sync and async pairs with the
 * same SQL. Writes go to the base class's SaveChanges methods. Two lookups join upward to
 * PVPEDIDOITEM and PVPEDIDO so that all detail rows of a whole order can be read at once.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO
{
    /// <summary>
    /// Adds table-specific SQL to AbstractDAO&lt;PVPedidoItemEntregaDetalhada&gt;, which supplies
    /// GetStringPersistableAttributes, SaveChanges and the TransactionDB the queries run under.
    /// </summary>
    public class PVPedidoItemEntregaDetalhadaDAO : AbstractDAO<PVPedidoItemEntregaDetalhada>
    {
        /// <summary>
        /// Both arguments default to null and go unchanged to the base constructor, so this DAO
        /// shares a transaction with other DAOs only when the caller passes them the same
        /// ITransactionDB.
        /// </summary>
        public PVPedidoItemEntregaDetalhadaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        /// <summary>
        /// Obtém a entidade com base no ID.
        /// </summary>
        /// <param name="IDPVPedidoItemEntregaDetalhada"></param>
        /// <returns>Entidade</returns>
        public PVPedidoItemEntregaDetalhada Get(long IDPVPedidoItemEntregaDetalhada)
        {
            // The query object lives only for this call; the return inside the using block reads
            // the row before the query is disposed.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(base.TransactionDB))
            {
                // The select list is generated from the entity's persistable attributes, so adding
                // a mapped property changes the columns read here. The ID is bound as a named
                // parameter rather than written into the text.
                oSQL.SQL =
                $@"SELECT {GetStringPersistableAttributes()}
                                FROM PVPEDIDOITEMENTREGADETALHADA
                                WHERE IDPVPEDIDOITEMENTREGADETALHADA = @IDPVPEDIDOITEMENTREGADETALHADA";

                oSQL.ParamByName["IDPVPEDIDOITEMENTREGADETALHADA"] = IDPVPedidoItemEntregaDetalhada;

                // Yields the first matching row, or the default (null for this class) when no row
                // has that ID.
                return oSQL.OpenFirstOrDefault<PVPedidoItemEntregaDetalhada>();
            }
        }

        /// <summary>
        /// Same SQL as Get, awaited. The false argument is passed identically by every async read
        /// in these DAOs.
        /// </summary>
        public async Task<PVPedidoItemEntregaDetalhada> GetAsync(long IDPVPedidoItemEntregaDetalhada)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                                FROM PVPEDIDOITEMENTREGADETALHADA
                                WHERE IDPVPEDIDOITEMENTREGADETALHADA = @IDPVPEDIDOITEMENTREGADETALHADA";

                oSQL.ParamByName["IDPVPEDIDOITEMENTREGADETALHADA"] = IDPVPedidoItemEntregaDetalhada;

                return await oSQL.OpenFirstOrDefaultAsync<PVPedidoItemEntregaDetalhada>(false);
            }
        }

        /// <summary>
        /// Obtém a entidade com base no ID do PVPedidoItem.
        /// </summary>
        /// <param name="IDPVPedidoItem"></param>
        /// <returns>Entidade</returns>
        public List<PVPedidoItemEntregaDetalhada> GetList(long IDPVPedidoItem)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Filters by the parent order item, so the list holds every detail row of that one
                // item. With no ORDER BY, the rows come in whatever order the database returns.
                oSQL.SQL =
                $@"SELECT {GetStringPersistableAttributes()}
                                FROM PVPEDIDOITEMENTREGADETALHADA
                                WHERE IDPVPEDIDOITEM = @IDPVPEDIDOITEM;";

                oSQL.ParamByName["IDPVPEDIDOITEM"] = IDPVPedidoItem;

                return oSQL.Open<PVPedidoItemEntregaDetalhada>();
            }
        }

        /// <summary>
        /// Async twin of GetList; a change to the filter must be made in both methods.
        /// </summary>
        public async Task<List<PVPedidoItemEntregaDetalhada>> GetListAsync(long IDPVPedidoItem)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL =
                $@"SELECT {GetStringPersistableAttributes()}
                                FROM PVPEDIDOITEMENTREGADETALHADA
                                WHERE IDPVPEDIDOITEM = @IDPVPEDIDOITEM;";

                oSQL.ParamByName["IDPVPEDIDOITEM"] = IDPVPedidoItem;

                return await oSQL.OpenAsync<PVPedidoItemEntregaDetalhada>(false);
            }
        }


        /// <summary>
        /// Salva a entidade.
        /// </summary>
        /// <param name="PVPedidoItemEntregaDetalhada"></param>
        public void Salvar(PVPedidoItemEntregaDetalhada PVPedidoItemEntregaDetalhada)
        {
            // Delegates wholly to the base SaveChanges; this class adds no checks before saving.
            base.SaveChanges(PVPedidoItemEntregaDetalhada);
        }

        public async Task SalvarAsync(PVPedidoItemEntregaDetalhada PVPedidoItemEntregaDetalhada)
        {
            await base.SaveChangesAsync(PVPedidoItemEntregaDetalhada);
        }

        /// <summary>
        /// Collects detail rows for every item of one order by joining the detail table to its item
        /// and the item to its order. The newest item comes first, by I.DATAHORACADASTRO.
        /// </summary>
        public async Task<List<PVPedidoItemEntregaDetalhada>> GetListByPedidoAsync(long IDPVPedido)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(base.TransactionDB))
            {
                // Columns are qualified with the IED alias because the joined tables share column
                // names such as IDPVPEDIDOITEM. USING joins each pair of tables on the key column
                // of that name.
                oSQL.SQL =
                $@"SELECT {GetStringPersistableAttributes("IED")}
                                FROM PVPEDIDOITEMENTREGADETALHADA IED
                               INNER JOIN PVPEDIDOITEM I USING (IDPVPEDIDOITEM)
                               INNER JOIN PVPEDIDO P USING (IDPVPEDIDO)
                               WHERE P.IDPVPEDIDO = @IDPVPEDIDO
                               ORDER BY I.DATAHORACADASTRO DESC";

                oSQL.ParamByName["IDPVPEDIDO"] = IDPVPedido;

                return await oSQL.OpenAsync<PVPedidoItemEntregaDetalhada>(false);
            }
        }

        /// <summary>
        /// Same shape as GetListByPedidoAsync, narrowed to one item. Every returned row carries the
        /// same I.DATAHORACADASTRO, so the ORDER BY does not separate them.
        /// </summary>
        public async Task<List<PVPedidoItemEntregaDetalhada>> GetListByPedidoItemAsync(long IDPVPedidoItem)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(base.TransactionDB))
            {
                oSQL.SQL =
                $@"SELECT {GetStringPersistableAttributes("IED")}
                                FROM PVPEDIDOITEMENTREGADETALHADA IED
                               INNER JOIN PVPEDIDOITEM I USING (IDPVPEDIDOITEM)
                               WHERE I.IDPVPEDIDOITEM = @IDPVPEDIDOITEM
                               ORDER BY I.DATAHORACADASTRO DESC";

                oSQL.ParamByName["IDPVPEDIDOITEM"] = IDPVPedidoItem;

                return await oSQL.OpenAsync<PVPedidoItemEntregaDetalhada>(false);
            }
        }
    }
}
