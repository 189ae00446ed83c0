/*
 * Declares asynchronous reads of Maquinario records, either one by id or the full list.
 */
using CRM.Integracao.TorlaRen.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.Integracao.TorlaRen.RestClients.Interfaces
{
    public interface IMaquinarioClient
    {
        Task<Maquinario> GetMaquinarioById(long id);
        Task<List<Maquinario>> GetMaquinariosAll();
    }
}
