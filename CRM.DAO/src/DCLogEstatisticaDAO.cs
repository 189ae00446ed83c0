/*
 * Reads the latest end time logged for a statistics type. It also saves statistics entries, giving
 * new ones an id from the controller before the generic save.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using System;

namespace CRM.DAO.dao {

    public class DCLogEstatisticaDAO : AbstractDAO<DCLogEstatistica> {
        public DCLogEstatisticaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        public async System.Threading.Tasks.Task<DateTime?> GetUltimaDataHoraFimAsync(EstatisticaEnum TipoEstatistica) {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true)) {
                oSQL.SQL = @"SELECT MAX(DATAHORAFIM) AS DATAHORAFIM FROM DCLOGESTATISTICA WHERE TIPOESTATISTICA = @TIPO";

                // Enum.ToObject boxes the value as EstatisticaEnum and the cast unboxes it to
                // Int32, which succeeds only if the enum's underlying type is Int32.
                oSQL.ParamByName["TIPO"] = (Int32)Enum.ToObject(TipoEstatistica.GetType(), TipoEstatistica);

                // MAX over no matching rows gives NULL, so a type that was never logged yields
                // null.
                return await oSQL.OpenFirstOrDefaultAsync<DateTime?>();
            }
        }

        public void Salvar(DCLogEstatistica dCLogEstatistica) {
            // Only entries not already present get a new id from GetNextID, drawn within the same
            // transaction; existing entries keep theirs before SaveChanges.
            if (!this.GetGenericExists(dCLogEstatistica)) {
                //Recupera o proximo código
                dCLogEstatistica.iddclogestatistica = this.Controller.GetNextID(
                    "DCLOGESTATISTICA",
                    "",
                    null,
                    this.TransactionDB);
                dCLogEstatistica.DataHoraInicio = dCLogEstatistica.DataHoraInicio;
                dCLogEstatistica.DataHoraFim = dCLogEstatistica.DataHoraFim;
                dCLogEstatistica.tipoestatistica = dCLogEstatistica.tipoestatistica;
            }

            this.SaveChanges(dCLogEstatistica);
        }
    }
}
