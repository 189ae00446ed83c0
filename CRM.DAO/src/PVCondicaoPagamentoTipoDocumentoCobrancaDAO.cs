/*
 * Reads the links between payment conditions and billing document types from
 * PVCONDICAOPAGAMENTOTIPODOCUMENTOCOBRANCA, in both directions. One method lists the link rows of
 * a payment condition. The other returns the distinct payment-condition IDs linked to one billing
 * document type. Both run on the DAO's TransactionDB.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Informações e operações acessível pelo sistema para a tabela PVCONDICAOPAGAMENTOTIPODOCUMENTOCOBRANCA.
    /// </summary>
    public class PVCondicaoPagamentoTipoDocumentoCobrancaDAO : AbstractDAO<PVCondicaoPagamentoTipoDocumentoCobranca>
    {
        /// <summary>
        /// Construtor da classe PVCondicaoPagamentoTipoDocumentoCobrancaDAO.
        /// </summary>
        /// <param name="TransactionDB">Transação de acesso ao banco de dados.</param>
        public PVCondicaoPagamentoTipoDocumentoCobrancaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Retorna informações específicas do grupo de condição de pagamento.
        /// </summary>
        /// <param name="IDPVCondicaoPagamento"></param>
        /// <returns></returns>
        public List<PVCondicaoPagamentoTipoDocumentoCobranca> GetListByPVCondicaoPagamento(Int64 IDPVCondicaoPagamento)
        {
            // Returns every link row for the payment condition. The list is empty when none exist.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // The column list comes from the base class's GetStringPersistableAttributes with
                // the AREA alias that the FROM clause declares.
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("AREA") + @"
                                FROM
	                                PVCONDICAOPAGAMENTOTIPODOCUMENTOCOBRANCA AREA
                                WHERE
	                                AREA.IDPVCONDICAOPAGAMENTO = @IDPVCONDICAOPAGAMENTO";
                oSQL.ParamByName["IDPVCONDICAOPAGAMENTO"] = IDPVCondicaoPagamento;
                return oSQL.Open<PVCondicaoPagamentoTipoDocumentoCobranca>();
            }
        }

        public async Task<List<long>> GetIDsPVCondicaoPagamento(long IDPVTipoDocumentoCobranca)
        {
            using(ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // GROUP BY makes each payment-condition ID appear once, even when a condition has
                // several link rows for this document type.
                oSQL.SQL = @"SELECT P.IDPVCONDICAOPAGAMENTO
					                        FROM
						                        PVCONDICAOPAGAMENTOTIPODOCUMENTOCOBRANCA P
					                        WHERE
						                        P.IDPVTIPODOCUMENTOCOBRANCA =  @IDPVTIPODOCUMENTOCOBRANCA
				                                GROUP BY P.IDPVCONDICAOPAGAMENTO";
                oSQL.ParamByName["IDPVTIPODOCUMENTOCOBRANCA"] = IDPVTipoDocumentoCobranca;
                
                // Each row is read as a single long, giving a plain list of IDs.
                return await oSQL.OpenAsync<long>(false);
            }
        }
    }
}
