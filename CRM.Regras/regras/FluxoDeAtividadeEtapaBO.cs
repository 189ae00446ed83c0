using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over FluxoDeAtividadeEtapa: the stages of an activity flow, through FluxoDeAtividadeEtapaDAO.
    /// </summary>
    public partial class FluxoDeAtividadeEtapaBO
    {
        private readonly FluxoDeAtividadeEtapaDAO FluxoDeAtividadeEtapaDAO;

        public FluxoDeAtividadeEtapaBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            FluxoDeAtividadeEtapaDAO = new FluxoDeAtividadeEtapaDAO(TransactionDB, Controller);
        }

        public Task<List<FluxoDeAtividadeEtapa>> GetListPorFluxoDeAtividadeAsync(long IDFluxoDeAtividade, bool SomenteVigentes = false, string Descricao = "")
        {
            return FluxoDeAtividadeEtapaDAO.GetListPorFluxoDeAtividadeAsync(IDFluxoDeAtividade, SomenteVigentes, Descricao);
        }
    }
}
