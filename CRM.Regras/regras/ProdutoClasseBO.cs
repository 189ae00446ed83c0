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
    /// Rules over ProdutoClasse: the reads and writes the screens make, through ProdutoClasseDAO.
    /// </summary>
    public partial class ProdutoClasseBO
    {
        private readonly ProdutoClasseDAO ProdutoClasseDAO;
        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public ProdutoClasseBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
            ProdutoClasseDAO = new ProdutoClasseDAO(TransactionDB, Controller);
        }

        /// <summary>
        /// The product's classes; with CarregaDependencias each also gets its product class.
        /// </summary>
        public async Task<List<ProdutoClasse>> GetListPorIDProdutoAsync(long IDProduto, bool CarregaDependencias = false)
        {
            var Lista = await ProdutoClasseDAO.GetListPorIDProdutoAsync(IDProduto);
            if (CarregaDependencias && Lista != null)
            {
                var ClasseDeProdutoDAO = new ClasseDeProdutoDAO(TransactionDB, Controller);
                foreach (var ProdutoClasse in Lista)
                    ProdutoClasse.ClasseDeProdutoEntidade = await ClasseDeProdutoDAO.GetGenericAsync(ProdutoClasse.IDClasseDeProduto);
            }
            return Lista;
        }
    }
}
