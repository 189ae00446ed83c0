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
    /// Rules over Areadenegocio: the reads and writes the screens make, through AreaDeNegocioDAO.
    /// </summary>
    public partial class AreaDeNegocioBO
    {
        private readonly AreaDeNegocioDAO AreaDeNegocioDAO;

        public AreaDeNegocioBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            AreaDeNegocioDAO = new AreaDeNegocioDAO(TransactionDB, Controller);
        }

        public Task<List<Areadenegocio>> GetAreasNegocioUsuarioAsync(long IDUsuario, string Busca = null)
        {
            return AreaDeNegocioDAO.GetAreasNegocioUsuarioAsync(IDUsuario, Busca);
        }
    }
}
