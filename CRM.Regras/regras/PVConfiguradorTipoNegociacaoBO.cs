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
    /// Rules over PVConfiguradorTipoNegociacao: the reads and writes the screens make, through PVConfiguradorTipoNegociacaoDAO.
    /// </summary>
    public partial class PVConfiguradorTipoNegociacaoBO
    {
        private readonly PVConfiguradorTipoNegociacaoDAO PVConfiguradorTipoNegociacaoDAO;

        public PVConfiguradorTipoNegociacaoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            PVConfiguradorTipoNegociacaoDAO = new PVConfiguradorTipoNegociacaoDAO(TransactionDB, Controller);
        }

        public Task<PVConfiguradorTipoNegociacao> GetAsync(long IDPVConfiguradorTipoNegociacao)
        {
            return PVConfiguradorTipoNegociacaoDAO.GetAsync(IDPVConfiguradorTipoNegociacao);
        }
    }
}
