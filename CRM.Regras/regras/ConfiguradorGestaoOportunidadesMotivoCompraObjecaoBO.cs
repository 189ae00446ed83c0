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
    /// Rules over ConfiguradorGestaoOportunidadesMotivoCompraObjecao: the reads and writes the screens make, through ConfiguradorGestaoOportunidadesMotivoCompraObjecaoDAO.
    /// </summary>
    public partial class ConfiguradorGestaoOportunidadesMotivoCompraObjecaoBO
    {
        private readonly ConfiguradorGestaoOportunidadesMotivoCompraObjecaoDAO ConfiguradorGestaoOportunidadesMotivoCompraObjecaoDAO;

        public ConfiguradorGestaoOportunidadesMotivoCompraObjecaoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            ConfiguradorGestaoOportunidadesMotivoCompraObjecaoDAO = new ConfiguradorGestaoOportunidadesMotivoCompraObjecaoDAO(TransactionDB, Controller);
        }

        public Task<ConfiguradorGestaoOportunidadesMotivoCompraObjecao> GetByIDFunilEIDEtapaAsync(long IDFunil, long IDEtapa)
        {
            return ConfiguradorGestaoOportunidadesMotivoCompraObjecaoDAO.GetByIDFunilEIDEtapaAsync(IDFunil, IDEtapa);
        }
    }
}
