using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.DAO.utils;
using CRM.DAO.utils.Attributes;
using CRM.Entidades;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over Local: the reads and writes the screens make, through LocalDAO.
    /// </summary>
    public partial class LocalBO
    {
        private readonly LocalDAO LocalDAO;

        public LocalBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            LocalDAO = new LocalDAO(TransactionDB, Controller);
        }

        public Task<List<Local>> GetLocaisDoParceiroFrequeciaDeAtividadesAsync(long IDParceiro, string ilike = "")
        {
            return LocalDAO.GetLocaisDoParceiroFrequeciaDeAtividadesAsync(IDParceiro, ilike);
        }

        public Task<decimal> GetAreaCultivavelByIDLocal(long IDLocal)
        {
            return LocalDAO.GetAreaCultivavelByIDLocal(IDLocal);
        }

        public Local GetPrimeiroLocalDoParceiro(long IDParceiro)
        {
            return LocalDAO.GetPrimeiroLocalDoParceiro(IDParceiro);
        }

        /// <summary>
        /// With no partner there are no sites: an empty list.
        /// </summary>
        public Task<List<Local>> GetLocaisDoParceiroFrequeciaDeAtividadesAsync(long? IDParceiro, string ilike = "")
        {
            return IDParceiro.HasValue ? LocalDAO.GetLocaisDoParceiroFrequeciaDeAtividadesAsync(IDParceiro.Value, ilike) : Task.FromResult(new List<Local>());
        }
    }
}
