using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over CampoDemonstrativoProdutoConcorrente: the reads and writes the screens make, through CampoDemonstrativoProdutoConcorrenteDAO.
    /// </summary>
    public partial class CampoDemonstrativoProdutoConcorrenteBO
    {
        private readonly CampoDemonstrativoProdutoConcorrenteDAO CampoDemonstrativoProdutoConcorrenteDAO;

        public CampoDemonstrativoProdutoConcorrenteBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            CampoDemonstrativoProdutoConcorrenteDAO = new CampoDemonstrativoProdutoConcorrenteDAO(TransactionDB, Controller);
        }

        public Task<CampoDemonstrativoProdutoConcorrente> GetAsync(long IDCampoDemonstrativoProdutoConcorrente)
        {
            return CampoDemonstrativoProdutoConcorrenteDAO.GetAsync(IDCampoDemonstrativoProdutoConcorrente);
        }

        public Task SalvarAsync(CampoDemonstrativoProdutoConcorrente CampoDemonstrativoProdutoConcorrente)
        {
            return CampoDemonstrativoProdutoConcorrenteDAO.SalvarAsync(CampoDemonstrativoProdutoConcorrente);
        }

        /// <summary>The competitor's product; with CarregaEstagios also its stages.</summary>
        public async Task<CampoDemonstrativoProdutoConcorrente> GetAsync(long IDCampoDemonstrativoProdutoConcorrente, bool CarregaEstagios)
        {
            var concorrente = await CampoDemonstrativoProdutoConcorrenteDAO.GetAsync(IDCampoDemonstrativoProdutoConcorrente);
            if (concorrente != null && CarregaEstagios)
                concorrente.ListEstagio = await CampoDemonstrativoProdutoConcorrenteDAO.GetListEstagioAsync(IDCampoDemonstrativoProdutoConcorrente);
            return concorrente;
        }

        /// <summary>Deletes the competitor's product.</summary>
        public Task ExcluirAsync(long IDCampoDemonstrativoProdutoConcorrente)
        {
            return Task.Run(() => CampoDemonstrativoProdutoConcorrenteDAO.Remover(IDCampoDemonstrativoProdutoConcorrente));
        }

        /// <summary>
        /// A competitor's product names its product and registrant, and its area, when given, is
        /// above zero and within the property's area; otherwise the first fault is thrown.
        /// </summary>
        public Task ValidaCampoDemonstrativoProdutoConcorrenteAsync(CampoDemonstrativoProdutoConcorrente CampoDemonstrativoProdutoConcorrente)
        {
            var concorrente = CampoDemonstrativoProdutoConcorrente;
            if (string.IsNullOrWhiteSpace(concorrente.Produto) && !concorrente.IDProduto.HasValue)
                throw new Exception("Informe o produto do concorrente.");
            if (!concorrente.IDRegistrante.HasValue)
                throw new Exception("Informe o registrante do produto do concorrente.");
            if (concorrente.Area.HasValue && concorrente.Area.Value <= 0)
                throw new Exception("A área deve ser maior que zero.");
            if (concorrente.Area.HasValue && concorrente.AreaPropriedade.HasValue && concorrente.Area.Value > concorrente.AreaPropriedade.Value)
                throw new Exception("A área não pode ser maior que a área da propriedade.");
            return Task.CompletedTask;
        }
    }
}
