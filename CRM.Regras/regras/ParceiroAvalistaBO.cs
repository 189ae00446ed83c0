using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using CRM.Entidades.utils;
using Microsoft.Extensions.Caching.Memory;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over ParceiroAvalista: the reads and writes the screens make, through ParceiroAvalistaDAO.
    /// </summary>
    public partial class ParceiroAvalistaBO
    {
        private readonly ParceiroAvalistaDAO ParceiroAvalistaDAO;

        public ParceiroAvalistaBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            ParceiroAvalistaDAO = new ParceiroAvalistaDAO(TransactionDB, Controller);
        }

        public List<ParceiroAvalista> GetListByParceiro(long IDParceiro, List<long> IDsJaInseridos = null, bool apenasAtivos = true)
        {
            return ParceiroAvalistaDAO.GetListByParceiro(IDParceiro, IDsJaInseridos, apenasAtivos);
        }

        /// <summary>
        /// Saves the partner's guarantors, each linked to IDParceiro (the id the partner got when
        /// it was saved).
        /// </summary>
        public void SaveChangesRange(IEnumerable<ParceiroAvalista> ParceiroAvalistas, long IDParceiro)
        {
            if (ParceiroAvalistas == null)
                return;
            foreach (var ParceiroAvalista in ParceiroAvalistas)
            {
                ParceiroAvalista.IDParceiro = IDParceiro;
                ParceiroAvalistaDAO.SaveChanges(ParceiroAvalista);
            }
        }
    }
}
