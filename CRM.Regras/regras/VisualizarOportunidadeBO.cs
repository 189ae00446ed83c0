using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.container.VisualizarOportunidade;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over ContainerVisualizarOportunidade: the reads and writes the screens make, through VisualizarOportunidadeDAO.
    /// </summary>
    public partial class VisualizarOportunidadeBO
    {
        private readonly VisualizarOportunidadeDAO VisualizarOportunidadeDAO;

        public VisualizarOportunidadeBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            VisualizarOportunidadeDAO = new VisualizarOportunidadeDAO(TransactionDB, Controller);
        }

        public Task<ContainerDadosPrincipais> GetDadosPrincipaisAsync(long Idoportunidade)
        {
            return VisualizarOportunidadeDAO.GetDadosPrincipaisAsync(Idoportunidade);
        }
    }
}
