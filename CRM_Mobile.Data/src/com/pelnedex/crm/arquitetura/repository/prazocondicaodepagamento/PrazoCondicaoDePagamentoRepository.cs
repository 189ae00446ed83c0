/*
 * Reads the installment terms of a payment condition from the local database through the Select
 * helper inherited from Repository. It does this in two ways: listing the terms themselves, or
 * checking whether any terms exist. One shared instance is created on first access to Instance and
 * reused after that.
 */
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.domain.prazocondicaodepagamento;
using com.pelnedex.crm.contracts.prazoCondicaodepagamento;

namespace com.pelnedex.crm.arquitetura.repository.prazocondicaodepagamento
{
    public class PrazoCondicaoDePagamentoRepository : Repository, IPrazoCondicaoDePagamentoRepository
    {
        private static PrazoCondicaoDePagamentoRepository _Instance;

        public static PrazoCondicaoDePagamentoRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new PrazoCondicaoDePagamentoRepository();
                }
                return _Instance;
            }
        }

        /// <summary>
        /// Passing -1 as the second argument, which is the default, returns every term of the
        /// condition. For example, findPrazoCondicaoDePagamento(5) lists all terms of condition 5,
        /// with the lowest PARCELA first. The term id is bound twice because each ? placeholder
        /// takes its own value. The LEFT JOIN keeps terms that have no matching condition row, and
        /// CALCULOCOMERCIALANTECIPACAO comes back null for them.
        /// </summary>
        public List<PrazoCondicaoDePagamento> findPrazoCondicaoDePagamento(long IDCondicaoDePagamento, long IDPrazoCondicaoDePagamento = -1)
        {
            return Select<PrazoCondicaoDePagamento>(@"SELECT PCP.IDPRAZOCONDICAODEPAGAMENTO, 
                                                             PCP.IDCONDICAODEPAGAMENTO, 
                                                             PCP.PARCELA, 
                                                             PCP.DIASDEVENCIMENTO, 
                                                             PCP.DATAVENCIMENTO,
                                                             CP.CALCULOCOMERCIALANTECIPACAO
                                                        FROM PRAZOCONDICAODEPAGAMENTO PCP
                                                        LEFT JOIN CONDICAODEPAGAMENTO CP ON CP.IDCONDICAODEPAGAMENTO = PCP.IDCONDICAODEPAGAMENTO
                                                       WHERE PCP.IDCONDICAODEPAGAMENTO = ?
                                                         AND (PCP.IDPRAZOCONDICAODEPAGAMENTO = ? OR ? = -1)
                                                       ORDER BY PCP.PARCELA ASC", new object[] { IDCondicaoDePagamento, IDPrazoCondicaoDePagamento, IDPrazoCondicaoDePagamento }, "");
        }

        public bool ExistePrazoCondicaoDePagamento(long idCondicaoDePagamento)
        {
            // The count is aliased as IDPRAZOCONDICAODEPAGAMENTO so that it maps onto the entity's
            // id property and can be read from there. FirstOrDefault yields 0 if no row comes
            // back, so the result is then false.
            return Select<PrazoCondicaoDePagamento>(@"SELECT COUNT(IDPRAZOCONDICAODEPAGAMENTO) AS IDPRAZOCONDICAODEPAGAMENTO                                                             
                                                        FROM PRAZOCONDICAODEPAGAMENTO
                                                       WHERE IDCONDICAODEPAGAMENTO = ?", idCondicaoDePagamento, "")
                                                    .Select(s => s.idPrazoCondicaoDePagamento).FirstOrDefault() > 0;
        }
    }
}
