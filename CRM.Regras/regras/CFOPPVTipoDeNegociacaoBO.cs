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
    /// Rules over CFOPPVTipoDeNegociacao: the reads and writes the screens make, through CFOPPVTipoDeNegociacaoDAO.
    /// </summary>
    public partial class CFOPPVTipoDeNegociacaoBO
    {
        private readonly CFOPPVTipoDeNegociacaoDAO CFOPPVTipoDeNegociacaoDAO;

        public CFOPPVTipoDeNegociacaoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0)
        {
            CFOPPVTipoDeNegociacaoDAO = new CFOPPVTipoDeNegociacaoDAO(TransactionDB, Controller, LimitResultados);
        }

        public CFOPPVTipoDeNegociacao GetByIDUFOrigemEIDUFDestino(long IDUFOrigem, long IDUFDestino, long IDPVTipoNegociacao)
        {
            return CFOPPVTipoDeNegociacaoDAO.GetByIDUFOrigemEIDUFDestino(IDUFOrigem, IDUFDestino, IDPVTipoNegociacao);
        }
    }
}
