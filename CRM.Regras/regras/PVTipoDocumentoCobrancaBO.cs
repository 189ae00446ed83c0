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
    /// Rules over PVTipoDocumentoCobranca: the reads and writes the screens make, through PVTipoDocumentoCobrancaDAO.
    /// </summary>
    public partial class PVTipoDocumentoCobrancaBO
    {
        private readonly PVTipoDocumentoCobrancaDAO PVTipoDocumentoCobrancaDAO;

        public PVTipoDocumentoCobrancaBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            PVTipoDocumentoCobrancaDAO = new PVTipoDocumentoCobrancaDAO(TransactionDB, Controller);
        }

        public System.Threading.Tasks.Task<List<PVTipoDocumentoCobranca>> GetPorCondicaoPagamentoAsync(long IDPVCondicaoPagamento)
        {
            return PVTipoDocumentoCobrancaDAO.GetPorCondicaoPagamentoAsync(IDPVCondicaoPagamento);
        }

        /// <summary>
        /// The collection document types configured for the negotiation type and business area;
        /// with neither given, every type.
        /// </summary>
        public System.Threading.Tasks.Task<List<PVTipoDocumentoCobranca>> GetTiposDocumentosCobrancaAsync(long? IDPVConfiguradorTipoNegociacao = null, long? IDAreaDeNegocio = null)
        {
            return PVTipoDocumentoCobrancaDAO.GetListAsync(IDPVConfiguradorTipoNegociacao, IDAreaDeNegocio);
        }
    }
}
