using CRM.DAO;
using CRM.DAO.contexto;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over OportunidadeMotivoDadoNaoFechamento: the reads and writes the screens make, through OportunidadeMotivoDadoNaoFechamentoDAO.
    /// </summary>
    public partial class OportunidadeMotivoDadoNaoFechamentoBO
    {
        private readonly OportunidadeMotivoDadoNaoFechamentoDAO OportunidadeMotivoDadoNaoFechamentoDAO;

        public OportunidadeMotivoDadoNaoFechamentoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            OportunidadeMotivoDadoNaoFechamentoDAO = new OportunidadeMotivoDadoNaoFechamentoDAO(TransactionDB, Controller);
        }

        public List<OportunidadeMotivoDadoNaoFechamento> GetListByIDOportunidadeMotivo(long IDOportunidadeMotivo)
        {
            return OportunidadeMotivoDadoNaoFechamentoDAO.GetListByIDOportunidadeMotivo(IDOportunidadeMotivo);
        }
    }
}
