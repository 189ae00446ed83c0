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
    /// Rules over Veiculo: the reads and writes the screens make, through VeiculoDAO.
    /// </summary>
    public partial class VeiculoBO
    {
        private readonly VeiculoDAO VeiculoDAO;

        public VeiculoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            VeiculoDAO = new VeiculoDAO(TransactionDB, Controller);
        }

        public List<Veiculo> GetListVeiculos(DateTime? DataSaida, string EXIBIR_VEICULO_POR)
        {
            return VeiculoDAO.GetListVeiculos(DataSaida, EXIBIR_VEICULO_POR);
        }

        /// <summary>Every vehicle of the company (no departure date to narrow them).</summary>
        public List<Veiculo> GetListVeiculos()
        {
            return VeiculoDAO.GetListVeiculos(null, "EMPRESA");
        }
    }
}
