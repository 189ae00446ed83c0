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
    /// Rules over AreadeNegocioPVConfiguradorTipoNegociacao: the reads and writes the screens make, through AreadeNegocioPVConfiguradorTipoNegociacaoDAO.
    /// </summary>
    public partial class AreadeNegocioPVConfiguradorTipoNegociacaoBO
    {
        private readonly AreadeNegocioPVConfiguradorTipoNegociacaoDAO AreadeNegocioPVConfiguradorTipoNegociacaoDAO;

        public AreadeNegocioPVConfiguradorTipoNegociacaoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            AreadeNegocioPVConfiguradorTipoNegociacaoDAO = new AreadeNegocioPVConfiguradorTipoNegociacaoDAO(TransactionDB, Controller);
        }

        public Task<List<AreadeNegocioPVConfiguradorTipoNegociacao>> GetListByPVConfiguradorTipoNegociacaoAsync(long IDPVConfiguradorTipoNegociacao)
        {
            return AreadeNegocioPVConfiguradorTipoNegociacaoDAO.GetListByPVConfiguradorTipoNegociacaoAsync(IDPVConfiguradorTipoNegociacao);
        }
    }
}
