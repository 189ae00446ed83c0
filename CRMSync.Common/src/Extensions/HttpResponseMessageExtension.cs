/*
 * Turns a non-success HTTP response into an HttpClientException whose message starts with
 * "Processamento não concluído". The body is first read as ErrorDetails JSON, and its Detail text
 * may hold a nested database error. From that nested error the code builds a foreign-key message
 * naming the missing value, field and tables. Otherwise it falls back, in order, to the error
 * Message, then the ERROR-SERVER header. If the body cannot be parsed, its text with tags stripped
 * becomes the message. ClassInnerException and ConflictErrorCheck carry the pieces parsed out of
 * Detail.
 */
using CRMSync.Common.Exceptions;
using CRMSync.Common.Json;
using CRMSync.Common.Models;
using CRMSync.Common.Utils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace CRMSync.Common.Extensions
{
    public static class HttpResponseMessageExtension
    {
        /// <summary>
        /// Returns without touching the body when the status is a success, so a successful
        /// response's content is left unread for the caller.
        /// </summary>
        public static async Task CheckSucess(this HttpResponseMessage httpResponseMessage, JsonSerializerSettings jsonSerializerSettings = null)
        {
            if (!httpResponseMessage.IsSuccessStatusCode)
            {
                await ReadHttpResponseMessageAsync(httpResponseMessage, jsonSerializerSettings);
            }
        }

        private static async Task ReadHttpResponseMessageAsync(HttpResponseMessage httpResponseMessage, JsonSerializerSettings jsonSerializerSettings = null)
        {

            try
            {
                var errorDetails = await ReadError(httpResponseMessage, jsonSerializerSettings);
                // If errorDetails is null, GetConflictErrorCheck hits an exception on
                // errorDetails.Detail, catches it and returns null, so control falls through to
                // the null check below.
                var checkSyncError = GetConflictErrorCheck(errorDetails);


                if (checkSyncError != null)
                {
                    // The text says the value of the field in the failing table no longer exists
                    // in the referenced table, and ends with the SQL state in parentheses.
                    string errorFK = $"O valor '{checkSyncError.ID}' do campo '{checkSyncError.Field}' de {checkSyncError.TableName.ToUpper()} não existe mais na tabela '{checkSyncError.TableNameKey.ToUpper()}'.({checkSyncError.SqlState})";
                    throw new HttpClientException($"Processamento não concluído: {errorFK} {errorDetails.Message}", $"{errorDetails.Message} {errorDetails.Detail} {errorDetails.StackTrace}");
                }

                if (errorDetails != null)
                {
                    throw new HttpClientException($"Processamento não concluído: {errorDetails.Message}", errorDetails.StackTrace);
                }

                // Each header value is URL-decoded after the values are joined with newlines, so
                // encoded server messages reach the user as plain text.
                if (httpResponseMessage.Headers.TryGetValues("ERROR-SERVER", out IEnumerable<string> headerValues))
                {
                    throw new HttpClientException($"Processamento não concluído: {WebUtility.UrlDecode(string.Join(Environment.NewLine, headerValues))}");
                }

            }
            catch (HttpClientException)
            {
                // Rethrows the exceptions built above unchanged, so the general catch below does
                // not replace them with the raw body.
                throw;
            }
            catch (Exception ex)
            {
                // Reached when reading or deserializing the body fails, for example when the
                // server sent HTML or plain text instead of JSON.
                var result = await httpResponseMessage.Content.ReadAsStringAsync();

                if (!result.IsNullOrEmpty())
                {
                    // The lazy pattern removes each tag on its own, so "<h1>Erro</h1>" becomes
                    // "Erro" and only the visible text is kept.
                    result = System.Text.RegularExpressions.Regex.Replace(result, "<.*?>", String.Empty);
                    throw new HttpClientException($"Processamento não concluído: {result}", ex.Message);
                }
                else
                    throw ex;
            }
            // Reached only when the body deserialized to null (for example an empty body) and no
            // ERROR-SERVER header exists. The status is non-success here, so this throws
            // HttpRequestException.
            httpResponseMessage.EnsureSuccessStatusCode();

        }
        /// <summary>
        /// Shape of the JSON embedded as text in ErrorDetails.Detail. It combines serialized
        /// exception fields with database error fields; GetConflictErrorCheck reads just Detail,
        /// TableName and SqlState.
        /// </summary>
        public class ClassInnerException
        {
            public string ClassName { get; set; }
            public string Message { get; set; }
            public IList<object> Data { get; set; }
            public IList<object> InnerException { get; set; }
            public IList<object> HelpURL { get; set; }
            public string StackTraceString { get; set; }
            public IList<object> RemoteStackTraceString { get; set; }
            public int RemoteStackIndex { get; set; }
            public IList<object> ExceptionMethod { get; set; }
            public int HResult { get; set; }
            public string Source { get; set; }
            public IList<object> WatsonBuckets { get; set; }
            public string Severity { get; set; }
            public string SqlState { get; set; }
            public string MessageText { get; set; }
            public string Detail { get; set; }
            public IList<object> Hint { get; set; }
            public int Position { get; set; }
            public int InternalPosition { get; set; }
            public IList<object> InternalQuery { get; set; }
            public IList<object> Where { get; set; }
            public string SchemaName { get; set; }
            public string TableName { get; set; }
            public IList<object> ColumnName { get; set; }
            public IList<object> DataTypeName { get; set; }
            public string ConstraintName { get; set; }
            public string File { get; set; }
            public string Line { get; set; }
            public string Routine { get; set; }
        }

        /// <summary>
        /// Holds the values extracted from a foreign-key conflict: the field and value taken from
        /// parentheses, the quoted referenced table, and the table and SQL state of the failing
        /// row.
        /// </summary>
        public class ConflictErrorCheck
        {
            public string Field { get; set; }
            public string ID { get; set; }
            public string TableNameKey { get; set; }
            public string TableName { get; set; }
            public string SqlState { get; set; }
        }

        /// <summary>
        /// Streams the body straight into the serializer. With no settings given it uses
        /// JsonDefaults.DefaultConfigs, so lowercase names and JsonMutationConverter apply. Invalid
        /// JSON throws here, and ReadHttpResponseMessageAsync catches it.
        /// </summary>
        public static async Task<ErrorDetails> ReadError(this HttpResponseMessage httpResponseMessage, JsonSerializerSettings jsonSerializerSettings = null)
        {
            using (Stream s = await httpResponseMessage.Content.ReadAsStreamAsync())
            using (StreamReader sr = new StreamReader(s))
            using (JsonTextReader reader = new JsonTextReader(sr))
            {
                if (jsonSerializerSettings == null)
                    jsonSerializerSettings = JsonDefaults.DefaultConfigs();
                var serializer = JsonSerializer.CreateDefault(jsonSerializerSettings);
                return serializer.Deserialize<ErrorDetails>(reader);
            }
        }

        /// <summary>
        /// Parses twice: Detail as JSON into ClassInnerException, then that object's own Detail
        /// text with a regex and a split on double quotes.
        /// </summary>
        public static ConflictErrorCheck GetConflictErrorCheck(ErrorDetails errorDetails)
        {
            try
            {
                if (!string.IsNullOrEmpty(errorDetails.Detail))
                {
                    var cInnerException = JsonConvert.DeserializeObject<ClassInnerException>(errorDetails.Detail);
                    if (!string.IsNullOrEmpty(cInnerException?.Detail))
                    {
                        // The first two parenthesized segments become field and value, and the
                        // text between the first pair of double quotes becomes the referenced
                        // table. For example, Key (cliente_id)=(42) is not present in table
                        // "cliente". gives Field cliente_id, ID 42 and TableNameKey cliente.
                        var result = System.Text.RegularExpressions.Regex.Matches(cInnerException.Detail ?? "", @"\(.*?\)").Cast<System.Text.RegularExpressions.Match>().Select(m => m.Value).ToArray();
                        var exMessages = cInnerException.Detail.Split(new string[] { "\"" }, StringSplitOptions.None);

                        string sField = result[0].Replace("(", string.Empty).Replace(")", string.Empty);
                        string sValue = result[1].Replace("(", string.Empty).Replace(")", string.Empty);
                        string sTableNameKey = exMessages[1];
                        return new ConflictErrorCheck() { Field = sField, ID = sValue, TableNameKey = sTableNameKey, TableName = cInnerException.TableName, SqlState = cInnerException.SqlState };
                    }
                }
            }
            catch (Exception)
            {
                // Fewer than two parenthesized segments, no quoted name, or Detail that is not
                // JSON all throw here. Returning null sends the caller to the generic error
                // message.
                return null;
            }

            return null;
        }
    }
}
