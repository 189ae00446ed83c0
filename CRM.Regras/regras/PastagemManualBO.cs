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
    /// Rules over PastagemProdutoPastagemManual: the reads and writes the screens make, through PastagemManualDAO.
    /// </summary>
    public partial class PastagemManualBO
    {
        private readonly PastagemManualDAO PastagemManualDAO;

        public PastagemManualBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            PastagemManualDAO = new PastagemManualDAO(TransactionDB, Controller);
        }

        public PastagemProdutoPastagemManual Get(long IdPastagemProdutoPastagemManual)
        {
            return PastagemManualDAO.Get(IdPastagemProdutoPastagemManual);
        }

        public List<PastagemProdutoPastagemManual> GetListPastagemManualPorIdPastagemProduto(long IDPastagemProduto)
        {
            return PastagemManualDAO.GetListPastagemManualPorIdPastagemProduto(IDPastagemProduto);
        }

        public PastagemProdutoPastagemManual GetValoresProducaoPorIdVistoriaIdProdutoEAno(long? IdVistoria, long IdProduto, int Ano)
        {
            return PastagemManualDAO.GetValoresProducaoPorIdVistoriaIdProdutoEAno(IdVistoria, IdProduto, Ano);
        }

        public bool Salvar(PastagemProdutoPastagemManual _PastagemManual, DCOperacao operacao = DCOperacao.Inclusao)
        {
            return PastagemManualDAO.Salvar(_PastagemManual, operacao);
        }

        public bool Excluir(long IdPastagemProdutoPastagemManual)
        {
            return PastagemManualDAO.Excluir(IdPastagemProdutoPastagemManual);
        }

        public bool PossuiPastagemManualMesmoAno(long IDPastagemProduto, int Ano)
        {
            return PastagemManualDAO.PossuiPastagemManualMesmoAno(IDPastagemProduto, Ano);
        }

        public bool PossuiSazonalidadeContinuaPorProduto(long idProduto)
        {
            return PastagemManualDAO.PossuiSazonalidadeContinuaPorProduto(idProduto);
        }

        public List<int> GetIndiceMesesProduzPastagemManual(long IdPastagemProduto, int Ano, bool PossuiSazonalidadeContinua = false, bool DataSelecionado = false)
        {
            return PastagemManualDAO.GetIndiceMesesProduzPastagemManual(IdPastagemProduto, Ano, PossuiSazonalidadeContinua, DataSelecionado);
        }
    }
}
