/*
 * Extends IRepository<UnidadeFederativa> with a full list read, in synchronous and Task-returning
 * forms. It also has a single lookup by nullable decimal key that overloads the same method name,
 * and the argument decides which one runs.
 */
using System.Collections.Generic;
using System.Net.NetworkInformation;
using com.pelnedex.crm.domain.unidadefederativa;
using System.Threading.Tasks;

namespace com.pelnedex.crm.contracts.unidadefederativa
{
    public interface IUnidadeFederativaRepository : IRepository<UnidadeFederativa>
    {
        List<UnidadeFederativa> findUnidadeFederativa();
        Task<List<UnidadeFederativa>> findUnidadeFederativaAsync();

        UnidadeFederativa findUnidadeFederativa(decimal? unidadeFederativa);
    }
}
