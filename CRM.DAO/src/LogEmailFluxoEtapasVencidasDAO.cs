/*
 * Reads and saves LOGEMAILFLUXOETAPASVENCIDAS log rows, which are linked to an activity flow, a
 * stage and a follow-up, and offers sync and async versions of load and save. The save methods
 * assign a new ID from Controller.GetNextID only when the base class reports that the record does
 * not exist, then pass it to SaveChanges. The lookups return the first matching row or the
 * default.
 */
using System;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class LogEmailFluxoEtapasVencidasDAO : AbstractDAO<LogEmailFluxoEtapasVencidas>
    {
        public LogEmailFluxoEtapasVencidasDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }
        public LogEmailFluxoEtapasVencidas Get(long IDLogEmailFluxoEtapasVencidas)
        {
            return GetGeneric(IDLogEmailFluxoEtapasVencidas);
        }
		public async Task<LogEmailFluxoEtapasVencidas> GetAsync(long IDLogEmailFluxoEtapasVencidas)
		{
            return await this.GetGenericAsync(IDLogEmailFluxoEtapasVencidas);
		}
		/// <summary>
		/// No ORDER BY is given, so when a flow has several log rows, which one comes first is not
		/// defined.
		/// </summary>
		public LogEmailFluxoEtapasVencidas GetPorIDFluxodeatividade(long IDFluxodeatividade)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT * FROM LOGEMAILFLUXOETAPASVENCIDAS
                                    WHERE IDFLUXODEATIVIDADE = @IDFLUXODEATIVIDADE";
                oSQL.ParamByName["IDFLUXODEATIVIDADE"] = IDFluxodeatividade;
                return oSQL.OpenFirstOrDefault<LogEmailFluxoEtapasVencidas>();
            }
        }
        /// <summary>
        /// All three long IDs are written straight into the SQL text and must all match; this is
        /// the lookup for one specific flow, stage and follow-up combination.
        /// </summary>
        public LogEmailFluxoEtapasVencidas GetPorFluxoEtapaEAcompanhamento(long IDFluxodeatividade, long IDEtapa, long IDAcompanhamento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT * FROM LOGEMAILFLUXOETAPASVENCIDAS
                                    WHERE IDFLUXODEATIVIDADE = {IDFluxodeatividade} 
                                    AND IDFLUXODEATIVIDADEETAPA = {IDEtapa}
                                    AND IDFLUXODEATIVIDADEACOMPANHAMENTO = {IDAcompanhamento}";
                return oSQL.OpenFirstOrDefault<LogEmailFluxoEtapasVencidas>();
            }
        }
        /// <summary>
        /// An ID is generated only for records that are not yet stored, so existing rows keep their
        /// key. For a new record, Controller must have been passed to the constructor, because
        /// GetNextID is called on it.
        /// </summary>
        public void Salvar(LogEmailFluxoEtapasVencidas LogEmailFluxoEtapasVencidas)
        {
            if (GetGenericExists(LogEmailFluxoEtapasVencidas) == false)
            {
                LogEmailFluxoEtapasVencidas.IDLogEmailFluxoEtapasVencidas = Controller.GetNextID("LOGEMAILFLUXOETAPASVENCIDAS", "", null, this.TransactionDB);
            }
			SaveChanges(LogEmailFluxoEtapasVencidas);
        }
        /// <summary>
        /// Same steps as Salvar; the existence check and the save are awaited, but GetNextID still
        /// runs synchronously.
        /// </summary>
        public async Task SalvarAsync(LogEmailFluxoEtapasVencidas LogEmailFluxoEtapasVencidas)
        {
            if (await this.GetGenericExistsAsync(LogEmailFluxoEtapasVencidas) == false)
            {
                LogEmailFluxoEtapasVencidas.IDLogEmailFluxoEtapasVencidas = Controller.GetNextID("LOGEMAILFLUXOETAPASVENCIDAS", "", null, this.TransactionDB);
            }
			await this.SaveChangesAsync(LogEmailFluxoEtapasVencidas);
        }
        public void Remover(long IDLogEmailFluxoEtapasVencidas)
        {
            Remove(IDLogEmailFluxoEtapasVencidas);
        }
    }
}
