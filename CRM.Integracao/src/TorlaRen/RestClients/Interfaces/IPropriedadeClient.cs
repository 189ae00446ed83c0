/*
 * Declares asynchronous reads of Propriedade records, either a single one by id or the full list.
 */
using CRM.Integracao.TorlaRen.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.Integracao.TorlaRen.RestClients.Interfaces
{
    public interface IPropriedadeClient
    {
        Task<Propriedade> GetPropriedadeById(long id);
        Task<List<Propriedade>> GetPropriedadeAll();
    }
}
