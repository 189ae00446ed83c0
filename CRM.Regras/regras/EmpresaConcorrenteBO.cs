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
    /// Rules over Empresaconcorrente: the reads and writes the screens make, through EmpresaConcorrenteDAO.
    /// </summary>
    public partial class EmpresaConcorrenteBO
    {
        private readonly EmpresaConcorrenteDAO EmpresaConcorrenteDAO;

        public EmpresaConcorrenteBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            EmpresaConcorrenteDAO = new EmpresaConcorrenteDAO(TransactionDB, Controller);
        }

        public Task<List<Empresaconcorrente>> GetEmpresasConcorrenteDescricaoNaoExataAsync(string Descricao, long idEmpresa, long? IDProdutoConcorrente = null)
        {
            return EmpresaConcorrenteDAO.GetEmpresasConcorrenteDescricaoNaoExataAsync(Descricao, idEmpresa, IDProdutoConcorrente);
        }
    }
}
