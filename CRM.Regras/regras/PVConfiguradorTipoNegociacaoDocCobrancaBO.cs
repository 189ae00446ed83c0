using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over PVConfiguradorTipoNegociacaoDocCobranca: the reads and writes the screens make, through PVConfiguradorTipoNegociacaoDocCobrancaDAO.
    /// </summary>
    public partial class PVConfiguradorTipoNegociacaoDocCobrancaBO
    {
        private readonly PVConfiguradorTipoNegociacaoDocCobrancaDAO PVConfiguradorTipoNegociacaoDocCobrancaDAO;

        public PVConfiguradorTipoNegociacaoDocCobrancaBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            PVConfiguradorTipoNegociacaoDocCobrancaDAO = new PVConfiguradorTipoNegociacaoDocCobrancaDAO(TransactionDB, Controller);
        }

        /// <summary>
        /// The collection document types the negotiation configurator allows for a kind of
        /// collection data (cheque, bank data, used machinery).
        /// </summary>
        public Task<List<PVConfiguradorTipoNegociacaoDocCobranca>> GetListaByTipoReferenciaCobrancaIDPVConfiguradorTipoNegociacaoAsync(PVTipoReferenciaCobranca TipoReferenciaCobranca, long IDPVConfiguradorTipoNegociacao)
        {
            return PVConfiguradorTipoNegociacaoDocCobrancaDAO.GetListaByTipoReferenciaCobrancaIDPVConfiguradorTipoNegociacaoAsync(TipoReferenciaCobranca, IDPVConfiguradorTipoNegociacao);
        }
    }
}
