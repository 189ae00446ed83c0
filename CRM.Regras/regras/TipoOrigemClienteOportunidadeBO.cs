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
    /// Rules over Tipoorigemclienteoportunidade: the reads and writes the screens make, through TipoOrigemClienteOportunidadeDAO.
    /// </summary>
    public partial class TipoOrigemClienteOportunidadeBO
    {
        private readonly TipoOrigemClienteOportunidadeDAO TipoOrigemClienteOportunidadeDAO;

        public TipoOrigemClienteOportunidadeBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            TipoOrigemClienteOportunidadeDAO = new TipoOrigemClienteOportunidadeDAO(TransactionDB, Controller);
        }

        public List<Tipoorigemclienteoportunidade> GetTiposOrigensClienteOportundiade()
        {
            return TipoOrigemClienteOportunidadeDAO.GetTiposOrigensClienteOportundiade();
        }
    }
}
