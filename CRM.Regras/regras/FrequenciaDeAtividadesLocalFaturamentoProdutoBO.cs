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

        /// <summary>Saves it; a new one (id 0 or -1) gets the next id of its sequence first.</summary>
        public void Salvar(FrequenciaDeAtividadesLocalFaturamentoProduto FrequenciaDeAtividadesLocalFaturamentoProduto)
        {
            if (FrequenciaDeAtividadesLocalFaturamentoProduto.IDFrequenciaDeAtividadesLocalFaturamentoProduto <= 0)
                FrequenciaDeAtividadesLocalFaturamentoProduto.IDFrequenciaDeAtividadesLocalFaturamentoProduto = DralaTraController.Instance.GetNextID("FREQUENCIADEATIVIDADESLOCALFATURAMENTOPRODUTO", "", null, FrequenciaDeAtividadesLocalFaturamentoProdutoDAO.TransactionDB);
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

        /// <summary>The billing location with its stored products, as the screen's save reads them.</summary>
        public FrequenciaDeAtividadesLocalFaturamentoProduto Get(long IDFrequenciaDeAtividadesLocalFaturamentoProduto)
        {
            var registro = FrequenciaDeAtividadesLocalFaturamentoProdutoDAO.Get(IDFrequenciaDeAtividadesLocalFaturamentoProduto);
            if (registro != null)
                registro.listaFrequenciaDeAtividadesProduto = new FrequenciaDeAtividadesProdutoBO().GetListProdtoList(IDFrequenciaDeAtividadesLocalFaturamentoProduto);
            return registro;
        }

        public FrequenciaDeAtividadesDoParceiro VerificarDuplicidadeDoLocal(long IDLocal)
        {
            return FrequenciaDeAtividadesLocalFaturamentoProdutoDAO.VerificarDuplicidadeDoLocal(IDLocal);
        }
    }
}
