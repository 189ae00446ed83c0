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
    /// The diet-consumption chart of a dairy-herd inspection: one line a pasture product, its
    /// monthly consumption by the herd's diets (through DietaPastagemManualDAO).
    /// </summary>
    public partial class ResumoPastagemGraficoDietaBO
    {
        private readonly DietaPastagemManualDAO DietaPastagemManualDAO;

        public ResumoPastagemGraficoDietaBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            DietaPastagemManualDAO = new DietaPastagemManualDAO(TransactionDB, Controller);
        }

        /// <summary>
        /// The consumption per product and month in the year, for the animal categories given (all
        /// when none). With ApenasComConsumo, products with no consumption in any month are left out.
        /// Colours are left at 0 for the screen to assign.
        /// </summary>
        public async Task<List<ResumoPastagemDieta>> GetDadosGraficoDietaAsync(long IDVistoria, int Ano, List<long> IdsCategoria, bool ApenasComConsumo)
        {
            var consumos = await DietaPastagemManualDAO.GetConsumosDeDietasPorIdVistoriaAnoECategoriaAnimalAsync(IDVistoria, Ano, IdsCategoria);
            var resumo = consumos.Select(c => new ResumoPastagemDieta
            {
                IdProduto = c.IDProduto,
                DescricaoProduto = c.PastagemDescricao,
                ConsumoMes1 = c.Consumo_Mes1, ConsumoMes2 = c.Consumo_Mes2, ConsumoMes3 = c.Consumo_Mes3,
                ConsumoMes4 = c.Consumo_Mes4, ConsumoMes5 = c.Consumo_Mes5, ConsumoMes6 = c.Consumo_Mes6,
                ConsumoMes7 = c.Consumo_Mes7, ConsumoMes8 = c.Consumo_Mes8, ConsumoMes9 = c.Consumo_Mes9,
                ConsumoMes10 = c.Consumo_Mes10, ConsumoMes11 = c.Consumo_Mes11, ConsumoMes12 = c.Consumo_Mes12
            }).ToList();
            if (ApenasComConsumo)
                resumo = resumo.Where(r => new[] { r.ConsumoMes1, r.ConsumoMes2, r.ConsumoMes3, r.ConsumoMes4, r.ConsumoMes5, r.ConsumoMes6,
                                                   r.ConsumoMes7, r.ConsumoMes8, r.ConsumoMes9, r.ConsumoMes10, r.ConsumoMes11, r.ConsumoMes12 }.Any(v => (v ?? 0) != 0)).ToList();
            return resumo;
        }
    }
}
