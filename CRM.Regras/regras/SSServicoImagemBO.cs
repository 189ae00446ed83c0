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
    /// Rules over SSServicoImagem: the reads and writes the screens make, through SSServicoImagemDAO.
    /// </summary>
    public partial class SSServicoImagemBO
    {
        private readonly SSServicoImagemDAO SSServicoImagemDAO;

        public SSServicoImagemBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            SSServicoImagemDAO = new SSServicoImagemDAO(TransactionDB, Controller);
        }

        public Task<List<SSServicoImagem>> GetListByIDSServicoAsync(long IDSSServico)
        {
            return SSServicoImagemDAO.GetListByIDSServicoAsync(IDSSServico);
        }

        public bool Remover(long ID)
        {
            return SSServicoImagemDAO.Remove(ID);
        }

        public Task SalvarAsync(SSServicoImagem entity)
        {
            return SSServicoImagemDAO.SaveChangesAsync(entity);
        }
    }
}
