/*
 * Reads, saves and deletes rows of the AUSENCIASPREVISTASPOSTODETRABALHO table through the generic
 * AbstractDAO base, and checks whether a work post has a planned absence in a time range. The list
 * reads open a query from Contexto.Util on this DAO's TransactionDB, let PreparaSQLGet build the
 * SQL and map the rows to entities. The existence check writes its own SQL with named parameters
 * and only asks whether any row comes back. Saving and deleting go straight to the base methods
 * SaveChanges and Remove.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class AusenciasPrevistasPostoDeTrabalhoDAO : AbstractDAO<AusenciasPrevistasPostoDeTrabalho>
    {
        public AusenciasPrevistasPostoDeTrabalhoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0) : base(TransactionDB:TransactionDB, Controller:Controller)
        {
        }

        /// <summary>
        /// "WHERE 1 = 1" lets each optional filter be appended as " AND ..." without checking
        /// whether it is the first. A null id adds no filter, so calling this with no ids selects
        /// every row.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, long? IDAusenciasPrevistasPostoDeTrabalho = null, long? IDPostoDeTrabalho = null)
        {
            oSQL.SQL = String.Format(@"SELECT {0}
                            FROM AUSENCIASPREVISTASPOSTODETRABALHO
                           WHERE 1 = 1 ", GetStringPersistableAttributes());

            if (IDAusenciasPrevistasPostoDeTrabalho != null)
                oSQL.SQL += String.Format(" AND IDAUSENCIASPREVISTASPOSTODETRABALHO = {0} ", IDAusenciasPrevistasPostoDeTrabalho);

            if (IDPostoDeTrabalho != null)
                oSQL.SQL += String.Format(" AND IDPOSTODETRABALHO = {0} ", IDPostoDeTrabalho);
        }

        public async Task<List<AusenciasPrevistasPostoDeTrabalho>> GetListAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // No id is passed, so the whole table is returned.
                PreparaSQLGet(oSQL);
                return await oSQL.OpenAsync<AusenciasPrevistasPostoDeTrabalho>();
            }
        }

        public void Salvar(AusenciasPrevistasPostoDeTrabalho AusenciasPrevistasPostoDeTrabalho) => SaveChanges(AusenciasPrevistasPostoDeTrabalho);

        /// <summary>
        /// Exclui o AusenciasPrevistasPostoDeTrabalho
        /// </summary>
        /// <param name="IDAusenciasPrevistasPostoDeTrabalho">ID do AusenciasPrevistasPostoDeTrabalho que será excluido</param>
        public void Excluir(Int64 IDAusenciasPrevistasPostoDeTrabalho)
        {
            Remove(IDAusenciasPrevistasPostoDeTrabalho);
        }

        /// <summary>
        /// Retorna a lista de AusenciasPrevistasPostoDeTrabalho por PostoDeTrabalho
        /// </summary>
        /// <returns>Entidade AusenciasPrevistasPostoDeTrabalho</returns>
        public List<AusenciasPrevistasPostoDeTrabalho> GetListPorPostoDeTrabalho(Int64 IDPostoDeTrabalho)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Only the work post filter is set; the absence id stays null and adds no
                // condition.
                PreparaSQLGet(oSQL, IDPostoDeTrabalho:IDPostoDeTrabalho);
                return oSQL.Open<AusenciasPrevistasPostoDeTrabalho>();
            }
        }

        /// <summary>
        /// Retorna se existe Ausencias Previstas para o Posto no Período
        /// </summary>
        /// <returns>Verdadeiro se existir ausência prevista no período</returns>
        public bool GetExistsParaOPostoNoPeriodo(Int64 IDPostoDeTrabalho, DateTime? DataHoraInicio, DateTime? DataHoraFim)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // A row matches if its start day at midnight lies from DATAHORAINICIO to
                // DATAHORAFIM, or if it is already running at DATAHORAINICIO: start day at
                // midnight no later than it and end day at 23:59:59 no earlier. A null end date
                // uses the current timestamp instead. An absence on days 2 to 5 checked against
                // day 3 08:00 to 17:00 fails the first branch but passes the second.
                oSQL.SQL = @"SELECT 1 FROM AUSENCIASPREVISTASPOSTODETRABALHO A
                                WHERE A.IDPOSTODETRABALHO = @IDPOSTODETRABALHO
                                AND ((DATE_TRUNC('day', A.DATAINICIOVIGENCIA) + '00:00:00' >= @DATAHORAINICIO AND DATE_TRUNC('day', A.DATAINICIOVIGENCIA) + '00:00:00' <= @DATAHORAFIM) OR
                                     (COALESCE(DATE_TRUNC('day', A.DATAFIMVIGENCIA) + '23:59:59', CURRENT_TIMESTAMP) >= @DATAHORAINICIO AND DATE_TRUNC('day', A.DATAINICIOVIGENCIA) + '00:00:00' <= @DATAHORAINICIO))";
                oSQL.ParamByName["IDPOSTODETRABALHO"] = IDPostoDeTrabalho;
                oSQL.ParamByName["DATAHORAINICIO"] = DataHoraInicio;
                oSQL.ParamByName["DATAHORAFIM"] = DataHoraFim;

                // SELECT 1 yields a value for each matching row; with no rows OpenFirstOrDefault
                // gives null, so HasValue is true only when at least one absence matched.
                return oSQL.OpenFirstOrDefault<Int32?>().HasValue;
            }
        }
    }
}
