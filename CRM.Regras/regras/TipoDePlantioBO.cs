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
    /// Rules over Tipodeplantio: the reads and writes the screens make, through TipoDePlantioDAO.
    /// </summary>
    public partial class TipoDePlantioBO
    {
        private readonly TipoDePlantioDAO TipoDePlantioDAO;

        public TipoDePlantioBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            TipoDePlantioDAO = new TipoDePlantioDAO(TransactionDB, Controller);
        }

        public List<Tipodeplantio> GetTipoDePlantio()
        {
            return TipoDePlantioDAO.GetTipoDePlantio();
        }

        public Task<List<Tipodeplantio>> GetTipoDePlantioAsync()
        {
            return TipoDePlantioDAO.GetTipoDePlantioAsync();
        }

        /// <summary>The planting type of the id, or null.</summary>
        public Tipodeplantio GetTipoDePlantio(long IDTipoDePlantio)
        {
            return GetTipoDePlantio().FirstOrDefault(x => x.idtipodeplantio == IDTipoDePlantio);
        }
    }
}
