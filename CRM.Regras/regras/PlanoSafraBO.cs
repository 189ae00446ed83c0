using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over PlanoSafra: the reads and writes the screens make, through PlanoSafraDAO.
    /// </summary>
    public partial class PlanoSafraBO
    {
        private readonly PlanoSafraDAO PlanoSafraDAO;
        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public PlanoSafraBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
            PlanoSafraDAO = new PlanoSafraDAO(TransactionDB, Controller);
        }

        public Task<List<PlanoSafra>> GetListaPlanoSafraParaEscoamentoAsync(long? IDParceiro, long? IDSafra, long? IDPropriedade)
        {
            return PlanoSafraDAO.GetListaPlanoSafraParaEscoamentoAsync(IDParceiro, IDSafra, IDPropriedade);
        }

        public List<PlanoSafra> GetListaPlanoSafraParaEscoamento(long? IDParceiro, long? IDSafra, long? IDPropriedade)
        {
            return PlanoSafraDAO.GetListaPlanoSafraParaEscoamento(IDParceiro, IDSafra, IDPropriedade);
        }
    
        /// <summary>
        /// The partner's crop plan for the season and property, for the product outflow: the
        /// first plan with the purchase potential and quantity of all matching plans summed and,
        /// with CarregaInsumosPlanejados, the planned inputs of all of them. Null when there is
        /// no plan.
        /// </summary>
        public async Task<PlanoSafra> GetListaPlanoSafraParaEscoamentoAsync(long? IDParceiro, long? IDSafra, long? IDPropriedade, bool CarregaInsumosPlanejados)
        {
            var Planos = await PlanoSafraDAO.GetListaPlanoSafraParaEscoamentoAsync(IDParceiro, IDSafra, IDPropriedade);
            if (Planos == null || Planos.Count == 0)
                return null;
            var Insumos = CarregaInsumosPlanejados
                ? await new InsumoPlanejadoDAO(TransactionDB, Controller).GetListInsumoPlanejadoPorIdsPlanoSafraAsync(Planos.Select(p => p.IDPlanoSafra).ToList())
                : new List<InsumoPlanejado>();
            return ConsolidaPlanos(Planos, Insumos);
        }

        public PlanoSafra GetListaPlanoSafraParaEscoamento(long? IDParceiro, long? IDSafra, long? IDPropriedade, bool CarregaInsumosPlanejados)
        {
            var Planos = PlanoSafraDAO.GetListaPlanoSafraParaEscoamento(IDParceiro, IDSafra, IDPropriedade);
            if (Planos == null || Planos.Count == 0)
                return null;
            var InsumoPlanejadoDAO = new InsumoPlanejadoDAO(TransactionDB, Controller);
            var Insumos = CarregaInsumosPlanejados
                ? Planos.SelectMany(p => InsumoPlanejadoDAO.GetListInsumoPlanejadoPorPlanoSafra(p.IDPlanoSafra)).ToList()
                : new List<InsumoPlanejado>();
            return ConsolidaPlanos(Planos, Insumos);
        }

        private static PlanoSafra ConsolidaPlanos(List<PlanoSafra> Planos, List<InsumoPlanejado> Insumos)
        {
            var Plano = Planos[0];
            Plano.PotencialDeCompraTotal = Planos.Sum(p => p.PotencialDeCompraTotal ?? 0);
            Plano.QuantidadePotencial = Planos.Sum(p => p.QuantidadePotencial ?? 0);
            Plano.ListInsumoPlanejado = Insumos;
            return Plano;
        }
    }
}
