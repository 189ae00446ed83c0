using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over KPIAtendimento: the reads and writes the screens make, through KPIAtendimentoDAO.
    /// </summary>
    public partial class KPIAtendimentoBO
    {
        private readonly KPIAtendimentoDAO KPIAtendimentoDAO;

        public KPIAtendimentoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            KPIAtendimentoDAO = new KPIAtendimentoDAO(TransactionDB, Controller);
        }

        public List<KPIAtendimento> GetByUsuario(long IDUsuario)
        {
            return KPIAtendimentoDAO.GetByUsuario(IDUsuario);
        }
    }
}
