using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    public partial class CulturaBO
    {
        /// <summary>
        /// The active crops.
        /// </summary>
        public List<Cultura> GetListAtivas()
        {
            return CulturaDAO.GetList(true);
        }

        public Task<List<Cultura>> GetListAtivasAsync()
        {
            return CulturaDAO.GetListAsync(true);
        }
    }
}
