/*
 * Saves outgoing Email records, marks them as sent, and writes mail error rows to DCERROMAIL.
 * Salvar assigns a new ID and clips each text field to its length limit. It also strips markup
 * from the subject, message and title before SaveChanges.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;

namespace CRM.DAO.dao
{
    public class EmailDAO : AbstractDAO<Email>
    {
        public EmailDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        /// <summary>
        /// Returns the new IDEmail, or -1 if any step fails. Every exception from ID generation,
        /// trimming or SaveChanges is caught here and never reaches the caller.
        /// </summary>
        public long Salvar(Email Email)
        {
            try
            {
                using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
                {
                    // A new ID is taken on every call, so each call gives the record a fresh key,
                    // even if it already had one.
                    Email.IDEmail = Controller.GetNextID("EMAIL");
                    Email.Servidor = AjustaTamanho(Email.Servidor, 255);
                    Email.Usuario = AjustaTamanho(Email.Usuario, 255);
                    Email.Senha = AjustaTamanho(Email.Senha, 255);
                    Email.EmailRemetente = AjustaTamanho(Email.EmailRemetente, 255);
                    Email.NomeRemetente = AjustaTamanho(Email.NomeRemetente, 255);
                    // Recipients pass through String.Join with ";" and are capped at 2048
                    // characters.
                    Email.EmailDestinatario = AjustaTamanho(String.Join(";", Email.EmailDestinatario), 2048);
                    Email.Assunto = AjustaTamanho(RemoveTags(Email.Assunto), 255);
                    // Tags are stripped before the length check, so the 10240-character limit
                    // counts only the remaining text.
                    Email.Mensagem = AjustaTamanho(RemoveTags(Email.Mensagem), 10 * 1024);
                    Email.Titulo = AjustaTamanho(RemoveTags(Email.Titulo), 255);
                    SaveChanges(Email);
                    return Email.IDEmail;
                }
            }
            catch
            {
                // -1 is the failure signal, since IDs from GetNextID are compared against it by
                // callers of this return value.
                return -1;
            }
        }

        /// <summary>
        /// Returns false when no Email has this ID. Otherwise it sets Enviado and stamps DataHora
        /// with the session's current time.
        /// </summary>
        public bool MarcarComoEnviado(long IDEmail)
        {
            Email Email = GetGeneric(IDEmail);
            if (Email == null)
                return false;

            Email.Enviado = true;
            Email.DataHora = Contexto.Instance.DataHoraAtual;
            SaveChanges(Email);
            return true;
        }

        /// <summary>
        /// The lazy pattern removes each &lt;...&gt; span separately, so "&lt;b&gt;Oi&lt;/b&gt;
        /// mundo" becomes "Oi mundo". Null or empty input gives null.
        /// </summary>
        static string RemoveTags(string input)
        {
            if (String.IsNullOrEmpty(input))
                return null;

            return System.Text.RegularExpressions.Regex.Replace(input, "<.*?>", String.Empty);
        }

        /// <summary>
        /// Null or empty input gives null, so an empty string is saved as null. Longer strings keep
        /// their first length characters, so "abcdef" with 4 becomes "abcd".
        /// </summary>
        static string AjustaTamanho(string input, int length)
        {
            if (String.IsNullOrEmpty(input))
                return null;

            if (input.Length > length)
                return input.Substring(0, length);

            return input;
        }

        /// <summary>
        /// The caller supplies the row key; no ID is generated here.
        /// </summary>
        public bool SalvarDCErroMail(long IDDCErroMail, string Modulo, DateTime DataHora, string Erro, string Exception, string Stacktrace)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"INSERT INTO DCERROMAIL(IDDCERROMAIL, DATAHORA, ERRO, EXCEPTION, STACKTRACE, MODULO) VALUES (@IDDCERROMAIL, @DATAHORA, @ERRO, @EXCEPTION, @STACKTRACE, @MODULO)";
                oSQL.ParamByName["IDDCERROMAIL"] = IDDCErroMail;
                oSQL.ParamByName["DATAHORA"] = DataHora;
                oSQL.ParamByName["ERRO"] = Erro;
                oSQL.ParamByName["EXCEPTION"] = Exception;
                oSQL.ParamByName["STACKTRACE"] = Stacktrace;
                oSQL.ParamByName["MODULO"] = Modulo;

                // True only when exactly one row was inserted.
                return (oSQL.ExecSQL() == 1);
            }
        }
    }
}
