using System.Collections;
using CRM.DAO;
using CRM.DAO.contexto;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Resources;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over Produto: the reads and writes the screens make, through ProdutoDAO.
    /// </summary>
    public partial class ProdutoBO
    {
        private readonly ProdutoDAO ProdutoDAO;
        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public ProdutoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
            ProdutoDAO = new ProdutoDAO(TransactionDB, Controller, LimitResultados);
        }

        public List<Produto> GetProdutoCampoDemonstrativo(long? IDClasseDeProduto, string q = "", bool SomenteProdutosDoConfigurador = false, int limit = 50)
        {
            return ProdutoDAO.GetProdutoCampoDemonstrativo(IDClasseDeProduto, q, SomenteProdutosDoConfigurador, limit);
        }

        public List<Produto> GetProdutoSilagem()
        {
            return ProdutoDAO.GetProdutoSilagem();
        }

        public Task<Produto> GetProdutoSilagemAsync(Int64 idProduto)
        {
            return ProdutoDAO.GetProdutoSilagemAsync(idProduto);
        }

        public Task<Produto> GetProdutoPreSecadoAsync(Int64 idProduto)
        {
            return ProdutoDAO.GetProdutoPreSecadoAsync(idProduto);
        }

        public List<Produto> GetProdutoRacao()
        {
            return ProdutoDAO.GetProdutoRacao();
        }

        public List<Produto> GetProdutoFeno()
        {
            return ProdutoDAO.GetProdutoFeno();
        }

        public List<Produto> GetProdutoPreSecado()
        {
            return ProdutoDAO.GetProdutoPreSecado();
        }

        public Task<Produto> GetProdutoRacaoAsync(Int64 idProduto)
        {
            return ProdutoDAO.GetProdutoRacaoAsync(idProduto);
        }

        public Task<Produto> GetProdutoFenoAsync(Int64 idProduto)
        {
            return ProdutoDAO.GetProdutoFenoAsync(idProduto);
        }

        public List<Produto> GetListIDsByIDsRegistrante(List<long> IDsRegistrantes)
        {
            return ProdutoDAO.GetListIDsByIDsRegistrante(IDsRegistrantes);
        }

        public List<Produto> GetListProdutosSolicitacaoReembolso(long IDUsuario, long IDFilial, string Pesquisa)
        {
            return ProdutoDAO.GetListProdutosSolicitacaoReembolso(IDUsuario, IDFilial, Pesquisa);
        }

        public Task<List<Produto>> GetListProdutoConcorrenteAsync(long IDFilial, string ilike = "", long? IDEmpresaConcorrente = null)
        {
            return ProdutoDAO.GetListProdutoConcorrenteAsync(IDFilial, ilike, IDEmpresaConcorrente);
        }

        public Produto Get(long IDProduto)
        {
            return ProdutoDAO.GetGeneric(IDProduto);
        }

        /// <summary>
        /// The product; with CarregaDependencias its classes, registrant and units as well.
        /// </summary>
        public Produto Get(long IDProduto, bool CarregaDependencias)
        {
            // Off the caller's context: a list row binding it on the UI thread waited for its own
            // continuations.
            return Task.Run(() => GetAsync(IDProduto, CarregaDependencias)).GetAwaiter().GetResult();
        }

        /// <summary>
        /// The product; with CarregaDependencias its classes, registrant and units of measure are
        /// read as well.
        /// </summary>
        public async Task<Produto> GetAsync(long IDProduto, bool CarregaDependencias = false)
        {
            var Produto = await ProdutoDAO.GetGenericAsync(IDProduto);
            if (Produto == null || !CarregaDependencias)
                return Produto;
            Produto.ProdutoClasse = await new ProdutoClasseDAO(TransactionDB, Controller).GetListPorIDProdutoAsync(IDProduto);
            if (Produto.IDRegistrante != null)
                Produto.RegistranteEntidade = await new RegistranteDAO(TransactionDB, Controller).GetGenericAsync(Produto.IDRegistrante.Value);
            var UnidadeDeMedidaDAO = new UnidadeDeMedidaDAO(TransactionDB, Controller);
            if (Produto.IDUnidadeDeMedida != null)
                Produto.UnidadeDeMedidaEntidade = await UnidadeDeMedidaDAO.GetGenericAsync(Produto.IDUnidadeDeMedida.Value);
            if (Produto.IDUnidadeDeMedidaVenda != null)
                Produto.UnidadeDeMedidaVendaEntidade = await UnidadeDeMedidaDAO.GetGenericAsync(Produto.IDUnidadeDeMedidaVenda.Value);
            return Produto;
        }

        /// <summary>
        /// The product as GetAsync(IDProduto, CarregaDependencias) reads it; with
        /// CarregaUnidadesDeMedida its units of measure (stock and sale) are read as well.
        /// </summary>
        public async Task<Produto> GetAsync(long IDProduto, bool CarregaDependencias, bool CarregaUnidadesDeMedida)
        {
            var Produto = await GetAsync(IDProduto, CarregaDependencias);
            if (Produto == null || CarregaDependencias || !CarregaUnidadesDeMedida)
                return Produto;
            var UnidadeDeMedidaDAO = new UnidadeDeMedidaDAO(TransactionDB, Controller);
            if (Produto.IDUnidadeDeMedida != null)
                Produto.UnidadeDeMedidaEntidade = await UnidadeDeMedidaDAO.GetGenericAsync(Produto.IDUnidadeDeMedida.Value);
            if (Produto.IDUnidadeDeMedidaVenda != null)
                Produto.UnidadeDeMedidaVendaEntidade = await UnidadeDeMedidaDAO.GetGenericAsync(Produto.IDUnidadeDeMedidaVenda.Value);
            return Produto;
        }

        public Task<List<Produto>> GetListProdutoByListaIDProdutoAsync(IEnumerable<long> ListaIDProduto)
        {
            return ProdutoDAO.GetListByListaIDProdutoAsync(ListaIDProduto);
        }
    
        public Task<List<Produto>> GetListAtivosVigentesByUsuarioFilialAsync(ContainerBuscaProdutoParametro containerBuscaProdutoParametro)
        {
            return ProdutoDAO.GetListAtivosVigentesByUsuarioFilialAsync(containerBuscaProdutoParametro);
        }

        public Task<List<Produto>> GetListProdutoAtivoGrupoPorClasseEProdutoAsync(long IDUsuario)
        {
            return ProdutoDAO.GetListProdutoAtivoGrupoPorClasseEProdutoAsync(IDUsuario);
        }

        /// <summary>
        /// Active products whose description or code holds the text, optionally of a product
        /// class, at most Limite of them.
        /// </summary>
        public Task<List<Produto>> GetProdutosAtivosAsync(string Descricao, int Limite, long? IDClasseDeProduto = null, string Codigo = null)
        {
            return ProdutoDAO.GetListAtivosPorDescricaoAsync(Descricao, Limite, IDClasseDeProduto, Codigo);
        }

        public List<Produto> GetProdutosAtivos(string Descricao, int Limite)
        {
            return Task.Run(() => ProdutoDAO.GetListAtivosPorDescricaoAsync(Descricao, Limite)).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Products an order item may take (see ProdutoDAO.GetListParaItemPedidoAsync): the payment
        /// condition and its extra days bear on the table's price, not on which products it has.
        /// </summary>
        public Task<List<Produto>> BuscaListaProdutoComRegraComDiasAdicionaisAsync(long? IDClasseDeProduto, long IDPVTabelaPreco, string ChaveBusca, long? IDPVCondicaoPagamento, bool ConsiderarDiasAdicionais, long? IDProdutoSuperior, bool SomenteComProdutoSuperior)
        {
            return ProdutoDAO.GetListParaItemPedidoAsync(IDClasseDeProduto, IDPVTabelaPreco, ChaveBusca, IDProdutoSuperior, SomenteComProdutoSuperior);
        }
    }
}
