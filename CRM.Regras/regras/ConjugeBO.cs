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
    /// Rules over Conjuge: the reads and writes the screens make, through ConjugeDAO.
    /// </summary>
    public partial class ConjugeBO
    {
        private readonly ConjugeDAO ConjugeDAO;

        public ConjugeBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            ConjugeDAO = new ConjugeDAO(TransactionDB, Controller);
        }

        public Task<System.Collections.Generic.List<Conjuge>> GetListaVinculoPessoaConjugeAsync(long? IDParceiro)
        {
            return ConjugeDAO.GetListaVinculoPessoaConjugeAsync(IDParceiro);
        }
    }
}
