/*
 * Reads Idioma rows through the base AbstractDAO. Its one added method, GetAsync, fetches a single
 * language by key with GetGenericAsync.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class IdiomaDAO : AbstractDAO<Idioma>
    {
        public IdiomaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        { 
        }
        public async Task<Idioma> GetAsync(long IDIdioma)
        {
            return await GetGenericAsync(IDIdioma); 
        }
    }
}
