using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over TabelaDeCambio: the reads and writes the screens make, through TabelaDeCambioDAO.
    /// </summary>
    public partial class TabelaDeCambioBO
    {
        private readonly TabelaDeCambioDAO TabelaDeCambioDAO;

        public TabelaDeCambioBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
            TabelaDeCambioDAO = new TabelaDeCambioDAO(TransactionDB, Controller);
        }

        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public List<TabelaDeCambio> GetListVigentesByParametros(long IDPVMoeda)
        {
            return TabelaDeCambioDAO.GetListVigentesByParametros(IDPVMoeda);
        }

        /// <summary>The exchange tables in force for the deal type and currency, each with its monthly quotes.</summary>
        public List<TabelaDeCambio> GetListVigentesByParametros(long IDPVTipoDeNegociacao, long IDPVMoeda)
        {
            var Tabelas = TabelaDeCambioDAO.GetListVigentesByParametros(IDPVTipoDeNegociacao, IDPVMoeda);
            var ItemDAO = new TabelaDeCambioItemDAO(TransactionDB, Controller);
            foreach (var Tabela in Tabelas)
                Tabela.ListaTabelaDeCambioItens = ItemDAO.GetListByTabelaDeCambio(Tabela.IDTabelaDeCambio);
            return Tabelas;
        }
    }
}
