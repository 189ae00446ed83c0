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
    /// Rules over TipoVeiculo: the reads and writes the screens make, through TipoVeiculoDAO.
    /// </summary>
    public partial class TipoVeiculoBO
    {
        private readonly TipoVeiculoDAO TipoVeiculoDAO;

        public TipoVeiculoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0)
        {
            TipoVeiculoDAO = new TipoVeiculoDAO(TransactionDB, Controller, LimitResultados);
        }

        public Task<TipoVeiculo> GetAsync(long ID, Expression<Func<TipoVeiculo, object>>[] CamposConsulta = null, Expression<Func<TipoVeiculo, object>> CondicaoConsulta = null)
        {
            return TipoVeiculoDAO.GetGenericAsync(ID, CamposConsulta, CondicaoConsulta);
        }

        public System.Threading.Tasks.Task<List<TipoVeiculo>> GetListAtivoDoGrupoEmpresarialPorPesoAsync(string Busca, decimal PesoTotal, decimal? Distancia = null, TabelaPrecoTipoFrete? TabelaPrecoTipoFrete = null, long? IDTabelaPrecoFrete = null)
        {
            return TipoVeiculoDAO.GetListAtivoDoGrupoEmpresarialPorPesoAsync(Busca, PesoTotal, Distancia, TabelaPrecoTipoFrete, IDTabelaPrecoFrete);
        }

        public System.Threading.Tasks.Task<List<TipoVeiculo>> GetListAtivoDoGrupoEmpresarialPorPesoAsync(string Busca, decimal PesoTotal, long? IDTabelaPrecoFrete, long IDCidadeOrigem, long IDCidadeDestino, decimal? Distancia = null)
        {
            return TipoVeiculoDAO.GetListAtivoDoGrupoEmpresarialPorPesoAsync(Busca, PesoTotal, IDTabelaPrecoFrete, IDCidadeOrigem, IDCidadeDestino, Distancia);
        }
    }
}
