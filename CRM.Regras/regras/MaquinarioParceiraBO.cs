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
    /// Rules over MaquinarioParceira: the reads and writes the screens make, through MaquinarioParceiraDAO.
    /// </summary>
    public partial class MaquinarioParceiraBO
    {
        private readonly MaquinarioParceiraDAO MaquinarioParceiraDAO;

        public MaquinarioParceiraBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            MaquinarioParceiraDAO = new MaquinarioParceiraDAO(TransactionDB, Controller);
        }

        public Task<List<MaquinarioParceira>> GetListAsync()
        {
            return MaquinarioParceiraDAO.GetListAsync();
        }

        public Task<MaquinarioParceira> GetAsync(long ID, Expression<Func<MaquinarioParceira, object>>[] CamposConsulta = null, Expression<Func<MaquinarioParceira, object>> CondicaoConsulta = null)
        {
            return MaquinarioParceiraDAO.GetGenericAsync(ID, CamposConsulta, CondicaoConsulta);
        }
    }
}
