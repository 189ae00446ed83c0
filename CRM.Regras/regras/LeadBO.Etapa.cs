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

        /// <summary>
        /// Whether the lead stays in its stage past the stage's limit: the server marks such a lead
        /// with the colour its card takes (CorPadraoEtapaVencida).
        /// </summary>
        public bool VerificaEtapaVencida(Lead lead)
        {
            return !string.IsNullOrWhiteSpace(lead?.CorPadraoEtapaVencida);
        }

        /// <summary>The same check on the lead as the database holds it now.</summary>
        public async Task<bool> VerificaEtapaVencidaAsync(Lead lead)
        {
            if (lead == null)
                return false;
            var atual = await GetLeadAsync(lead.IDLead);
            return VerificaEtapaVencida(atual ?? lead);
        }
    }
}
