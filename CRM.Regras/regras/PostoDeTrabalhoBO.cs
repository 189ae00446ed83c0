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
    /// Rules over PostoDeTrabalho: the reads and writes the screens make, through PostoDeTrabalhoDAO.
    /// </summary>
    public partial class PostoDeTrabalhoBO
    {
        private readonly PostoDeTrabalhoDAO PostoDeTrabalhoDAO;

        public PostoDeTrabalhoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            PostoDeTrabalhoDAO = new PostoDeTrabalhoDAO(TransactionDB, Controller);
        }

        public PostoDeTrabalho Get(long? IDJornadadetrabalho = null)
        {
            return PostoDeTrabalhoDAO.Get(IDJornadadetrabalho);
        }

        public PostoDeTrabalho Get(long IDPostoDeTrabalho)
        {
            return PostoDeTrabalhoDAO.Get(IDPostoDeTrabalho);
        }

        /// <summary>
        /// The work post, in the form the other BOs take (with its dependencies); a work post has
        /// no records of its own to load, so this is the post itself.
        /// </summary>
        public PostoDeTrabalho Get(long IDPostoDeTrabalho, bool CarregaDependencias)
        {
            return PostoDeTrabalhoDAO.Get(IDPostoDeTrabalho);
        }
    }
}
