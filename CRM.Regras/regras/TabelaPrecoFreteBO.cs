using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.container;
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
    /// Rules over TabelaPrecoFrete: the reads and writes the screens make, through TabelaPrecoFreteDAO.
    /// </summary>
    public partial class TabelaPrecoFreteBO
    {
        private readonly TabelaPrecoFreteDAO TabelaPrecoFreteDAO;

        public TabelaPrecoFreteBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            TabelaPrecoFreteDAO = new TabelaPrecoFreteDAO(TransactionDB, Controller);
            FaixaPrecoFreteDAO = new FaixaPrecoFreteDAO(TransactionDB, Controller);
        }

        private readonly FaixaPrecoFreteDAO FaixaPrecoFreteDAO;

        public List<TabelaPrecoFrete> GetVigentesByTabelaPreco(long IDPVTabelaPreco, long? IDPVMoeda = null, TabelaPrecoTipoFrete? TabelaPrecoTipoFrete = null)
        {
            return TabelaPrecoFreteDAO.GetVigentesByTabelaPreco(IDPVTabelaPreco, IDPVMoeda, TabelaPrecoTipoFrete);
        }

        public Task<List<TabelaPrecoFrete>> GetVigentesByTabelaPrecoAsync(long IDPVTabelaPreco, long? IDPVMoeda = null, TabelaPrecoTipoFrete? TabelaPrecoTipoFrete = null)
        {
            return TabelaPrecoFreteDAO.GetVigentesByTabelaPrecoAsync(IDPVTabelaPreco, IDPVMoeda, TabelaPrecoTipoFrete);
        }

        public Task<List<TabelaPrecoFrete>> GetVigentesByTipoFreteAsync(TabelaPrecoTipoFrete TabelaPrecoTipoFrete)
        {
            return TabelaPrecoFreteDAO.GetVigentesByTipoFreteAsync(TabelaPrecoTipoFrete);
        }

        /// <summary>The tables of the freight type valid today; with IDPVMoeda, only those of that currency.</summary>
        public async Task<List<TabelaPrecoFrete>> GetVigentesByTipoFreteAsync(TabelaPrecoTipoFrete TabelaPrecoTipoFrete, long? IDPVMoeda)
        {
            var Tabelas = await TabelaPrecoFreteDAO.GetVigentesByTipoFreteAsync(TabelaPrecoTipoFrete);
            return IDPVMoeda.HasValue ? Tabelas.Where(x => x.IDPVMoeda == null || x.IDPVMoeda == IDPVMoeda).ToList() : Tabelas;
        }

        /// <summary>The tables valid today for the product (or its class) in the currency.</summary>
        public Task<List<TabelaPrecoFrete>> GetVigentesByProdutoOuClasseAsync(long IDProduto, long? IDClasseDeProduto, long? IDPVMoeda)
        {
            return TabelaPrecoFreteDAO.GetVigentesByProdutoOuClasseAsync(IDProduto, IDClasseDeProduto, IDPVMoeda);
        }

        /// <summary>
        /// Of the given tables, those every one of the order's price tables accepts, of the
        /// currency and freight type when given.
        /// </summary>
        public async Task<List<TabelaPrecoFrete>> FiltrarByMultiplasTabelasPrecoAsync(List<TabelaPrecoFrete> TabelasPrecoFrete, long[] IDsPVTabelaPreco, long? IDPVMoeda = null, TabelaPrecoTipoFrete? TabelaPrecoTipoFrete = null)
        {
            var Retorno = new List<TabelaPrecoFrete>();
            foreach (var Tabela in TabelasPrecoFrete ?? new List<TabelaPrecoFrete>())
            {
                if (IDPVMoeda.HasValue && Tabela.IDPVMoeda != null && Tabela.IDPVMoeda != IDPVMoeda)
                    continue;
                if (TabelaPrecoTipoFrete.HasValue && Tabela.TipoFrete != null && Tabela.TipoFrete != (int)TabelaPrecoTipoFrete.Value)
                    continue;
                if (await TabelaPrecoFreteDAO.TabelaPrecoFreteEstaEmTodasAsPVTabelasPrecoAsync(IDsPVTabelaPreco, Tabela.IDTabelaPrecoFrete))
                    Retorno.Add(Tabela);
            }
            return Retorno;
        }

        /// <summary>Loads the table's bands in force onto it.</summary>
        public void CarregarDependencias(TabelaPrecoFrete TabelaPrecoFrete)
        {
            if (TabelaPrecoFrete == null)
                return;
            TabelaPrecoFrete.ListaFaixaPrecoFrete = FaixaPrecoFreteDAO.GetByIDTabelaPrecoFrete(TabelaPrecoFrete.IDTabelaPrecoFrete);
        }

        /// <summary>
        /// The order's freight with the table: the band reached by the distance gives its price
        /// per km times the km, or else its price per ton times the order's weight; the load
        /// price of the band is added once per delivery. Null when the table has no band for the
        /// distance.
        /// </summary>
        public async Task<decimal?> GetValorFreteCalculado(TabelaPrecoFreteCalculoDTO Calculo)
        {
            var Faixa = await FaixaPrecoFreteDAO.GetByDistanciaAsync(Calculo.IDTabelaPrecoFrete, Calculo.QtdKm);
            if (Faixa == null)
                return null;

            decimal Valor = Faixa.Valorkm.HasValue
                ? Faixa.Valorkm.Value * Calculo.QtdKm
                : Faixa.Preco.GetValueOrDefault() * Calculo.PesoPedidoTotal / 1000M;
            Valor += Faixa.Precofretecarga.GetValueOrDefault() * Math.Max(Calculo.QtdEntrega, 1);
            return Valor;
        }
    }
}
