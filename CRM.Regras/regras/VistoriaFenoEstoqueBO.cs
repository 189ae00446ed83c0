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
    /// Rules over the feno stock recorded in a dairy-herd inspection (VISTORIAFENOESTOQUE): reading,
    /// checking and saving a stock entry, and carrying the stock typed in a diet back to the
    /// inspection.
    /// </summary>
    public partial class VistoriaFenoEstoqueBO
    {
        private readonly VistoriaFenoEstoqueDAO VistoriaFenoEstoqueDAO;
        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public VistoriaFenoEstoqueBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
            VistoriaFenoEstoqueDAO = new VistoriaFenoEstoqueDAO(TransactionDB, Controller);
        }

        /// <summary>Saves the entry; a new one (id 0 or less) first takes the next id.</summary>
        public async Task<bool> SalvarAsync(VistoriaFenoEstoque Entidade)
        {
            if (Entidade.IDVistoriaFenoEstoque <= 0)
                Entidade.IDVistoriaFenoEstoque = (Controller ?? DralaTraController.Instance).GetNextID("VISTORIAFENOESTOQUE", "", null, TransactionDB);
            await VistoriaFenoEstoqueDAO.SalvarAsync(Entidade);
            return true;
        }

        public Task Excluir(long IDVistoriaFenoEstoque)
        {
            return VistoriaFenoEstoqueDAO.Excluir(IDVistoriaFenoEstoque);
        }

        public Task<VistoriaFenoEstoque> GetPorIDAsync(long IDVistoriaFenoEstoque)
        {
            return VistoriaFenoEstoqueDAO.GetPorIDAsync(IDVistoriaFenoEstoque);
        }

        /// <summary>The feno stock entries of the inspection.</summary>
        public Task<List<VistoriaFenoEstoque>> BuscarVistoriaFenoEstoque(long IDVistoriaRebanhoLeiteiro)
        {
            return VistoriaFenoEstoqueDAO.GetVistoriaFenoEstoqueAsync(IDVistoriaRebanhoLeiteiro);
        }

        /// <summary>The inspection's stock entry of the product, or null.</summary>
        public Task<VistoriaFenoEstoque> GetPorIDVistoriaIDProdutoFenoAsync(long IDVistoriaRebanhoLeiteiro, long IDProduto)
        {
            return VistoriaFenoEstoqueDAO.GetVistoriaFenoEstoquePorIdVistoriaEIDFenoAsync(IDVistoriaRebanhoLeiteiro, IDProduto);
        }

        /// <summary>
        /// Null when the entry may be saved, else why not: a product is required, the stock may
        /// not be negative nor dated after today, and an inspection holds one entry a product.
        /// </summary>
        public async Task<string> ValidarFeno(VistoriaFenoEstoque Entidade)
        {
            if (Entidade == null || Entidade.IDProdutoFeno <= 0)
                return "Informe o produto de feno.";
            if (Entidade.Estoque < 0)
                return "O estoque não pode ser negativo.";
            if (Entidade.DataEstoque.Date > Contexto.Instance.DataHoraAtual.Date)
                return "A data do estoque não pode ser posterior a hoje.";
            var existente = await VistoriaFenoEstoqueDAO.GetVistoriaFenoEstoquePorIdVistoriaEIDFenoAsync(Entidade.IDVistoriaRebanhoLeiteiro, Entidade.IDProdutoFeno);
            if (existente != null && existente.IDVistoriaFenoEstoque != Entidade.IDVistoriaFenoEstoque)
                return "Já existe estoque deste produto de feno nesta vistoria.";
            return null;
        }

        /// <summary>
        /// Carries the stock typed in the diet to the inspection: the product's entry is created
        /// or, when its stock differs, updated and dated today. Nothing happens without product,
        /// stock or inspection.
        /// </summary>
        public async Task VerificaSeAtualizaEstoqueFenoAsync(long? IDProduto, decimal? Estoque, long? IDVistoriaRebanhoLeiteiro)
        {
            if (!IDProduto.HasValue || !Estoque.HasValue || !IDVistoriaRebanhoLeiteiro.HasValue)
                return;
            var registro = await VistoriaFenoEstoqueDAO.GetVistoriaFenoEstoquePorIdVistoriaEIDFenoAsync(IDVistoriaRebanhoLeiteiro.Value, IDProduto.Value);
            if (registro != null && registro.Estoque == Estoque.Value)
                return;
            registro = registro ?? new VistoriaFenoEstoque { IDVistoriaRebanhoLeiteiro = IDVistoriaRebanhoLeiteiro.Value, IDProdutoFeno = IDProduto.Value };
            registro.Estoque = Estoque.Value;
            registro.DataEstoque = Contexto.Instance.DataHoraAtual;
            await SalvarAsync(registro);
            
        }
    }
}
