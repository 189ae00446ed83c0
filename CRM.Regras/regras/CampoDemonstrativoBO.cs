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
    /// Rules over CampoDemonstrativo: the reads and writes the screens make, through CampoDemonstrativoDAO.
    /// </summary>
    public partial class CampoDemonstrativoBO
    {
        private readonly CampoDemonstrativoDAO CampoDemonstrativoDAO;

        public CampoDemonstrativoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            CampoDemonstrativoDAO = new CampoDemonstrativoDAO(TransactionDB, Controller);
        }

        public Task<CampoDemonstrativo> GetAsync(long IDCampoDemonstrativo)
        {
            return CampoDemonstrativoDAO.GetAsync(IDCampoDemonstrativo);
        }

        public Task SalvarAsync(CampoDemonstrativo CampoDemonstrativo)
        {
            return CampoDemonstrativoDAO.SalvarAsync(CampoDemonstrativo);
        }

        public Task<List<Regiao>> GetRegiaoSmartAsync(long idParceiro, string q = "")
        {
            return CampoDemonstrativoDAO.GetRegiaoSmartAsync(idParceiro, q);
        }

        public Task<CampoDemonstrativo> GetAsync(long ID, Expression<Func<CampoDemonstrativo, object>>[] CamposConsulta = null, Expression<Func<CampoDemonstrativo, object>> CondicaoConsulta = null)
        {
            return CampoDemonstrativoDAO.GetGenericAsync(ID, CamposConsulta, CondicaoConsulta);
        }
    }
}
