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
    /// Rules over Usuarioareadenegocio: the reads and writes the screens make, through UsuarioAreaDeNegocioDAO.
    /// </summary>
    public partial class UsuarioAreaDeNegocioBO
    {
        private readonly UsuarioAreaDeNegocioDAO UsuarioAreaDeNegocioDAO;

        public UsuarioAreaDeNegocioBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            UsuarioAreaDeNegocioDAO = new UsuarioAreaDeNegocioDAO(TransactionDB, Controller);
        }

        public Task<List<Usuarioareadenegocio>> GetListByIDUsuarioAsync(long IDUsuario)
        {
            return UsuarioAreaDeNegocioDAO.GetListByIDUsuarioAsync(IDUsuario);
        }
    }
}
