/*
 * Reads FAIXAMARGEMTABELADEPRECO rows valid today for one price table and payment condition,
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
    public class FaixaMargemTabelaDePrecoRepository : Repository
    {
        private static FaixaMargemTabelaDePrecoRepository _Instance;
        public static FaixaMargemTabelaDePrecoRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new FaixaMargemTabelaDePrecoRepository();
                }
                return _Instance;
            }
        }

        public async Task<List<FaixaMargemTabelaDePreco>> GetListFaixaMargemTabelaDePrecoPorCondicaoDePagamentoETabelaDePreco(long IDCondicaoDePagamento, long IDTabelaDePreco)
        {
            // ETAPAPROCESSO and PROCESSO must both have ATIVO = 1, and the process must have
            // PROCESSOFAIXAMARGEMTABELADEPRECO = 1. The payment-condition link is checked for
            // being current inside its join, with COALESCE treating a null end date as today so
            // open links pass. The band itself needs both dates set, since a null DATAFIMVIGENCIA
            // makes the comparison fail, and DATE() compares whole days. A band appears once for
            // every current CONDICAODEPAGAMENTOPROCESSO row of its process that has the given
            // condition.
            string sql = @"SELECT F.*
                                                                   FROM FAIXAMARGEMTABELADEPRECO F
                                                                  INNER JOIN ETAPAPROCESSO EP ON EP.IDETAPAPROCESSO = F.IDETAPAPROCESSO
                                                                                             AND EP.ATIVO = 1
                                                                  INNER JOIN PROCESSO P ON P.IDPROCESSO = EP.IDPROCESSO
                                                                                       AND P.ATIVO = 1
                                                                                       AND P.PROCESSOFAIXAMARGEMTABELADEPRECO = 1
                                                                  INNER JOIN CONDICAODEPAGAMENTOPROCESSO CDPP ON CDPP.IDPROCESSO = P.IDPROCESSO
                                                                                                             AND DATE(CDPP.DATAINICIOVIGENCIA) <= DATE(CURRENT_DATE) 
                                                                                                             AND DATE(COALESCE(CDPP.DATAFIMVIGENCIA, CURRENT_DATE)) >= DATE(CURRENT_DATE)
                                                                  WHERE F.IDTABELADEPRECO = ?
                                                                    AND DATE(F.DATAINICIOVIGENCIA) <= DATE(CURRENT_DATE)
                                                                    AND DATE(F.DATAFIMVIGENCIA) >= DATE(CURRENT_DATE)
                                                                    AND CDPP.IDCONDICAODEPAGAMENTO = ?
                                                                  ORDER BY FAIXAINICIAL";
// Order follows the placeholders: price table for F.IDTABELADEPRECO, then payment condition for
// CDPP.IDCONDICAODEPAGAMENTO, opposite to the method's parameters.
Object[] parametros =              new object[]{IDTabelaDePreco, IDCondicaoDePagamento};
               return await SelectAsync<FaixaMargemTabelaDePreco>(sql, parametros);
        }
    }
}
