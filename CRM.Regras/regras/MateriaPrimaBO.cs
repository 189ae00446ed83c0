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
    /// Rules over MateriaPrima: the reads and writes the screens make, through MateriaPrimaDAO.
    /// </summary>
    public partial class MateriaPrimaBO
    {
        private readonly MateriaPrimaDAO MateriaPrimaDAO;

        public MateriaPrimaBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            MateriaPrimaDAO = new MateriaPrimaDAO(TransactionDB, Controller);
        }

        public Task<List<MateriaPrima>> GetMateriaPrimaFormuladorAsync(long IDLinhaProduto, bool granulados, bool farelados, bool semGranul, bool fonteN, bool fonteP, bool fonteK, bool micronutrientes)
        {
            return MateriaPrimaDAO.GetMateriaPrimaFormuladorAsync(IDLinhaProduto, granulados, farelados, semGranul, fonteN, fonteP, fonteK, micronutrientes);
        }
    
        /// <summary>
        /// Every raw material of the product line, whatever its physical form or nutrient source.
        /// </summary>
        public Task<List<MateriaPrima>> GetMateriaPrimaFormuladorAsync(long IDLinhaProduto)
        {
            return MateriaPrimaDAO.GetMateriaPrimaFormuladorAsync(IDLinhaProduto, true, true, true, false, false, false, false);
        }
    
        /// <summary>
        /// The raw material's price a unit (kg) in force today; 0 when it has none.
        /// </summary>
        public decimal GetPrecoVigente(MateriaPrima MateriaPrima)
        {
            return MateriaPrimaDAO.GetPrecoVigente(MateriaPrima.IDProduto, Contexto.Instance.DataHoraAtual) ?? 0m;
        }
    }
}
