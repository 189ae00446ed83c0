/*
 * Extends IRepository for TipoOrigemClienteOportunidade with a single parameterless async query
 * that yields a list of those records.
 */
using com.pelnedex.crm.domain.tipoorigemclienteoportunidade;
using com.pelnedex.crm.contracts;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM_Mobile.Domain.com.pelnedex.cm.contracts.tipoOrigemClienteOportunidade
{
    public interface ITipoOrigemClienteOportunidadeRepository : IRepository<TipoOrigemClienteOportunidade>
    {
        Task<List<TipoOrigemClienteOportunidade>> GetTiposOrigemClienteAsync();
    }
}
