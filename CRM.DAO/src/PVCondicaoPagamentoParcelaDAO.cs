/*
 * Reads, saves and deletes installment rows of a payment condition in the
 * PVCONDICAOPAGAMENTOPARCELA table through hand-written SQL run on ISQLQuery objects. Each method
 * opens its own query in a using block, so the query is disposed once the method returns. Most
 * queries are bound to the DAO's TransactionDB, but the multi-ID lookup and one average-term
 * lookup pass null instead. Salvar first calls Get to decide between the private Inserir and
 * Atualizar. Inserir takes a fresh key from Controller. The sync and async single-condition
 * lookups share one SQL builder so they return the same columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CRM.Entidades.entidades;
using CRM.DAO.interfaces;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Informações e operações acessível pelo sistema para a tabela PVCONDICAOPAGAMENTOPARCELA.
    /// </summary>
    public class PVCondicaoPagamentoParcelaDAO : AbstractDAO<PVCondicaoPagamentoParcela>
    {
        /// <summary>
        /// Construtor da classe PVCondicaoPagamentoParcelaDAO.
        /// </summary>
        /// <param name="TransactionDB">Transação de acesso ao banco de dados.</param>
        public PVCondicaoPagamentoParcelaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Método que retorna um PVCondicaoPagamentoParcela de acordo com o ID informado.
        /// </summary>
        /// <param name="IDPVCondicaoPagamentoParcela"></param>
        /// <returns></returns>
        public PVCondicaoPagamentoParcela Get(long IDPVCondicaoPagamentoParcela)
        {
            // Looks up one installment by its primary key inside the DAO's transaction and returns
            // the first row. Salvar treats a null result as "not stored yet".
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"SELECT P.IDPVCONDICAOPAGAMENTOPARCELA,
                                    P.IDPVCONDICAOPAGAMENTO,
                                    P.PARCELA,
                                    P.DATAVENCIMENTO,
                                    P.DIASVENCIMENTO,
                                    P.IDUSUARIOCADASTRO,
                                    P.DATAHORACADASTRO,
                                    P.DATAHORAINICIOVIGENCIA,
                                    P.DATAHORAFIMVIGENCIA,
                                    P.ENTRADA,
                                    P.CHAVEERP 
                               FROM PVCONDICAOPAGAMENTOPARCELA P 
                              WHERE P.IDPVCONDICAOPAGAMENTOPARCELA = @IDPVCONDICAOPAGAMENTOPARCELA";
                // The ID is sent as a bound parameter, not concatenated into the SQL text.
                oSQL.ParamByName["IDPVCONDICAOPAGAMENTOPARCELA"] = IDPVCondicaoPagamentoParcela;
                return oSQL.OpenFirstOrDefault<PVCondicaoPagamentoParcela>();
            }
        }

        /// <summary>
        /// Retorna informações específicas do grupo de condição de pagamento.
        /// </summary>
        /// <param name="IDCondicaoPagamento"></param>
        /// <returns></returns>
        public List<PVCondicaoPagamentoParcela> GetPVCondicaoPagamentoParcela(Int64 IDCondicaoPagamento)
        {
            // The sync and async versions differ only in how they open the result. Both take their
            // SQL and parameter from PreparaSQLGetPVCondicaoPagamentoParcela, so a column change
            // there affects both.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                // This must run before Open, because it fills both the SQL text and the
                // @IDPVCONDICAOPAGAMENTO parameter on this same query object.
                PreparaSQLGetPVCondicaoPagamentoParcela(IDCondicaoPagamento, oSQL);
                return oSQL.Open<PVCondicaoPagamentoParcela>();
            }
        }

        /// <summary>
        /// Retorna informações específicas do grupo de condição de pagamento de forma assíncrona.
        /// </summary>
        /// <param name="IDCondicaoPagamento"></param>
        /// <returns></returns>
        public async Task<List<PVCondicaoPagamentoParcela>> GetPVCondicaoPagamentoParcelaAsync(Int64 IDCondicaoPagamento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                PreparaSQLGetPVCondicaoPagamentoParcela(IDCondicaoPagamento, oSQL);
                // The query is awaited inside the using block, so it is not disposed until the
                // rows have been read.
                return await oSQL.OpenAsync<PVCondicaoPagamentoParcela>(false);
            }
        }

        /// <summary>
        /// Retorna informações específicas do grupo de condição de pagamento de acordo com os IDS's passados de forma async.
        /// </summary>
        public async Task<List<PVCondicaoPagamentoParcela>> GetPVCondicaoPagamentoParcelaByListIDCondicaoAsync(Int64[] IDCondicaoPagamento)
        {
            // A null or empty array is replaced by a one-element array holding the default long.
            // The IN list below therefore always has at least one value, instead of becoming the
            // invalid "IN ()".
            if (IDCondicaoPagamento is null || IDCondicaoPagamento.Length == 0)
                IDCondicaoPagamento = new long[1];

            // This query gets null rather than the DAO's TransactionDB, so it does not join the
            // transaction the other methods use.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(null, true))
            {
                // The column list comes from the base class, and the IDs are joined into the SQL
                // text as numbers. For example, {5, 7} produces "IN (5, 7)".
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                               FROM PVCondicaoPagamentoParcela
                              WHERE IDPVCondicaoPagamento IN (" + String.Join(", ", IDCondicaoPagamento) + ")";
                return await oSQL.OpenAsync<PVCondicaoPagamentoParcela>(false);
            }
        }

        /// <summary>
        /// Carrega o script de execução para retorno assíncrono e sincrono do método "GetPVCondicaoPagamentoParcela".
        /// </summary>
        /// <param name="IDCondicaoPagamento"></param>
        /// <param name="oSQL"></param>
        private void PreparaSQLGetPVCondicaoPagamentoParcela(Int64 IDCondicaoPagamento, ISQLQuery oSQL)
        {
            // Selects every installment column for one payment condition. The result is a list,
            // which is empty when the condition has no installments.
            oSQL.SQL = @"SELECT P.IDPVCONDICAOPAGAMENTOPARCELA,
                                    P.IDPVCONDICAOPAGAMENTO,
                                    P.PARCELA,
                                    P.DATAVENCIMENTO,
                                    P.DIASVENCIMENTO,
                                    P.IDUSUARIOCADASTRO,
                                    P.DATAHORACADASTRO,
                                    P.DATAHORAINICIOVIGENCIA,
                                    P.DATAHORAFIMVIGENCIA,
                                    P.ENTRADA,
                                    P.CHAVEERP
                               FROM PVCONDICAOPAGAMENTOPARCELA P 
                              WHERE P.IDPVCONDICAOPAGAMENTO = @IDPVCONDICAOPAGAMENTO";
            // The parameter name must match @IDPVCONDICAOPAGAMENTO in the SQL text above.
            oSQL.ParamByName["IDPVCONDICAOPAGAMENTO"] = IDCondicaoPagamento;
        }

        /// <summary>
        /// Retorna o prazo médio em dias das parcelas da condição de pagamento.
        /// </summary>
        /// <param name="IDPVCondicaoPagamento"></param>
        /// <returns></returns>
        public async Task<int> GetPrazoMedioByCondicaoAsync(Int64 IDPVCondicaoPagamento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // The average term is the sum of the installments' due days divided by their
                // count. For example, installments due at 30, 60 and 90 days give 180 / 3 = 60.
                oSQL.SQL = @"  SELECT
	                               (SUM(DIASVENCIMENTO) / COUNT(1)) AS PRAZOMEDIO 
                                FROM
	                                PVCONDICAOPAGAMENTOPARCELA
                                WHERE
	                                IDPVCONDICAOPAGAMENTO = @IDPVCONDICAOPAGAMENTO";
                oSQL.ParamByName["IDPVCONDICAOPAGAMENTO"] = IDPVCondicaoPagamento;
                // The single PRAZOMEDIO value is read as an int.
                return await oSQL.OpenFirstOrDefaultAsync<int>(false);
            }
        }

        /// <summary>
        /// Retorna o prazo médio em dias das parcelas da condição de pagamento.
        /// </summary>
        /// <param name="IDPVCondicaoPagamento"></param>
        /// <returns></returns>
        public async Task<PVCondicaoPagamentoParcela> GetPrazoMedioByPrazoCondicaoAsync(Int64 IDPVCondicaoPagamento)
        {
            // Same calculation as GetPrazoMedioByCondicaoAsync, but it runs with a null
            // transaction instead of TransactionDB.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(null, true))
            {
                oSQL.SQL = @"  SELECT
	                                (SUM(DIASVENCIMENTO) / COUNT(1)) AS PRAZOMEDIO 
                                FROM
	                                PVCONDICAOPAGAMENTOPARCELA
                                WHERE
	                                IDPVCONDICAOPAGAMENTO = @IDPVCONDICAOPAGAMENTO";
                oSQL.ParamByName["IDPVCONDICAOPAGAMENTO"] = IDPVCondicaoPagamento;
                // Here the PRAZOMEDIO column is mapped onto a PVCondicaoPagamentoParcela object
                // instead of a plain int.
                return await oSQL.OpenFirstOrDefaultAsync<PVCondicaoPagamentoParcela>(false);
            }
        }

        /// <summary>
        /// Método que salva os dados de um PVCondicaoPagamentoParcela.
        /// </summary>
        /// <param name="pvcondicaopagamentoparcela"></param>
        public void Salvar(PVCondicaoPagamentoParcela pvcondicaopagamentoparcela)
        {
            // Salvar does an upsert with one extra read: a missing row leads to insert, an
            // existing one to update. Salvar returns nothing, so the bool from Inserir or
            // Atualizar does not reach the caller.
            if (Get(pvcondicaopagamentoparcela.IDPVCondicaoPagamentoParcela) is null)
                Inserir(pvcondicaopagamentoparcela);
            else
                Atualizar(pvcondicaopagamentoparcela);
        }

        /// <summary>
        /// Método que efetua a inserção dos dados de um novo PVCondicaoPagamentoParcela.
        /// </summary>
        /// <param name="pvcondicaopagamentoparcela"></param>
        /// <returns></returns>
        private bool Inserir(PVCondicaoPagamentoParcela pvcondicaopagamentoparcela)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // All eleven table columns are written. Each @ name below must have a matching
                // ParamByName entry.
                oSQL.SQL = @"INSERT INTO PVCONDICAOPAGAMENTOPARCELA(IDPVCONDICAOPAGAMENTOPARCELA, IDPVCONDICAOPAGAMENTO, PARCELA, DATAVENCIMENTO, DIASVENCIMENTO, IDUSUARIOCADASTRO, DATAHORACADASTRO, DATAHORAINICIOVIGENCIA, DATAHORAFIMVIGENCIA, ENTRADA, CHAVEERP)
                                                                     VALUES(@IDPVCONDICAOPAGAMENTOPARCELA, @IDPVCONDICAOPAGAMENTO, @PARCELA, @DATAVENCIMENTO, @DIASVENCIMENTO, @IDUSUARIOCADASTRO, @DATAHORACADASTRO, @DATAHORAINICIOVIGENCIA, @DATAHORAFIMVIGENCIA, @ENTRADA, @CHAVEERP)";
                // Any ID the caller set is overwritten by the next ID from Controller before the
                // parameters are bound. The entity therefore carries its new key after the call.
                pvcondicaopagamentoparcela.IDPVCondicaoPagamentoParcela = Controller.GetNextID("PVCONDICAOPAGAMENTOPARCELA", "", null);

                // The registering user comes from the current context, not from the entity.
                // DATAHORACADASTRO, by contrast, is taken from the entity.
                oSQL.ParamByName["IDUSUARIOCADASTRO"] = Contexto.Instance.IDUsuario;
                oSQL.ParamByName["IDPVCONDICAOPAGAMENTOPARCELA"] = pvcondicaopagamentoparcela.IDPVCondicaoPagamentoParcela;
                oSQL.ParamByName["IDPVCONDICAOPAGAMENTO"] = pvcondicaopagamentoparcela.IDPVCondicaoPagamento;
                oSQL.ParamByName["PARCELA"] = pvcondicaopagamentoparcela.Parcela;
                oSQL.ParamByName["DATAVENCIMENTO"] = pvcondicaopagamentoparcela.DataVencimento;
                oSQL.ParamByName["DATAHORAINICIOVIGENCIA"] = pvcondicaopagamentoparcela.DataHoraInicioVigencia;
                oSQL.ParamByName["DATAHORAFIMVIGENCIA"] = pvcondicaopagamentoparcela.DataHoraFimVigencia;
                oSQL.ParamByName["DIASVENCIMENTO"] = pvcondicaopagamentoparcela.DiasVencimento;
                oSQL.ParamByName["DATAHORACADASTRO"] = pvcondicaopagamentoparcela.DataHoraCadastro;
                // Entrada is stored as 1 only when it equals true. Any other value becomes 0,
                // including null if the property is nullable.
                oSQL.ParamByName["ENTRADA"] = (pvcondicaopagamentoparcela.Entrada == true ? 1 : 0);
                oSQL.ParamByName["CHAVEERP"] = pvcondicaopagamentoparcela.ChaveERP;
                // Returns true only when exactly one row was inserted.
                return oSQL.ExecSQL() == 1;
            }
        }

        /// <summary>
        /// Método que altera os dados de um PVCondicaoPagamentoParcela.
        /// </summary>
        /// <param name="pvcondicaopagamentoparcela"></param>
        /// <returns></returns>
        private bool Atualizar(PVCondicaoPagamentoParcela pvcondicaopagamentoparcela)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // Only the installment number, due data, validity window, Entrada and CHAVEERP are
                // rewritten. The parent condition and the registration columns are not in the SET
                // list, so an update keeps their stored values.
                oSQL.SQL = @"UPDATE PVCONDICAOPAGAMENTOPARCELA SET
                                        PARCELA = @PARCELA,
                                        DATAVENCIMENTO = @DATAVENCIMENTO,
                                        DIASVENCIMENTO = @DIASVENCIMENTO,
                                        DATAHORAFIMVIGENCIA = @DATAHORAFIMVIGENCIA,
                                        DATAHORAINICIOVIGENCIA = @DATAHORAINICIOVIGENCIA,
                                        ENTRADA = @ENTRADA,
                                        CHAVEERP = @CHAVEERP
                                  WHERE IDPVCONDICAOPAGAMENTOPARCELA = @IDPVCONDICAOPAGAMENTOPARCELA";
                oSQL.ParamByName["IDUSUARIOCADASTRO"] = Contexto.Instance.IDUsuario;
                oSQL.ParamByName["IDPVCONDICAOPAGAMENTOPARCELA"] = pvcondicaopagamentoparcela.IDPVCondicaoPagamentoParcela;
                oSQL.ParamByName["IDPVCONDICAOPAGAMENTO"] = pvcondicaopagamentoparcela.IDPVCondicaoPagamento;
                oSQL.ParamByName["PARCELA"] = pvcondicaopagamentoparcela.Parcela;
                oSQL.ParamByName["DATAVENCIMENTO"] = pvcondicaopagamentoparcela.DataVencimento;
                oSQL.ParamByName["DATAHORAINICIOVIGENCIA"] = pvcondicaopagamentoparcela.DataHoraInicioVigencia;
                oSQL.ParamByName["DATAHORAFIMVIGENCIA"] = pvcondicaopagamentoparcela.DataHoraFimVigencia;
                oSQL.ParamByName["DIASVENCIMENTO"] = pvcondicaopagamentoparcela.DiasVencimento;
                oSQL.ParamByName["DATAHORACADASTRO"] = pvcondicaopagamentoparcela.DataHoraCadastro;
                oSQL.ParamByName["ENTRADA"] = (pvcondicaopagamentoparcela.Entrada == true ? 1 : 0);
                oSQL.ParamByName["CHAVEERP"] = pvcondicaopagamentoparcela.ChaveERP;
                // Returns true only when exactly one row matched the ID and was changed.
                return oSQL.ExecSQL() == 1;
            }
        }

        /// <summary>
        /// Método que remove um PVCondicaoPagamentoParcela da base de dados.
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public bool Remover(Int64 ID)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // Deletes by primary key and returns false when no row has that ID.
                oSQL.SQL = @"DELETE FROM PVCONDICAOPAGAMENTOPARCELA WHERE IDPVCONDICAOPAGAMENTOPARCELA = @IDPVCONDICAOPAGAMENTOPARCELA";
                oSQL.ParamByName["IDPVCONDICAOPAGAMENTOPARCELA"] = ID;
                return oSQL.ExecSQL() == 1;
            }
        }
    }
}
