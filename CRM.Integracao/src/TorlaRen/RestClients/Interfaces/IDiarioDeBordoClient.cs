/*
 * Declares asynchronous reads of DiarioDeBordo records: all of them, one by Id, or those for one
 * Safra id.
 */
using CRM.Integracao.TorlaRen.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.Integracao.TorlaRen.RestClients.Interfaces
{
    public interface IDiarioDeBordoClient
    {
        Task<List<DiarioDeBordo>> GetDiarioDeBordos();
        Task<DiarioDeBordo> GetDiarioDeBordo(long Id);
        Task<List<DiarioDeBordo>> GetDiariosDeBordoPorSafra(long IdSafra);
    }
}
