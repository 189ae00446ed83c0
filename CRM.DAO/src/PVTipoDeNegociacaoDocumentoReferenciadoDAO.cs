/*
 * Saves the referenced-document entries of a negotiation type and lists them by type, building on
 * AbstractDAO for the existence check and the save. Unlike the negotiation-type DAO, its save
 * assigns a new record ID itself through the Controller before inserting.
 */
using System.Collections.Generic;
using CRM.Entidades.entidades;
using CRM.DAO.interfaces;

namespace CRM.DAO.dao {
    public class PVTipoDeNegociacaoDocumentoReferenciadoDAO : AbstractDAO<PVTipoDeNegociacaoDocumentoReferenciado> {
        public PVTipoDeNegociacaoDocumentoReferenciadoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0) : base(TransactionDB, Controller) {}

        /// <summary>
        /// An ID of -1, or an ID with no stored row, is treated as new. For example, an object
        /// carrying ID 42 that is not in the table gets the Controller's next ID for __TableName in
        /// place of 42, and the current user and time as its creation stamp.
        /// </summary>
        public void Salvar(PVTipoDeNegociacaoDocumentoReferenciado PVTipoDeNegociacaoDocumentoReferenciado) {
            if (PVTipoDeNegociacaoDocumentoReferenciado.IDPVTipoDeNegociacaoDocumentoReferenciado == -1 || !GetGenericExists(PVTipoDeNegociacaoDocumentoReferenciado)) {
                PVTipoDeNegociacaoDocumentoReferenciado.IDPVTipoDeNegociacaoDocumentoReferenciado = this.Controller.GetNextID(PVTipoDeNegociacaoDocumentoReferenciado.__TableName);
                PVTipoDeNegociacaoDocumentoReferenciado.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
                PVTipoDeNegociacaoDocumentoReferenciado.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
            }

            this.SaveChanges(PVTipoDeNegociacaoDocumentoReferenciado);
        }

        /// <summary>
        /// The given negotiation-type ID is bound to the parameter compared with
        /// IDPVTIPODENEGOCIACAO, so every entry of that type comes back, with no ordering.
        /// </summary>
        public List<PVTipoDeNegociacaoDocumentoReferenciado> GetListBIDPVTipoDeNegociacao(long IDPVTipoDeNegociacao) {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB)) {
                oSQL.SQL =
                          @"SELECT
	                            " + GetStringPersistableAttributes() + @"
                            FROM
	                            PVTIPODENEGOCIACAODOCUMENTOREFERENCIADO 
                            WHERE IDPVTIPODENEGOCIACAO = @IDPVTIPONEGOCIACAODOCUMENTOREFERENCIADO ";

                oSQL.ParamByName["IDPVTIPONEGOCIACAODOCUMENTOREFERENCIADO"] = IDPVTipoDeNegociacao;

                return oSQL.Open<PVTipoDeNegociacaoDocumentoReferenciado>();
            }
        }
    }
}
