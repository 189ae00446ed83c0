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
    /// Rules over FrequenciaDeAtividadesProduto: the reads and writes the screens make, through FrequenciaDeAtividadesProdutoDAO.
    /// </summary>
    public partial class FrequenciaDeAtividadesProdutoBO
    {
        private readonly FrequenciaDeAtividadesProdutoDAO FrequenciaDeAtividadesProdutoDAO;

        public FrequenciaDeAtividadesProdutoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            FrequenciaDeAtividadesProdutoDAO = new FrequenciaDeAtividadesProdutoDAO(TransactionDB, Controller);
        }

        public List<FrequenciaDeAtividadesProduto> GetListProdtoList(long IDFrequenciaDeAtividadesLocalFaturamentoProduto)
        {
            return FrequenciaDeAtividadesProdutoDAO.GetListProdtoList(IDFrequenciaDeAtividadesLocalFaturamentoProduto);
        }

        /// <summary>Saves it; a new one (id 0 or -1) gets the next id of its sequence first.</summary>
        public void Salvar(FrequenciaDeAtividadesProduto FrequenciaDeAtividadesProduto)
        {
            if (FrequenciaDeAtividadesProduto.IDFrequenciaDeAtividadesProduto <= 0)
                FrequenciaDeAtividadesProduto.IDFrequenciaDeAtividadesProduto = DralaTraController.Instance.GetNextID("FREQUENCIADEATIVIDADESPRODUTO", "", null, FrequenciaDeAtividadesProdutoDAO.TransactionDB);
            FrequenciaDeAtividadesProdutoDAO.Salvar(FrequenciaDeAtividadesProduto);
        }

        public void Excluir(long IDFrequenciaDeAtividadesProduto)
        {
            FrequenciaDeAtividadesProdutoDAO.Excluir(IDFrequenciaDeAtividadesProduto);
        }
    }
}
