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
    /// Rules over FrequenciaDeAtividadesLocalFaturamentoProduto: the reads and writes the screens make, through FrequenciaDeAtividadesLocalFaturamentoProdutoDAO.
    /// </summary>
    public partial class FrequenciaDeAtividadesLocalFaturamentoProdutoBO
    {
        private readonly FrequenciaDeAtividadesLocalFaturamentoProdutoDAO FrequenciaDeAtividadesLocalFaturamentoProdutoDAO;

        public FrequenciaDeAtividadesLocalFaturamentoProdutoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            FrequenciaDeAtividadesLocalFaturamentoProdutoDAO = new FrequenciaDeAtividadesLocalFaturamentoProdutoDAO(TransactionDB, Controller);
        }

        public void Salvar(FrequenciaDeAtividadesLocalFaturamentoProduto FrequenciaDeAtividadesLocalFaturamentoProduto)
        {
            FrequenciaDeAtividadesLocalFaturamentoProdutoDAO.Salvar(FrequenciaDeAtividadesLocalFaturamentoProduto);
        }

        public void Excluir(long IDFrequenciaDeAtividadesLocalFaturamentoProduto)
        {
            FrequenciaDeAtividadesLocalFaturamentoProdutoDAO.Excluir(IDFrequenciaDeAtividadesLocalFaturamentoProduto);
        }

        public Task<FrequenciaDeAtividadesLocalFaturamentoProduto> GetAsync(long IDFrequenciaDeAtividadesLocalFaturamentoProduto)
        {
            return FrequenciaDeAtividadesLocalFaturamentoProdutoDAO.GetAsync(IDFrequenciaDeAtividadesLocalFaturamentoProduto);
        }

        public FrequenciaDeAtividadesLocalFaturamentoProduto Get(long IDFrequenciaDeAtividadesLocalFaturamentoProduto)
        {
            return FrequenciaDeAtividadesLocalFaturamentoProdutoDAO.Get(IDFrequenciaDeAtividadesLocalFaturamentoProduto);
        }

        public FrequenciaDeAtividadesDoParceiro VerificarDuplicidadeDoLocal(long IDLocal)
        {
            return FrequenciaDeAtividadesLocalFaturamentoProdutoDAO.VerificarDuplicidadeDoLocal(IDLocal);
        }
    }
}
