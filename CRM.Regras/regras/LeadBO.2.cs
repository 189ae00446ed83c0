using CRM.DAO.dao;
using System.Linq;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    public partial class LeadBO
    {
        /// <summary>
        /// The user's leads of the given registration type, with no place, stage or team filter.
        /// </summary>
        public Task<List<Lead>> GetLeadsAsync(TipocCadastroLeadEnum tipoCadastro, long? IdUsuario)
        {
            return LeadDAO.GetLeadsAsync(tipoCadastro, IdUsuario, null, null, null, null);
        }

        public bool Excluir(long ID)
        {
            return LeadDAO.Remove(ID);
        }
    }
}
