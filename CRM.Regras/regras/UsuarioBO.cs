using CRM.DAO;
using CRM.DAO.contexto;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over Usuario: the reads and writes the screens make, through UsuarioDAO.
    /// </summary>
    public partial class UsuarioBO
    {
        private readonly UsuarioDAO UsuarioDAO;

        public UsuarioBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0)
        {
            UsuarioDAO = new UsuarioDAO(TransactionDB, Controller, LimitResultados);
        }

        public Usuario Get(long ID)
        {
            return UsuarioDAO.Get(ID);
        }

        public Task<Usuario> GetAsync(long ID, Expression<Func<Usuario, object>>[] CamposConsulta = null, Expression<Func<Usuario, object>> CondicaoConsulta = null)
        {
            return UsuarioDAO.GetAsync(ID, CamposConsulta, CondicaoConsulta);
        }

        public bool isAdministrador(long IDUsuario, long IDFilial)
        {
            return UsuarioDAO.isAdministrador(IDUsuario, IDFilial);
        }
    }
}
