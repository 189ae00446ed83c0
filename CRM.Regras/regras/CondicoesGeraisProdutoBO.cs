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
    /// Rules over CondicoesGeraisProduto: the reads and writes the screens make, through CondicoesGeraisProdutoDAO.
    /// </summary>
    public partial class CondicoesGeraisProdutoBO
    {
        private readonly CondicoesGeraisProdutoDAO CondicoesGeraisProdutoDAO;

        public CondicoesGeraisProdutoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            CondicoesGeraisProdutoDAO = new CondicoesGeraisProdutoDAO(TransactionDB, Controller);
        }

        public List<CondicoesGeraisProduto> GetList()
        {
            return CondicoesGeraisProdutoDAO.GetList();
        }
    
        /// <summary>
        /// The products' general sale conditions; with SomentePreenchidas only those whose text is
        /// filled.
        /// </summary>
        public List<CondicoesGeraisProduto> GetList(bool SomentePreenchidas)
        {
            var Condicoes = CondicoesGeraisProdutoDAO.GetList();
            return SomentePreenchidas ? Condicoes.FindAll(c => !string.IsNullOrEmpty(c.CondicoesGeraisDeVendaProduto)) : Condicoes;
        }
    }
}
