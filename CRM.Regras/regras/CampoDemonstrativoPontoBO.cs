using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over CampoDemonstrativoPonto: the reads and writes the screens make, through CampoDemonstrativoPontoDAO.
    /// </summary>
    public partial class CampoDemonstrativoPontoBO
    {
        private readonly CampoDemonstrativoPontoDAO CampoDemonstrativoPontoDAO;

        public CampoDemonstrativoPontoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            CampoDemonstrativoPontoDAO = new CampoDemonstrativoPontoDAO(TransactionDB, Controller);
        }

        public void Salvar(CampoDemonstrativoPonto CampoDemonstrativoPonto)
        {
            CampoDemonstrativoPontoDAO.Salvar(CampoDemonstrativoPonto);
        }

        public Task<List<CampoDemonstrativoPonto>> GetCroquPorCampoDemonstrativoAsync(long IDCampoDemonstrativo)
        {
            return CampoDemonstrativoPontoDAO.GetCroquPorCampoDemonstrativoAsync(IDCampoDemonstrativo);
        }

        public List<CampoDemonstrativoPonto> GetCroquPorCampoDemonstrativo(long IDCampoDemonstrativo)
        {
            return CampoDemonstrativoPontoDAO.GetCroquPorCampoDemonstrativo(IDCampoDemonstrativo);
        }

        public long GetCroquiCampoDemonstrativoOrdem(long IDCampoDemonstrativo)
        {
            return CampoDemonstrativoPontoDAO.GetCroquiCampoDemonstrativoOrdem(IDCampoDemonstrativo);
        }

        /// <summary>
        /// Deletes every point of the demonstration field (the points are read by id first).
        /// </summary>
        public void ExcluirPorCampoDemonstrativo(long IDCampoDemonstrativo)
        {
            foreach (var ponto in CampoDemonstrativoPontoDAO.RemoverPorCampoDemonstrativo(IDCampoDemonstrativo))
                CampoDemonstrativoPontoDAO.Remover(ponto.IDCampoDemonstrativoPonto);
        }
    }
}
