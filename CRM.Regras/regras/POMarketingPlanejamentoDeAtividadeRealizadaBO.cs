using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over POMarketingPlanejamentoDeAtividadeRealizada: the marketing-plan activity a visit
    /// carried out.
    /// </summary>
    public partial class POMarketingPlanejamentoDeAtividadeRealizadaBO
    {
        private readonly POMarketingPlanejamentoDeAtividadeRealizadaDAO POMarketingPlanejamentoDeAtividadeRealizadaDAO;

        public POMarketingPlanejamentoDeAtividadeRealizadaBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            POMarketingPlanejamentoDeAtividadeRealizadaDAO = new POMarketingPlanejamentoDeAtividadeRealizadaDAO(TransactionDB, Controller);
        }

        public POMarketingPlanejamentoDeAtividadeRealizada GetPorIDAtendimento(long IDAtendimento)
        {
            return POMarketingPlanejamentoDeAtividadeRealizadaDAO.GetPorIdAtendimento(IDAtendimento);
        }
    }
}
