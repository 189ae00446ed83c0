/*
 * Records data-changing SQL statements for synchronization. AdicionaLogSeAplicavel queues INSERT,
 * UPDATE and DELETE statements with their parameters in a static list, and SalvarListaDeLogs later
 * writes each queued entry through a caller's transaction. Each saved entry gets a sync ID and is
 * stored as two XML payloads that share that ID. In web context the ID comes from a database ID
 * generator; in smart context it comes from an in-memory counter persisted through DCSyncIDDAO.
 * Logging is gated by a cached VERSAO_SINCRONIZADOR setting, and in web context also by the
 * DCTABLENAME table list; the pending list and caches are static and shared by every caller.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Linq;
using System.Globalization;
using System.Xml.Linq;
using System.Text.RegularExpressions;
using CRM.DAO.contexto;
using CRM.DAO.dao;
using CRM.DAO.utils;

namespace CRM.DAO.log {
    public static class LogController {

        /// <summary>
        /// Pending entries, filled by AdicionaLogSeAplicavel and emptied by SalvarListaDeLogs or
        /// LimparListaDeLogs; being static, every caller adds to the same queue.
        /// </summary>
        private static List<DCQueryLog> ListaLogs = new List<DCQueryLog>();

        /// <summary>
        /// Cache of DCTABLENAME rows, keyed by upper-cased trimmed table name, with the primary key
        /// column as value.
        /// </summary>
        private static Dictionary<string, string> _Tabelas = new Dictionary<string, string>();

        public static void AdicionaLogSeAplicavel(string SQL, Dictionary<string, Object> Parametros) {
            if (!EuDevoMesmoGerarLog())
                return;
            //remove quebra de linha e tabs e espaços duplos de SQL
            SQL = Regex.Replace(SQL.Replace("\n", " ").Replace("\r", " ").Replace("\t", " "), @"\s+", " ");
            // Parse throws ArgumentException for anything other than INSERT, UPDATE, DELETE or
            // CREATE SEQUENCE; CREATE SEQUENCE comes back with Command 0, which the next check
            // drops.
            LogParser LogParser = LogParser.Parse(SQL);
            // Command codes set by LogParser: 1 insert, 2 update, 3 delete.
            if (!LogParser.Command.In(1, 2, 3))
                return;
            // In web context only tables listed in DCTABLENAME are logged; the parser upper-cases
            // the name, so it matches the upper-cased keys.
            if (Contexto.Instance.ContextoWeb() && (Tabelas.Any(x => x.Key == LogParser.TableName)) == false)
                return;
            ListaLogs.Add(new DCQueryLog(SQL, Parametros, LogParser.TableName, LogParser.Command));
        }

        public static Dictionary<string, string> Tabelas {
            get {
                // Loaded on first use; if DCTABLENAME has no rows the cache stays empty and the
                // query runs again on the next access.
                if (_Tabelas.Count == 0)
                    using (ISQLQuery SQLQuery = Contexto.Util.SQLQueryNewInstance()) {
                        SQLQuery.SQL = @"SELECT DISTINCT UPPER(TRIM(TABLENAME)) CHAVESTRING, 
                                                     UPPER(TRIM(PRIMARYKEY)) VALORSTRING
                                       FROM DCTABLENAME";
                        SQLQuery.Open<EntidadeGenerica>().ForEach(x => _Tabelas.Add(x.ChaveString, x.ValorString));
                    }
                return _Tabelas;
            }
        }

        public static void LimparListaDeLogs() {
            ListaLogs.Clear();
        }

        public static void SalvarListaDeLogs(ITransactionDB TransactionDB) {
            if (ListaLogs.Count == 0)
                return;
            try {
                var ArrayLogs = ListaLogs;
                for (int i = 0; i < ListaLogs.Count; i++)
                {
                    SalvarLog(ArrayLogs[i], TransactionDB);
                }
            } finally {
                // Clearing in finally empties the queue even when a save throws, so entries after
                // the failing one are discarded rather than kept for a retry.
                ListaLogs.Clear();
            }
        }

        private static void SalvarLog(DCQueryLog DCQueryLog, ITransactionDB TransactionDB) {
            if (!EuDevoMesmoGerarLog())
                return;
            Byte[] xmlDataBaseLog = Encoding.Default.GetBytes("");
            Byte[] xmlDataChanged = Encoding.Default.GetBytes("");
            long syncID = 0;

            // Fetched once so both XML documents and both saved rows carry the same sync ID, which
            // links them.
            syncID = GetSyncID(TransactionDB); 

            //xmlDataBaseLog
            XElement parametros = new XElement("parametros");
            DCQueryLog.Parametros.ForEach(delegate (DCQueryLogParameter DCQueryLogParameter) {
                AddXmlParameter(DCQueryLogParameter, parametros);
            });
            XDocument doc = new XDocument(
                  new XElement("DCDATABASELOG",
                      new XElement("syncid", syncID),
                      new XElement("consulta", DCQueryLog.SQL),
                      parametros
                  ));
            // Formatting is disabled so the stored bytes hold single-line XML, encoded with the
            // platform default code page.
            xmlDataBaseLog = Encoding.Default.GetBytes(doc.ToString(SaveOptions.DisableFormatting));

            //xmlDataChanged
            XDocument doc2 = new XDocument(
                  new XElement("DCDATACHANGED",
                      new XElement("SyncID", syncID),
                      new XElement("ID", DCQueryLog.ID),
                      new XElement("TableName", DCQueryLog.TableName),
                      new XElement("Command", DCQueryLog.Command)
                  ));
            xmlDataChanged = Encoding.Default.GetBytes(doc2.ToString(SaveOptions.DisableFormatting));
            Salvar(DCQueryLog, xmlDataBaseLog, xmlDataChanged, syncID, TransactionDB);
        }

        /// <summary>
        /// Appends one param element whose Tipo attribute is the provider type name and whose text
        /// is the value in a fixed format that does not depend on the machine culture.
        /// </summary>
        private static void AddXmlParameter(DCQueryLogParameter DCQueryLogParameter, XElement parametros)
        {
            string tipoProvider = DCQueryLogParameter.Tipo.ToString();
            string valor = DCQueryLogParameter.Valor?.ToString();
            // A null value gives TypeCode.Empty, which matches no case, so valor stays null and
            // the element is written with no text.
            switch (Type.GetTypeCode(DCQueryLogParameter.Valor?.GetType()))
            {
                case TypeCode.DateTime:
                    valor = Convert.ToDateTime(DCQueryLogParameter.Valor).ToString(GetRegionalSettings().DateTimeFormat);
                    break;
                // Int32 goes through decimal so it shares the number format; e.g. 1234.5m becomes
                // "1234.5", with "." as separator from GetSettings.
                case TypeCode.Int32:
                case TypeCode.Decimal:
                    valor = Convert.ToDecimal(DCQueryLogParameter.Valor).ToString(GetSettings().NumberFormat);
                    break;
                case TypeCode.Double:
                    valor = Convert.ToDouble(DCQueryLogParameter.Valor).ToString(GetSettings().NumberFormat);
                    break;
                case TypeCode.Object:
                    // Only byte arrays tagged Binary are rewritten by PreparaImagem; other
                    // object-typed values keep their ToString text.
                    if ("Binary".Equals(tipoProvider))
                        valor = PreparaImagem((Byte[])DCQueryLogParameter.Valor);
                    break;
            }
            parametros.Add(new XElement("param", new XAttribute("Tipo", tipoProvider), valor));
        }

        /// <summary>
        /// Writes the DCDATACHANGED row and then the DCDATABASELOG row, both through the given
        /// transaction.
        /// </summary>
        private static void Salvar(DCQueryLog DCQueryLog, Byte[] xmlDataBaseLog, Byte[] xmlDataChanged, long syncID, ITransactionDB TransactionDB) {
            DCDataChangedDAO DCDataChangedDAO = new DCDataChangedDAO(TransactionDB);
            DCDataChangedDAO.Salvar(new DCDataChanged {
                SyncID = syncID,
                ID = DCQueryLog.ID,
                Command = DCQueryLog.Command,
                IDUsuario = Contexto.Instance.IDUsuario,
                TableName = DCQueryLog.TableName,
                Origem = Contexto.Instance.ContextoWeb() ? "AW" : "TODO",
                Xml = xmlDataChanged
            });
            DCDatabaseLogDAO DCDatabaseLogDAO = new DCDatabaseLogDAO(TransactionDB);
            DCDatabaseLogDAO.Salvar(new DCDatabaseLog {
                DbID = 1,
                SyncID = syncID,
                Log = xmlDataBaseLog
            });
        }

        /// <summary>
        /// Web context asks the shared ID generator for the next DCDATACHANGED.SYNCID, smart
        /// context uses getSyncIDSequencial, and any other context type throws ArgumentException.
        /// </summary>
        private static long GetSyncID(ITransactionDB TransactionDB) {
            switch (Contexto.Instance.Tipo) {
                case TipoContexto.Web:
                    return DralaTraController.Instance.GetNextID("DCDATACHANGED", "SYNCID", null, TransactionDB);
                case TipoContexto.Smart:
                   return getSyncIDSequencial(TransactionDB);
                default:
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// Hands out IDs from Contexto.NextIDSmart.NextID, seeding it from the stored value when it
        /// is 0 and persisting the next value after each use. Example: if GetMax returns SyncID 41,
        /// the counter becomes 41, 41 is returned, 42 is stored, and the next call returns 42
        /// without reading the database; with no stored row the first ID is 1.
        /// </summary>
        private static long getSyncIDSequencial(ITransactionDB TransactionDB) {
            DCSyncIDDAO DCSyncIDDAO = new DCSyncIDDAO(TransactionDB);
            //Se eh primeiro registro
            if (Contexto.NextIDSmart.NextID == 0) {
                var Ultimo = DCSyncIDDAO.GetMax();
                long SyncID = Ultimo?.SyncID ?? 1;
                Contexto.NextIDSmart.NextID = SyncID;
            }
            var SyncID1 = Contexto.NextIDSmart.NextID; 
            Contexto.NextIDSmart.NextID++;
            DCSyncIDDAO.AtualizarSyncID(SyncID1 + 1);
            return SyncID1;
        }

        /// <summary>
        /// Moves the SYNCID sequence to one past the highest DCDATACHANGED.SYNCID when that exceeds
        /// the given value, returning the new sequence value, or -1 when no change is needed or any
        /// error occurs. Example: max 10 and SyncID 8 give Seq 11, so SETVAL sets 11 and 11 is
        /// returned.
        /// </summary>
        private static int AtualizaSequenceSyncID(long SyncID) {
            try {
                using (ISQLQuery SQLQuery = Contexto.Util.SQLQueryNewInstance()) {
                    SQLQuery.SQL = "SELECT COALESCE(MAX(SYNCID), 0) + 1 AS CHAVE FROM DCDATACHANGED";
                    int Seq = Convert.ToInt32(SQLQuery.Open<EntidadeGenerica>()[0].Chave);
                    if (Seq > Convert.ToInt32(SyncID)) {
                        SQLQuery.ClearAll();
                        SQLQuery.SQL = string.Format("SELECT SETVAL('SYNCID', {0}) AS CHAVE", Seq);
                        return Convert.ToInt32(SQLQuery.Open<EntidadeGenerica>()[0].Chave);
                    }
                    return -1;
                }
            } catch {
                return -1;
            }
        }

        /// <summary>
        /// Built once by GetSettings and reused afterwards.
        /// </summary>
        private static CultureInfo culture = null;

        /// <summary>
        /// pt-BR with "." as decimal and "," as group separator, used for numeric parameter values.
        /// </summary>
        private static CultureInfo GetSettings() {
            if (culture == null) {
                culture = new CultureInfo("pt-BR", false); // cultura fixa, vai se o padrão do programa que trata o xml
                culture.NumberFormat.CurrencyDecimalSeparator = ".";
                culture.NumberFormat.CurrencyGroupSeparator = ",";
                culture.NumberFormat.NumberDecimalSeparator = ".";
                culture.NumberFormat.NumberGroupSeparator = ",";
            }
            return culture;
        }

        private static CultureInfo cultureRegional = null;

        /// <summary>
        /// pt-BR with dates in dd/MM/yyyy order, used for DateTime parameter values; built once and
        /// cached in cultureRegional.
        /// </summary>
        private static CultureInfo GetRegionalSettings() {
            if (cultureRegional == null)
            {
                cultureRegional = new CultureInfo("pt-BR", false); // cultura fixa, com Pattern de datas personalizado
                cultureRegional.NumberFormat.CurrencyDecimalSeparator = ",";
                cultureRegional.NumberFormat.CurrencyGroupSeparator = ".";
                cultureRegional.NumberFormat.NumberDecimalSeparator = ",";
                cultureRegional.NumberFormat.NumberGroupSeparator = ".";
                cultureRegional.DateTimeFormat.ShortDatePattern = "dd/MM/yyyy";
                cultureRegional.DateTimeFormat.ShortTimePattern = "HH:mm";
                cultureRegional.DateTimeFormat.LongDatePattern = "dd/MM/yyyy HH:mm:ss";
            }
            return cultureRegional;
        }

        /// <summary>
        /// Turns each byte into two characters: its high nibble and its low nibble are each ORed
        /// with 80 and decoded with the default encoding. Example: byte 0xA3 gives the values 90
        /// (10|80) and 83 (3|80).
        /// </summary>
        private static string PreparaImagem(byte[] oldImage) {
            StringBuilder sb = new StringBuilder();
            Int32 length = oldImage.Length;
            byte offSet = 80;
            for (int i = 0; i < length; i++) {
                byte eachByteOldImage = oldImage[i];
                byte byteOneValor = (byte)(((eachByteOldImage >> 4) & 15) | offSet);
                byte[] valorByteOne = { byteOneValor };
                sb.Append(Encoding.Default.GetString(valorByteOne, 0, 1));
                byte byteTwoValor = (byte)((eachByteOldImage & 15) | offSet);
                valorByteOne[0] = byteTwoValor;
                sb.Append(Encoding.Default.GetString(valorByteOne, 0, 1));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Cached configuration value; null means it has not been read yet.
        /// </summary>
        private static int? VERSAO_SINCRONIZADOR = null;

        /// <summary>
        /// Reads CONFIGURACOES once and caches the result; an empty result makes First throw, and
        /// that or any other query failure falls back to 1. Logging happens only when the value is
        /// 1.
        /// </summary>
        private static bool EuDevoMesmoGerarLog() {
            try {
                if (VERSAO_SINCRONIZADOR == null) {
                    using (ISQLQuery SQLQuery = Contexto.Util.SQLQueryNewInstance()) {
                        SQLQuery.SQL = @"SELECT VALOR AS CHAVEINT FROM CONFIGURACOES WHERE CHAVE = 'VERSAO_SINCRONIZADOR'";
                        VERSAO_SINCRONIZADOR = SQLQuery.Open<EntidadeGenerica>()?.First()?.ChaveInt ?? 1;
                    }
                }
            } catch {
                VERSAO_SINCRONIZADOR = 1;
            }
            return VERSAO_SINCRONIZADOR.Equals(1);
        }
    }
}
