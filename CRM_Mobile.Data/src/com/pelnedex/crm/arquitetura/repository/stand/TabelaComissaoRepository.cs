/*
 * Reads the commission band items of one TABELACOMISSAO for one product class, keeping only tables
 * and bands whose validity window contains today. FindFaixas is the only query method and is
 * reached through the shared Instance.
 */
using System.Collections.Generic;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.tabelacomissao;

namespace com.pelnedex.crm.arquitetura.repository.stand
{
    public class TabelaComissaoRepository : Repository
    {
        private static TabelaComissaoRepository _Instance;

        public static TabelaComissaoRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new TabelaComissaoRepository();
                }
                return _Instance;
            }
        }

        public List<Tabelacomissaofaixaitem> FindFaixas(long idClasseProduto,long idTabelaComissao)
        {
            // Order matters: the first value fills TCF.IDCLASSEDEPRODUTO = ? and the second fills
            // TC.IDTABELACOMISSAO = ?, so swapping the two Add calls would match the wrong rows.
            var param = new List<object>();
            param.Add(idClasseProduto);
            param.Add(idTabelaComissao);


            // A null DATAFIMVIGENCIA is replaced by CURRENT_DATE, so an open-ended table or band
            // stays valid. Rows sort by DESCONTOINICIAL when TIPOFAIXA is 1 and by VOLUMEINICIAL
            // otherwise; for example, items with DESCONTOINICIAL 10, 0 and 5 under a TIPOFAIXA 1
            // band come out as 0, 5, 10.
            var select = @"
                           SELECT TCFI.IDTABELACOMISSAOFAIXAITEM AS IDTABELACOMISSAOFAIXAITEM,
                                  TCFI.IDTABELACOMISSAOFAIXA AS IDTABELACOMISSAOFAIXA,
                                  TCFI.VOLUMEINICIAL AS VOLUMEINICIAL,
                                  TCFI.VOLUMEFINAL AS VOLUMEFINAL,
                                  TCFI.DESCONTOINICIAL AS DESCONTOINICIAL,
                                  TCFI.DESCONTOFINAL AS DESCONTOFINAL,
                                  TCFI.PERCOMISSAO AS PERCOMISSAO,
                                  TCF.TIPOFAIXA
                            FROM TABELACOMISSAO TC
                           INNER JOIN TABELACOMISSAOFAIXA TCF ON TCF.IDTABELACOMISSAO = TC.IDTABELACOMISSAO
                           INNER JOIN TABELACOMISSAOFAIXAITEM TCFI ON TCFI.IDTABELACOMISSAOFAIXA = TCF.IDTABELACOMISSAOFAIXA
                           WHERE CURRENT_DATE BETWEEN DATE(TC.DATAINICIOVIGENCIA) AND COALESCE(TC.DATAFIMVIGENCIA, CURRENT_DATE)
                             AND CURRENT_DATE BETWEEN DATE(TCF.DATAINICIOVIGENCIA) AND COALESCE(TCF.DATAFIMVIGENCIA, CURRENT_DATE)
                             AND TCF.IDCLASSEDEPRODUTO = ?
                             AND TC.IDTABELACOMISSAO = ?
                           ORDER BY CASE WHEN TCF.TIPOFAIXA = 1
                                         THEN TCFI.DESCONTOINICIAL
                                         ELSE TCFI.VOLUMEINICIAL
                                    END";
            return Select<Tabelacomissaofaixaitem>(select,param.ToArray());
        }
    }
}
