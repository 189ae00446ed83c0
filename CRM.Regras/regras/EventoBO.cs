using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over Evento (the events of the business group that the event management lists),
    /// through EventoDAO.
    /// </summary>
    public partial class EventoBO
    {
        private readonly EventoDAO EventoDAO;

        public EventoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            EventoDAO = new EventoDAO(TransactionDB, Controller);
        }

        /// <summary>The events of the business group (of the partner's invitations when given), soonest first.</summary>
        public async Task<List<Evento>> GetListByIDGrupoEmpresarialAsync(long IDGrupoEmpresarial, long? IDParceiro = null)
        {
            var eventos = await EventoDAO.GetListByIDGrupoEmpresarialAsync(IDGrupoEmpresarial, IDParceiro) ?? new List<Evento>();
            return eventos.OrderBy(e => e.DataHoraInicio).ToList();
        }
    }
}
