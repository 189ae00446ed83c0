/*
 * Declares asynchronous Safra reads by id, as a full list, filtered by propriedadeId, or as a
 * separate summarized list.
 */
using CRM.Integracao.TorlaRen.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.Integracao.TorlaRen.RestClients.Interfaces
{
    public interface ISafraClient
    {
        Task<Safra> GetSafraById(long id);
        Task<List<Safra>> GetSafraAll();
        Task<List<Safra>> GetSafraByPropriedade(long propriedadeId);
        Task<List<Safra>> GetSafraSummarized();
    }
}
