/*
 * Reads FAIXAMARGEMSUBGRUPOPRODUTO rows valid today for one product class and payment condition,
 * sorted by FAIXAINICIAL, through Repository's SelectAsync.
 */
using com.pelnedex.crm.domain.processo;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM_Mobile.Domain;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils.enuns;
using com.pelnedex.crm.contracts;

namespace com.pelnedex.crm.arquitetura.repository.processo
{
    public class FaixaMargemSubGrupoProdutoRepository : Repository
    {
        private static FaixaMargemSubGrupoProdutoRepository _Instance;
        public static FaixaMargemSubGrupoProdutoRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new FaixaMargemSubGrupoProdutoRepository();
                }
                return _Instance;
            }
        }

        public async Task<List<FaixaMargemSubGrupoProduto>> GetListFaixaMargemSubGrupoProdutoPorCondicaoDePagamentoEClasseDeProduto(long IDCondicaoDePagamento, long IDClasseDeProduto)
        {
            // Each USING join matches the column of that name in both tables. A row is kept only
            // when its process has PROCESSOFAIXAMARGEMSUBGRUPO = 1, today falls between the band's
            // start and end dates, and the payment condition's link to the process has started;
            // DATE() compares whole days, so a band ending today still counts. A null
            // DATAFIMVIGENCIA on the band fails the comparison and drops the row, whereas on
            // CONDICAODEPAGAMENTOPROCESSO COALESCE turns null into today, so an open link passes.
            string sql = @"SELECT FAIXAMARGEMSUBGRUPOPRODUTO.*
                                                                     FROM FAIXAMARGEMSUBGRUPOPRODUTO
                                                                    INNER JOIN ETAPAPROCESSO USING (IDETAPAPROCESSO)
                                                                    INNER JOIN PROCESSO USING (IDPROCESSO)
                                                                    INNER JOIN CONDICAODEPAGAMENTOPROCESSO USING (IDPROCESSO)
                                                                    WHERE PROCESSO.PROCESSOFAIXAMARGEMSUBGRUPO = 1
                                                                      AND IDCLASSEDEPRODUTO = ?
                                                                      AND DATE(FAIXAMARGEMSUBGRUPOPRODUTO.DATAINICIOVIGENCIA) <= DATE(CURRENT_DATE)
                                                                      AND DATE(FAIXAMARGEMSUBGRUPOPRODUTO.DATAFIMVIGENCIA) >= DATE(CURRENT_DATE)
                                                                      AND CONDICAODEPAGAMENTOPROCESSO.IDCONDICAODEPAGAMENTO = ?
                                                                      AND DATE(CONDICAODEPAGAMENTOPROCESSO.DATAINICIOVIGENCIA) <= DATE(CURRENT_DATE) 
                                                                      AND DATE(COALESCE(CONDICAODEPAGAMENTOPROCESSO.DATAFIMVIGENCIA, CURRENT_DATE)) >= DATE(CURRENT_DATE)
                                                                    ORDER BY FAIXAINICIAL";
// Placeholders take the class first and then the payment condition, the reverse of the method's
// parameter order.
Object[] parametros =              new object[] { IDClasseDeProduto, IDCondicaoDePagamento };
               return await SelectAsync<FaixaMargemSubGrupoProduto>(sql, parametros);
        }
    }
}
