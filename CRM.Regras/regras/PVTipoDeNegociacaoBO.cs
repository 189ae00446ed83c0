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
    /// Rules over PVTipoDeNegociacao: the reads and writes the screens make, through PVTipoDeNegociacaoDAO.
    /// </summary>
    public partial class PVTipoDeNegociacaoBO
    {
        private readonly PVTipoDeNegociacaoDAO PVTipoDeNegociacaoDAO;

        public PVTipoDeNegociacaoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0)
        {
            PVTipoDeNegociacaoDAO = new PVTipoDeNegociacaoDAO(TransactionDB, Controller, LimitResultados);
        }

        public Task<List<PVTipoDeNegociacao>> GetListAtivosComGrupoEmpresarialDoContextoAsync(long? IDAreaDeNegocio = null)
        {
            return PVTipoDeNegociacaoDAO.GetListAtivosComGrupoEmpresarialDoContextoAsync(IDAreaDeNegocio);
        }
    }
}
