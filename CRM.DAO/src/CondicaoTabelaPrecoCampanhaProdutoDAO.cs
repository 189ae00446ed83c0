/*
 * Lists the products attached to one campaign entry, reading CONDICAOTABELAPRECOCAMPANHAPRODUTO
 * joined to PRODUTO for the description. Like the other campaign DAOs, the class is obsolete with
 * the error flag and cannot be used in compiled code.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    [Obsolete("Não utilizar", true)]
    public class CondicaoTabelaPrecoCampanhaProdutoDAO : AbstractDAO<Condicaotabelaprecocampanhaproduto>
    {
        public CondicaoTabelaPrecoCampanhaProdutoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
                  : base(TransactionDB, Controller)
        {

        }


        public List<Condicaotabelaprecocampanhaproduto> GetProdutosDaCampanha(long IDCondicaoTabelaPrecoCampanha)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                // This query has the same shape as the complementary-product query but reads the
                // main product table and reuses the alias CTPCP. The inner join leaves out link
                // rows that have no matching PRODUTO.
                oSQL.SQL = @"SELECT CTPCP.IDCONDICAOTABELAPRECOCAMPANHAPRODUTO,
                                    CTPCP.IDCONDICAOTABELAPRECOCAMPANHA,
                                    P.IDPRODUTO,
                                    P.DESCRICAO AS PRODUTO
                               FROM CONDICAOTABELAPRECOCAMPANHAPRODUTO CTPCP
                                 INNER JOIN PRODUTO P ON (CTPCP.IDPRODUTO = P.IDPRODUTO)
                             WHERE CTPCP.IDCONDICAOTABELAPRECOCAMPANHA = @IDCONDICAOTABELAPRECOCAMPANHA";
                oSQL.ParamByName["IDCONDICAOTABELAPRECOCAMPANHA"] = IDCondicaoTabelaPrecoCampanha;

                return oSQL.Open<Condicaotabelaprecocampanhaproduto>();
            }
        }
    }
}
