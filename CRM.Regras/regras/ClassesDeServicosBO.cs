using CRM.DAO;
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
    /// Rules over ClassesDeServicos: the reads and writes the screens make, through ClassesDeServicosDAO.
    /// </summary>
    public partial class ClassesDeServicosBO
    {
        private readonly ClassesDeServicosDAO ClassesDeServicosDAO;

        public ClassesDeServicosBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            ClassesDeServicosDAO = new ClassesDeServicosDAO(TransactionDB, Controller);
        }

        public List<ClassesDeServicos> GetListAtivos(string q)
        {
            return ClassesDeServicosDAO.GetListAtivos(q);
        }
    }
}
