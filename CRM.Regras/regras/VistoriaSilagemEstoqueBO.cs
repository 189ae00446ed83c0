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
    /// Rules over the silagem stock recorded in a dairy-herd inspection (VISTORIASILAGEMESTOQUE): reading,
    /// checking and saving a stock entry, and carrying the stock typed in a diet back to the
    /// inspection.
    /// </summary>
    public partial class VistoriaSilagemEstoqueBO
    {
        private readonly VistoriaSilagemEstoqueDAO VistoriaSilagemEstoqueDAO;
        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public VistoriaSilagemEstoqueBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
            VistoriaSilagemEstoqueDAO = new VistoriaSilagemEstoqueDAO(TransactionDB, Controller);
        }

        /// <summary>Saves the entry; a new one (id 0 or less) first takes the next id.</summary>
        public async Task<bool> SalvarAsync(VistoriaSilagemEstoque Entidade)
        {
            if (Entidade.IDVistoriaSilagemEstoque <= 0)
                Entidade.IDVistoriaSilagemEstoque = (Controller ?? DralaTraController.Instance).GetNextID("VISTORIASILAGEMESTOQUE", "", null, TransactionDB);
            await VistoriaSilagemEstoqueDAO.SalvarAsync(Entidade);
            return true;
        }

        public Task Excluir(long IDVistoriaSilagemEstoque)
        {
            return VistoriaSilagemEstoqueDAO.Excluir(IDVistoriaSilagemEstoque);
        }

        public Task<VistoriaSilagemEstoque> GetPorIDAsync(long IDVistoriaSilagemEstoque)
        {
            return VistoriaSilagemEstoqueDAO.GetPorIDAsync(IDVistoriaSilagemEstoque);
        }

        /// <summary>The silagem stock entries of the inspection.</summary>
        public Task<List<VistoriaSilagemEstoque>> BuscarVistoriaSilagemEstoque(long IDVistoriaRebanhoLeiteiro)
        {
            return VistoriaSilagemEstoqueDAO.GetVistoriaSilagemEstoqueAsync(IDVistoriaRebanhoLeiteiro);
        }

        /// <summary>The inspection's stock entry of the product, or null.</summary>
        public Task<VistoriaSilagemEstoque> GetPorIdVistoriaEIDProdutoSilagemAsync(long IDVistoriaRebanhoLeiteiro, long IDProduto)
        {
            return VistoriaSilagemEstoqueDAO.GetVistoriaSilagemEstoquePorIDVistoriaEIDSilagemAsync(IDVistoriaRebanhoLeiteiro, IDProduto);
        }

        /// <summary>
        /// Null when the entry may be saved, else why not: a product is required, the stock may
        /// not be negative nor dated after today, and an inspection holds one entry a product.
        /// </summary>
        public async Task<string> ValidarSilagem(VistoriaSilagemEstoque Entidade)
        {
            if (Entidade == null || Entidade.IDProdutoSilagem <= 0)
                return "Informe o produto de silagem.";
            if (Entidade.Estoque < 0)
                return "O estoque não pode ser negativo.";
            if (Entidade.DataEstoque.Date > Contexto.Instance.DataHoraAtual.Date)
                return "A data do estoque não pode ser posterior a hoje.";
            if (Entidade.EstoqueFuturo.HasValue)
            {
                if (Entidade.EstoqueFuturo.Value < 0)
                    return "O estoque futuro não pode ser negativo.";
                if (!Entidade.DataEstoqueFuturo.HasValue || Entidade.DataEstoqueFuturo.Value.Date <= Entidade.DataEstoque.Date)
                    return "Informe a data do estoque futuro, posterior à data do estoque.";
            }
            var existente = await VistoriaSilagemEstoqueDAO.GetVistoriaSilagemEstoquePorIDVistoriaEIDSilagemAsync(Entidade.IDVistoriaRebanhoLeiteiro, Entidade.IDProdutoSilagem);
            if (existente != null && existente.IDVistoriaSilagemEstoque != Entidade.IDVistoriaSilagemEstoque)
                return "Já existe estoque deste produto de silagem nesta vistoria.";
            return null;
        }

        /// <summary>
        /// Carries the stock typed in the diet to the inspection: the product's entry is created
        /// or, when its stock differs, updated and dated today. Nothing happens without product,
        /// stock or inspection.
        /// </summary>
        public async Task<string> VerificaSeAtualizaEstoqueSilagemAsync(long? IDProduto, decimal? Estoque, decimal? EstoqueFuturo, DateTime? DataEstoqueFuturo, long? IDVistoriaRebanhoLeiteiro)
        {
            if (EstoqueFuturo.HasValue && (!DataEstoqueFuturo.HasValue || DataEstoqueFuturo.Value.Date <= Contexto.Instance.DataHoraAtual.Date))
                return "Informe a data do estoque futuro de silagem, posterior a hoje.";
            if (!IDProduto.HasValue || !Estoque.HasValue || !IDVistoriaRebanhoLeiteiro.HasValue)
                return null;
            var registro = await VistoriaSilagemEstoqueDAO.GetVistoriaSilagemEstoquePorIDVistoriaEIDSilagemAsync(IDVistoriaRebanhoLeiteiro.Value, IDProduto.Value);
            if (registro != null && registro.Estoque == Estoque.Value && registro.EstoqueFuturo == EstoqueFuturo && registro.DataEstoqueFuturo == DataEstoqueFuturo)
                return null;
            registro = registro ?? new VistoriaSilagemEstoque { IDVistoriaRebanhoLeiteiro = IDVistoriaRebanhoLeiteiro.Value, IDProdutoSilagem = IDProduto.Value };
            registro.Estoque = Estoque.Value;
            registro.DataEstoque = Contexto.Instance.DataHoraAtual;
            registro.EstoqueFuturo = EstoqueFuturo;
            registro.DataEstoqueFuturo = DataEstoqueFuturo;
            await SalvarAsync(registro);
            return null;
        }
    }
}
