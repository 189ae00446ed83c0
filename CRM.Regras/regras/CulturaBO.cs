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

        /// <summary>
        /// The crop as the screens ask for it with their dependencies flag; a crop has no related
        /// records of its own to load, so the row is the whole answer.
        /// </summary>
        public Task<Cultura> GetAsync(long IDCultura, bool CarregaDependencias)
        {
            return GetAsync(IDCultura);
        }
    }
}
