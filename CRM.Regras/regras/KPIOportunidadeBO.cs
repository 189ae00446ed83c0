using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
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
    /// Rules over KPIOportunidade: the reads and writes the screens make, through KPIOportunidadeDAO.
    /// </summary>
    public partial class KPIOportunidadeBO
    {
        private readonly KPIOportunidadeDAO KPIOportunidadeDAO;

        public KPIOportunidadeBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            KPIOportunidadeDAO = new KPIOportunidadeDAO(TransactionDB, Controller);
        }

        /// <summary>
        /// The logged-in user's opportunity KPI records of the template.
        /// </summary>
        public List<KPIOportunidade> GetByUsuario(TemplateKPI template)
        {
            return GetByUsuario(Contexto.Instance.IDUsuario, template);
        }

        public List<KPIOportunidade> GetByUsuario(long IDUsuario, TemplateKPI template)
        {
            return KPIOportunidadeDAO.GetByUsuario(IDUsuario, template);
        }
    }
}
