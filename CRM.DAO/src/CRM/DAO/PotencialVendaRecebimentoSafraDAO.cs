/*
 * Reads and saves PotencialVendaRecebimentoSafra rows through the generic base DAO. The list
 * lookups start from a required configurator-ID condition. They append optional fragments: a
 * validity-date filter and an IDSAFRA filter, each added only when requested. The IDSAFRA
 * parameter is bound only when its fragment is present. Single-ID reads and saves call the base's
 * generic methods instead of hand-written SQL. Sync and async versions mirror each other line for
 * line.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO
{
    public class PotencialVendaRecebimentoSafraDAO : AbstractDAO<PotencialVendaRecebimentoSafra>
    {
        /// <summary>
        /// Arguments are forwarded unchanged to the base constructor, which holds the TransactionDB
        /// used by every query here.
        /// </summary>
        public PotencialVendaRecebimentoSafraDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        /// <summary>
        /// Método que busca Potenciais de venda de recebimento por IDConfiguradorAcompanhamentoPotencialCliente.
        /// </summary>
        /// <param name="IDConfiguradorAcompanhamentoPotencialCliente">Id do ConfiguradorAcompanhamentoPotencialCliente.</param>
        /// <param name="ApenasVigentes">Quando true, busca somente PotencialVendaRecebimentoSafra vigentes na data atual.</param>
        /// <returns>Retorna lista das PotencialVendaRecebimento</returns>
        public List<PotencialVendaRecebimentoSafra> GetListByConfiguradorAcompanhamentoPotencialCliente(long IDConfiguradorAcompanhamentoPotencialCliente, bool ApenasVigentes = false, long IDSafra = -1)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(base.TransactionDB))
            {
                // Left empty when ApenasVigentes is false, so the interpolation below inserts
                // nothing at that spot.
                string SqlVigencia = string.Empty;
                if (ApenasVigentes)
                {
                    // A row counts as current when today falls between DATAINICIOVIGENCIA and
                    // DATAFIMVIGENCIA. A null end date is replaced by CURRENT_DATE, so an
                    // open-ended row is current from its start date on. Example: a start ten days
                    // ago with a null end gives today BETWEEN (today − 10) AND today, so the row
                    // is included. A start date after today excludes the row.
                    SqlVigencia = "AND CURRENT_DATE BETWEEN DATAINICIOVIGENCIA AND COALESCE(DATAFIMVIGENCIA, CURRENT_DATE)";
                }

                string SqlSafra = string.Empty;
                // -1 is the "no crop filter" sentinel. Any other value, including 0, adds the
                // IDSAFRA condition.
                if (IDSafra != -1)
                {
                    SqlSafra = "AND IDSAFRA = @IDSAFRA";
                    // Bound only together with its fragment, so the SQL never refers to @IDSAFRA
                    // without a value.
                    oSQL.ParamByName["IDSAFRA"] = IDSafra;
                }

                // Both fragments begin with AND, so they can follow the mandatory condition in any
                // combination. With both empty, only the configurator ID filters the rows.
                oSQL.SQL =
                $@"SELECT {GetStringPersistableAttributes()}
                                FROM POTENCIALVENDARECEBIMENTOSAFRA
                                WHERE IDCONFIGURADORACOMPANHAMENTOPOTENCIALCLIENTE = @IDCONFIGURADORACOMPANHAMENTOPOTENCIALCLIENTE
                                {SqlVigencia}
                                {SqlSafra};";

                oSQL.ParamByName["IDCONFIGURADORACOMPANHAMENTOPOTENCIALCLIENTE"] = IDConfiguradorAcompanhamentoPotencialCliente;

                return oSQL.Open<PotencialVendaRecebimentoSafra>();
            }
        }

        /// <summary>
        /// Async copy of the method above, with the same fragment logic; edits to either filter
        /// must be repeated here.
        /// </summary>
        public async Task<List<PotencialVendaRecebimentoSafra>> GetListByConfiguradorAcompanhamentoPotencialClienteAsync(long IDConfiguradorAcompanhamentoPotencialCliente, bool ApenasVigentes = false, long IDSafra = -1)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(base.TransactionDB))
            {
                string SqlVigencia = string.Empty;
                if (ApenasVigentes)
                {
                    SqlVigencia = "AND CURRENT_DATE BETWEEN DATAINICIOVIGENCIA AND COALESCE(DATAFIMVIGENCIA, CURRENT_DATE)";
                }

                string SqlSafra = string.Empty;
                if (IDSafra != -1)
                {
                    SqlSafra = "AND IDSAFRA = @IDSAFRA";
                    oSQL.ParamByName["IDSAFRA"] = IDSafra;
                }

                oSQL.SQL =
                $@"SELECT {GetStringPersistableAttributes()}
                                FROM POTENCIALVENDARECEBIMENTOSAFRA
                                WHERE IDCONFIGURADORACOMPANHAMENTOPOTENCIALCLIENTE = @IDCONFIGURADORACOMPANHAMENTOPOTENCIALCLIENTE
                                {SqlVigencia}
                                {SqlSafra};";

                oSQL.ParamByName["IDCONFIGURADORACOMPANHAMENTOPOTENCIALCLIENTE"] = IDConfiguradorAcompanhamentoPotencialCliente;

                return await oSQL.OpenAsync<PotencialVendaRecebimentoSafra>(false);
            }
        }

        /// <summary>
        /// Obtém a entidade com base no ID.
        /// </summary>
        /// <param name="IDPotencialVendaRecebimentoSafra"></param>
        /// <returns>Entidade</returns>
        public PotencialVendaRecebimentoSafra Get(long IDPotencialVendaRecebimentoSafra)
        {
            // Uses the base's generic lookup by primary key rather than explicit SQL.
            return base.GetGeneric(IDPotencialVendaRecebimentoSafra);
        }

        public async Task<PotencialVendaRecebimentoSafra> GetAsync(long IDPotencialVendaRecebimentoSafra)
        {
            // The two extra parameters of GetGenericAsync are passed as null.
            return await base.GetGenericAsync(IDPotencialVendaRecebimentoSafra, null, null);
        }

        /// <summary>
        /// Salva a entidade.
        /// </summary>
        /// <param name="PotencialVendaRecebimentoSafra"></param>
        public void Salvar(PotencialVendaRecebimentoSafra PotencialVendaRecebimentoSafra)
        {
            // Delegates wholly to the base SaveChanges; no checks happen in this class.
            base.SaveChanges(PotencialVendaRecebimentoSafra);
        }

        public async Task SalvarAsync(PotencialVendaRecebimentoSafra PotencialVendaRecebimentoSafra)
        {
            await base.SaveChangesAsync(PotencialVendaRecebimentoSafra);
        }
    }
}
