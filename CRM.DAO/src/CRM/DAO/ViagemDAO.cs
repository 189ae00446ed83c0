/*
 * Queries VIAGEM rows for three cases: the current user's open trips, trips whose expenses lack a
 * mandatory attachment, and trips with no expenses. The user comes from
 * Contexto.Instance.IDUsuario. The attachment query is written by a private helper into a query
 * object the caller creates and then opens, and it is shared by a sync and an async wrapper. The
 * open-trip SQL is repeated in full in its sync and async methods. Both of those create their
 * query without the instance's TransactionDB, unlike the other reads here.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO
{
    public class ViagemDAO : AbstractDAO<Viagem>
    {
        /// <summary>
        /// The transaction and controller go unchanged to the base constructor.
        /// </summary>
        public ViagemDAO(ITransactionDB transactionDB = null, DralaTraController Controller = null) : base(transactionDB, Controller)
        {

        }

        public List<Viagem> GetViagemsEmAberto()
        {
 
            // Called with no transaction argument, so this read does not pass the TransactionDB
            // given to the constructor.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance())
            {
                // ULTIMAAPROVACAO picks, per trip, the highest IDAPROVACAODEVIAGEM among approvals
                // with APROVADA = 1. A trip counts as open while DATACHEGADA and KMCHEGADA are
                // both null and neither REQUISICAOCANCELADA nor REQUISICAO is 1. Because NULL != 1
                // is not true in SQL, rows with a null in either flag are also left out. Only
                // IDVIAGEM and DATACADASTRO are selected.
                oSQL.SQL = @"WITH ULTIMAAPROVACAO AS (
										  SELECT MAX(IDAPROVACAODEVIAGEM) AS IDAPROVACAODEVIAGEM,
												 IDVIAGEM
										   FROM APROVACAODEVIAGEM
										  WHERE APROVACAODEVIAGEM.APROVADA = 1
										  GROUP BY IDVIAGEM
										   )
                            SELECT 
                            VIA.IDVIAGEM, 
                            VIA.DATACADASTRO
                            FROM VIAGEM VIA
                            LEFT JOIN ULTIMAAPROVACAO ON ULTIMAAPROVACAO.IDVIAGEM = VIA.IDVIAGEM
                            LEFT JOIN APROVACAODEVIAGEM APDV ON APDV.IDAPROVACAODEVIAGEM = ULTIMAAPROVACAO.IDAPROVACAODEVIAGEM AND APDV.APROVADA IS NULL

                            WHERE
                            /*verificar se a situação está em aberto*/
                            VIA.DATACHEGADA IS NULL
                            AND  VIA.KMCHEGADA IS NULL
							AND VIA.REQUISICAOCANCELADA != 1 
							AND VIA.REQUISICAO != 1

                            /*filtrar por usuario*/
                            AND  VIA.IDUSUARIO = @IDUSUARIO";

                // Limits the result to the user of the current context.
                oSQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;

                return oSQL.Open<Viagem>();
            }
        }

        /// <summary>
        /// Writes the SQL text and its parameters into a query the caller owns; it does not execute
        /// it, so the caller must open the query afterwards.
        /// </summary>
        private void PreparaSQLGetViagensComDespesasSemAnexoObrigatorio(ISQLQuery oSQL, bool filtraUsuario = true, bool filtraDataSaida = true, bool dataChegadaIsNull = true)
        {
            string sqlFiltroUsuario = string.Empty;

            // The user condition and its @IDUSUARIO parameter are added together, so the parameter
            // exists only when the SQL uses it.
            if (filtraUsuario)
            {
                sqlFiltroUsuario = " AND V.IDUSUARIO = @IDUSUARIO ";
                oSQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;
            }

            string sqlFiltroData = string.Empty;
            // When true, keeps only trips still without an arrival date.
            if(dataChegadaIsNull)
            {
                sqlFiltroData = " AND V.DATACHEGADA IS NULL ";
            }
            string sqlFiltroDataSaida = string.Empty;
            if(filtraDataSaida)
            {
                // Keeps departures from the last 30 days. If today is day 40, the bound is day 10:
                // a trip leaving on day 10 stays, and one leaving on day 9 is dropped.
                sqlFiltroDataSaida = " AND V.DATASAIDA >= (CURRENT_DATE - 30) ";
            }

            // The subquery produces one row per trip and expense entry whose expense type has
            // OBRIGARANEXOS = 1 and QUANTIDADEMINIMAIMAGEM > 0, with its attachment count. The
            // LEFT JOIN makes an entry without attachments count 0 instead of disappearing. The
            // outer query keeps trips with at least one such entry at zero attachments, and
            // DISTINCT merges trips with several. Entries with some attachments but fewer than the
            // minimum are not matched. The optional fragments begin with AND and follow
            // A.QTDE_ANEXOS = 0.
            oSQL.SQL = $@"
                    SELECT DISTINCT {GetStringPersistableAttributes("V")} FROM VIAGEM V
                        INNER JOIN
                            (
                                SELECT 
                                    V.IDVIAGEM, 
                                    DV.IDDESPESAVIAGEM, 
                                    COUNT(DA.IDDESPESAANEXO) AS QTDE_ANEXOS 
                                FROM VIAGEM V
                                    INNER JOIN DESPESAVIAGEM DV ON DV.IDVIAGEM = V.IDVIAGEM
                                    INNER JOIN DESPESA D ON D.IDDESPESA = DV.IDDESPESA
                                    LEFT JOIN DESPESAANEXO DA ON DA.IDDESPESAVIAGEM = DV.IDDESPESAVIAGEM
                                WHERE 
                                    D.OBRIGARANEXOS = 1 
                                    AND D.QUANTIDADEMINIMAIMAGEM > 0
                                GROUP BY 
                                    V.IDVIAGEM, 
                                    DV.IDDESPESAVIAGEM
                            ) A ON A.IDVIAGEM = V.IDVIAGEM
                            WHERE 
                                A.QTDE_ANEXOS = 0 
                                {sqlFiltroData}
                                {sqlFiltroDataSaida}
                                {sqlFiltroUsuario}";
        }

        /// <summary>
        /// Synchronous wrapper; with all defaults, the user, 30-day departure and null-arrival
        /// filters all apply.
        /// </summary>
        public List<Viagem> GetViagensComDespesasSemAnexoObrigatorio(bool filtraUsuario = true, bool filtraDataSaida = true, bool dataChegadaIsNull = true)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The SQL must be prepared before Open runs on the same query object.
                PreparaSQLGetViagensComDespesasSemAnexoObrigatorio(oSQL, filtraUsuario, filtraDataSaida, dataChegadaIsNull);
                return oSQL.Open<Viagem>();
            }
        }

        /// <summary>
        /// Async wrapper around the same helper, so both versions always run identical SQL.
        /// </summary>
        public async Task<List<Viagem>> GetViagensComDespesasSemAnexoObrigatorioAsync(bool filtraUsuario = true, bool filtraDataSaida = true, bool dataChegadaIsNull = true)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetViagensComDespesasSemAnexoObrigatorio(oSQL, filtraUsuario, filtraDataSaida, dataChegadaIsNull);
                return await oSQL.OpenAsync<Viagem>(false);
            }
        }

        /// <summary>
        /// Returns trips of every user that have no DESPESAVIAGEM rows, with no date filter.
        /// </summary>
        public List<Viagem> GetViagensSemDespesas()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The LEFT JOIN keeps trips without expenses, and COUNT of DV.IDDESPESAVIAGEM
                // ignores the nulls it produces, giving 0 for exactly those trips.
                oSQL.SQL = $@"
                    SELECT DISTINCT {GetStringPersistableAttributes("V")} FROM VIAGEM V
                        INNER JOIN (
	                        SELECT V.IDVIAGEM,
	                        COUNT(DV.IDDESPESAVIAGEM) AS QUANTIDADE_DESPESAS
	                        FROM VIAGEM V
	                        LEFT JOIN DESPESAVIAGEM DV ON DV.IDVIAGEM = V.IDVIAGEM
	                        GROUP BY V.IDVIAGEM
                        ) AS VD ON VD.IDVIAGEM = V.IDVIAGEM
                        WHERE VD.QUANTIDADE_DESPESAS = 0";
                return oSQL.Open<Viagem>();
            }
        }

        /// <summary>
        /// Async form of GetViagemsEmAberto with the same SQL; a change to the open-trip rules must
        /// be made in both.
        /// </summary>
        public async Task<List<Viagem>> GetViagensEmAbertoAsync()
        {

            // As in the synchronous version, no transaction argument is passed here.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance())
            {
                oSQL.SQL = @"WITH ULTIMAAPROVACAO AS (
										  SELECT MAX(IDAPROVACAODEVIAGEM) AS IDAPROVACAODEVIAGEM,
												 IDVIAGEM
										   FROM APROVACAODEVIAGEM
										  WHERE APROVACAODEVIAGEM.APROVADA = 1
										  GROUP BY IDVIAGEM
										   )
                            SELECT 
                            VIA.IDVIAGEM, 
                            VIA.DATACADASTRO
                            FROM VIAGEM VIA
                            LEFT JOIN ULTIMAAPROVACAO ON ULTIMAAPROVACAO.IDVIAGEM = VIA.IDVIAGEM
                            LEFT JOIN APROVACAODEVIAGEM APDV ON APDV.IDAPROVACAODEVIAGEM = ULTIMAAPROVACAO.IDAPROVACAODEVIAGEM AND APDV.APROVADA IS NULL

                            WHERE
                            /*verificar se a situação está em aberto*/
                            VIA.DATACHEGADA IS NULL
                            AND  VIA.KMCHEGADA IS NULL
							AND VIA.REQUISICAOCANCELADA != 1 
							AND VIA.REQUISICAO != 1

                            /*filtrar por usuario*/
                            AND  VIA.IDUSUARIO = @IDUSUARIO";

                // The same per-user restriction as the synchronous method, taken from the current
                // context.
                oSQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;

                return await oSQL.OpenAsync<Viagem>(false);
            }
        }
    }
}
