/*
 * Reads and writes rows of PEDIDOVENDABLOQUEIOAPROVACAO, the approval entries tied to a row of
 * PEDIDOVENDABLOQUEIO. It also lists the users who must act on a pending order-level discount
 * approval. Each method opens its own query object from Contexto.Util.SQLQueryNewInstance on the
 * TransactionDB given to the constructor and disposes it on return. The order listings share one
 * join shape and differ only in which extra PEDIDOVENDABLOQUEIO column narrows the result. Every
 * listing returns rows ordered by approval ID.
 */
using System.Collections.Generic;
using CRM.Entidades.entidades;
using CRM.DAO.interfaces;
using CRM.Entidades.container;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Builds on AbstractDAO&lt;PedidoVendaBloqueioAprovacao&gt;. Salvar relies on that base's
    /// GetGenericExists and SaveChanges, and the queries rely on its TransactionDB and Controller.
    /// </summary>
    public class PedidoVendaBloqueioAprovacaoDAO : AbstractDAO<PedidoVendaBloqueioAprovacao>
    {
        /// <summary>
        /// Both arguments are optional and are passed unchanged to AbstractDAO. Every query here
        /// runs on TransactionDB, and Salvar uses Controller to obtain new keys.
        /// </summary>
        public PedidoVendaBloqueioAprovacaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Returns the approval rows of one block with the bare table columns only, without the
        /// joined descriptions the other listings add. A block with no approvals yields no rows.
        /// </summary>
        public List<PedidoVendaBloqueioAprovacao> GetPedidosVendaBloqueioAprovacao(long IDPedidoVendaBloqueio)
        {
            // The using block disposes the query object when the method leaves, including when
            // Open throws.
            using (var SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                SQL.SQL = @"SELECT P.IDPEDIDOVENDABLOQUEIOAPROVACAO,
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

                SQL.ParamByName["IDPEDIDOVENDABLOQUEIO"] = IDPedidoVendaBloqueio;
                return SQL.Open<PedidoVendaBloqueioAprovacao>();
            }
        }

        /// <summary>
        /// Lists approvals across every block of an order and adds the block type plus the step,
        /// process, user and motive descriptions. IDItemPedidoVenda 0 turns the item filter off.
        /// tipobloqueio and situacao are substring filters.
        /// </summary>
        public List<PedidoVendaBloqueioAprovacao> GetPedidosVendaBloqueioAprovacaoPorPedidoVenda(long IDPedidoVenda, long IDItemPedidoVenda = 0, string tipobloqueio = "", string situacao = "")
        {
            using (var SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The INNER joins drop an approval whose block, step or process row is missing.
                // The LEFT joins keep approvals that have no user or motive, leaving USUARIO and
                // MOTIVOAPROVACAO NULL. USING (IDPROCESSO) pairs PROCESSO with the process column
                // carried by ETAPAPROCESSO.
                SQL.SQL = @"SELECT P.IDPEDIDOVENDABLOQUEIOAPROVACAO,
                                     P.IDPEDIDOVENDABLOQUEIO,
                                     P.IDETAPAPROCESSO,
                                     P.SITUACAO,
                                     P.IDUSUARIO,
                                     P.DATAHORA,
                                     P.IDMOTIVOAPROVACAOREPROVACAOPEDIDO,
                                     P.PARECER,
                                     PVB.TIPOBLOQUEIO,
                                     EP.DESCRICAO AS ETAPAPROCESSO,
                                     PR.DESCRICAO AS PROCESSO,
                                     US.NOME AS USUARIO,
                                     MOT.DESCRICAO AS MOTIVOAPROVACAO
                                FROM PEDIDOVENDABLOQUEIOAPROVACAO P 
                               INNER JOIN PEDIDOVENDABLOQUEIO PVB USING (IDPEDIDOVENDABLOQUEIO)
                               INNER JOIN ETAPAPROCESSO EP USING (IDETAPAPROCESSO)
                               INNER JOIN PROCESSO PR USING (IDPROCESSO)
                                LEFT JOIN USUARIO US USING (IDUSUARIO)
                                LEFT JOIN MOTIVOAPROVACAOREPROVACAOPEDIDO MOT USING (IDMOTIVOAPROVACAOREPROVACAOPEDIDO)
                               WHERE PVB.IDPEDIDOVENDA = @IDPEDIDOVENDA
                                 AND (@IDITEMPEDIDOVENDA = 0 OR PVB.IDITEMPEDIDOVENDA = @IDITEMPEDIDOVENDA)
                                 AND PVB.TIPOBLOQUEIO LIKE @TIPOBLOQUEIO
                                 AND P.SITUACAO LIKE @SITUACAO
                               ORDER BY P.IDPEDIDOVENDABLOQUEIOAPROVACAO";

                SQL.ParamByName["IDPEDIDOVENDA"] = IDPedidoVenda;
                // 0 is the sentinel tested by "@IDITEMPEDIDOVENDA = 0 OR ..." in the query.
                // Passing 0 returns order-level and item-level blocks alike.
                SQL.ParamByName["IDITEMPEDIDOVENDA"] = IDItemPedidoVenda;
                // Wrapping the value in % makes a contains match, so 'Pend' finds 'Pendente'. The
                // default empty string becomes '%%', which matches any non-NULL value but never a
                // NULL column.
                SQL.ParamByName["TIPOBLOQUEIO"] = "%" + tipobloqueio + "%";
                SQL.ParamByName["SITUACAO"] = "%" + situacao + "%";
                return SQL.Open<PedidoVendaBloqueioAprovacao>();
            }
        }

        /// <summary>
        /// Returns the same row shape as the filtered order listing plus EMABERTO, with no item,
        /// type or situation filters. It also requires the order row itself, through the INNER JOIN
        /// on PEDIDOVENDA.
        /// </summary>
        public List<PedidoVendaBloqueioAprovacao> GetPedidosVendaBloqueioAprovacaoEStatusPorPedidoVenda(long IDPedidoVenda)
        {
            using (var SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // EMABERTO is 'SIM' only when FINALIZADO is exactly 0. A NULL FINALIZADO is
                // coalesced to 1 and so reported as 'NAO', the same as an order with FINALIZADO =
                // 1.
                SQL.SQL = @"SELECT P.IDPEDIDOVENDABLOQUEIOAPROVACAO,
                                     P.IDPEDIDOVENDABLOQUEIO,
                                     P.IDETAPAPROCESSO,
                                     P.SITUACAO,
                                     P.IDUSUARIO,
                                     P.DATAHORA,
                                     P.IDMOTIVOAPROVACAOREPROVACAOPEDIDO,
                                     P.PARECER,
                                     PVB.TIPOBLOQUEIO,
                                     EP.DESCRICAO AS ETAPAPROCESSO,
                                     PR.DESCRICAO AS PROCESSO,
                                     US.NOME AS USUARIO,
                                     MOT.DESCRICAO AS MOTIVOAPROVACAO,
                                     CASE WHEN COALESCE(PV.FINALIZADO, 1) = 0 THEN 'SIM' ELSE 'NAO' END AS EMABERTO
                                FROM PEDIDOVENDABLOQUEIOAPROVACAO P 
				                    INNER JOIN PEDIDOVENDABLOQUEIO PVB USING (IDPEDIDOVENDABLOQUEIO)
				                    INNER JOIN ETAPAPROCESSO EP USING (IDETAPAPROCESSO)
                                    INNER JOIN PROCESSO PR USING (IDPROCESSO)
				                    INNER JOIN PEDIDOVENDA PV ON PV.IDPEDIDOVENDA = PVB.IDPEDIDOVENDA 
                                    LEFT JOIN USUARIO US USING (IDUSUARIO)
                                    LEFT JOIN MOTIVOAPROVACAOREPROVACAOPEDIDO MOT USING (IDMOTIVOAPROVACAOREPROVACAOPEDIDO)
                                WHERE PVB.IDPEDIDOVENDA = @IDPEDIDOVENDA 
                                
                                ORDER BY P.IDPEDIDOVENDABLOQUEIOAPROVACAO ";

                // Only the order key is bound, so every approval of every block of that order
                // comes back.
                SQL.ParamByName["IDPEDIDOVENDA"] = IDPedidoVenda;
                return SQL.Open<PedidoVendaBloqueioAprovacao>();
            }
        }

        /// <summary>
        /// Works like the item-filtered listing but narrows by PVB.IDCLASSEDEPRODUTO. 0 again
        /// disables that filter, and the two text filters behave the same way.
        /// </summary>
        public List<PedidoVendaBloqueioAprovacao> GetPedidosVendaBloqueioAprovacaoSubGrupoPorPedidoVenda(long IDPedidoVenda, long IDClasseDeProduto = 0, string tipobloqueio = "", string situacao = "")
        {
            using (var SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                SQL.SQL = @"SELECT P.IDPEDIDOVENDABLOQUEIOAPROVACAO,
                                     P.IDPEDIDOVENDABLOQUEIO,
                                     P.IDETAPAPROCESSO,
                                     P.SITUACAO,
                                     P.IDUSUARIO,
                                     P.DATAHORA,
                                     P.IDMOTIVOAPROVACAOREPROVACAOPEDIDO,
                                     P.PARECER,
                                     PVB.TIPOBLOQUEIO,
                                     EP.DESCRICAO AS ETAPAPROCESSO,
                                     PR.DESCRICAO AS PROCESSO,
                                     US.NOME AS USUARIO,
                                     MOT.DESCRICAO AS MOTIVOAPROVACAO
                                FROM PEDIDOVENDABLOQUEIOAPROVACAO P 
                               INNER JOIN PEDIDOVENDABLOQUEIO PVB USING (IDPEDIDOVENDABLOQUEIO)
                               INNER JOIN ETAPAPROCESSO EP USING (IDETAPAPROCESSO)
                               INNER JOIN PROCESSO PR USING (IDPROCESSO)
                                LEFT JOIN USUARIO US USING (IDUSUARIO)
                                LEFT JOIN MOTIVOAPROVACAOREPROVACAOPEDIDO MOT USING (IDMOTIVOAPROVACAOREPROVACAOPEDIDO)
                               WHERE PVB.IDPEDIDOVENDA = @IDPEDIDOVENDA
                                 AND (@IDCLASSEDEPRODUTO = 0 OR PVB.IDCLASSEDEPRODUTO = @IDCLASSEDEPRODUTO)
                                 AND PVB.TIPOBLOQUEIO LIKE @TIPOBLOQUEIO
                                 AND P.SITUACAO LIKE @SITUACAO
                               ORDER BY P.IDPEDIDOVENDABLOQUEIOAPROVACAO";

                SQL.ParamByName["IDPEDIDOVENDA"] = IDPedidoVenda;
                // 0 skips the product-class condition in the query.
                SQL.ParamByName["IDCLASSEDEPRODUTO"] = IDClasseDeProduto;
                SQL.ParamByName["TIPOBLOQUEIO"] = "%" + tipobloqueio + "%";
                SQL.ParamByName["SITUACAO"] = "%" + situacao + "%";
                return SQL.Open<PedidoVendaBloqueioAprovacao>();
            }
        }

        /// <summary>
        /// Reads a single approval by primary key, returning the bare columns without the joined
        /// descriptions.
        /// </summary>
        public PedidoVendaBloqueioAprovacao GetPorID(long ID)
        {
            using (var SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                SQL.SQL = @"SELECT P.IDPEDIDOVENDABLOQUEIOAPROVACAO,
                                    P.IDPEDIDOVENDABLOQUEIO,
                                    P.IDETAPAPROCESSO,
                                    P.SITUACAO,
                                    P.IDUSUARIO,
                                    P.DATAHORA,
                                    P.IDMOTIVOAPROVACAOREPROVACAOPEDIDO,
                                    P.PARECER
                               FROM PEDIDOVENDABLOQUEIOAPROVACAO P 
                              WHERE P.IDPEDIDOVENDABLOQUEIOAPROVACAO = @IDPEDIDOVENDABLOQUEIOAPROVACAO";
                SQL.ParamByName["IDPEDIDOVENDABLOQUEIOAPROVACAO"] = ID;           
                // When no row matches, the result is whatever OpenFirstOrDefault gives for an
                // empty result.
                return SQL.OpenFirstOrDefault<PedidoVendaBloqueioAprovacao>();
            }
        }

        /// <summary>
        /// A key is assigned before saving only when GetGenericExists reports the entity as not
        /// stored. In that case the next IDPEDIDOVENDABLOQUEIOAPROVACAO value comes from
        /// Controller.GetNextID inside the same TransactionDB, while an existing entity keeps its
        /// ID. The method returns true on every path, so a failure can surface only as an
        /// exception.
        /// </summary>
        public bool Salvar(PedidoVendaBloqueioAprovacao PedidoVendaBloqueioAprovacao)
        {
            if (!GetGenericExists(PedidoVendaBloqueioAprovacao))
                PedidoVendaBloqueioAprovacao.IDPedidoVendaBloqueioAprovacao = Controller.GetNextID("PEDIDOVENDABLOQUEIOAPROVACAO", "IDPEDIDOVENDABLOQUEIOAPROVACAO", null, TransactionDB);
            
            SaveChanges(PedidoVendaBloqueioAprovacao);
            return true;
        }

        /// <summary>
        /// Deletes one approval by key. It reports success only when exactly one row was affected,
        /// so an ID that matches no row returns false.
        /// </summary>
        public bool Remover(long ID)
        {
            using (var SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                SQL.SQL = @"DELETE FROM PEDIDOVENDABLOQUEIOAPROVACAO WHERE IDPEDIDOVENDABLOQUEIOAPROVACAO = @IDPEDIDOVENDABLOQUEIOAPROVACAO";
                SQL.ParamByName["IDPEDIDOVENDABLOQUEIOAPROVACAO"] = ID;
                return SQL.ExecSQL() == 1;
            }
        }

        /// <summary>
        /// Lista de Envolvidos no Processo
        /// </summary>
        public List<ContainerPedidoVendaEnvolvidosNoProcessoDescontoGeral> GetEnvolvidosNoProcessoDescontoGeral(long IDPedidoVenda, bool Troca)
        {
            // DESCONTO turns each order's item totals into an overall discount percentage, 100 -
            // VALORTOTAL / TOTALSEMDESCONTO * 100, forced to 0 when the undiscounted total is 0 to
            // avoid a division by zero; 1000 before and 850 after gives 15. TIPONOTIFICACAO is
            // 'APROVACAO' when that percentage is within the step's DESCONTOMAXIMO. Above it, the
            // result is 'APROVACAO' only when APROVACAOPORVALOR = 1 and TOTALSEMDESCONTO is within
            // VALORLIMITEAPROVACAO, and 'ACEITE' otherwise. For example, maximum 10, discount 15,
            // a total of 5000 and a limit of 8000 give 'APROVACAO' only if APROVACAOPORVALOR is 1.
            var sql =
               @"WITH DESCONTO AS (SELECT IDPEDIDOVENDA, 
                                                    SUM(TOTALSEMDESCONTO) AS TOTALSEMDESCONTO, 
                                                    SUM(VALORTOTAL) AS VALORTOTAL, 
                                                    CASE SUM(TOTALSEMDESCONTO) 
                                                      WHEN 0 THEN 0
                                                      ELSE 100 - (SUM(VALORTOTAL) / SUM(TOTALSEMDESCONTO) * 100) 
                                                    END AS DESCONTOGERAL
                                               FROM ITEMPEDIDOVENDA 
                                              GROUP BY IDPEDIDOVENDA)
                           SELECT DISTINCT PV.IDPEDIDOVENDA, 
                                           PV.CODIGO,
                                           P.IDPROCESSO, 
                                           P.DESCRICAO AS PROCESSO, 
                           
                                           EP.IDETAPAPROCESSO,
                                           EP.DESCRICAO AS ETAPAPROCESSO,
                                           EP.DESCONTOMINIMO,
                                           EP.DESCONTOMAXIMO,
                                           DESCONTO.DESCONTOGERAL,
                                  
                                           A.IDUSUARIO AS IDUSUARIONOTIFICADOR,
                                           
                                           PAR.IDPARCEIRO,
                                           PAR.NOME AS NOMEPARCEIRO,
                           
                                           PPU.IDUSUARIO AS IDUSUARIODESTINO,
                                           U.NOME,
                           
                                           CASE 
                                             WHEN DESCONTO.DESCONTOGERAL <= EP.DESCONTOMAXIMO THEN 'APROVACAO' 
                                             ELSE 
                                                CASE 
						                            WHEN DESCONTO.TOTALSEMDESCONTO <= EP.VALORLIMITEAPROVACAO AND EP.APROVACAOPORVALOR = 1 THEN 'APROVACAO' 
						                            ELSE 'ACEITE' 
						                        END
                                           END AS TIPONOTIFICACAO
                             FROM PEDIDOVENDABLOQUEIOAPROVACAO PVBA
                            INNER JOIN PEDIDOVENDABLOQUEIO PVB ON PVB.IDPEDIDOVENDABLOQUEIO = PVBA.IDPEDIDOVENDABLOQUEIO
                                                              AND PVB.IDITEMPEDIDOVENDA IS NULL 
                                                              AND PVB.TIPOBLOQUEIO = 'Desconto'
                            INNER JOIN PEDIDOVENDA PV ON PV.IDPEDIDOVENDA = PVB.IDPEDIDOVENDA
                            INNER JOIN DESCONTO ON DESCONTO.IDPEDIDOVENDA = PV.IDPEDIDOVENDA
                            INNER JOIN ATENDIMENTO A ON A.IDATENDIMENTO = PV.IDATENDIMENTO
                            INNER JOIN PARCEIRO PAR ON PAR.IDPARCEIRO = A.IDPARCEIRO
                            INNER JOIN ETAPAPROCESSO EPB ON EPB.IDETAPAPROCESSO = PVBA.IDETAPAPROCESSO
                            INNER JOIN PROCESSO P ON P.IDPROCESSO = EPB.IDPROCESSO
                                                 AND P.ATIVO = 1
                                                 AND P.PROCESSOFAIXADESCONTOGERAL = 1
                            INNER JOIN ETAPAPROCESSO EP ON EP.IDPROCESSO = P.IDPROCESSO
                                                       AND EP.ATIVO = 1
                                                       AND EP.VERIFICAPEDIDOTROCA = @VERIFICAPEDIDOTROCA
                            INNER JOIN ETAPAPAPELPROCESSO EPP ON EPP.IDETAPAPROCESSO = EP.IDETAPAPROCESSO
                                                             AND EPP.ATIVO = 1
                            INNER JOIN PAPELPROCESSO PP ON PP.IDPAPELPROCESSO = EPP.IDPAPELPROCESSO
                                                       AND PP.ATIVO = 1
                            INNER JOIN PAPELPROCESSOUSUARIO PPU ON PPU.IDPAPELPROCESSO = PP.IDPAPELPROCESSO
                                                               AND PPU.IDFILIAL = A.IDFILIAL
                                                               AND PPU.ATIVO = 1
                            INNER JOIN USUARIO U ON U.IDUSUARIO = PPU.IDUSUARIO
                                                AND U.ATIVO = 1
                            WHERE PV.IDPEDIDOVENDA = @IDPEDIDOVENDA
                              AND PV.FINALIZADO = 1
                              AND PVBA.SITUACAO = 'Pendente'
                            ORDER BY EP.DESCONTOMINIMO";

            // The pending approval's own step (EPB) only identifies its process, which must be
            // active and have PROCESSOFAIXADESCONTOGERAL = 1. EP then takes every active step of
            // that process with a matching VERIFICAPEDIDOTROCA. Each step fans out to its active
            // roles and their active users in the attendance's branch (PPU.IDFILIAL = A.IDFILIAL),
            // and DISTINCT collapses repeated rows from that fan-out. Only blocks with no item, of
            // type 'Desconto', on an order with FINALIZADO = 1 and with a 'Pendente' approval
            // qualify, and rows come back by ascending DESCONTOMINIMO.
            using (var SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                SQL.SQL = sql;
                SQL.ParamByName["IDPEDIDOVENDA"] = IDPedidoVenda;
                // Troca is sent as 1 or 0 and compared for equality with EP.VERIFICAPEDIDOTROCA,
                // so only steps carrying the matching flag appear.
                SQL.ParamByName["VERIFICAPEDIDOTROCA"] = Troca ? 1 : 0;                               
                return SQL.Open<ContainerPedidoVendaEnvolvidosNoProcessoDescontoGeral>();
            }
        }
        
        /// <summary>
        /// Works like the other order listings but narrows by PVB.IDTABELADEPRECO. 0 disables that
        /// filter, and tipobloqueio and situacao are the same contains matches, where an empty
        /// value means any non-NULL value.
        /// </summary>
        public List<PedidoVendaBloqueioAprovacao> GetPedidosVendaBloqueioAprovacaoTabelaDePrecoPorPedidoVenda(long IDPedidoVenda, long IDTabelaDePreco = 0, string tipobloqueio = "", string situacao = "")
        {
            using (var SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                SQL.SQL = @"SELECT P.IDPEDIDOVENDABLOQUEIOAPROVACAO,
                                     P.IDPEDIDOVENDABLOQUEIO,
                                     P.IDETAPAPROCESSO,
                                     P.SITUACAO,
                                     P.IDUSUARIO,
                                     P.DATAHORA,
                                     P.IDMOTIVOAPROVACAOREPROVACAOPEDIDO,
                                     P.PARECER,
                                     PVB.TIPOBLOQUEIO,
                                     EP.DESCRICAO AS ETAPAPROCESSO,
                                     PR.DESCRICAO AS PROCESSO,
                                     US.NOME AS USUARIO,
                                     MOT.DESCRICAO AS MOTIVOAPROVACAO
                                FROM PEDIDOVENDABLOQUEIOAPROVACAO P 
                               INNER JOIN PEDIDOVENDABLOQUEIO PVB USING (IDPEDIDOVENDABLOQUEIO)
                               INNER JOIN ETAPAPROCESSO EP USING (IDETAPAPROCESSO)
                               INNER JOIN PROCESSO PR USING (IDPROCESSO)
                                LEFT JOIN USUARIO US USING (IDUSUARIO)
                                LEFT JOIN MOTIVOAPROVACAOREPROVACAOPEDIDO MOT USING (IDMOTIVOAPROVACAOREPROVACAOPEDIDO)
                               WHERE PVB.IDPEDIDOVENDA = @IDPEDIDOVENDA
                                 AND (@IDTABELADEPRECO = 0 OR PVB.IDTABELADEPRECO = @IDTABELADEPRECO)
                                 AND PVB.TIPOBLOQUEIO LIKE @TIPOBLOQUEIO
                                 AND P.SITUACAO LIKE @SITUACAO
                               ORDER BY P.IDPEDIDOVENDABLOQUEIOAPROVACAO";

                SQL.ParamByName["IDPEDIDOVENDA"] = IDPedidoVenda;
                SQL.ParamByName["IDTABELADEPRECO"] = IDTabelaDePreco;
                // An empty tipobloqueio becomes '%%' and so does not restrict the block type.
                SQL.ParamByName["TIPOBLOQUEIO"] = "%" + tipobloqueio + "%";
                SQL.ParamByName["SITUACAO"] = "%" + situacao + "%";
                return SQL.Open<PedidoVendaBloqueioAprovacao>();
            }
        }
    }
}
