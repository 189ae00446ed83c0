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
    /// Rules over CampoDemonstrativoProdutoConcorrente: the reads and writes the screens make, through CampoDemonstrativoProdutoConcorrenteDAO.
    /// </summary>
    public partial class CampoDemonstrativoProdutoConcorrenteBO
    {
        private readonly CampoDemonstrativoProdutoConcorrenteDAO CampoDemonstrativoProdutoConcorrenteDAO;

        public CampoDemonstrativoProdutoConcorrenteBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            CampoDemonstrativoProdutoConcorrenteDAO = new CampoDemonstrativoProdutoConcorrenteDAO(TransactionDB, Controller);
        }

        public Task<CampoDemonstrativoProdutoConcorrente> GetAsync(long IDCampoDemonstrativoProdutoConcorrente)
        {
            return CampoDemonstrativoProdutoConcorrenteDAO.GetAsync(IDCampoDemonstrativoProdutoConcorrente);
        }

        public Task SalvarAsync(CampoDemonstrativoProdutoConcorrente CampoDemonstrativoProdutoConcorrente)
        {
            return CampoDemonstrativoProdutoConcorrenteDAO.SalvarAsync(CampoDemonstrativoProdutoConcorrente);
        }
    }
}
