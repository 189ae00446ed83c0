/*
 * Reads and updates rows of PEDIDOVENDABLOQUEIO, each tied to an order and, in some columns, to an
 * item, product class, price table or negotiation type. Every lookup selects the columns produced
 * by GetStringPersistableAttributes with alias P and filters by order. Most lookups also filter by
 * one more key, where -1 means no filter, and return rows ordered by block ID. Writes go through
 * AbstractDAO's SaveChanges and Remove or through a plain UPDATE on the constructor's
 * TransactionDB.
 */
using System.Collections.Generic;
using CRM.Entidades.entidades;
using CRM.DAO.interfaces;

namespace CRM.DAO.dao
{
    public class PedidoVendaBloqueioDAO : AbstractDAO<PedidoVendaBloqueio>
    {
        public PedidoVendaBloqueioDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// IDItemPedidoVenda defaults to -1, the sentinel the query tests to skip the item filter,
        /// so passing only the order returns all its blocks. Here 0 is not a sentinel: it matches
        /// only rows whose item column equals 0.
        /// </summary>
        public List<PedidoVendaBloqueio> GetListaPedidoVendaBloqueio(long IDPedidoVenda, long IDItemPedidoVenda = -1)
        {
            using (var SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                SQL.SQL = $@"SELECT {GetStringPersistableAttributes("P")}
                                FROM PEDIDOVENDABLOQUEIO P 
                               WHERE P.IDPEDIDOVENDA = @IDPEDIDOVENDA
                                 AND (@IDITEMPEDIDOVENDA = -1 OR P.IDITEMPEDIDOVENDA = @IDITEMPEDIDOVENDA)
                               ORDER BY P.IDPEDIDOVENDABLOQUEIO";

                SQL.ParamByName["IDPEDIDOVENDA"] = IDPedidoVenda;
                SQL.ParamByName["IDITEMPEDIDOVENDA"] = IDItemPedidoVenda;
                return SQL.Open<PedidoVendaBloqueio>();
            }
        }

        /// <summary>
        /// IDClasseProduto has no default, so the caller must pass -1 explicitly to get every block
        /// of the order.
        /// </summary>
        public List<PedidoVendaBloqueio> GetPedidosVendaBloqueioPorClasseDeProduto(long IDPedidoVenda, long IDClasseProduto)
        {
            using (var SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                SQL.SQL = $@"SELECT {GetStringPersistableAttributes("P")}
                                FROM PEDIDOVENDABLOQUEIO P 
                               WHERE P.IDPEDIDOVENDA = @IDPEDIDOVENDA
                                 AND (@IDCLASSEDEPRODUTO = -1 OR P.IDCLASSEDEPRODUTO = @IDCLASSEDEPRODUTO)
                               ORDER BY P.IDPEDIDOVENDABLOQUEIO";

                SQL.ParamByName["IDPEDIDOVENDA"] = IDPedidoVenda;
                SQL.ParamByName["IDCLASSEDEPRODUTO"] = IDClasseProduto;
                return SQL.Open<PedidoVendaBloqueio>();
            }
        }

        /// <summary>
        /// Follows the same pattern for the price-table column, where -1 turns the filter off.
        /// </summary>
        public List<PedidoVendaBloqueio> GetPedidosVendaBloqueioPorTabelaDePreco(long IDPedidoVenda, long IDTabelaDePreco)
        {
            using (var SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                SQL.SQL = $@"SELECT {GetStringPersistableAttributes("P")}
                                FROM PEDIDOVENDABLOQUEIO P 
                               WHERE P.IDPEDIDOVENDA = @IDPEDIDOVENDA
                                 AND (@IDTABELADEPRECO = -1 OR P.IDTABELADEPRECO = @IDTABELADEPRECO)
                               ORDER BY P.IDPEDIDOVENDABLOQUEIO";

                SQL.ParamByName["IDPEDIDOVENDA"] = IDPedidoVenda;
                SQL.ParamByName["IDTABELADEPRECO"] = IDTabelaDePreco;
                return SQL.Open<PedidoVendaBloqueio>();
            }
        }

        /// <summary>
        /// Follows the same pattern for the negotiation-type column, where -1 turns the filter off
        /// and any other value must match exactly.
        /// </summary>
        public List<PedidoVendaBloqueio> GetPedidosVendaBloqueioPorTipoNegociacao(long IDPedidoVenda, long IDTipoNegociacao)
        {
            using (var SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                SQL.SQL = $@"SELECT {GetStringPersistableAttributes("P")}
                                FROM PEDIDOVENDABLOQUEIO P 
                               WHERE P.IDPEDIDOVENDA = @IDPEDIDOVENDA
                                 AND (@IDTIPONEGOCIACAO = -1 OR P.IDTIPONEGOCIACAO = @IDTIPONEGOCIACAO)
                               ORDER BY P.IDPEDIDOVENDABLOQUEIO";

                SQL.ParamByName["IDPEDIDOVENDA"] = IDPedidoVenda;
                SQL.ParamByName["IDTIPONEGOCIACAO"] = IDTipoNegociacao;
                return SQL.Open<PedidoVendaBloqueio>();
            }
        }

        /// <summary>
        /// Reads one block by primary key through OpenFirstOrDefault.
        /// </summary>
        public PedidoVendaBloqueio GetPedidoVendaBloqueio(long ID)
        {
            using (var SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                SQL.SQL = $@"SELECT {GetStringPersistableAttributes("P")}
                                FROM PEDIDOVENDABLOQUEIO P 
                               WHERE P.IDPEDIDOVENDABLOQUEIO = @IDPEDIDOVENDABLOQUEIO";
                SQL.ParamByName["IDPEDIDOVENDABLOQUEIO"] = ID;
                return SQL.OpenFirstOrDefault<PedidoVendaBloqueio>();
            }
        }
                
        /// <summary>
        /// A block that GetGenericExists does not report as stored gets its key from
        /// Controller.GetNextID, called with the table name and an empty second argument. An
        /// existing block keeps its key. The method returns true on every path.
        /// </summary>
        public bool Salvar(PedidoVendaBloqueio PedidoVendaBloqueio)
        {
            if (!GetGenericExists(PedidoVendaBloqueio))
                PedidoVendaBloqueio.IDPedidoVendaBloqueio = Controller.GetNextID("PEDIDOVENDABLOQUEIO", "", null, TransactionDB);
            SaveChanges(PedidoVendaBloqueio);
            return true;
        }

        /// <summary>
        /// Delegates to AbstractDAO.Remove and returns true unconditionally.
        /// </summary>
        public bool Remover(long ID)
        {
            Remove(ID);
            return true;
        }

        /// <summary>
        /// Sets LIBERADO back to 0 for one block, running the same statement as Bloquear. It
        /// returns true only when exactly one row changed.
        /// </summary>
        public bool ReabrirServicoCota(long ID)
        {
            using (var SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                SQL.SQL = @"UPDATE PEDIDOVENDABLOQUEIO SET LIBERADO = 0 WHERE IDPEDIDOVENDABLOQUEIO = @IDPEDIDOVENDABLOQUEIO";
                SQL.ParamByName["IDPEDIDOVENDABLOQUEIO"] = ID;
                return SQL.ExecSQL() == 1;
            }
        }
        
        /// <summary>
        /// Sets LIBERADO to 0 for one block. It returns false when the ID matches no row.
        /// </summary>
        public bool Bloquear(long ID)
        {
            using (var SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                SQL.SQL = @"UPDATE PEDIDOVENDABLOQUEIO SET LIBERADO = 0 WHERE IDPEDIDOVENDABLOQUEIO = @IDPEDIDOVENDABLOQUEIO";
                SQL.ParamByName["IDPEDIDOVENDABLOQUEIO"] = ID;
                return SQL.ExecSQL() == 1;
            }
        }
    }
}
