/*
 * Declares two asynchronous posts: one taking only a path, one taking text content and a path.
 */
using System.Threading.Tasks;

namespace CRM.Integracao.TorlaRen.RestClients.Interfaces
{
    public interface IUploadClient
    {
        Task PostZip(string path);
        Task PostTxt(string txtContent, string path);
    }
}
