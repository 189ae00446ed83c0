/*
 * Stores and updates quota movements (PEDIDOVENDACOTAMOVIMENTO) for sales orders and finds which
 * items of an order fall under a current quota. Saving goes through the AbstractDAO generic
 * helper, while lookups and status changes run SQL on an ISQLQuery bound to the shared
 * TransactionDB. Excluir and ProcessarMovimento only change flags on an existing row and stamp the
 * current time from Instance.DataHoraAtual; neither one deletes the row.
 */
using static CRM.DAO.Contexto;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class PedidoVendaCotaMovimentoDAO : AbstractDAO<PedidoVendaCotaMovimento>
    {

        /// <summary>
        /// Construtor da classe class PedidoVendaCotaMovimento
        /// </summary>
        /// <param name="TransactionDB"></param>
        public PedidoVendaCotaMovimentoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {

        }

        /// <summary>
        /// Salva uma cota movimento.
        /// </summary>
        /// <param name="PedidoVendaCotaMovimento"></param>
        public async Task SalvarAsync(PedidoVendaCotaMovimento PedidoVendaCotaMovimento)
        {
            await SaveChangesAsync(PedidoVendaCotaMovimento);
        }

        /// <summary>
        /// Busca produtos que trazem cota no pedido.
        /// </summary>
        /// <param name="IDPedidoVenda"></param>
        /// <returns></returns>
        public async Task<List<ContainerPedidoVendaCotaConsulta>> BuscarProdutosComCotaPedidoVenda(long IDPedidoVenda)
        {
            // An item qualifies when a finalized quota lists its product and that quota is
            // assigned to the filial of the order's atendimento. Both the quota and the product
            // entry must be current today, with a missing end date counting as today. The quota
            // must also have either no price-table rows or one equal to the order's. The full item
            // quantity is returned as QUANTIDADEAPROCESSAR.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT I.IDPRODUTO ,
	                            PP.IDPEDIDOVENDACOTAPRODUTO,
	                            I.QUANTIDADE AS QUANTIDADEAPROCESSAR
	                            FROM PEDIDOVENDA P
		                            INNER JOIN ATENDIMENTO A ON P.IDATENDIMENTO = A.IDATENDIMENTO 
		                            INNER JOIN ITEMPEDIDOVENDA I ON P.IDPEDIDOVENDA = I.IDPEDIDOVENDA
		                            INNER JOIN PEDIDOVENDACOTAPRODUTO PP ON I.IDPRODUTO = PP.IDPRODUTO
		                            INNER JOIN PEDIDOVENDACOTA PC ON PP.IDPEDIDOVENDACOTA = PC.IDPEDIDOVENDACOTA
                                    INNER JOIN PEDIDOVENDACOTAFILIAL PCF ON PC.IDPEDIDOVENDACOTA = PCF.IDPEDIDOVENDACOTA
		                            LEFT JOIN PEDIDOVENDACOTATABELADEPRECO PT ON PC.IDPEDIDOVENDACOTA = PT.IDPEDIDOVENDACOTA
	                            WHERE P.IDPEDIDOVENDA = @IDPEDIDOVENDA
		                            AND A.IDFILIAL = PCF.IDFILIAL
		                            AND PC.SITUACAO = 2 
		                            AND CURRENT_DATE BETWEEN DATE(PC.DATAINICIOVIGENCIA) AND DATE(COALESCE(PC.DATAFIMVIGENCIA,CURRENT_DATE)) 
		                            AND CURRENT_DATE BETWEEN DATE(PP.DATAINICIOVIGENCIA) AND DATE(COALESCE(PP.DATAFIMVIGENCIA,CURRENT_DATE)) 
		                            AND (PT.IDTABELADEPRECO IS NULL OR PT.IDTABELADEPRECO = P.IDTABELADEPRECO)";

                oSQL.ParamByName["IDPEDIDOVENDA"] = IDPedidoVenda;

                // A null result from OpenAsync becomes an empty list, so callers can iterate over
                // the result without a null check.
                return await oSQL.OpenAsync<ContainerPedidoVendaCotaConsulta>(false) ?? new List<ContainerPedidoVendaCotaConsulta>();
            }
        }

        /// <summary>
        ///  Exclui o movimento da cota de um item de pedido de venda.
        /// </summary>
        /// <param name="IDPedidoVendaCotaMovimento"></param>
        /// <param name="Observacao"></param>
        public void Excluir(long IDPedidoVendaCotaMovimento, string Observacao)
        {
            using (ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Soft delete: the row stays, marked both processed and excluded, with the note
                // and processing time recorded. Setting PROCESSADO also removes it from the
                // pending list that GetPedidosServicoAsync reads.
                SQL.SQL = "UPDATE PEDIDOVENDACOTAMOVIMENTO SET PROCESSADO = 1 , EXCLUIDO = 1, OBSERVACAO = @OBSERVACAO, DATAHORAPROCESSAMENTO = @DATAHORAPROCESSAMENTO WHERE IDPEDIDOVENDACOTAMOVIMENTO = @IDPEDIDOVENDACOTAMOVIMENTO";
                SQL.ParamByName["OBSERVACAO"] = Observacao;
                SQL.ParamByName["DATAHORAPROCESSAMENTO"] = Instance.DataHoraAtual;
                SQL.ParamByName["IDPEDIDOVENDACOTAMOVIMENTO"] = IDPedidoVendaCotaMovimento;
                SQL.ExecSQL();
            }
        }

        /// <summary>
        /// Marks a movement as processed without excluding it and stamps the processing time; an ID
        /// that matches no row changes nothing.
        /// </summary>
        public void ProcessarMovimento(long IDPedidoVendaCotaMovimento)
        {
            using (ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                SQL.SQL = "UPDATE PEDIDOVENDACOTAMOVIMENTO SET PROCESSADO = 1, DATAHORAPROCESSAMENTO = @DATAHORAPROCESSAMENTO WHERE IDPEDIDOVENDACOTAMOVIMENTO = @IDPEDIDOVENDACOTAMOVIMENTO";
                SQL.ParamByName["DATAHORAPROCESSAMENTO"] = Instance.DataHoraAtual;
                SQL.ParamByName["IDPEDIDOVENDACOTAMOVIMENTO"] = IDPedidoVendaCotaMovimento;
                SQL.ExecSQL();
            }
        }

    }

}
