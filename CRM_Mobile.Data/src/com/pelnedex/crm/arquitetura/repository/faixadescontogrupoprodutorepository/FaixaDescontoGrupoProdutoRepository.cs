/*
 * Reads discount bands (FAIXAINICIAL to FAIXAFINAL, each with its process step) for a payment
 * condition. One method matches bands on a product's class and the other on a class passed in
 * directly. Both go from the condition to its processes, then to those processes' steps, then to
 * each step's bands. They keep only bands in force today, with a null start or end treated as
 * open, and only steps with VERIFICAPEDIDOTROCA = 0. The two methods differ only in which process
 * flag must be 1, PROCESSOFAIXADESCONTO or PROCESSOFAIXADESCONTOSUBGRUPO.
 */
using com.pelnedex.crm.domain.faixadescontogrupoproduto;

using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace com.pelnedex.crm.arquitetura.repository.faixadescontogrupoprodutorepository
{
    public class FaixaDescontoGrupoProdutoRepository : Repository
    {
        #region Singleton

        private static FaixaDescontoGrupoProdutoRepository _Instance;

        public static FaixaDescontoGrupoProdutoRepository Instance
        {
            get
            {
                if(_Instance == null)
                {
                    _Instance = new FaixaDescontoGrupoProdutoRepository();
                }
                return _Instance;
            }
        }

        #endregion

        /// <summary>
        /// Turns the product into a class with a PRODUTOCLASSE subquery limited to one row and
        /// without ordering. If the product has no class, the subquery yields NULL, the equality
        /// never holds, and the list comes back empty.
        /// </summary>
        public async Task<List<FaixaDescontoGrupoProduto>> GetFaixaDescontoGrupoProdutos(long IDCondicaoDePagamento, long IDProduto)
        {
            // The product goes first because its placeholder sits in the join condition, ahead of
            // the payment condition's placeholder in WHERE. Swapping them would bind each id to
            // the other's column.
            object[] parms = new object[] { IDProduto, IDCondicaoDePagamento };

            // The validity test works like this: with INICIOVIGENCIA null and FIMVIGENCIA
            // yesterday, the test becomes today BETWEEN today AND yesterday, which is false, so
            // the band is dropped. With both dates null, the band always passes.
            return await this.SelectAsync<FaixaDescontoGrupoProduto>(
                                                            @"SELECT
	                                                                  FD.IDFAIXADESCONTOGRUPOPRODUTO
                                                                    , FD.IDETAPAPROCESSO
	                                                                , FD.FAIXAINICIAL
                                                                    , FD.FAIXAFINAL
                                                                FROM 
	                                                                CONDICAODEPAGAMENTOPROCESSO CPP
	                                                                JOIN PROCESSO PROC USING (IDPROCESSO)
	                                                                JOIN ETAPAPROCESSO ET USING (IDPROCESSO)
	                                                                JOIN FAIXADESCONTOGRUPOPRODUTO FD
		                                                                ON FD.IDETAPAPROCESSO = ET.IDETAPAPROCESSO
		                                                                AND CURRENT_DATE BETWEEN COALESCE(FD.INICIOVIGENCIA, CURRENT_DATE) AND COALESCE(FD.FIMVIGENCIA, CURRENT_DATE)
		                                                                AND FD.IDCLASSEDEPRODUTO = (SELECT PC.IDCLASSEDEPRODUTO FROM PRODUTOCLASSE PC WHERE PC.IDPRODUTO = ? LIMIT 1)
                                                                WHERE
	                                                                PROC.PROCESSOFAIXADESCONTO = 1
                                                                    AND ET.VERIFICAPEDIDOTROCA = 0 
	                                                                AND CPP.IDCONDICAODEPAGAMENTO = ?", parms);
        }

        /// <summary>
        /// Matches bands on the given class with no product lookup, and requires the process to
        /// have PROCESSOFAIXADESCONTOSUBGRUPO = 1 instead.
        /// </summary>
        public async Task<List<FaixaDescontoGrupoProduto>> GetFaixaDescontoGrupoProdutosSubGrupo(long IDCondicaoDePagamento, long IDClasseDeProduto)
        {
            // The class comes before the payment condition for the same reason as above: its
            // placeholder appears in the join, before the one in WHERE.
            object[] parms = new object[] { IDClasseDeProduto, IDCondicaoDePagamento };

            return await this.SelectAsync<FaixaDescontoGrupoProduto>(
                                                            @"SELECT
	                                                                  FD.IDFAIXADESCONTOGRUPOPRODUTO
                                                                    , FD.IDETAPAPROCESSO
	                                                                , FD.FAIXAINICIAL
                                                                    , FD.FAIXAFINAL
                                                                FROM 
	                                                                CONDICAODEPAGAMENTOPROCESSO CPP
	                                                                JOIN PROCESSO PROC USING (IDPROCESSO)
	                                                                JOIN ETAPAPROCESSO ET USING (IDPROCESSO)
	                                                                JOIN FAIXADESCONTOGRUPOPRODUTO FD
		                                                                ON FD.IDETAPAPROCESSO = ET.IDETAPAPROCESSO
		                                                                AND CURRENT_DATE BETWEEN COALESCE(FD.INICIOVIGENCIA, CURRENT_DATE) AND COALESCE(FD.FIMVIGENCIA, CURRENT_DATE)
		                                                                AND FD.IDCLASSEDEPRODUTO = ?
                                                                WHERE
	                                                                PROC.PROCESSOFAIXADESCONTOSUBGRUPO = 1
                                                                    AND ET.VERIFICAPEDIDOTROCA = 0 
	                                                                AND CPP.IDCONDICAODEPAGAMENTO = ?", parms);
        }
    }
}
