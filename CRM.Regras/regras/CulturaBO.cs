using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over Cultura: the reads and writes the screens make, through CulturaDAO.
    /// </summary>
    public partial class CulturaBO
    {
        private readonly CulturaDAO CulturaDAO;

        public CulturaBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            CulturaDAO = new CulturaDAO(TransactionDB, Controller);
        }

        public Cultura Get(long IDCultura)
        {
            return CulturaDAO.Get(IDCultura);
        }

        public Task<Cultura> GetAsync(long IDCultura)
        {
            return CulturaDAO.GetAsync(IDCultura);
        }

        public Cultura GetCulturaByIdSafra(long idsafra)
        {
            return CulturaDAO.GetCulturaByIdSafra(idsafra);
        }

        public Task<Cultura> GetAsync(long ID, Expression<Func<Cultura, object>>[] CamposConsulta = null, Expression<Func<Cultura, object>> CondicaoConsulta = null)
        {
            return CulturaDAO.GetGenericAsync(ID, CamposConsulta, CondicaoConsulta);
        }
    }
}
