using com.pelnedex.crm.domain.atividadeeconomica;
using System.Collections.Generic;

namespace com.pelnedex.crm.contracts.atividadeconomica
{
    /// <summary>
    /// Contrato com o banco para a entidade atividade economica
    /// </summary>
    public interface IAtividadeEconomicaRepository : IRepository<AtividadeEconomica>
    {
        List<AtividadeEconomica> findAtividadesEconomica();
    }
}
