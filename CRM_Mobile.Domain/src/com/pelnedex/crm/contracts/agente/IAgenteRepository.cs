using com.pelnedex.crm.domain.agente;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace com.pelnedex.crm.contracts.agente
{
    /// <summary>
    /// Contrato com o banco para a entidade agente
    /// </summary>
    public interface IAgenteRepository
    {
        Task<List<Agente>> findAgentesAsync();
        bool ExisteAgentes();
    }
}
