using System.Collections.Generic;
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

        /// <summary>
        /// Writes the simulation's note and last maintenance date back to its row; true when the
        /// row was updated.
        /// </summary>
        public bool Salvar(SimulacaoTroca simulacaoTroca)
        {
            return Execute("UPDATE SIMULACAOTROCA SET OBSERVACAO = ?, DATAULTIMAMANUTENCAO = ? WHERE IDSIMULACAOTROCA = ?",
                           new object[] { simulacaoTroca.Observacao, simulacaoTroca.DataUltimaManutencao, simulacaoTroca.IDSimulacaoTroca }) == 1;
        }

        /// <summary>
        /// One row per item of the simulation for its printed report: the company and branch, the
        /// product (with its presentation quantity), the figures of the item, the site and partner
        /// and the campaign ("year - barter product").
        /// </summary>
        public List<RelatorioItensSimulacaoTroca> GetItensSimulacaoTroca_Relatorio(long IDSimulacaoTroca)
        {
            return Select<RelatorioItensSimulacaoTroca>(@"SELECT PE.NOME AS EMPRESA,
                                                                 LF.DESCRICAO AS FILIAL,
                                                                 IST.IDITEMSIMULACAOTROCA,
                                                                 IST.IDSIMULACAOTROCA,
                                                                 P.IDPRODUTO,
                                                                 P.DESCRICAO AS PRODUTO,
                                                                 COALESCE(P.QUANTIDADEAPRESENTACAO, 0) AS QUANTIDADEAPRESENTACAOPRODUTO,
                                                                 COALESCE(IST.DOSE, 0) AS DOSE,
                                                                 COALESCE(IST.AREA, 0) AS AREA,
                                                                 COALESCE(IST.NUMEROAPLICACAO, 0) AS NUMEROAPLICACAO,
                                                                 COALESCE(IST.QUANTIDADECALCULADA, 0) AS QUANTIDADECALCULADA,
                                                                 COALESCE(IST.QUANTIDADE, 0) AS QUANTIDADE,
                                                                 COALESCE(IST.VALOR, 0) AS VALOR,
                                                                 COALESCE(IST.TOTALBASE, 0) AS TOTALBASE,
                                                                 COALESCE(IST.TOTALCOMERCIAL, 0) AS TOTALCOMERCIAL,
                                                                 COALESCE(IST.VALORUNITARIOPRODUTO, 0) AS VALORUNITARIOPRODUTO,
                                                                 ST.IDLOCAL,
                                                                 L.DESCRICAO AS LOCAL,
                                                                 ST.IDPARCEIRO,
                                                                 PA.NOME AS NOME,
                                                                 ST.IDCAMPANHATROCA,
                                                                 CT.ANO || ' - ' || PT.DESCRICAO AS CAMPANHA
                                                            FROM ITEMSIMULACAOTROCA IST
                                                           INNER JOIN SIMULACAOTROCA ST ON ST.IDSIMULACAOTROCA = IST.IDSIMULACAOTROCA
                                                           INNER JOIN PRODUTO P ON P.IDPRODUTO = IST.IDPRODUTO
                                                            LEFT JOIN FILIAL F ON F.IDFILIAL = ST.IDFILIAL
                                                            LEFT JOIN LOCAL LF ON LF.IDLOCAL = F.IDLOCAL
                                                            LEFT JOIN PARCEIRO PE ON PE.IDPARCEIRO = F.IDPARCEIRO
                                                            LEFT JOIN LOCAL L ON L.IDLOCAL = ST.IDLOCAL
                                                            LEFT JOIN PARCEIRO PA ON PA.IDPARCEIRO = ST.IDPARCEIRO
                                                            LEFT JOIN CAMPANHATROCA CT ON CT.IDCAMPANHATROCA = ST.IDCAMPANHATROCA
                                                            LEFT JOIN PRODUTO PT ON PT.IDPRODUTO = CT.IDPRODUTOTROCA
                                                           WHERE IST.IDSIMULACAOTROCA = ?
                                                           ORDER BY P.DESCRICAO", IDSimulacaoTroca) ?? new List<RelatorioItensSimulacaoTroca>();
        }

        /// <summary>
        /// Every simulation, with the same joined names as GetPorID; an empty list when the query
        /// fails.
        /// </summary>
        public List<SimulacaoTroca> Select()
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
                                              LEFT JOIN PRODUTO PT ON PT.IDPRODUTO = CT.IDPRODUTOTROCA") ?? new List<SimulacaoTroca>();
        }
    }
}
