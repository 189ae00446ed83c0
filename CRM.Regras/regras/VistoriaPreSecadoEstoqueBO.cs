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
    /// Rules over the pré-secado stock recorded in a dairy-herd inspection (VISTORIAPRESECADOESTOQUE): reading,
    /// checking and saving a stock entry, and carrying the stock typed in a diet back to the
    /// inspection.
    /// </summary>
    public partial class VistoriaPreSecadoEstoqueBO
    {
        private readonly VistoriaPreSecadoEstoqueDAO VistoriaPreSecadoEstoqueDAO;
        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public VistoriaPreSecadoEstoqueBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
            VistoriaPreSecadoEstoqueDAO = new VistoriaPreSecadoEstoqueDAO(TransactionDB, Controller);
        }

        /// <summary>Saves the entry; a new one (id 0 or less) first takes the next id.</summary>
        public async Task<bool> SalvarAsync(VistoriaPreSecadoEstoque Entidade)
        {
            if (Entidade.IDVistoriaPreSecadoEstoque <= 0)
                Entidade.IDVistoriaPreSecadoEstoque = (Controller ?? DralaTraController.Instance).GetNextID("VISTORIAPRESECADOESTOQUE", "", null, TransactionDB);
            await VistoriaPreSecadoEstoqueDAO.SalvarAsync(Entidade);
            return true;
        }

        public Task Excluir(long IDVistoriaPreSecadoEstoque)
        {
            return VistoriaPreSecadoEstoqueDAO.Excluir(IDVistoriaPreSecadoEstoque);
        }

        public Task<VistoriaPreSecadoEstoque> GetPorIDAsync(long IDVistoriaPreSecadoEstoque)
        {
            return VistoriaPreSecadoEstoqueDAO.GetPorIDAsync(IDVistoriaPreSecadoEstoque);
        }

        /// <summary>The pré-secado stock entries of the inspection.</summary>
        public Task<List<VistoriaPreSecadoEstoque>> BuscarVistoriaPreSecadoEstoque(long IDVistoriaRebanhoLeiteiro)
        {
            return VistoriaPreSecadoEstoqueDAO.GetVistoriaPreSecadoEstoqueAsync(IDVistoriaRebanhoLeiteiro);
        }

        /// <summary>The inspection's stock entry of the product, or null.</summary>
        public Task<VistoriaPreSecadoEstoque> GetPorIdVistoriaIDProdutoPreSecadoAsync(long IDVistoriaRebanhoLeiteiro, long IDProduto)
        {
            return VistoriaPreSecadoEstoqueDAO.GetVistoriaPreSecadoEstoquePorIdVistoriaIDPreSecadoAsync(IDVistoriaRebanhoLeiteiro, IDProduto);
        }

        /// <summary>
        /// Null when the entry may be saved, else why not: a product is required, the stock may
        /// not be negative nor dated after today, and an inspection holds one entry a product.
        /// </summary>
        public async Task<string> ValidarPreSecado(VistoriaPreSecadoEstoque Entidade)
        {
            if (Entidade == null || Entidade.IDProdutoPreSecado <= 0)
                return "Informe o produto de pré-secado.";
            if (Entidade.Estoque < 0)
                return "O estoque não pode ser negativo.";
            if (Entidade.DataEstoque.Date > Contexto.Instance.DataHoraAtual.Date)
                return "A data do estoque não pode ser posterior a hoje.";
            var existente = await VistoriaPreSecadoEstoqueDAO.GetVistoriaPreSecadoEstoquePorIdVistoriaIDPreSecadoAsync(Entidade.IDVistoriaRebanhoLeiteiro, Entidade.IDProdutoPreSecado);
            if (existente != null && existente.IDVistoriaPreSecadoEstoque != Entidade.IDVistoriaPreSecadoEstoque)
                return "Já existe estoque deste produto de pré-secado nesta vistoria.";
            return null;
        }

        /// <summary>
        /// Carries the stock typed in the diet to the inspection: the product's entry is created
        /// or, when its stock differs, updated and dated today. Nothing happens without product,
        /// stock or inspection.
        /// </summary>
        public async Task VerificaSeAtualizaEstoquePreSecadoAsync(long? IDProduto, decimal? Estoque, long? IDVistoriaRebanhoLeiteiro)
        {
            if (!IDProduto.HasValue || !Estoque.HasValue || !IDVistoriaRebanhoLeiteiro.HasValue)
                return;
            var registro = await VistoriaPreSecadoEstoqueDAO.GetVistoriaPreSecadoEstoquePorIdVistoriaIDPreSecadoAsync(IDVistoriaRebanhoLeiteiro.Value, IDProduto.Value);
            if (registro != null && registro.Estoque == Estoque.Value)
                return;
            registro = registro ?? new VistoriaPreSecadoEstoque { IDVistoriaRebanhoLeiteiro = IDVistoriaRebanhoLeiteiro.Value, IDProdutoPreSecado = IDProduto.Value };
            registro.Estoque = Estoque.Value;
            registro.DataEstoque = Contexto.Instance.DataHoraAtual;
            await SalvarAsync(registro);
            
        }
    }
}
