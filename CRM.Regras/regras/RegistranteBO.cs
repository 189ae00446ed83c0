using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over Registrante: the reads and writes the screens make, through RegistranteDAO.
    /// </summary>
    public partial class RegistranteBO
    {
        private readonly RegistranteDAO RegistranteDAO;

        public RegistranteBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0)
        {
            RegistranteDAO = new RegistranteDAO(TransactionDB, Controller, LimitResultados);
        }

        public List<Registrante> GetList(string q, long[] listaJaInseridos = null)
        {
            return RegistranteDAO.GetList(q, listaJaInseridos);
        }

        public Task<List<Registrante>> GetListAsync()
        {
            return RegistranteDAO.GetListAsync();
        }

        public Task<Registrante> GetAsync(long ID, Expression<Func<Registrante, object>>[] CamposConsulta = null, Expression<Func<Registrante, object>> CondicaoConsulta = null)
        {
            return RegistranteDAO.GetGenericAsync(ID, CamposConsulta, CondicaoConsulta);
        }

        /// <summary>Every registrant, for the pickers that filter the list themselves.</summary>
        public List<Registrante> GetList()
        {
            return GetList(string.Empty);
        }
    }
}
