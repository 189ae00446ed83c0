/*
 * Reads and inserts approval rows, each tied to one PEDIDOVENDABLOQUEIO entry and a process stage.
 * Two lookups return the same columns for a given block ID, ordered by approval ID. They differ in
 * how the parameter is written and in where the ordering clause goes. Salvar inserts only the ID,
 * block, stage and status, so user, timestamp, reason and remark are not written by the insert.
 * One shared instance is served through Instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.pedidovenda;

namespace com.pelnedex.crm.arquitetura.repository.pedidovenda
{
    public class PedidoVendaBloqueioAprovacaoRepository : Repository
    {
        private static PedidoVendaBloqueioAprovacaoRepository _Instance;

        public static PedidoVendaBloqueioAprovacaoRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new PedidoVendaBloqueioAprovacaoRepository();
                }
                return _Instance;
            }
        }

        /// <summary>
        /// The ? is bound positionally to IDPedidoVendaBloqueio. The ORDER BY text is handed to
        /// Select as a separate argument rather than placed inside SQL.
        /// </summary>
        public List<PedidoVendaBloqueioAprovacao> getPedidosVendaBloqueioAprovacao(long IDPedidoVendaBloqueio)
        {
            string SQL = @"SELECT P.IDPEDIDOVENDABLOQUEIOAPROVACAO,
                                  P.IDPEDIDOVENDABLOQUEIO,
                                  P.IDETAPAPROCESSO,
                                  P.SITUACAO,
                                  P.IDUSUARIO,
                                  P.DATAHORA,
                                  P.IDMOTIVOAPROVACAOREPROVACAOPEDIDO,
                                  P.PARECER
                             FROM PEDIDOVENDABLOQUEIOAPROVACAO P 
                            WHERE P.IDPEDIDOVENDABLOQUEIO = ?";
            return Select<PedidoVendaBloqueioAprovacao>(SQL, IDPedidoVendaBloqueio, "ORDER BY P.IDPEDIDOVENDABLOQUEIOAPROVACAO");
        }

        /// <summary>
        /// Inserts one approval row and reports success only when Insert returns exactly 1. Any
        /// exception raised while building or running the insert is passed to DCUtils.EnviaInsights
        /// and the method returns false, so callers see failure as false rather than as an
        /// exception.
        /// </summary>
        public bool Salvar(PedidoVendaBloqueioAprovacao pedidoVendaBloqueioAprovacao)
        {
            try
            {
                List<object> parametros = new List<object>();
                // The new key is taken and written onto the passed object before the insert runs.
                // A failed insert therefore still leaves the object holding an ID.
                pedidoVendaBloqueioAprovacao.IDPedidoVendaBloqueioAprovacao = DralaTra.getInstance().getNextID("PEDIDOVENDABLOQUEIOAPROVACAO");
                string SQL = @"INSERT 
                                 INTO PEDIDOVENDABLOQUEIOAPROVACAO (IDPEDIDOVENDABLOQUEIOAPROVACAO, 
                                                                    IDPEDIDOVENDABLOQUEIO, 
                                                                    IDETAPAPROCESSO, 
                                                                    SITUACAO)
                               VALUES (?,?,?,?)";
                // These parameters must be added in the column order of the VALUES list, because
                // the placeholders are positional.
                parametros.Add(pedidoVendaBloqueioAprovacao.IDPedidoVendaBloqueioAprovacao);
                parametros.Add(pedidoVendaBloqueioAprovacao.IDPedidoVendaBloqueio);
                parametros.Add(pedidoVendaBloqueioAprovacao.IDEtapaProcesso);
                parametros.Add(pedidoVendaBloqueioAprovacao.Situacao);
                return this.Insert(SQL, parametros.ToArray(), true, true) == 1;
            }
            catch (Exception e)
            {
                DCUtils.EnviaInsights(e);
            }
            return false;
        }

        public List<PedidoVendaBloqueioAprovacao> GetPedidosVendaBloqueioAprovacao(long IDPedidoVendaBloqueio)
        {
            string SQL = @"SELECT P.IDPEDIDOVENDABLOQUEIOAPROVACAO,
                                    P.IDPEDIDOVENDABLOQUEIO,
                                    P.IDETAPAPROCESSO,
                                    P.SITUACAO,
                                    P.IDUSUARIO,
                                    P.DATAHORA,
                                    P.IDMOTIVOAPROVACAOREPROVACAOPEDIDO,
                                    P.PARECER
                               FROM PEDIDOVENDABLOQUEIOAPROVACAO P 
                               WHERE P.IDPEDIDOVENDABLOQUEIO = @IDPEDIDOVENDABLOQUEIO
                              ORDER BY P.IDPEDIDOVENDABLOQUEIOAPROVACAO";
            return Select<PedidoVendaBloqueioAprovacao>(SQL, new object[] { IDPedidoVendaBloqueio });
        }
    }
}
