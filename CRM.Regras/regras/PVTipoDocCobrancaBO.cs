using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.Regras.regras
{
    /// <summary>The billing document a payment plan names for an order line.</summary>
    public class PVTipoDocCobrancaBO
    {
        private readonly PVTipoDocumentoCobrancaDAO PVTipoDocumentoCobrancaDAO;

        public PVTipoDocCobrancaBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            PVTipoDocumentoCobrancaDAO = new PVTipoDocumentoCobrancaDAO(TransactionDB, Controller);
        }

        /// <summary>
        /// The billing document with the id when it is active, else none. The deal type and the
        /// campaign do not narrow it on the device (no link of theirs to documents is kept there).
        /// </summary>
        public async Task<List<PVTipoDocumentoCobranca>> GetPVTipoDocCobrancaPorIdAsync(long IDPVTipoDocCobranca, long? IDPVTipoDeNegociacao, long? IDPVCampanhaTroca)
        {
            var Retorno = new List<PVTipoDocumentoCobranca>();
            var Documento = await PVTipoDocumentoCobrancaDAO.GetAsync(IDPVTipoDocCobranca);
            if (Documento != null && Documento.Ativo)
                Retorno.Add(Documento);
            return Retorno;
        }
    }
}
