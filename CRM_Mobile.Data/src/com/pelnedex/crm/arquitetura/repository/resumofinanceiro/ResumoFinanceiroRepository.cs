/*
 * Reads a partner's financial summary and its overdue-title breakdown. Both methods return a
 * single object or null. Null covers both "no data" and a failed query, so callers cannot tell the
 * two apart. The summary query reports its exception through DCUtils.EnviaInsights before
 * returning null; the overdue query drops the exception silently. One shared instance is created
 * lazily through Instance.
 */
#region

using System;
using System.Collections.Generic;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.contracts;
using com.pelnedex.crm.contracts.resumofinanceiro;
using com.pelnedex.crm.domain.resumofinanceiro;
using com.pelnedex.crm.domain.titulo;
using com.pelnedex.crm.utils.enuns;
using System.Linq;

#endregion

namespace com.pelnedex.crm.arquitetura.repository.resumofinanceiro
{
    public class ResumoFinanceiroRepository : Repository<ResumoFinanceiro>, IResumoFinanceiroRepository
    {
        #region "Instancia"

        /// <summary>
        /// Shared repository object, null until Instance is first read.
        /// </summary>
        private static ResumoFinanceiroRepository _Instance;
        public static ResumoFinanceiroRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new ResumoFinanceiroRepository();
                }
                return _Instance;
            }
        }

        #endregion

        #region Metodos
        /// <summary>
        /// Picks one summary per partner: the extra clause sorts by DATE(DATAULTIMAATUALIZACAO)
        /// descending and keeps one row. Because only the day part is compared, two summaries
        /// updated on the same day are not ordered between themselves.
        /// </summary>
        public ResumoFinanceiro findResumoFinanceiro(long idParceiro)
        {
            try
            {
                // The LEFT JOIN keeps a summary whose partner row is missing, with PARCEIRO_NOME
                // null.
                return (from rf in Select<ResumoFinanceiro>  (@"SELECT 
                                        P.NOME AS PARCEIRO_NOME,
                                        RF.CHAVEERP,                                        
                                        RF.DATAANTEPENULTIMACOMPRA, 
                                        RF.DATAANTEPENULTIMOPEDIDO,
                                        RF.DATAMAIORACUMULO, 
                                        RF.DATAMAIORCOMPRA, 
                                        RF.DATAMAIORPEDIDO, 
                                        RF.DATAPENULTIMACOMPRA, 
                                        RF.DATAPENULTIMOPEDIDO, 
                                        RF.DATAPRIMEIRACOMPRA, 
                                        RF.DATAPRIMEIROPEDIDO,
                                        RF.DATAULTIMAATUALIZACAO, 
                                        RF.DATAULTIMACOMPRA, 
                                        RF.DATAULTIMOPEDIDO, 
                                        RF.IDPARCEIRO, 
                                        RF.IDRESUMOFINANCEIRO, 
                                        RF.MAIORANTECIPACAO, 
                                        RF.MAIORATRASODETITULO, 
                                        RF.NUMEROCHEQUESDEVOLVIDOS, 
                                        RF.NUMERODECOMPRAS, 
                                        RF.NUMERODEPEDIDOS, 
                                        RF.NUMERODETITULOSATRASADOS, 
                                        RF.NUMERODETITULOSPENDENTES, 
                                        RF.NUMERODETITULOSPONTUAIS, 
                                        RF.NUMERODETITULOSVENCIDOS, 
                                        RF.NUMEROTITULOSANTECIPADOS, 
                                        RF.SALDODETITULOSARECEBER, 
                                        RF.SALDODETITULOSVENCIDOS, 
                                        RF.VALORANTEPENULTIMACOMPRA, 
                                        RF.VALORANTEPENULTIMOPEDIDO, 
                                        RF.VALORDISPONIVELVENDA, 
                                        RF.VALORMAIORACUMULO, 
                                        RF.VALORMAIORCOMPRA, 
                                        RF.VALORMAIORPEDIDO, 
                                        RF.VALORPENULTIMACOMPRA, 
                                        RF.VALORPENULTIMOPEDIDO, 
                                        RF.VALORPRIMEIRACOMPRA, 
                                        RF.VALORPRIMEIROPEDIDO, 
                                        RF.VALORTITULOSAPAGAR, 
                                        RF.VALORTITULOSARECEBER, 
                                        RF.VALORULTIMACOMPRA, 
                                        RF.VALORULTIMOPEDIDO 
                                   FROM RESUMOFINANCEIRO AS RF
                                   LEFT JOIN PARCEIRO AS P ON (P.IDPARCEIRO = RF.IDPARCEIRO)
                                  WHERE RF.IDPARCEIRO = ? "
                                                        , new object[] { idParceiro }, @"ORDER BY DATE(RF.DATAULTIMAATUALIZACAO) DESC LIMIT 1"
                                                        )
                        select rf).FirstOrDefault();
            }
            catch (Exception ex)
            {
                // The failure is reported with its exception and a fixed message; the two trailing
                // arguments are passed as null.
                DCUtils.EnviaInsights(ex, "Erro na consulta ResumoFinaceiro", null, null);
                return null;
            }
        }

        /// <summary>
        /// Collapses the partner's RESUMOTITULOSATRASADOS rows into one Titulo holding five
        /// description, quantity and value buckets.
        /// </summary>
        public Titulo findTitulosAtrasados(long idParceiro)
        {
            try
            {
                // Each QUANTIDADEn and VALORn is summed per group. For example, two rows with
                // identical descriptions and QUANTIDADE1 of 2 and 3 become one row with
                // QUANTIDADE1 = 5.
                string QUERY = @"SELECT descricao1 DESCRICAO1, SUM(QUANTIDADE1) QUANTIDADE1, SUM(VALOR1) VALOR1, 
                                descricao2 DESCRICAO2, SUM(QUANTIDADE2) QUANTIDADE2, SUM(VALOR2) VALOR2, 
                                descricao3 DESCRICAO3, SUM(QUANTIDADE3) QUANTIDADE3, SUM(VALOR3) VALOR3, 
                                descricao4 DESCRICAO4, SUM(QUANTIDADE4) QUANTIDADE4, SUM(VALOR4) VALOR4, 
                                descricao5 DESCRICAO5, SUM(QUANTIDADE5) QUANTIDADE5, SUM(VALOR5) VALOR5 
                                FROM RESUMOTITULOSATRASADOS 
                                WHERE IDPARCEIRO = ?";

                // Grouping is by partner and all five descriptions. Rows that differ in any
                // description therefore form separate groups.
                List<Titulo> titulos = Select<Titulo>(QUERY, new object[] { idParceiro }, " group by idparceiro, descricao1, descricao2, descricao3, descricao4, descricao5  ");

                // Only the first group is returned. With several groups the rest are dropped, and
                // the order among groups is not fixed by the query.
                if (titulos != null && titulos.Count > 0)
                {
                    return titulos[0];
                }
                else
                {
                    return null;
                }
            }
            catch
            {
                // Any exception during the query is swallowed and turned into null, with nothing
                // reported.
                return null;
            }
        }

        #endregion
    }
}
