/*
 * Reads, saves and deletes the situation history records of a credit proposal through the
 * AbstractDAO base. The two list methods each build the same inline SELECT over
 * PROPOSTADECREDITOSITUACAOHISTORICO filtered by IDPROPOSTACREDITO, one calling Open and one
 * awaiting OpenAsync. The single-record read and the save exist in both forms, while the delete is
 * synchronous only.
 */
using CRM.DAO.interfaces;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class PropostaDeCreditoSituacaoHistoricoDAO : AbstractDAO<PropostaDeCreditoSituacaoHistorico>
    {
        public PropostaDeCreditoSituacaoHistoricoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0) : base(TransactionDB, Controller) { }

        public List<PropostaDeCreditoSituacaoHistorico> GetListPropostaDeCreditoSituacaoHistorico(long IDPropostaCredito)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // No alias is passed to GetStringPersistableAttributes, which matches the FROM
                // clause, as it gives the table none.
                oSQL.SQL =
                @"SELECT
	                        " + GetStringPersistableAttributes(null) +
               @"
                             FROM PROPOSTADECREDITOSITUACAOHISTORICO
                             WHERE IDPROPOSTACREDITO = @IDPROPOSTACREDITO";

                oSQL.ParamByName["IDPROPOSTACREDITO"] = IDPropostaCredito;

                // Abre
                return oSQL.Open<PropostaDeCreditoSituacaoHistorico>();
            }
        }

        public async Task<List<PropostaDeCreditoSituacaoHistorico>> GetListPropostaDeCreditoSituacaoHistoricoAsync(long IDPropostaCredito)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // This text repeats the statement in the synchronous method, so any change to the
                // columns or the filter has to be made in both places.
                oSQL.SQL =
                @"SELECT
	                        " + GetStringPersistableAttributes(null) +
               @"
                             FROM PROPOSTADECREDITOSITUACAOHISTORICO
                             WHERE IDPROPOSTACREDITO = @IDPROPOSTACREDITO";

                oSQL.ParamByName["IDPROPOSTACREDITO"] = IDPropostaCredito;

                // Abre
                return await oSQL.OpenAsync<PropostaDeCreditoSituacaoHistorico>();
            }
        }

        public PropostaDeCreditoSituacaoHistorico GetPropostaDeCreditoSituacaoHistorico(long IDPropostaCreditoSituacaoHistorico)
        {
            // Looks the record up by its own history id, not by the proposal id that the list
            // methods filter on.
            return GetGeneric(IDPropostaCreditoSituacaoHistorico);
        }

        public async Task<PropostaDeCreditoSituacaoHistorico> GetPropostaDeCreditoSituacaoHistoricoAsync(long IDPropostaCreditoSituacaoHistorico)
        {
            return (await GetGenericAsync(IDPropostaCreditoSituacaoHistorico));
        }

        public void Salvar(PropostaDeCreditoSituacaoHistorico PropostaDeCreditoSituacaoHistorico)
        {
            SaveChanges(PropostaDeCreditoSituacaoHistorico);
        }

        public async Task SalvarAsync(PropostaDeCreditoSituacaoHistorico PropostaDeCreditoSituacaoHistorico)
        {
            await SaveChangesAsync(PropostaDeCreditoSituacaoHistorico);
        }

        public void Excluir(long IDPropostaCreditoSituacaoHistorico)
        {
            Remove(IDPropostaCreditoSituacaoHistorico);
        }
    }
}
