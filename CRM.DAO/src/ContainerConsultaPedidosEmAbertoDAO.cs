/*
 * Lists open order lines that still have a quantity left to deliver, read from
 * PVPEDIDOSFATURAMENTOEMABERTO and joined to branch and partner. GetListConsultaRelatorio first
 * builds two optional SQL fragments as text, one for partners and one for the emission date range.
 * It then appends them after the fixed WHERE clause, runs the query, and returns the rows as
 * ContainerConsultaPedidosEmAbertoPedido objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CRM.DAO;
using System.Threading.Tasks;
using CRM.Entidades.container;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class ContainerConsultaPedidosEmAbertoDAO : AbstractDAO<ContainerConsultaPedidosEmAbertoPedido>
    {
        /// <summary>
        /// TransactionDB and Controller go to AbstractDAO and may both be null.
        /// </summary>
        public ContainerConsultaPedidosEmAbertoDAO(interfaces.ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0)
            : base(TransactionDB, Controller) {}

        public async Task<List<ContainerConsultaPedidosEmAbertoPedido>> GetListConsultaRelatorio(ContainerConsultaPedidosEmAbertoParam containerConsultaPedidosEmAbertoParam)
        {
            string pSQLParceiroWhere = string.Empty;
            // A null or empty partner list adds no filter. IDs 3 and 7 produce " AND P.IDPARCEIRO
            // IN(3,7)", which tests the joined PARCEIRO row.
            if (containerConsultaPedidosEmAbertoParam.ListParceiroEntidade != null && containerConsultaPedidosEmAbertoParam.ListParceiroEntidade.Any())
            {
                pSQLParceiroWhere = " AND P.IDPARCEIRO IN("+String.Join(",", containerConsultaPedidosEmAbertoParam.ListParceiroEntidade.Select(x=> { return x.IDParceiro; }))+")";
            }

            string whereData = "";
            // The date filter is added only when both DataInicio and DataFim are set. If either is
            // missing, whereData stays empty and every emission date is kept.
            if (containerConsultaPedidosEmAbertoParam.DataInicio.HasValue)
            {
                if (containerConsultaPedidosEmAbertoParam.DataFim.HasValue)
                {
                    // The format is 24-hour, and each value is placed in the SQL text as a
                    // DATETIME('...') literal.
                    string formatBase = "yyyy-MM-dd HH:mm:ss";
                    string dataInicioFormatString = "DATETIME('" + containerConsultaPedidosEmAbertoParam.DataInicio.Value.ToString(formatBase) + "')";
                    bool dataFimSemHora = containerConsultaPedidosEmAbertoParam.DataFim.Value.TimeOfDay == TimeSpan.Zero;
                    // When DataFim has a time, such as 18:00:00, it is used as is, and BETWEEN
                    // keeps rows up to and including that moment.
                    DateTime dataFimLimite = dataFimSemHora ? containerConsultaPedidosEmAbertoParam.DataFim.Value.AddDays(1) : containerConsultaPedidosEmAbertoParam.DataFim.Value;
                    string dataFimFormatString = "DATETIME('" + dataFimLimite.ToString(formatBase) + "')";
                    // BETWEEN includes both ends. A DataFim of 2024-03-31 00:00:00 has no time of
                    // day, so the whole of that day is included by filtering up to the next
                    // midnight, exclusive.
                    whereData = dataFimSemHora
                        ? " AND (PEA.DATAEMISSAO >= " + dataInicioFormatString + " AND PEA.DATAEMISSAO < " + dataFimFormatString + " )"
                        : " AND (PEA.DATAEMISSAO BETWEEN " + dataInicioFormatString + " AND " + dataFimFormatString + " )";
                }
            }


            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true, false))
            {

                // INNER JOIN drops order lines that have no matching LOCAL or PARCEIRO row. SALDO
                // > 0 keeps only lines that still have a quantity to deliver.
                oSQL.SQL = @"SELECT
	                            PEA.IDPVPEDIDOSFATURAMENTOEMABERTO,
                                PEA.PARCEIRO,
                                PEA.CODIGOPARCEIRO AS IDPARCEIROVENDEDOR,
	                            PEA.CODIGOPRODUTO AS CODIGO,
	                            PEA.PRODUTO AS NOME,
                                PEA.FATURADA AS FATURADO,
                                PEA.DEVOLVIDA AS CANCELADO,
                                PEA.SALDO AS QTDENTREGAR,
                                PEA.ENTREGUE AS QTDENTREGUE,
                                PEA.VALORLIQUIDO AS VALORUNITARIO,
                                PEA.DOCUMENTO AS NOTAFISCAL,
                                L.DESCRICAO AS FILIAL
                            FROM PVPEDIDOSFATURAMENTOEMABERTO PEA
                            INNER JOIN LOCAL L ON L.CODIGO = PEA.CODIGOEMPRESA
                            INNER JOIN PARCEIRO P ON P.CODIGO = PEA.CODIGOPARCEIRO
                            WHERE PEA.SALDO > 0
                            " + pSQLParceiroWhere + @"
                            " + whereData;

                // The query is awaited inside the using block, so it finishes before oSQL is
                // disposed.
                return await oSQL.OpenAsync<ContainerConsultaPedidosEmAbertoPedido>(false);
            }
        }
    }
}
