/*
 * Looks up one price-table condition and joins it with the descriptions of its payment condition,
 * its price table and, when present, its freight table. It works through one shared repository
 * instance that is created lazily. Any id argument left at -1 drops its filter, and the first
 * matching row is returned, or null when none matches.
 */
using com.pelnedex.crm.arquitetura.repository;
using com.pelnedex.crm.domain.condicaotabelapreco;
using System.Linq;

namespace com.pelnedex.arquitetura.repository.condicaotabelapreco
{
    public class CondicaoTabelaPrecoRepository : Repository
    {
        /// <summary>
        /// Set on the first read of Instance, so every later read returns the same object.
        /// </summary>
        private static CondicaoTabelaPrecoRepository _Instance;
        public static CondicaoTabelaPrecoRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new CondicaoTabelaPrecoRepository();
                }

                return _Instance;
            }
        }

        /// <summary>
        /// Each id is bound twice, once for the column comparison and once for its '? = -1' test,
        /// so the eight array entries must stay in this order. For example,
        /// findCondicaoTabelaPreco(idTabelaPreco: 5) leaves three filters at -1 and keeps only rows
        /// whose IDTABELADEPRECO is 5.
        /// </summary>
        public CondicaoTabelaPreco findCondicaoTabelaPreco(long idCondicaoTabelaPreco = -1, long? idCondicaoPagamento = -1, long? idTabelaPreco = -1, long? idTabelaPrecoFrete = -1)
        {
            // An end date whose year is after 3000 comes back as null. VIGENTE treats a missing
            // bound as today and is computed from the stored end date, not the nulled one. The
            // inner joins drop conditions that lack a payment condition or price table, while the
            // left join only leaves TABELAPRECOFRETE null.
            return Select<CondicaoTabelaPreco>(@"SELECT CTP.IDCONDICAOTABELAPRECO AS IDCONDICAOTABELAPRECO, 
                                        CTP.IDCONDICAODEPAGAMENTO AS IDCONDICAODEPAGAMENTO, 
                                        CDP.DESCRICAO AS CONDICAODEPAGAMENTO,
                                        CTP.IDTABELADEPRECO AS IDTABELADEPRECO, 
                                        TDP.DESCRICAO AS TABELADEPRECO,
                                        CTP.IDTABELAPRECOFRETE AS IDTABELAPRECOFRETE, 
                                        TPF.DESCRICAO AS TABELAPRECOFRETE,
                                        CTP.DATAINICIOVIGENCIA AS DATAINICIOVIGENCIA, 
                                        CASE 
                                          WHEN CAST(strftime('%Y',CTP.DATAFIMVIGENCIA) AS INTEGER) > 3000 
                                          THEN NULL 
                                          ELSE CTP.DATAFIMVIGENCIA 
                                        END AS DATAFIMVIGENCIA, 
                                        CURRENT_DATE BETWEEN COALESCE(CTP.DATAINICIOVIGENCIA, CURRENT_DATE) AND COALESCE(CTP.DATAFIMVIGENCIA, CURRENT_DATE) AS VIGENTE
                                   FROM CONDICAOTABELAPRECO CTP
                                  INNER JOIN CONDICAODEPAGAMENTO CDP USING(IDCONDICAODEPAGAMENTO)
                                  INNER JOIN TABELADEPRECO TDP USING(IDTABELADEPRECO)
                                   LEFT JOIN TABELAPRECOFRETE TPF USING(IDTABELAPRECOFRETE)
                                  WHERE (CTP.IDCONDICAOTABELAPRECO = ? OR ? = -1) AND 
                                        (CTP.IDCONDICAODEPAGAMENTO = ? OR ? = -1) AND
                                        (CTP.IDTABELADEPRECO = ? OR ? = -1) AND  
                                        (CTP.IDTABELAPRECOFRETE = ? OR ? = -1)", new object[] { idCondicaoTabelaPreco, idCondicaoTabelaPreco, idCondicaoPagamento, idCondicaoPagamento, idTabelaPreco, idTabelaPreco, idTabelaPrecoFrete, idTabelaPrecoFrete }).FirstOrDefault();
        }
    }
}
