using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    /// <summary>
    /// The follow-up of a sales order: its items with what was invoiced of them, its due
    /// instalments, the detailed deliveries (and their history) of one of its products, and the
    /// invoices of an item. A product is named as "CODIGO - DESCRICAO", as the item list shows it.
    /// </summary>
    public class ContainerAcompanhamentoDePedidoDAO : AbstractDAO<PVPedidoItem>
    {
        private const string CodigoNomeProduto = "COALESCE(PR.CODIGO, '') || ' - ' || COALESCE(PR.DESCRICAO, '')";

        public ContainerAcompanhamentoDePedidoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// The order's items; Situacao is SituacaoPendente while nothing of the item was invoiced,
        /// SituacaoParcial while less than its quantity was, SituacaoAtendido after that.
        /// </summary>
        public async Task<List<ContainerAcompanhamentoDePedidoItem>> GetDadosItensAsync(long IDPVPedido, string SituacaoPendente, string SituacaoParcial, string SituacaoAtendido)
        {
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT CASE WHEN COALESCE(NF.QUANTIDADE, 0) <= 0 THEN @PENDENTE
                                          WHEN NF.QUANTIDADE < PI.QUANTIDADE THEN @PARCIAL
                                          ELSE @ATENDIDO END AS SITUACAO,
                                     {CodigoNomeProduto} AS CODIGONOMEPRODUTO,
                                     UM.SIGLA AS NOMEUNIDADEDEMEDIDA,
                                     PI.QUANTIDADE AS QUANTIDADE,
                                     COALESCE(PI.VALORUNITARIOLIQUIDO, 0) AS VALORUNITARIO,
                                     COALESCE(PI.VALORTOTALLIQUIDO, 0) AS VALORTOTALITEM
                                FROM PVPEDIDOITEM PI
                               INNER JOIN PRODUTO PR ON PR.IDPRODUTO = PI.IDPRODUTO
                                LEFT JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = COALESCE(PR.IDUNIDADEDEMEDIDAVENDA, PR.IDUNIDADEDEMEDIDA)
                                LEFT JOIN (SELECT IDPVPEDIDOITEM, SUM(QUANTIDADE) AS QUANTIDADE
                                             FROM PVPEDIDOITEMNOTAFISCAL
                                            GROUP BY IDPVPEDIDOITEM) NF ON NF.IDPVPEDIDOITEM = PI.IDPVPEDIDOITEM
                               WHERE PI.IDPVPEDIDO = @IDPVPEDIDO
                               ORDER BY PI.IDPVPEDIDOITEM";
                oSQL.ParamByName["IDPVPEDIDO"] = IDPVPedido;
                oSQL.ParamByName["PENDENTE"] = SituacaoPendente;
                oSQL.ParamByName["PARCIAL"] = SituacaoParcial;
                oSQL.ParamByName["ATENDIDO"] = SituacaoAtendido;
                return await oSQL.OpenAsync<ContainerAcompanhamentoDePedidoItem>();
            }
        }

        /// <summary>The order's instalments, by due date.</summary>
        public async Task<List<ContainerAcompanhamentoDePedidoVencimentos>> GetDadosVencimentosAsync(long IDPVPedido)
        {
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT P.VENCIMENTO AS DATAMOVIMENTO,
                                    P.VALOR AS VALOR
                               FROM PVPEDIDOPARCELA P
                              WHERE P.IDPVPEDIDO = @IDPVPEDIDO
                                AND P.VENCIMENTO IS NOT NULL
                              ORDER BY P.VENCIMENTO, P.NUMERO";
                oSQL.ParamByName["IDPVPEDIDO"] = IDPVPedido;
                return await oSQL.OpenAsync<ContainerAcompanhamentoDePedidoVencimentos>();
            }
        }

        /// <summary>The detailed deliveries of the order's items of the product, by forecast date.</summary>
        public async Task<List<ContainerAcompanhamentoDePedidoItemEntregaDetalhada>> GetDadosEntregaDetalhadaAsync(long IDPVPedido, string CodigoNomeProdutoItem)
        {
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT ED.QUANTIDADE AS QUANTIDADE,
                                     ED.DATAPREVISAOENTREGA AS PREVISAODEENTREGA,
                                     ED.OBSERVACAO AS OBSERVACAO
                                FROM PVPEDIDOITEMENTREGADETALHADA ED
                               INNER JOIN PVPEDIDOITEM PI ON PI.IDPVPEDIDOITEM = ED.IDPVPEDIDOITEM
                               INNER JOIN PRODUTO PR ON PR.IDPRODUTO = PI.IDPRODUTO
                               WHERE PI.IDPVPEDIDO = @IDPVPEDIDO
                                 AND {CodigoNomeProduto} = @CODIGONOMEPRODUTO
                               ORDER BY ED.DATAPREVISAOENTREGA";
                oSQL.ParamByName["IDPVPEDIDO"] = IDPVPedido;
                oSQL.ParamByName["CODIGONOMEPRODUTO"] = CodigoNomeProdutoItem ?? string.Empty;
                return await oSQL.OpenAsync<ContainerAcompanhamentoDePedidoItemEntregaDetalhada>();
            }
        }

        /// <summary>The history of the detailed deliveries of the order's items of the product, latest change first.</summary>
        public async Task<List<ContainerAcompanhamentoDePedidoItemEntregaDetalhadaHistorico>> GetDadosEntregaDetalhadaHistoricoAsync(long IDPVPedido, string CodigoNomeProdutoItem)
        {
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT H.QUANTIDADE AS QUANTIDADE,
                                     H.DATAPREVISAOENTREGA AS PREVISAODEENTREGA,
                                     H.DATAMOVIMENTO AS DATAMOVIMENTO,
                                     H.OBSERVACAO AS OBSERVACAO
                                FROM PVPEDIDOITEMENTREGADETALHADAHISTORICO H
                               INNER JOIN PVPEDIDOITEM PI ON PI.IDPVPEDIDOITEM = H.IDPVPEDIDOITEM
                               INNER JOIN PRODUTO PR ON PR.IDPRODUTO = PI.IDPRODUTO
                               WHERE PI.IDPVPEDIDO = @IDPVPEDIDO
                                 AND {CodigoNomeProduto} = @CODIGONOMEPRODUTO
                               ORDER BY H.DATAMOVIMENTO DESC";
                oSQL.ParamByName["IDPVPEDIDO"] = IDPVPedido;
                oSQL.ParamByName["CODIGONOMEPRODUTO"] = CodigoNomeProdutoItem ?? string.Empty;
                return await oSQL.OpenAsync<ContainerAcompanhamentoDePedidoItemEntregaDetalhadaHistorico>();
            }
        }

        /// <summary>The invoices of the item, oldest first, with their totals (quantity times unit value).</summary>
        public async Task<List<ContainerAcompanhamentoDePedidoItemNotaFiscal>> GetDadosNotasFiscaisItensAsync(long IDPVPedidoItem)
        {
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT NF.IDPVPEDIDOITEM AS IDPVPEDIDOITEM,
                                    NF.NUMERONOTAFISCAL AS NUMERONOTAFISCAL,
                                    NF.DATAMOVIMENTO AS DATAMOVIMENTO,
                                    NF.QUANTIDADE AS QUANTIDADE,
                                    COALESCE(NF.VALORUNITARIO, 0) AS VALORUNITARIO,
                                    COALESCE(NF.QUANTIDADE, 0) * COALESCE(NF.VALORUNITARIO, 0) AS VALORTOTALITENS
                               FROM PVPEDIDOITEMNOTAFISCAL NF
                              WHERE NF.IDPVPEDIDOITEM = @IDPVPEDIDOITEM
                                AND NF.DATAMOVIMENTO IS NOT NULL
                              ORDER BY NF.DATAMOVIMENTO";
                oSQL.ParamByName["IDPVPEDIDOITEM"] = IDPVPedidoItem;
                return await oSQL.OpenAsync<ContainerAcompanhamentoDePedidoItemNotaFiscal>();
            }
        }
    }
}
