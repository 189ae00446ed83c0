using CRM.Entidades.entidades;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    public partial class LocalBO
    {
        public Local Get(long IDLocal)
        {
            return LocalDAO.GetPorID(IDLocal);
        }

        public Local GetByID(long IDLocal)
        {
            return LocalDAO.GetPorID(IDLocal);
        }

        public Task<Local> GetAsync(long IDLocal)
        {
            return LocalDAO.GetPorIDAsync(IDLocal);
        }
    }
}
