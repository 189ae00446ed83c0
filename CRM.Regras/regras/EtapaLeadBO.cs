using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.DAO.utils;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over EtapaLead: the reads and writes the screens make, through EtapaLeadDAO.
    /// </summary>
    public partial class EtapaLeadBO
    {
        private readonly EtapaLeadDAO EtapaLeadDAO;

        public EtapaLeadBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            EtapaLeadDAO = new EtapaLeadDAO(TransactionDB, Controller);
        }

        public List<EtapaLead> GetList()
        {
            return EtapaLeadDAO.GetList();
        }

        /// <summary>The stages; with ApenasAtivas only the active ones.</summary>
        public List<EtapaLead> GetList(bool ApenasAtivas)
        {
            var lista = EtapaLeadDAO.GetList();
            return ApenasAtivas ? lista.FindAll(e => e.Ativo) : lista;
        }
    }
}
