/*
 * Keeps the quota-movement rows of order items in PVPEDIDOCOTAMOVIMENTO, using SQL written here
 * rather than base-class removal. Deletion is logical: Excluir sets EXCLUIDO = 1 and both readers
 * skip such rows, so a deleted row stays in the table. Processar marks a row processed, stamped
 * with the time from Contexto.Instance.DataHoraAtual. GetListPorPedidoAsync joins movements to
 * PVPEDIDOITEM to list one order's quota use per item.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class PVPedidoCotaMovimentoDAO : AbstractDAO<PVPedidoCotaMovimento>
    {
        public PVPedidoCotaMovimentoDAO(ITransactionDB TransactionDB = null,
                                 DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        /// <summary>
        /// Returns the first matching non-deleted movement, or null when there is none. With no
        /// ORDER BY, the query does not fix which row comes first among several.
        /// </summary>
        public async Task<PVPedidoCotaMovimento> GetByIDPVPedidoItemAsync(long IDPVPedidoItem)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("PC") + @" 
                            FROM PVPEDIDOCOTAMOVIMENTO PC
                            WHERE PC.IDPVPEDIDOITEM = @IDPVPEDIDOITEM AND PC.EXCLUIDO = 0";

                oSQL.ParamByName["IDPVPEDIDOITEM"] = IDPVPedidoItem;

                return await oSQL.OpenFirstOrDefaultAsync<PVPedidoCotaMovimento>(false);
            }
        }


        /// <summary>
        /// Matches by primary key only, so an unknown ID makes the UPDATE touch no rows.
        /// </summary>
        public void Excluir(long IDPVPedidoCotaMovimento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = "UPDATE PVPEDIDOCOTAMOVIMENTO SET EXCLUIDO = 1 WHERE IDPVPEDIDOCOTAMOVIMENTO = @IDPVPEDIDOCOTAMOVIMENTO";
                oSQL.ParamByName["IDPVPEDIDOCOTAMOVIMENTO"] = IDPVPedidoCotaMovimento;
                oSQL.ExecSQL();
            }
        }


        /// <summary>
        /// The WHERE clause does not test EXCLUIDO, so a logically deleted row can still be marked
        /// processed.
        /// </summary>
        public void Processar(long IDPVPedidoCotaMovimento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = "UPDATE PVPEDIDOCOTAMOVIMENTO SET PROCESSADO = 1, DATAHORAPROCESSADO = @DATAHORAPROCESSADO WHERE IDPVPEDIDOCOTAMOVIMENTO = @IDPVPEDIDOCOTAMOVIMENTO";
                oSQL.ParamByName["IDPVPEDIDOCOTAMOVIMENTO"] = IDPVPedidoCotaMovimento;
                oSQL.ParamByName["DATAHORAPROCESSADO"] = Contexto.Instance.DataHoraAtual;
                oSQL.ExecSQL();
            }
        }

        /// <summary>
        /// The quota movements of the order's items, not deleted, with the item's product.
        /// </summary>
        public async Task<List<CRM.Entidades.container.ContainerCotaPedidoItem>> GetListPorPedidoAsync(long IDPVPedido)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // Null EXCLUIDO counts as not deleted here, and '1', 'S' or 'true' count as
                // deleted, which is wider than the EXCLUIDO = 0 test above. A row with null
                // EXCLUIDO is listed here but not returned by GetByIDPVPedidoItemAsync. A null
                // QUANTIDADEUTILIZADA reads as 0, and the movement ID comes back under the column
                // name IDPVPEDIDOHLENTIDADE.
                oSQL.SQL = @"SELECT CAST(I.IDPRODUTO AS TEXT) AS IDPRODUTO,
                                    I.IDPVPEDIDOITEM AS IDPVPEDIDOITEM,
                                    M.IDPVPEDIDOCOTAMOVIMENTO AS IDPVPEDIDOHLENTIDADE,
                                    COALESCE(M.QUANTIDADEUTILIZADA, 0) AS QUANTIDADE
                               FROM PVPEDIDOCOTAMOVIMENTO M
                              INNER JOIN PVPEDIDOITEM I ON I.IDPVPEDIDOITEM = M.IDPVPEDIDOITEM
                              WHERE I.IDPVPEDIDO = @IDPVPEDIDO
                                AND COALESCE(M.EXCLUIDO, '0') NOT IN ('1', 'S', 'true')";
                oSQL.ParamByName["IDPVPEDIDO"] = IDPVPedido;
                return await oSQL.OpenAsync<CRM.Entidades.container.ContainerCotaPedidoItem>();
            }
        }
    }
}
