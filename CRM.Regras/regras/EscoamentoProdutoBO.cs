using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using CRM.Regras.exception;
using CRM.Entidades.enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over EscoamentoProduto: the reads and writes the screens make, through EscoamentoProdutoDAO.
    /// </summary>
    public partial class EscoamentoProdutoBO
    {
        private readonly EscoamentoProdutoDAO EscoamentoProdutoDAO;
        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;
        private readonly EscoamentoProdutoPeriodoDAO EscoamentoProdutoPeriodoDAO;

        public EscoamentoProdutoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
            EscoamentoProdutoPeriodoDAO = new EscoamentoProdutoPeriodoDAO(TransactionDB, Controller);
            EscoamentoProdutoDAO = new EscoamentoProdutoDAO(TransactionDB, Controller, LimitResultados);
        }

        public async Task<List<EscoamentoProduto>> GetListEscoamentoProdutoAsync(long IDEscoamentoParceiro, List<long> IDsProdutos = null)
        {
            // Each line with its periods, which the screens total and validate.
            var Produtos = await EscoamentoProdutoDAO.GetListEscoamentoProdutoAsync(IDEscoamentoParceiro, IDsProdutos);
            foreach (var Produto in Produtos)
                Produto.Periodos = await EscoamentoProdutoPeriodoDAO.GetListEscoamentoProdutoPeriodosAsync(Produto.IDEscoamentoProduto);
            return Produtos;
        }

        public void Excluir(long IDREscoamentoProduto)
        {
            EscoamentoProdutoDAO.Excluir(IDREscoamentoProduto);
        }
    
        /// <summary>
        /// New, unsaved outflow lines (id -1) for the products, each with one empty period a
        /// month of the season (from its start to its end, "MM/yyyy").
        /// </summary>
        public List<EscoamentoProduto> CriarEscoamentoProduto(List<long> IDsProdutos, long IDSafra)
        {
            var Safra = new SafraDAO(TransactionDB, Controller).Get(IDSafra, false);
            return CriarEscoamentoProduto(IDsProdutos, Safra);
        }

        public async Task<List<EscoamentoProduto>> CriarEscoamentoProdutoAsync(List<long> IDsProdutos, long IDSafra)
        {
            var Safra = await new SafraDAO(TransactionDB, Controller).GetAsync(IDSafra);
            return CriarEscoamentoProduto(IDsProdutos, Safra);
        }

        private List<EscoamentoProduto> CriarEscoamentoProduto(List<long> IDsProdutos, Safra Safra)
        {
            var ProdutoDAO = new ProdutoDAO(TransactionDB, Controller);
            return IDsProdutos.Distinct().Select(IDProduto => new EscoamentoProduto
            {
                IDEscoamentoProduto = -1,
                IDProduto = IDProduto,
                IDClasseDeProduto = ProdutoDAO.GetGeneric(IDProduto)?.IDClasseDeProduto,
                IDUsuarioCadastro = Contexto.Instance.IDUsuario,
                Periodos = CriarPeriodos(Safra)
            }).ToList();
        }

        private static List<EscoamentoProdutoPeriodo> CriarPeriodos(Safra Safra)
        {
            var Periodos = new List<EscoamentoProdutoPeriodo>();
            if (Safra?.DataInicio == null || Safra.DataFim == null)
                return Periodos;
            var Mes = new DateTime(Safra.DataInicio.Value.Year, Safra.DataInicio.Value.Month, 1);
            while (Mes <= Safra.DataFim.Value)
            {
                Periodos.Add(new EscoamentoProdutoPeriodo { IDEscoamentoProdutoPeriodo = -1, IDEscoamentoProduto = -1, Periodo = Mes.ToString("MM/yyyy") });
                Mes = Mes.AddMonths(1);
            }
            return Periodos;
        }

        /// <summary>
        /// Saves the line (a new one takes the next id) and its periods.
        /// </summary>
        public async Task SalvarAsync(EscoamentoProduto EscoamentoProduto)
        {
            var controller = Controller ?? DralaTraController.Instance;
            if (EscoamentoProduto.IDEscoamentoProduto <= 0)
                EscoamentoProduto.IDEscoamentoProduto = controller.GetNextID("ESCOAMENTOPRODUTO", "", null, TransactionDB);
            EscoamentoProdutoDAO.Salvar(EscoamentoProduto);

            if (EscoamentoProduto.Periodos == null)
                return;
            var PeriodoDAO = new EscoamentoProdutoPeriodoDAO(TransactionDB, Controller);
            foreach (var Periodo in EscoamentoProduto.Periodos)
            {
                if (Periodo.IDEscoamentoProdutoPeriodo <= 0)
                    Periodo.IDEscoamentoProdutoPeriodo = controller.GetNextID("ESCOAMENTOPRODUTOPERIODO", "", null, TransactionDB);
                Periodo.IDEscoamentoProduto = EscoamentoProduto.IDEscoamentoProduto;
                await PeriodoDAO.Salvar(Periodo);
            }
        }

        /// <summary>
        /// Each period's quantity must be a whole number of the product's sale fractions (the
        /// product's QuantidadeFracao); throws naming the first period that is not.
        /// </summary>
        public void ValidaQuantidadeFracao(List<EscoamentoProdutoPeriodo> Periodos, EscoamentoProduto EscoamentoProduto)
        {
            var Produto = new ProdutoDAO(TransactionDB, Controller).GetGeneric(EscoamentoProduto.IDProduto);
            var Fracao = Produto?.QuantidadeFracao ?? 0;
            if (Fracao <= 0 || Periodos == null)
                return;
            var Invalido = Periodos.FirstOrDefault(p => p.Quantidade % Fracao != 0);
            if (Invalido != null)
                throw new RegraNegocioException(string.Format("A quantidade do período {0} do produto {1} deve ser múltipla de {2}.", Invalido.Periodo, Produto.Descricao, Fracao));
        }

        /// <summary>
        /// Deletes the product of the outflow; with ExcluirPeriodos its periods go first.
        /// </summary>
        public void Excluir(long IDREscoamentoProduto, bool ExcluirPeriodos)
        {
            if (ExcluirPeriodos)
            {
                foreach (var periodo in EscoamentoProdutoPeriodoDAO.GetListEscoamentoProdutoPeriodos(IDREscoamentoProduto) ?? new List<EscoamentoProdutoPeriodo>())
                    EscoamentoProdutoPeriodoDAO.Excluir(periodo.IDEscoamentoProdutoPeriodo);
            }
            EscoamentoProdutoDAO.Excluir(IDREscoamentoProduto);
        }
    }
}
