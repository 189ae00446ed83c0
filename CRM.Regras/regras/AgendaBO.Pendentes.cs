using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    public partial class AgendaBO
    {
        /// <summary>
        /// The partner's pending agenda entries (neither done nor cancelled, not yet attended)
        /// that are not already linked to the given activity record (Chave / IDChave).
        /// </summary>
        public async Task<List<Agenda>> GetPendentesPelaAtividadePorParceiroAsync(string Chave, long IDChave, long IDParceiro)
        {
            var Pendentes = await AgendaDAO.GetAgendasPendentesPorParceiroAsync(IDParceiro) ?? new List<Agenda>();
            return Pendentes.Where(a => !(a.chave == Chave && a.IDChave == IDChave)).ToList();
        }

        public Task SalvarAsync(Agenda Agenda)
        {
            return AgendaDAO.SaveChangesAsync(Agenda);
        }
    }
}
