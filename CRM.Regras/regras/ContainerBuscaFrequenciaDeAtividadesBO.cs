using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over ContainerBuscaFrequenciaDeAtividades: the reads and writes the screens make, through ContainerBuscaFrequenciaDeAtividadesDAO.
    /// </summary>
    public partial class ContainerBuscaFrequenciaDeAtividadesBO
    {
        private readonly ContainerBuscaFrequenciaDeAtividadesDAO ContainerBuscaFrequenciaDeAtividadesDAO;

        public ContainerBuscaFrequenciaDeAtividadesBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            ContainerBuscaFrequenciaDeAtividadesDAO = new ContainerBuscaFrequenciaDeAtividadesDAO(TransactionDB, Controller);
        }

        public List<ContainerBuscaFrequenciaDeAtividades> GetListLocalDeFaturamentoPorIDFrequenciaDeAtividadesLocalFaturamentoProduto(long? IDFrequenciaDeAtividadesLocalFaturamentoProduto)
        {
            return ContainerBuscaFrequenciaDeAtividadesDAO.GetListLocalDeFaturamentoPorIDFrequenciaDeAtividadesLocalFaturamentoProduto(IDFrequenciaDeAtividadesLocalFaturamentoProduto);
        }

        public Task<List<ContainerBuscaFrequenciaDeAtividades>> GetListLocalDeFaturamentoPorIDFrequenciaDeAtividadesDoParceiroAsync(long? IDFrequenciaDeAtividadesDoParceiro)
        {
            return ContainerBuscaFrequenciaDeAtividadesDAO.GetListLocalDeFaturamentoPorIDFrequenciaDeAtividadesDoParceiroAsync(IDFrequenciaDeAtividadesDoParceiro);
        }
    }
}
