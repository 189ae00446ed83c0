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

        /// <summary>
        /// Makes the order's billing document agree with its id and its payment condition: the
        /// document of the id is loaded onto the order; when the payment condition allows only
        /// some documents and the order's is not one of them, the first allowed one is taken.
        /// </summary>
        public async System.Threading.Tasks.Task ConfereDocumentoCobranca(PVPedido PVPedido)
        {
            if (PVPedido.IDPVTipoDocumentoCobranca.HasValue &&
                PVPedido.PVTipoDocumentoCobrancaEntidade?.IDPVTipoDocumentoCobranca != PVPedido.IDPVTipoDocumentoCobranca)
            {
                PVPedido.PVTipoDocumentoCobrancaEntidade = await PVTipoDocumentoCobrancaDAO.GetAsync(PVPedido.IDPVTipoDocumentoCobranca.Value);
            }

            if (PVPedido.IDPVCondicaoPagamento.HasValue)
            {
                var Permitidos = await PVTipoDocumentoCobrancaDAO.GetPorCondicaoPagamentoAsync(PVPedido.IDPVCondicaoPagamento.Value);
                if (Permitidos != null && Permitidos.Count > 0 &&
                    !Permitidos.Exists(x => x.IDPVTipoDocumentoCobranca == PVPedido.IDPVTipoDocumentoCobranca))
                {
                    PVPedido.PVTipoDocumentoCobrancaEntidade = Permitidos.Find(x => x.Ativo) ?? Permitidos[0];
                    PVPedido.IDPVTipoDocumentoCobranca = PVPedido.PVTipoDocumentoCobrancaEntidade.IDPVTipoDocumentoCobranca;
                }
            }
        }
    }
}
