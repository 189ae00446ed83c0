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
    /// Rules over SegmentoCondicaoGeralVenda: the reads and writes the screens make, through SegmentoCondicaoGeralVendaDAO.
    /// </summary>
    public partial class SegmentoCondicaoGeralVendaBO
    {
        private readonly SegmentoCondicaoGeralVendaDAO SegmentoCondicaoGeralVendaDAO;

        public SegmentoCondicaoGeralVendaBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            SegmentoCondicaoGeralVendaDAO = new SegmentoCondicaoGeralVendaDAO(TransactionDB, Controller);
        }

        public SegmentoCondicaoGeralVenda GetByListIDClasseDeProduto(string ListIDClasseDeProduto)
        {
            return SegmentoCondicaoGeralVendaDAO.GetByListIDClasseDeProduto(ListIDClasseDeProduto);
        }
    }
}
