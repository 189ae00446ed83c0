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
    /// Rules over TabelaDePreco: the reads and writes the screens make, through TabelaDePrecoDAO.
    /// </summary>
    public partial class TabelaDePrecoBO
    {
        private readonly TabelaDePrecoDAO TabelaDePrecoDAO;

        public TabelaDePrecoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            TabelaDePrecoDAO = new TabelaDePrecoDAO(TransactionDB, Controller);
        }

        public decimal GetPrecoByIdItemTabelaDePreco(long idItemTabelaDePreco)
        {
            return TabelaDePrecoDAO.GetPrecoByIdItemTabelaDePreco(idItemTabelaDePreco);
        }
    }
}
