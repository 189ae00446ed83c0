using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over DietaPastagemManual: the reads and writes the screens make, through DietaPastagemManualDAO.
    /// </summary>
    public partial class DietaPastagemManualBO
    {
        private readonly DietaPastagemManualDAO DietaPastagemManualDAO;

        public DietaPastagemManualBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            DietaPastagemManualDAO = new DietaPastagemManualDAO(TransactionDB, Controller);
        }

        public DietaPastagemManual Get(long IdDietaPastagemManual)
        {
            return DietaPastagemManualDAO.Get(IdDietaPastagemManual);
        }

        public DietaPastagemManual GetConsumoDeDietasPorIdVistoriaIdProdutoEAno(long? IDVistoria, long IDDietaPastagemManual, long IDProduto, int Ano)
        {
            return DietaPastagemManualDAO.GetConsumoDeDietasPorIdVistoriaIdProdutoEAno(IDVistoria, IDDietaPastagemManual, IDProduto, Ano);
        }

        public List<DietaPastagemManual> GetListDietaPastagemManualPorIdDieta(long IDDieta)
        {
            return DietaPastagemManualDAO.GetListDietaPastagemManualPorIdDieta(IDDieta);
        }

        public bool Salvar(DietaPastagemManual _DietaPastagemManual, DCOperacao operacao = DCOperacao.odInsert)
        {
            return DietaPastagemManualDAO.Salvar(_DietaPastagemManual, operacao);
        }

        public bool Excluir(long IdDietaPastagemManual)
        {
            return DietaPastagemManualDAO.Excluir(IdDietaPastagemManual);
        }

        public void ExcluiPorIdVistoriaProdutoEAno(long IDVistoria, long IDProduto, int Ano)
        {
            DietaPastagemManualDAO.ExcluiPorIdVistoriaProdutoEAno(IDVistoria, IDProduto, Ano);
        }

        public void ExcluiPorIdVistoria(long IDVistoria)
        {
            DietaPastagemManualDAO.ExcluiPorIdVistoria(IDVistoria);
        }
    }
}
