using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using System;
using System.Collections.Generic;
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
        }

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
    }
}
