using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.DAO.utils;
using CRM.DAO.utils.Attributes;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over Cidade: the reads and writes the screens make, through CidadeDAO.
    /// </summary>
    public partial class CidadeBO
    {
        private readonly CidadeDAO CidadeDAO;

        private readonly bool ComUF;

        public CidadeBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0)
        {
            CidadeDAO = new CidadeDAO(TransactionDB, Controller, LimitResultados);
        }

        /// <summary>ComUF: the cities GetCidade gives carry the state in their description.</summary>
        public CidadeBO(ITransactionDB TransactionDB, DralaTraController Controller, int LimitResultados, bool ComUF)
            : this(TransactionDB, Controller, LimitResultados)
        {
            this.ComUF = ComUF;
        }

        public Task<Cidade> GetAsync(long ID, Expression<Func<Cidade, object>>[] CamposConsulta = null, Expression<Func<Cidade, object>> CondicaoConsulta = null)
        {
            return CidadeDAO.GetGenericAsync(ID, CamposConsulta, CondicaoConsulta);
        }

        public Task<Cidade> GetPorIDLocalAsync(long IDLocal)
        {
            return CidadeDAO.GetPorIDLocalAsync(IDLocal);
        }

        /// <summary>
        /// The city; with ComUF its description carries the state ("name - UF").
        /// </summary>
        public Cidade Get(long IDCidade, bool ComUF = false)
        {
            return ComUF ? CidadeDAO.GetCidadeUF(IDCidade) : CidadeDAO.Get(IDCidade);
        }

        /// <summary>
        /// Every city, for the selector (the search text is typed there).
        /// </summary>
        public List<Cidade> GetList(string q = "")
        {
            return CidadeDAO.GetList(q);
        }

        /// <summary>
        /// Cities of the active places the user reaches, with their state; of the partner's places
        /// only when a partner is given and cities without it are not asked for.
        /// </summary>
        public Task<List<Cidade>> GetListCidadesPorUsuarioAsync(bool mostraCidadesSemParceiro = false, long? IDParceiro = null)
        {
            return CidadeDAO.GetListCidadesPorUsuarioAsync(mostraCidadesSemParceiro ? null : IDParceiro);
        }

        /// <summary>The city; with ComUF its description carries the state, as Get does.</summary>
        public Task<Cidade> GetAsync(long IDCidade, bool ComUF)
        {
            return Task.Run(() => Get(IDCidade, ComUF));
        }

        /// <summary>The city, with its state in the description when the BO was made ComUF.</summary>
        public Cidade GetCidade(long IDCidade)
        {
            return Get(IDCidade, ComUF);
        }
    }
}
