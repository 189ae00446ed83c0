using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades;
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
    /// Rules over PlanoSafra: the reads and writes the screens make, through PlanoSafraDAO.
    /// </summary>
    public partial class PlanoSafraBO
    {
        private readonly PlanoSafraDAO PlanoSafraDAO;

        public PlanoSafraBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            PlanoSafraDAO = new PlanoSafraDAO(TransactionDB, Controller);
        }

        public Task<List<PlanoSafra>> GetListaPlanoSafraParaEscoamentoAsync(long? IDParceiro, long? IDSafra, long? IDPropriedade)
        {
            return PlanoSafraDAO.GetListaPlanoSafraParaEscoamentoAsync(IDParceiro, IDSafra, IDPropriedade);
        }

        public List<PlanoSafra> GetListaPlanoSafraParaEscoamento(long? IDParceiro, long? IDSafra, long? IDPropriedade)
        {
            return PlanoSafraDAO.GetListaPlanoSafraParaEscoamento(IDParceiro, IDSafra, IDPropriedade);
        }
    }
}
