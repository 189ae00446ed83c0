using System.Linq;
using com.pelnedex.crm.domain.simulacaotroca;

namespace com.pelnedex.crm.arquitetura.repository.simulacaotroca
{
    /// <summary>
    /// Reads barter simulations (SIMULACAOTROCA) with the names of their site, silo, partner,
    /// campaign and barter product.
    /// </summary>
    public class SimulacaoTrocaRepository : Repository
    {
        private static SimulacaoTrocaRepository _Instance;

        public static SimulacaoTrocaRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new SimulacaoTrocaRepository();
                }

                return _Instance;
            }
        }

        /// <summary>
        /// The simulation with this id; null when there is none. The campaign is named "year -
        /// barter product", as the items name it.
        /// </summary>
        public SimulacaoTroca GetPorID(long IDSimulacaoTroca)
        {
            return Select<SimulacaoTroca>(@"SELECT ST.*,
                                                   L.DESCRICAO AS LOCAL_DESCRICAO,
                                                   S.DESCRICAO AS SILO_DESCRICAO,
                                                   PA.NOME AS PARCEIRO_NOME,
                                                   CT.ANO || ' - ' || PT.DESCRICAO AS CAMPANHATROCA_DESCRICAO,
                                                   PT.DESCRICAO AS PRODUTO_DESCRICAO
                                              FROM SIMULACAOTROCA ST
                                              LEFT JOIN LOCAL L ON L.IDLOCAL = ST.IDLOCAL
                                              LEFT JOIN SILO S ON S.IDSILO = ST.IDSILO
                                              LEFT JOIN PARCEIRO PA ON PA.IDPARCEIRO = ST.IDPARCEIRO
                                              LEFT JOIN CAMPANHATROCA CT ON CT.IDCAMPANHATROCA = ST.IDCAMPANHATROCA
                                              LEFT JOIN PRODUTO PT ON PT.IDPRODUTO = CT.IDPRODUTOTROCA
                                             WHERE ST.IDSIMULACAOTROCA = ?", IDSimulacaoTroca)?.FirstOrDefault();
        }
    }
}
