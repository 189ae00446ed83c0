/*
 * Extends IRepository<TipoAtendimento> with one unfiltered list read, offered in both a
 * synchronous and a Task-returning form.
 */
using System.Collections.Generic;
using System.Net.NetworkInformation;
using com.pelnedex.crm.domain.tipoatendimento;
using System.Threading.Tasks;

namespace com.pelnedex.crm.contracts.tipoatendimento
{
    public interface ITipoAtendimentoRepository : IRepository<TipoAtendimento>
    {
        List<TipoAtendimento> findTipoAtendimento();
        Task<List<TipoAtendimento>> findTipoAtendimentoaAsync();
    }
}
