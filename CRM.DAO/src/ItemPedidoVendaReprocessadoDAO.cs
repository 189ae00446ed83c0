using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Classe DAO da entidade: <see cref="ItemPedidoVendaReprocessado"/>
    /// </summary>
    public class ItemPedidoVendaReprocessadoDAO : AbstractDAO<ItemPedidoVendaReprocessado>
    {
        /// <summary>
        /// Both arguments are optional. The Controller is needed by Salvar to draw new IDs.
        /// </summary>
        public ItemPedidoVendaReprocessadoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }
        
        /// <summary>
        /// Builds the select for this table. "WHERE 1 = 1" lets each filter be appended with AND,
        /// whichever combination of IDs is given. With no ID the query covers every row. With both
        /// IDs, a row must match both.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, long? IDItemPedidoVenda = null, long? IDPedidoVenda = null)
        {
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                            FROM ITEMPEDIDOVENDAREPROCESSADO
                           WHERE 1 = 1 ";

            if (IDItemPedidoVenda.HasValue)
            {
                oSQL.SQL = oSQL.SQL + @" AND IDITEMPEDIDOVENDA = @IDITEMPEDIDOVENDA ";
                // The values are sent as parameters, not joined into the SQL text.
                oSQL.ParamByName["IDITEMPEDIDOVENDA"] = IDItemPedidoVenda;
            }

            if (IDPedidoVenda.HasValue)
            {
                oSQL.SQL = oSQL.SQL + @" AND IDPEDIDOVENDA = @IDPEDIDOVENDA ";
                oSQL.ParamByName["IDPEDIDOVENDA"] = IDPedidoVenda;
            }
        }
        
        /// <summary>
        /// Retorna o <see cref="ItemPedidoVendaReprocessado"/> do ID especificado.
        /// </summary>
        /// <param name="IDItemPedidoVendaReprocessado">Código sequencial da tabela ItemPedidoVendaReprocessado no banco de dados.</param>
        public ItemPedidoVendaReprocessado Get(long IDItemPedidoVendaReprocessado)
        {
            return GetGeneric(IDItemPedidoVendaReprocessado);
        }

        /// <summary>
        /// Retorna uma lisata de <see cref="ItemPedidoVendaReprocessado"/> de acordo com o parâmetro informado.
        /// </summary>
        /// <param name="IDItemPedidoVenda">Código sequencial da tabela ItemPedidoVenda no banco de dados.</param>
        public List<ItemPedidoVendaReprocessado> GetListPorItemPedidoVenda(long IDItemPedidoVenda)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                PreparaSQLGet(oSQL, IDItemPedidoVenda: IDItemPedidoVenda);

                return oSQL.Open<ItemPedidoVendaReprocessado>();
            }
        }

        public async Task<List<ItemPedidoVendaReprocessado>> GetListPorItemPedidoVendaAsync(long IDItemPedidoVenda)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                PreparaSQLGet(oSQL, IDItemPedidoVenda: IDItemPedidoVenda);

                return await oSQL.OpenAsync<ItemPedidoVendaReprocessado>();
            }
        }

        /// <summary>
        /// Retorna uma lisata de <see cref="ItemPedidoVendaReprocessado"/>.
        /// </summary>
        public List<ItemPedidoVendaReprocessado> GetList()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                PreparaSQLGet(oSQL);

                return oSQL.Open<ItemPedidoVendaReprocessado>();
            }
        }

        /// <summary>
        /// Retorna uma lisata de <see cref="ItemPedidoVendaReprocessado"/> de acordo com o parâmetro informado.
        /// </summary>
        /// <param name="IDPedidoVenda">Código sequencial da tabela PedidoVenda no banco de dados.</param>
        public List<ItemPedidoVendaReprocessado> GetListPorPedidoVenda(long IDPedidoVenda)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                PreparaSQLGet(oSQL, IDPedidoVenda: IDPedidoVenda);

                return oSQL.Open<ItemPedidoVendaReprocessado>();
            }
        }

        /// <summary>
        /// Salva uma instância de <see cref="ItemPedidoVendaReprocessado"/> no banco de dados.
        /// </summary>
        public void Salvar(ItemPedidoVendaReprocessado ItemPedidoVendaReprocessado)
        {
            // Only a record not yet stored gets a new ID, the reprocessing user and the timestamp.
            // Later saves keep the values set the first time.
            if (!GetGenericExists(ItemPedidoVendaReprocessado))
            {
                // The sequence is keyed by the upper-cased type name,
                // "ITEMPEDIDOVENDAREPROCESSADO", and the current TransactionDB is passed along
                // with it.
                ItemPedidoVendaReprocessado.IDItemPedidoVendaReprocessado = Controller.GetNextID(nameof(ItemPedidoVendaReprocessado).ToUpper(), "", null, TransactionDB);
                ItemPedidoVendaReprocessado.IDUsuarioReprocessamento = Contexto.Instance.IDUsuario;
                ItemPedidoVendaReprocessado.DataHoraReprocessamento = Contexto.Instance.DataHoraAtual;
            }

            // For a new record, the ID must already be assigned above before this call.
            SaveChanges(ItemPedidoVendaReprocessado);
        }
    }
}
