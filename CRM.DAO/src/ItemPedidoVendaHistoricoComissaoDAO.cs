using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Classe DAO da entidade: <see cref="ItemPedidoVendaHistoricoComissao"/>
    /// </summary>
    public class ItemPedidoVendaHistoricoComissaoDAO : AbstractDAO<ItemPedidoVendaHistoricoComissao>
    {
        /// <summary>
        /// Both arguments are optional. When TransactionDB is given, every query built here runs
        /// inside that transaction.
        /// </summary>
        public ItemPedidoVendaHistoricoComissaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Retorna uma lista de <see cref="ItemPedidoVendaHistoricoComissao"/> do Item de Pedido de Venda.
        /// </summary>
        /// <param name="IDItemPedidoVenda">Código do Item de Pedido de Venda.</param>
        public List<ItemPedidoVendaHistoricoComissao> GetItemPedidoVendaHistoricosComissao(long IDItemPedidoVenda)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // Rows come ordered by the history ID, not by DATAHORAALTERACAO, so the list
                // follows the order in which IDs were assigned.
                oSQL.SQL =
                    @"SELECT I.IDITEMPEDIDOVENDAHISTORICOCOMISSAO,
                                    I.IDITEMPEDIDOVENDA,
                                    I.IDUSUARIOALTERADOR,
                                    I.DATAHORAALTERACAO,
                                    I.VALORCOMISSAOANTERIOR,
                                    I.VALORCOMISSAONOVO
                               FROM ITEMPEDIDOVENDAHISTORICOCOMISSAO I 
                              WHERE I.IDITEMPEDIDOVENDA = @IDITEMPEDIDOVENDA
                              ORDER BY I.IDITEMPEDIDOVENDAHISTORICOCOMISSAO";

                // The item ID is sent as a parameter, not joined into the SQL text.
                oSQL.ParamByName["IDITEMPEDIDOVENDA"] = IDItemPedidoVenda;

                return oSQL.Open<ItemPedidoVendaHistoricoComissao>();
            }
        }

        /// <summary>
        /// Retorna o <see cref="ItemPedidoVendaHistoricoComissao"/> do ID especificado.
        /// </summary>
        /// <param name="ID">Código do Item do Histórico de Comissão do Item de Pedido de Venda no banco de dados.</param>
        public ItemPedidoVendaHistoricoComissao GetItemPedidoVendaHistoricoComissao(long ID)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL =
                    @"SELECT I.IDITEMPEDIDOVENDAHISTORICOCOMISSAO,
                                    I.IDITEMPEDIDOVENDA,
                                    I.IDUSUARIOALTERADOR,
                                    I.DATAHORAALTERACAO,
                                    I.VALORCOMISSAOANTERIOR,
                                    I.VALORCOMISSAONOVO
                               FROM ITEMPEDIDOVENDAHISTORICOCOMISSAO I 
                              WHERE I.IDITEMPEDIDOVENDAHISTORICOCOMISSAO = @IDITEMPEDIDOVENDAHISTORICOCOMISSAO";

                // Only rows whose history ID equals this value are read, and only the first one is
                // returned.
                oSQL.ParamByName["IDITEMPEDIDOVENDAHISTORICOCOMISSAO"] = ID;

                return oSQL.OpenFirstOrDefault<ItemPedidoVendaHistoricoComissao>();
            }
        }

        /// <summary>
        /// Salva uma instância de <see cref="ItemPedidoVendaHistoricoComissao"/> no banco de dados.
        /// </summary>
        /// <param name="ItemPedidoVendaHistoricoComissao">Item do Histórico de Comissão de Item de Pedido de Venda</param>
        public bool Salvar(ItemPedidoVendaHistoricoComissao ItemPedidoVendaHistoricoComissao)
        {
            SaveChanges(ItemPedidoVendaHistoricoComissao);

            // Always returns true. The result carries no outcome from SaveChanges, so callers
            // cannot use it to tell whether the save succeeded.
            return true;
        }

        /// <summary>
        /// Remove a instância de <see cref="ItemPedidoVendaHistoricoComissao"/> do ID especificado no banco de dados.
        /// </summary>
        /// <param name="ID">Código do Item do Histórico de Comissão do Item de Pedido de Venda no banco de dados.</param>
        public bool Remover(long ID)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = "DELETE FROM ITEMPEDIDOVENDAHISTORICOCOMISSAO WHERE IDITEMPEDIDOVENDAHISTORICOCOMISSAO = @IDITEMPEDIDOVENDAHISTORICOCOMISSAO";

                oSQL.ParamByName["IDITEMPEDIDOVENDAHISTORICOCOMISSAO"] = ID;

                // True only when exactly one row was deleted. An ID with no matching row gives
                // false rather than an error.
                return oSQL.ExecSQL() == 1;
            }
        }
    }
}
