/*
 * Lists the complementary products of one campaign entry, joining each
 * CONDICAOTABELAPRECOCAMPANHAPRODUTOCOMPLEMENTAR row to PRODUTO to bring the product description
 * along. The class is obsolete with the error flag, so code that uses it will not compile.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    [Obsolete("Não utilizar", true)]
    public class CondicaoTabelaPrecoCampanhaProdutoComplementarDAO : AbstractDAO<Condicaotabelaprecocampanhaprodutocomplementar>
    {
        public CondicaoTabelaPrecoCampanhaProdutoComplementarDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
                  : base(TransactionDB, Controller)
        {

        }


        public List<Condicaotabelaprecocampanhaprodutocomplementar> GetProdutosComplementarDaCampanha(long IDCondicaoTabelaPrecoCampanha)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                // The inner join drops any link row whose product is not in PRODUTO. The
                // description comes back under the alias PRODUTO, and the list has no fixed order.
                oSQL.SQL = @"SELECT CTPCP.IDCONDICAOTABELAPRECOCAMPANHAPRODUTOCOMPLEMENTAR,
                                    CTPCP.IDCONDICAOTABELAPRECOCAMPANHA,
                                    P.IDPRODUTO,
                                    P.DESCRICAO AS PRODUTO
                               FROM CONDICAOTABELAPRECOCAMPANHAPRODUTOCOMPLEMENTAR CTPCP
                                 INNER JOIN PRODUTO P ON (CTPCP.IDPRODUTO = P.IDPRODUTO)
                             WHERE CTPCP.IDCONDICAOTABELAPRECOCAMPANHA = @IDCONDICAOTABELAPRECOCAMPANHA";
                oSQL.ParamByName["IDCONDICAOTABELAPRECOCAMPANHA"] = IDCondicaoTabelaPrecoCampanha;

                return oSQL.Open<Condicaotabelaprecocampanhaprodutocomplementar>();
            }
        }
    }
}
