using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using Contexto = CRM.DAO.Contexto;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over TipoFornecedor: the reads and writes the screens make, through TipoFornecedorDAO.
    /// </summary>
    public partial class TipoFornecedorBO
    {
        private readonly TipoFornecedorDAO TipoFornecedorDAO;

        public TipoFornecedorBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            TipoFornecedorDAO = new TipoFornecedorDAO(TransactionDB, Controller);
        }

        public TipoFornecedor Get(long? IDTipoFornecedor = null)
        {
            return TipoFornecedorDAO.Get(IDTipoFornecedor);
        }

        public List<TipoFornecedor> GetListAtivos()
        {
            return TipoFornecedorDAO.GetListAtivos();
        }
    }
}
