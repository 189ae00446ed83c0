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
    /// Rules over CroquiAreaUsuario: the reads and writes the screens make, through CroquiAreaUsuarioDAO.
    /// </summary>
    public partial class CroquiAreaUsuarioBO
    {
        private readonly CroquiAreaUsuarioDAO CroquiAreaUsuarioDAO;

        public CroquiAreaUsuarioBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            CroquiAreaUsuarioDAO = new CroquiAreaUsuarioDAO(TransactionDB, Controller);
        }

        public Task<List<CroquiAreaUsuario>> GetListByIDCroquiAreaAsync(long IDCroquiArea)
        {
            return CroquiAreaUsuarioDAO.GetListByIDCroquiAreaAsync(IDCroquiArea);
        }

        public bool Remover(long ID)
        {
            return CroquiAreaUsuarioDAO.Remove(ID);
        }
    }
}
