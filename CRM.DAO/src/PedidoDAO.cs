/*
 * Loads orders from PEDIDO, either one order by ID or the orders of a partner in a given status.
 * The partner is reached through the order's ATENDIMENTO. Each status filter is SQL appended to
 * one shared base query before the text is assigned.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class PedidoDAO : AbstractDAO<Pedido>
    {
        public PedidoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {

        }

        /// <summary>
        /// Reads the order with an explicit query over the persistable columns rather than through
        /// GetGeneric.
        /// </summary>
        public Pedido Get(long IDPedido)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                                FROM PEDIDO
                               WHERE IDPEDIDO = @IDPEDIDO";
                oSQL.ParamByName["IDPEDIDO"] = IDPedido;
                return oSQL.OpenFirstOrDefault<Pedido>();
            }
        }

        public async Task<Pedido> GetAsync(long IDPedido)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                                FROM PEDIDO
                               WHERE IDPEDIDO = @IDPEDIDO";
                oSQL.ParamByName["IDPEDIDO"] = IDPedido;
                return await oSQL.OpenFirstOrDefaultAsync<Pedido>();
            }
        }

        /// <summary>
        /// Only PED.IDPEDIDO is selected, so each returned Pedido is built from its ID alone; no
        /// other order columns are read.
        /// </summary>
        public async Task<List<Pedido>> GetPedidosValidosPorParceiroAsync(long idParceiro, DCStatusPedido Status)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                string _SQL = $@"SELECT PED.IDPEDIDO
                                FROM PEDIDO PED
                                INNER JOIN ATENDIMENTO A ON A.IDATENDIMENTO = PED.IDATENDIMENTO
                                WHERE A.IDPARCEIRO = @IDPARCEIRO";

                switch (Status)
                {
                    // Pending means INTEGRADO is -1, the order is not expedited, not approved and
                    // not cancelled. A null APROVADO fails the != 1 test, so such orders are left
                    // out, while a null CANCELADO counts as 0.
                    case DCStatusPedido.PENDENTE:
                        _SQL += $@" AND PED.INTEGRADO = -1 
                               AND PED.EXPEDIDO IS NULL 
                               AND PED.APROVADO != 1
                               AND COALESCE(PED.CANCELADO, 0) = 0
                             ";
                        break;
                    // Awaiting means INTEGRADO is -1, EXPEDIDO is 1 and the order is not
                    // cancelled. It also needs at least one item whose shipped quantity is zero or
                    // null.
                    case DCStatusPedido.AGUARDANDO:
                        _SQL += $@" AND PED.INTEGRADO = -1 
                              AND PED.EXPEDIDO = 1 
                              AND PED.IDPEDIDO IN (SELECT IDPEDIDO 
                                                     FROM ITEMPEDIDO 
                                                    WHERE COALESCE(QUANTIDADEEXPEDIDA, 0) = 0) 
                              AND COALESCE(PED.CANCELADO, 0) = 0
                            ";
                        break;
                    // Same conditions as PENDENTE, plus at least one PEDIDOAPROVACAO row for the
                    // order.
                    case DCStatusPedido.EM_FLUXO_DE_APROVACAO:
                        _SQL += $@" AND PED.INTEGRADO = -1 
                               AND PED.EXPEDIDO IS NULL 
                               AND PED.APROVADO != 1
                               AND COALESCE(PED.CANCELADO, 0) = 0 
                               AND EXISTS (SELECT 1 
                                      FROM PEDIDOAPROVACAO PA
                                     INNER JOIN PEDIDO P ON P.IDPEDIDO = PA.IDPEDIDO
                                     WHERE P.IDPEDIDO = PED.IDPEDIDO)
                             ";
                        break;
                    case DCStatusPedido.EM_ABERTO:
                        // A null FINALIZADO is read as 1, so only orders explicitly set to 0 count
                        // as open. INTEGRADO and the other flags are not checked in this case.
                        _SQL += $@" AND COALESCE(PED.FINALIZADO, 1) = 0 ";
                        break;
                    // FINALIZADO adds no condition and returns every order of the partner. A
                    // status with no case does the same.
                    case DCStatusPedido.FINALIZADO:
                        break;
                }

                oSQL.SQL = _SQL;
                oSQL.ParamByName["IDPARCEIRO"] = idParceiro;
                return await oSQL.OpenAsync<Pedido>();
            }
        }
    }
}
