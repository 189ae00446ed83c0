using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over the ração stock recorded in a dairy-herd inspection (VISTORIARACAOESTOQUE): reading,
    /// checking and saving a stock entry, and carrying the stock typed in a diet back to the
    /// inspection.
    /// </summary>
    public partial class VistoriaRacaoEstoqueBO
    {
        private readonly VistoriaRacaoEstoqueDAO VistoriaRacaoEstoqueDAO;
        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public VistoriaRacaoEstoqueBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
            VistoriaRacaoEstoqueDAO = new VistoriaRacaoEstoqueDAO(TransactionDB, Controller);
        }

        /// <summary>Saves the entry; a new one (id 0 or less) first takes the next id.</summary>
        public async Task<bool> SalvarAsync(VistoriaRacaoEstoque Entidade)
        {
            if (Entidade.IDVistoriaRacaoEstoque <= 0)
                Entidade.IDVistoriaRacaoEstoque = (Controller ?? DralaTraController.Instance).GetNextID("VISTORIARACAOESTOQUE", "", null, TransactionDB);
            await VistoriaRacaoEstoqueDAO.SalvarAsync(Entidade);
            return true;
        }

        public Task Excluir(long IDVistoriaRacaoEstoque)
        {
            return VistoriaRacaoEstoqueDAO.Excluir(IDVistoriaRacaoEstoque);
        }

        public Task<VistoriaRacaoEstoque> GetPorIDAsync(long IDVistoriaRacaoEstoque)
        {
            return VistoriaRacaoEstoqueDAO.GetPorIDAsync(IDVistoriaRacaoEstoque);
        }

        /// <summary>The ração stock entries of the inspection.</summary>
        public Task<List<VistoriaRacaoEstoque>> BuscarVistoriaRacaoEstoque(long IDVistoriaRebanhoLeiteiro)
        {
            return VistoriaRacaoEstoqueDAO.GetVistoriaRacaoEstoqueAsync(IDVistoriaRebanhoLeiteiro);
        }

        /// <summary>The inspection's stock entry of the product, or null.</summary>
        public Task<VistoriaRacaoEstoque> GetPorIdVistoriaIDProdutoRacaoAsync(long IDVistoriaRebanhoLeiteiro, long IDProduto)
        {
            return VistoriaRacaoEstoqueDAO.GetVistoriaRacaoEstoquePorIdVistoriaEIDRacaoAsync(IDVistoriaRebanhoLeiteiro, IDProduto);
        }

        /// <summary>
        /// Null when the entry may be saved, else why not: a product is required, the stock may
        /// not be negative nor dated after today, and an inspection holds one entry a product.
        /// </summary>
        public async Task<string> ValidarRacao(VistoriaRacaoEstoque Entidade)
        {
            if (Entidade == null || Entidade.IDProdutoRacao <= 0)
                return "Informe o produto de ração.";
            if (Entidade.Estoque < 0)
                return "O estoque não pode ser negativo.";
            if (Entidade.DataEstoque.Date > Contexto.Instance.DataHoraAtual.Date)
                return "A data do estoque não pode ser posterior a hoje.";
            var existente = await VistoriaRacaoEstoqueDAO.GetVistoriaRacaoEstoquePorIdVistoriaEIDRacaoAsync(Entidade.IDVistoriaRebanhoLeiteiro, Entidade.IDProdutoRacao);
            if (existente != null && existente.IDVistoriaRacaoEstoque != Entidade.IDVistoriaRacaoEstoque)
                return "Já existe estoque deste produto de ração nesta vistoria.";
            return null;
        }

        /// <summary>
        /// Carries the stock typed in the diet to the inspection: the product's entry is created
        /// or, when its stock differs, updated and dated today. Nothing happens without product,
        /// stock or inspection.
        /// </summary>
        public async Task VerificaSeAtualizaEstoqueRacaoAsync(long? IDProduto, decimal? Estoque, long? IDVistoriaRebanhoLeiteiro)
        {
            if (!IDProduto.HasValue || !Estoque.HasValue || !IDVistoriaRebanhoLeiteiro.HasValue)
                return;
            var registro = await VistoriaRacaoEstoqueDAO.GetVistoriaRacaoEstoquePorIdVistoriaEIDRacaoAsync(IDVistoriaRebanhoLeiteiro.Value, IDProduto.Value);
            if (registro != null && registro.Estoque == Estoque.Value)
                return;
            registro = registro ?? new VistoriaRacaoEstoque { IDVistoriaRebanhoLeiteiro = IDVistoriaRebanhoLeiteiro.Value, IDProdutoRacao = IDProduto.Value };
            registro.Estoque = Estoque.Value;
            registro.DataEstoque = Contexto.Instance.DataHoraAtual;
            await SalvarAsync(registro);
            
        }
    }
}
