using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over CampoDemonstrativo: the reads and writes the screens make, through CampoDemonstrativoDAO.
    /// </summary>
    public partial class CampoDemonstrativoBO
    {
        private readonly CampoDemonstrativoDAO CampoDemonstrativoDAO;
        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public CampoDemonstrativoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            CampoDemonstrativoDAO = new CampoDemonstrativoDAO(TransactionDB, Controller);
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
        }

        public Task<CampoDemonstrativo> GetAsync(long IDCampoDemonstrativo)
        {
            return CampoDemonstrativoDAO.GetAsync(IDCampoDemonstrativo);
        }

        public Task SalvarAsync(CampoDemonstrativo CampoDemonstrativo)
        {
            return CampoDemonstrativoDAO.SalvarAsync(CampoDemonstrativo);
        }

        public Task<List<Regiao>> GetRegiaoSmartAsync(long idParceiro, string q = "")
        {
            return CampoDemonstrativoDAO.GetRegiaoSmartAsync(idParceiro, q);
        }

        public Task<CampoDemonstrativo> GetAsync(long ID, Expression<Func<CampoDemonstrativo, object>>[] CamposConsulta = null, Expression<Func<CampoDemonstrativo, object>> CondicaoConsulta = null)
        {
            return CampoDemonstrativoDAO.GetGenericAsync(ID, CamposConsulta, CondicaoConsulta);
        }

        /// <summary>
        /// The field; with CarregaDependencias also its partner (with its person data), season,
        /// property and city, and its own and competitors' products.
        /// </summary>
        public async Task<CampoDemonstrativo> GetAsync(long IDCampoDemonstrativo, bool CarregaDependencias)
        {
            var campo = await CampoDemonstrativoDAO.GetAsync(IDCampoDemonstrativo);
            if (campo == null || !CarregaDependencias)
                return campo;

            campo.ParceiroEntidade = await new ParceiroDAO(TransactionDB, Controller).GetPorIDAsync(campo.IDParceiro, true);
            if (campo.ParceiroEntidade != null)
            {
                campo.ParceiroEntidade.pessoaFisica = await new PessoaFisicaDAO(TransactionDB, Controller).GetAsyncPorParceiro(campo.IDParceiro);
                campo.ParceiroEntidade.pessoaJuridica = await new PessoaJuridicaDAO(TransactionDB, Controller).GetAsyncPorParceiro(campo.IDParceiro);
            }
            if (campo.IDSafra.HasValue)
                campo.SafraEntidade = new SafraDAO(TransactionDB, Controller).Get(campo.IDSafra.Value, false);
            if (campo.IDPropriedade > 0)
                campo.PropriedadeEntidade = new PropriedadeDAO(TransactionDB, Controller).Get(campo.IDPropriedade.Value);
            if (campo.PropriedadeEntidade?.IDCidade > 0)
                campo.CidadeEntidade = new CidadeDAO(TransactionDB, Controller).Get(campo.PropriedadeEntidade.IDCidade);
            campo.ListaProduto = await new CampoDemonstrativoProdutoDAO(TransactionDB, Controller).GetListPorCampoDemonstrativoAsync(IDCampoDemonstrativo);
            campo.ListaProdutoConcorrente = await new CampoDemonstrativoProdutoConcorrenteDAO(TransactionDB, Controller).GetListPorCampoDemonstrativoAsync(IDCampoDemonstrativo);
            return campo;
        }

        /// <summary>The field as its evaluation shows it: with its season, property and products.</summary>
        public Task<CampoDemonstrativo> GetAsyncParaAvaliacao(long IDCampoDemonstrativo)
        {
            return GetAsync(IDCampoDemonstrativo, true);
        }

        /// <summary>Saves the field; Finalizar closes it (Finalizado).</summary>
        public Task SalvarAsync(CampoDemonstrativo CampoDemonstrativo, bool Finalizar)
        {
            if (Finalizar)
                CampoDemonstrativo.Situacao = CampoDemonstrativoStatus.Finalizado;
            return CampoDemonstrativoDAO.SalvarAsync(CampoDemonstrativo);
        }

        /// <summary>
        /// Saves the field as SalvarAsync(campo, Finalizar) does, first writing the cancellation
        /// reason when one is given; with SalvarProdutos its own and competitors' products in
        /// memory are saved too, tied to it. SomenteCabecalho keeps the products untouched
        /// whatever SalvarProdutos says (a signature or header change).
        /// </summary>
        public async Task SalvarAsync(CampoDemonstrativo CampoDemonstrativo, bool Finalizar, string JustificativaCancelamento, bool SomenteCabecalho, bool SalvarProdutos)
        {
            if (JustificativaCancelamento != null)
                CampoDemonstrativo.JustificativaCancelamento = JustificativaCancelamento;
            await SalvarAsync(CampoDemonstrativo, Finalizar);
            if (SomenteCabecalho || !SalvarProdutos)
                return;

            var produtoDAO = new CampoDemonstrativoProdutoDAO(TransactionDB, Controller);
            foreach (var produto in CampoDemonstrativo.ListaProduto ?? new List<CampoDemonstrativoProduto>())
            {
                produto.IDCampoDemonstrativo = CampoDemonstrativo.IDCampoDemonstrativo;
                await produtoDAO.SalvarAsync(produto);
            }
            var concorrenteDAO = new CampoDemonstrativoProdutoConcorrenteDAO(TransactionDB, Controller);
            foreach (var concorrente in CampoDemonstrativo.ListaProdutoConcorrente ?? new List<CampoDemonstrativoProdutoConcorrente>())
            {
                concorrente.IDCampoDemonstrativo = CampoDemonstrativo.IDCampoDemonstrativo;
                await concorrenteDAO.SalvarAsync(concorrente);
            }
        }

        /// <summary>Deletes the field with its own and competitors' products.</summary>
        public async Task ExcluirAsync(long IDCampoDemonstrativo)
        {
            var produtoDAO = new CampoDemonstrativoProdutoDAO(TransactionDB, Controller);
            foreach (var produto in await produtoDAO.GetListPorCampoDemonstrativoAsync(IDCampoDemonstrativo))
                produtoDAO.Remover(produto.IDCampoDemonstrativoProduto);
            var concorrenteDAO = new CampoDemonstrativoProdutoConcorrenteDAO(TransactionDB, Controller);
            foreach (var concorrente in await concorrenteDAO.GetListPorCampoDemonstrativoAsync(IDCampoDemonstrativo))
                concorrenteDAO.Remover(concorrente.IDCampoDemonstrativoProdutoConcorrente);
            CampoDemonstrativoDAO.Remover(IDCampoDemonstrativo);
        }

        /// <summary>Cancels the field (Cancelado), keeping the reason given.</summary>
        public async Task CancelarAsync(long IDCampoDemonstrativo, string JustificativaCancelamento)
        {
            var campo = await CampoDemonstrativoDAO.GetAsync(IDCampoDemonstrativo);
            if (campo == null)
                throw new Exception("Campo demonstrativo não encontrado.");
            campo.Situacao = CampoDemonstrativoStatus.Cancelado;
            campo.JustificativaCancelamento = JustificativaCancelamento;
            await CampoDemonstrativoDAO.SalvarAsync(campo);
        }
    }
}
