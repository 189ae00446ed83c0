using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using cEmpresa = CRM.Entidades.entidades.Empresa;
using cGenerica = CRM.Entidades.entidades.EntidadeGenerica;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over cEmpresa: the reads and writes the screens make, through EmpresaDAO.
    /// </summary>
    public partial class EmpresaBO
    {
        private readonly EmpresaDAO EmpresaDAO;

        public EmpresaBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            EmpresaDAO = new EmpresaDAO(TransactionDB, Controller);
        }

        public cEmpresa GetLogoEmpresa(long IDEmpresa)
        {
            return EmpresaDAO.GetLogoEmpresa(IDEmpresa);
        }
    }
}
