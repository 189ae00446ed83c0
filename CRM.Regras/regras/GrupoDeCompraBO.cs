using System.Linq;
using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over GrupoDeCompra: the reads and writes the screens make, through GrupoDeCompraDAO.
    /// </summary>
    public partial class GrupoDeCompraBO
    {
        private readonly GrupoDeCompraDAO GrupoDeCompraDAO;

        public GrupoDeCompraBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            GrupoDeCompraDAO = new GrupoDeCompraDAO(TransactionDB, Controller);
        }

        public Task<List<GrupoDeCompra>> GetGruposDeCompraPorParceiroAsync(long IDParceiro)
        {
            return GrupoDeCompraDAO.GetGruposDeCompraPorParceiroAsync(IDParceiro);
        }

        /// <summary>
        /// The visit data of every purchase group the partner belongs to.
        /// </summary>
        public async Task<List<ContainerRelatorioGrupoDeCompraConsulta>> DadosAtendimentoAsync(long IDParceiro)
        {
            var Grupos = await GetGruposDeCompraPorParceiroAsync(IDParceiro);
            if (Grupos == null || Grupos.Count == 0)
                return new List<ContainerRelatorioGrupoDeCompraConsulta>();
            return await GrupoDeCompraDAO.GetDadosAtendimentoAsync(Grupos.Select(g => g.IDGrupoDeCompra).Distinct().ToArray());
        }
    }
}
