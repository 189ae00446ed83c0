/*
 * Hands out record IDs and next codes for two runtime contexts, chosen by Contexto.Instance.Tipo.
 * In the Web context, IDs come from database sequences named after the ID column, and a sequence
 * is created when fetching from it fails and it does not exist. In the Smart context, IDs come
 * from a DralaTra range record held in a static field. The constructor loads that record, and each
 * allocation writes it back through DralaTraDAO. The code helpers build SQL over the highest or
 * lowest existing code, and the Smart variants combine the result with the DBID read from DCDBID.
 * Several helpers return 0 or an empty string on failure instead of throwing.
 */
using System;

using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Linq;

namespace CRM.DAO {
    public class DralaTraController {

        /// <summary>
        /// Shared by every instance. Each Smart-context construction replaces it, so allocations
        /// made through any instance read and advance the same range.
        /// </summary>
        private static DralaTra SequenceSmart;
        /// <summary>
        /// Backing field for Instance, created on first read without any lock.
        /// </summary>
        private static DralaTraController _DralaTraController;
        private DralaTraController _DralaTraControllerNew;

        private ITransactionDB TransactionDB;
        static public DralaTraController Instance {
            get {
                if (_DralaTraController == null) {
                    _DralaTraController = new DralaTraController();
                }
                return _DralaTraController;
            }
            set {
                _DralaTraController = value;
            }
        }
        /// <summary>
        /// Builds and caches one controller bound to this instance's TransactionDB. In the Smart
        /// context that construction also reloads the shared SequenceSmart.
        /// </summary>
        public DralaTraController InstanceNew {
            get {
                if (_DralaTraControllerNew == null) {
                    _DralaTraControllerNew = new DralaTraController(TransactionDB);
                }
                return _DralaTraControllerNew;
            }
            set {
                _DralaTraController = value;
            }
        }
        /// <summary>
        /// Outside the Smart context nothing is stored: TransactionDB stays null and SequenceSmart
        /// keeps whatever an earlier Smart construction loaded.
        /// </summary>
        public DralaTraController(ITransactionDB TransactionDB = null, DralaTraController Controller = null) {
            if (Contexto.Instance.ContextoSmart()) {
                this.TransactionDB = TransactionDB;
                SequenceSmart = new DAO.dao.DralaTraDAO(TransactionDB, Controller).GetSequenceSmart();
            }
        }
        /// <summary>
        /// Counts the IDs left in the current range as |FinalAtual - Sequencia|, with null fields
        /// counted as 0. For example, FinalAtual -2000 and Sequencia -1001 give 999.
        /// </summary>
        public long GetNumeroIDsSmart() {
            return Convert.ToInt64(Math.Abs(Convert.ToInt64(SequenceSmart.FinalAtual == null ? 0 : SequenceSmart.FinalAtual) - Convert.ToInt64(SequenceSmart.Sequencia == null ? 0 : SequenceSmart.Sequencia)));
        }
        ///<summaryDESC>
        ///Pega o próximo ID de uma tabela.
        ///</summaryDESC>
        ///<param name="Tabela">Tabela do qual será utilizado o próximo ID (<b>Obs:a palavra deve estar no singular</b>).
        ///</param>
        ///<param name="Campo">Nome do campo ID da tabela. Se não informado o o <i>campo presume o padrão ID+Tabela</i>
        ///</param>
        ///<returns>
        ///<b>Retorna um long com o ID.</b>
        ///</returns>
        ///<Exception>
        ///<exception cref="Exception">Pode haver um Exception</exception>
        ///</Exception>
        public long GetNextID(string Tabela = null, string Campo = "", decimal? valorInicial = null, DAO.interfaces.ITransactionDB TransactionDB = null) {

            // Web needs a table name to derive the sequence name. Smart ignores Tabela, Campo and
            // valorInicial and draws from the shared range.
            switch (Contexto.Instance.Tipo) {
                case CRM.DAO.contexto.TipoContexto.Web:
                    if (String.IsNullOrEmpty(Tabela)) {
                        throw new ArgumentException("É obrigatório informar Tabela.");
                    }
                    return GetNextIDWeb(Tabela, Campo, valorInicial, TransactionDB);
                case CRM.DAO.contexto.TipoContexto.Smart:
                    return GetNextIDSmart(TransactionDB);
                default:
                    throw new InvalidOperationException();
            }
        }

        ///<summaryDESC>
        ///Pega o ID atual de uma tabela.
        ///</summaryDESC>
        ///<returns>
        ///<b>Retorna um long com o último ID gerado, o qual está sendo utilizado atualmente.</b>
        ///</returns>
        ///<Exception>
        ///<exception cref="Exception">Pode haver um Exception</exception>
        ///</Exception>
        public long GetCurrentID() {

            // Only the Smart context keeps a readable current value, so Web is rejected.
            switch (Contexto.Instance.Tipo) {
                case CRM.DAO.contexto.TipoContexto.Web:
                    throw new NotSupportedException();
                case CRM.DAO.contexto.TipoContexto.Smart:
                    return GetCurrentIDSmart();
                default:
                    throw new InvalidOperationException();
            }
        }

        private long GetCurrentIDSmart() {
            return Convert.ToInt64(SequenceSmart.Sequencia);
        }

        /// <summary>
        /// Walks the shared range downward, persisting the record and returning the value Sequencia
        /// held before the call. With FinalAtual -2000 and Sequencia -1001, it stores -1002 and
        /// returns -1001. Once Sequencia falls below FinalAtual, it moves to the stored next range,
        /// or returns 0 if none is stored. Errors are logged and rethrown with the original message
        /// appended.
        /// </summary>
        private long GetNextIDSmart(DAO.interfaces.ITransactionDB TransactionDB = null) {
            long nextID;
            try
            {
                // This construction is made only for its side effect: in the Smart context it
                // reloads the static SequenceSmart through the given transaction.
                if (this.TransactionDB == null)
                {
                    new DralaTraController(TransactionDB);
                }
                dao.DralaTraDAO obj = new dao.DralaTraDAO(TransactionDB);
                
                
                // No current range yet: promote the next range, set Sequencia one below its start
                // and return that start, so InicioProx -1000 yields -1000.
                if (SequenceSmart.InicioAtual == null)
                {
                    SequenceSmart.Sequencia = SequenceSmart.InicioProx - 1;
                    SequenceSmart.InicioAtual = SequenceSmart.InicioProx;
                    SequenceSmart.FinalAtual = SequenceSmart.FinalProx;
                    SequenceSmart.InicioProx = null;
                    SequenceSmart.FinalProx = null;
                    obj.UpdateSequenceSmart(SequenceSmart);
                    nextID = Convert.ToInt64(SequenceSmart.Sequencia) + 1;
                }
                else
                {
                    // Sequencia is still at or above the range end, so a value remains. A
                    // Sequencia equal to FinalAtual is still handed out before the range counts as
                    // used.
                    if (Convert.ToInt64(SequenceSmart.Sequencia).CompareTo(Convert.ToInt64(SequenceSmart.FinalAtual)) >= 0)
                    {
                        SequenceSmart.Sequencia = SequenceSmart.Sequencia - 1;
                        obj.UpdateSequenceSmart(SequenceSmart);
                        nextID = Convert.ToInt64(SequenceSmart.Sequencia) + 1;
                    }
                    else if (SequenceSmart.InicioProx != null)
                    {
                        // The current range is used up, so the stored next range is promoted the
                        // same way as in the first case.
                        SequenceSmart.Sequencia = SequenceSmart.InicioProx - 1;
                        SequenceSmart.InicioAtual = SequenceSmart.InicioProx;
                        SequenceSmart.FinalAtual = SequenceSmart.FinalProx;
                        SequenceSmart.InicioProx = null;
                        SequenceSmart.FinalProx = null;
                        obj.UpdateSequenceSmart(SequenceSmart);
                        nextID = Convert.ToInt64(SequenceSmart.Sequencia) + 1;
                    }
                    else
                    {
                        // Both ranges are exhausted, and callers get 0 rather than an exception.
                        nextID = 0;
                    }
                }
                return  nextID;

            }catch (Exception ex)
            {
                DCConsoleLog.Log("CATCH| GetNextIDSmart(): "+ex.Message);
                throw new Exception("Erro no método GetNextIDSmart() da DralaTra."+ex.Message);
            }
        }

        /// <summary>
        /// The sequence name is the column name, which defaults to ID plus the table and is then
        /// uppercased and trimmed. For example, Tabela Cliente with no Campo gives IDCLIENTE.
        /// </summary>
        private long GetNextIDWeb(string Tabela, string Campo, decimal? valorInicial = null, DAO.interfaces.ITransactionDB TransactionDB = null) {
            dao.DralaTraDAO obj = new dao.DralaTraDAO(TransactionDB);
            if (String.IsNullOrEmpty(Campo)) {
                Campo = "ID" + Tabela;
            }
            Campo = Campo.ToUpper().Trim();
            long proximoValorSequence = 0;
            try {
                proximoValorSequence = obj.GetNextVal(Campo);
            } catch {
                try {
                    if (!obj.SequenceExists(Campo)) {
                        // After creating the sequence, the ID is fetched again through GetNextID,
                        // which runs the Web path once more.
                        obj.CreateSequence(Campo, Tabela, valorInicial);
                        proximoValorSequence = GetNextID(Tabela, Campo, valorInicial, TransactionDB);
                    }
                } catch ( Exception ex) {
                    throw new Exception(String.Format("Ocorreu um erro na geração da Sequência, tente novamente. {0} ",ex),ex);
                }                
            }
            // A negative value triggers another fetch, repeating until the sequence yields a
            // non-negative number.
            if (proximoValorSequence < 0)
            {
                proximoValorSequence = GetNextID(Tabela, Campo, valorInicial, TransactionDB);
            }
            return proximoValorSequence;
        }

        public int GetProxCodigo(string Tabela, string Campo = "CODIGO") {
            using( ISQLQuery query = Contexto.Util.SQLQueryNewInstance()) {
                try
                {
                    // Only values made entirely of digits are counted. An empty table gives 1, and
                    // any failure gives 0.
                    query.SQL = $@"SELECT COALESCE(MAX({Campo}::NUMERIC), 0) + 1 AS CHAVEINT
                                    FROM {Tabela} 
                                   WHERE {Campo}::TEXT SIMILAR TO '[0-9]+'";
                    return query.OpenFirstOrDefault<EntidadeGenerica>()?.ChaveInt ?? 0;
                }
                catch
                {
                    return 0;
                }
            }
        }

        public int GetProxCodigoSmart(string Tabela, string Campo = "CODIGO")
        {
            using (ISQLQuery query = Contexto.Util.SQLQueryNewInstance())
            {
                try
                {
                    // Takes one below the smallest code, or -2 when the table is empty, and
                    // appends DBID as text. For example, MIN -5 and DBID 3 give the text -63,
                    // returned as 63.
                    query.SQL = $@"SELECT 
                             (COALESCE(MIN(CAST({Campo} AS NUMERIC)), -1) - 1) || COALESCE((SELECT DBID FROM DCDBID LIMIT 1), '') AS CHAVEINT
                           FROM {Tabela}";
                    return Math.Abs(query.OpenFirstOrDefault<EntidadeGenerica>()?.ChaveInt ?? 0);
                }
                catch
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Busca o próximo código async, apenas para código smart
        /// </summary>
        /// <param name="incremento">Usado para incrementar o próximo código, utilizado para buscar próximos códigos caso esteja em uso. </param>
        public async Task<long> GetProxCodigoSmartAsync(string Tabela, string CampoOrdenacao, string Campo = "CODIGO", int incremento = 1)
        {
            using (ISQLQuery query = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                try
                {
                    // Picks the row with Campo below -1 that sorts last by CampoOrdenacao,
                    // subtracts incremento from its code, and returns DBID in VALORINT.
                    query.SQL = $@"SELECT 
                                (COALESCE(CAST({Campo} AS NUMERIC), -1) -{incremento}) AS CHAVEINT,
                                COALESCE((SELECT DBID FROM DCDBID LIMIT 1), '') AS VALORINT
                                FROM {Tabela} WHERE {Campo} < -1 ORDER BY {CampoOrdenacao} DESC LIMIT 1";
                    var result = await query.OpenFirstOrDefaultAsync<EntidadeGenerica>().ConfigureAwait(false);
                    long codigoFinal = default;

                    // DBID is written first and the absolute code after it. For example, code -7,
                    // incremento 1 and DBID 3 give -8 and then 38.
                    if (result != null)
                        codigoFinal = Convert.ToInt64($"{result?.ValorInt ?? 0}{Math.Abs(result?.ChaveInt ?? 0)}");
                    else
                    {
                        query.SQL = "SELECT DBID AS VALORINT FROM DCDBID LIMIT 1";
                        // With no matching row, the code is 1 + incremento. Only on the first
                        // attempt is it replaced by the next ID from the singleton, and a failure
                        // there leaves it at 2.
                        long incrementoSequence = 1 + incremento;
                        if (incremento == 1)
                        {
                            try
                            {
                                incrementoSequence = DralaTraController.Instance.GetNextID(Tabela, "", null, TransactionDB);
                            }
                            catch (Exception)
                            { }
                        }

                        var dbID = await query.OpenFirstOrDefaultAsync<EntidadeGenerica>().ConfigureAwait(false);
                        codigoFinal = Convert.ToInt64($"{dbID?.ValorInt ?? 0}{Math.Abs(incrementoSequence)}");
                    }

                    // Only these two tables are checked for an existing CODIGO. A taken code
                    // retries with incremento raised by one, which moves the result further on.
                    if (Tabela == "PVPEDIDO" || Tabela == "ESCOAMENTOPARCEIRO")
                    {
                        query.SQL = $@"SELECT COUNT(1) AS VALORINT
                                FROM {Tabela} WHERE CODIGO = {codigoFinal}";
                        var valExists = await query.OpenFirstOrDefaultAsync<EntidadeGenerica>().ConfigureAwait(false);
                        if (valExists.ValorInt > 0)
                        {
                            incremento += 1;
                            codigoFinal = await GetProxCodigoSmartAsync(Tabela, CampoOrdenacao, Campo, incremento).ConfigureAwait(false);
                        }
                    }

                    return codigoFinal;
                }
                catch
                {
                    // Any failure gives 0, including a null result from the existence check.
                    return 0;
                }
            }
        }

        /// <summary>
        /// Returns the next code as text, adding the suffix CD for CAMPODEMONSTRATIVO.
        /// </summary>
        public string GetProxCodigoS(string Tabela, string Campo = "CODIGO", DAO.interfaces.ITransactionDB TransactionDB = null) {
            switch (Contexto.Instance.Tipo) {
                case CRM.DAO.contexto.TipoContexto.Web:
                    {
                        if (String.IsNullOrEmpty(Tabela)) {
                            throw new ArgumentException("É obrigatório informar Tabela.");
                        }
                        using (ISQLQuery query = Contexto.Util.SQLQueryNewInstance()) {
                            string sProxCodigo = "";
                            try {
                                // Removes each slash followed by digits, then every non-digit,
                                // before taking the maximum over rows with a positive ID column.
                                // For example, 12/3A becomes 12, so the next code is 13.
                                query.SQL = @"SELECT COALESCE(MAX(REGEXP_REPLACE(REGEXP_REPLACE(" + Campo + " , '/[0-9]*', '', 'g'), '[^0-9]*', '', 'g')::BIGINT), 0) + 1 AS CHAVEINT " +
                                             "  FROM " + Tabela + " WHERE ID" + Tabela + " > 0";
                                int ProxCodigo = (query.Open<EntidadeGenerica>().FirstOrDefault()??new EntidadeGenerica() {ChaveInt = 0}).ChaveInt;
                                if (Tabela.ToUpperInvariant() == "CAMPODEMONSTRATIVO") {
                                    sProxCodigo = $"{ProxCodigo}CD";
                                } else {
                                    sProxCodigo = ProxCodigo.ToString();
                                }
                            } catch (Exception) {
                                // Failures give an empty string, not an exception.
                                sProxCodigo = "";
                            }
                            return sProxCodigo;
                        }
                    }

                case CRM.DAO.contexto.TipoContexto.Smart: {
                        // Smart IDs are taken as absolute values, so -1001 becomes 1001.
                        long codigo = Math.Abs(GetNextID(Tabela, "", null, TransactionDB));
                        if (Tabela.ToUpperInvariant() == "CAMPODEMONSTRATIVO") {
                            return $"{codigo}CD";
                        }
                        return codigo.ToString();
                    }

                default:
                    throw new InvalidOperationException();
            }
        }

    }
}
