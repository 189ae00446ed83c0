using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// The diet side of a dairy herd inspection's pasture chart: one row per feed (product) with
    /// what the herd's diets consume of it in each month of the year (daily intake × 30 × animals),
    /// for the chosen animal categories, through DietaPastagemManualDAO.
    /// </summary>
    public class ResumoPastagemGraficoDietaBO
    {
        private readonly DietaPastagemManualDAO DietaPastagemManualDAO;

        public ResumoPastagemGraficoDietaBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            DietaPastagemManualDAO = new DietaPastagemManualDAO(TransactionDB, Controller);
        }

        /// <summary>
        /// The monthly consumption of each feed; with ConsumoDiario each month holds the daily
        /// figure (the month's divided by 30) instead.
        /// </summary>
        public async Task<List<ResumoPastagemDieta>> GetDadosGraficoDietaAsync(long IDVistoria, int Ano, List<long> IDsCategoriaAnimal, bool ConsumoDiario)
        {
            var Consumos = await DietaPastagemManualDAO.GetConsumosDeDietasPorIdVistoriaAnoECategoriaAnimalAsync(IDVistoria, Ano, IDsCategoriaAnimal)
                ?? new List<DietaPastagemManual>();
            decimal Divisor = ConsumoDiario ? 30 : 1;
            decimal? Soma(IEnumerable<decimal?> Valores) => Valores.Any(v => v.HasValue) ? Valores.Sum(v => v ?? 0) / Divisor : (decimal?)null;

            return Consumos.GroupBy(x => x.IDProduto).Select(g => new ResumoPastagemDieta
            {
                IdProduto = g.Key,
                DescricaoProduto = g.First().PastagemDescricao,
                ConsumoMes1 = Soma(g.Select(x => x.Consumo_Mes1)),
                ConsumoMes2 = Soma(g.Select(x => x.Consumo_Mes2)),
                ConsumoMes3 = Soma(g.Select(x => x.Consumo_Mes3)),
                ConsumoMes4 = Soma(g.Select(x => x.Consumo_Mes4)),
                ConsumoMes5 = Soma(g.Select(x => x.Consumo_Mes5)),
                ConsumoMes6 = Soma(g.Select(x => x.Consumo_Mes6)),
                ConsumoMes7 = Soma(g.Select(x => x.Consumo_Mes7)),
                ConsumoMes8 = Soma(g.Select(x => x.Consumo_Mes8)),
                ConsumoMes9 = Soma(g.Select(x => x.Consumo_Mes9)),
                ConsumoMes10 = Soma(g.Select(x => x.Consumo_Mes10)),
                ConsumoMes11 = Soma(g.Select(x => x.Consumo_Mes11)),
                ConsumoMes12 = Soma(g.Select(x => x.Consumo_Mes12))
            }).ToList();
        }
    }
}
