/*
 * Supplies lookup lists for a report of orders with substituted items: the orders that were the
 * origin of a substitution, and every user, active or not, sorted by name.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    public class ContainerBuscaRelatorioPedidosComItensSubstituidosDAO : AbstractDAO<PVPedidoSubstituicao>
    {
        public ContainerBuscaRelatorioPedidosComItensSubstituidosDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        {
            // Set in the constructor, so the flag holds for both queries run through this
            // instance.
            UsarTransacaoEmQueries = true;
        }

        public List<PVPedido> GetListPedidosOrigem()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // DISTINCT ON keeps one row per origin order, since an order can be the origin of
                // several substitutions; only the ID and code columns are selected.
                oSQL.SQL = @"SELECT
	                            DISTINCT ON(PVP.IDPVPEDIDO) PVP.IDPVPEDIDO,
	                            PVP.CODIGO
                             FROM PVPEDIDOSUBSTITUICAO PVS
                             INNER JOIN PVPEDIDO PVP ON PVP.IDPVPEDIDO = PVS.IDPVPEDIDOORIGEM";

                return oSQL.Open<PVPedido>();
            }
        }

        public List<Usuario> GetUsuariosAtivosEInativos()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @" SELECT IDUSUARIO, NOME
                                 FROM USUARIO 
                                 ORDER BY NOME";

                return oSQL.Open<Usuario>();
            }
        }
    }
}
