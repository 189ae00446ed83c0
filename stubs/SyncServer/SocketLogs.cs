// Stand-in sync server, first protocol (1.0): the store's records as the logs the sync screen
// runs (SincronizacaoActivity.executaLogAsync: a DCDATABASELOG with the statement and its typed
// parameters, as DCConnectionSinc.saveLog writes them), and the device's logs of that form
// applied to the store.
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using CRMSync.Common.Reflections;
using Microsoft.Data.Sqlite;
using Newtonsoft.Json.Linq;

namespace SyncServer
{
    /// <summary>A statement with its parameters, each with the Tipo the client converts it by.</summary>
    public class LogSincronizacao
    {
        public string Consulta { get; set; }
        public List<(string Tipo, string Valor)> Parametros { get; } = new List<(string, string)>();
    }

    public class SocketLogs
    {
        /// <summary>Dates as the client writes and reads them (pt-BR, DCConnectionSinc.saveLog).</summary>
        private const string FormatoData = "dd/MM/yyyy HH:mm:ss";
        private static readonly string[] FormatosData = { "dd/MM/yyyy HH:mm:ss", "dd/MM/yyyy H:mm:ss", "dd/MM/yyyy" };

        private static readonly Regex rxTabela = new Regex(@"^\s*(?:INSERT\s+(?:OR\s+\w+\s+)?INTO|UPDATE|DELETE\s+FROM)\s+""?(\w+)", RegexOptions.IgnoreCase);

        private readonly SyncStore store;
        private readonly SyncResolver resolver;

        public SocketLogs(SyncStore store, SyncResolver resolver)
        {
            this.store = store;
            this.resolver = resolver;
        }

        /// <summary>
        /// The columns of an entity as the client's schema has them (the mapped scalar properties);
        /// files (byte[]) travel apart, through api/streaming.
        /// </summary>
        public static List<(PropertyInfo Propriedade, string Coluna)> Colunas(Type tipo)
        {
            return TypeUtils.GetProperties(tipo)
                .Where(p => p.CanWrite && p.GetCustomAttribute<NotMappedAttribute>() == null && Escalar(p.PropertyType))
                .Select(p => (p, EntityUtils.GetColumnName(p)))
                .ToList();
        }

        private static bool Escalar(Type tipo)
        {
            tipo = Nullable.GetUnderlyingType(tipo) ?? tipo;
            return tipo.IsPrimitive || tipo.IsEnum || tipo == typeof(string) || tipo == typeof(decimal) || tipo == typeof(DateTime)
                || tipo == typeof(DateTimeOffset) || tipo == typeof(Guid) || tipo == typeof(TimeSpan);
        }

        /// <summary>
        /// A whole new base: the device's sync control rows (the tables it receives, its first sync
        /// id, the server's address) and every record of the tables users receive, the user's own
        /// with the password as the device keeps it.
        /// </summary>
        public List<LogSincronizacao> BaseNova(long idUsuario, string senha)
        {
            var logs = new List<LogSincronizacao>();
            foreach (var (tabela, tipo) in Tabelas())
            {
                var chave = EntityUtils.GetColumnName(EntityUtils.GetKeyProperty(tipo)).ToUpperInvariant();
                logs.Add(Log("INSERT INTO DCTABLENAME (IDTABLE, TABLENAME, PRIMARYKEY, ORDEM, TAMANHOLOTETRANSFERENCIA) VALUES (?, ?, ?, ?, ?)",
                    ("Int64", tabela.ToString()), ("String", EntityUtils.GetTableName(tipo).ToUpperInvariant()), ("String", chave), ("Int64", tabela.ToString()), ("Int64", "500")));
            }
            logs.Add(Log("INSERT INTO DCSYNCID (SYNCID) VALUES (?)", ("Int64", "1")));

            foreach (var (_, tipo) in Tabelas())
                foreach (var registro in store.Find(tipo.Name, DateTime.MinValue, -1, 0))
                {
                    if (tipo.Name == "Usuario" && registro.Id == idUsuario)
                        registro.Dados["senha"] = senha;
                    logs.Add(Registro(tipo, registro));
                }
            return logs;
        }

        /// <summary>
        /// What changed in the store after the device's last session: the records (written over
        /// the device's copy) and the deletions (by the record's sync key).
        /// </summary>
        public List<LogSincronizacao> Alteracoes(DateTime desde)
        {
            var logs = new List<LogSincronizacao>();
            foreach (var (_, tipo) in Tabelas())
            {
                foreach (var registro in store.Find(tipo.Name, desde, -1, 0))
                    logs.Add(Registro(tipo, registro));
                foreach (var exclusao in store.Query("select synchronization_key from exclusao where tipo = @tipo and deleted_at > @desde order by deleted_at",
                    ("@tipo", tipo.Name), ("@desde", SyncStore.FormatDate(desde))))
                    logs.Add(Log($"DELETE FROM {EntityUtils.GetTableName(tipo).ToUpperInvariant()} WHERE SYNCHRONIZATION_KEY = ?", ("String", (string)exclusao["synchronization_key"])));
            }
            return logs;
        }

        private IEnumerable<(long IdTable, Type Tipo)> Tabelas()
        {
            return store.Query("select idtable, tipo from tabela order by idtable")
                .Select(t => ((long)t["idtable"], resolver.FindType((string)t["tipo"])))
                .Where(t => t.Item2 != null);
        }

        /// <summary>
        /// A record as the entity writes it: its stored values, the type's default for a property
        /// that cannot be null and has none (as the new protocol's client writes the entity).
        /// </summary>
        private static LogSincronizacao Registro(Type tipo, StoredRecord registro)
        {
            var colunas = new List<string>();
            var log = new LogSincronizacao();
            foreach (var (propriedade, coluna) in Colunas(tipo))
            {
                if (!registro.Dados.TryGetValue(propriedade.Name.ToLowerInvariant(), out var valor) || valor.Type == JTokenType.Null)
                {
                    if (!propriedade.PropertyType.IsValueType || Nullable.GetUnderlyingType(propriedade.PropertyType) != null)
                        continue;
                    valor = JToken.FromObject(Activator.CreateInstance(propriedade.PropertyType));
                }
                colunas.Add(coluna.ToUpperInvariant());
                log.Parametros.Add(Parametro(valor, propriedade.PropertyType));
            }
            // Names in quotes: a column may be named like a keyword (CHECK).
            log.Consulta = $"INSERT OR REPLACE INTO {EntityUtils.GetTableName(tipo).ToUpperInvariant()} ({string.Join(", ", colunas.Select(c => "\"" + c + "\""))}) VALUES ({string.Join(", ", colunas.Select(c => "?"))})";
            return log;
        }

        private static LogSincronizacao Log(string consulta, params (string Tipo, string Valor)[] parametros)
        {
            var log = new LogSincronizacao { Consulta = consulta };
            log.Parametros.AddRange(parametros);
            return log;
        }

        /// <summary>A stored value as the client's parameter of the property's type.</summary>
        private static (string Tipo, string Valor) Parametro(JToken valor, Type tipo)
        {
            tipo = Nullable.GetUnderlyingType(tipo) ?? tipo;
            if (tipo == typeof(bool))
                return ("Int64", Verdadeiro(valor) ? "1" : "0");
            if (tipo.IsEnum || tipo == typeof(long) || tipo == typeof(int) || tipo == typeof(short) || tipo == typeof(byte) || tipo == typeof(uint) || tipo == typeof(ulong))
                return ("Int64", Convert.ToInt64(((JValue)valor).Value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
            if (tipo == typeof(decimal) || tipo == typeof(double) || tipo == typeof(float))
                return ("Decimal", Convert.ToDecimal(((JValue)valor).Value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
            if (tipo == typeof(DateTime) || tipo == typeof(DateTimeOffset))
                return ("DateTime", Data(valor).ToString(FormatoData, CultureInfo.InvariantCulture));
            return ("String", valor.Type == JTokenType.Date ? Data(valor).ToString("yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture) : valor.ToString());
        }

        private static bool Verdadeiro(JToken valor)
        {
            switch (valor.Type)
            {
                case JTokenType.Boolean: return (bool)valor;
                case JTokenType.Integer:
                case JTokenType.Float: return (double)valor != 0;
                default: return valor.ToString() == "1" || string.Equals(valor.ToString(), "true", StringComparison.OrdinalIgnoreCase);
            }
        }

        private static DateTime Data(JToken valor)
        {
            if (valor.Type == JTokenType.Date)
                return ((JValue)valor).Value is DateTimeOffset offset ? offset.DateTime : (DateTime)valor;
            return SyncStore.ParseDate(valor.ToString());
        }

        /// <summary>
        /// Applies one of the device's logs to the store: the statement runs on a copy of its
        /// table's stored records (in memory, with the entity's columns), and the rows it inserted
        /// or changed are saved, the ones it removed deleted. A statement on a table that is no
        /// entity of the store is not kept. Gives the error, or null.
        /// </summary>
        public string AplicarLogCliente(string consulta, IReadOnlyList<(string Tipo, string Valor)> parametros)
        {
            var m = rxTabela.Match(consulta);
            var tipo = m.Success ? resolver.FindType(m.Groups[1].Value) : null;
            if (tipo == null)
                return $"Tabela não sincronizada: {consulta}";

            var tabela = EntityUtils.GetTableName(tipo);
            var colunas = Colunas(tipo);
            var chave = EntityUtils.GetColumnName(EntityUtils.GetKeyProperty(tipo));
            var registros = store.Find(tipo.Name, DateTime.MinValue, -1, 0).ToDictionary(r => r.Id);

            using var conexao = new SqliteConnection("Data Source=:memory:");
            conexao.Open();
            Executar(conexao, $"create table \"{tabela}\" ({string.Join(", ", colunas.Select(c => "\"" + c.Coluna + "\""))}, primary key (\"{chave}\"))");

            var antes = new Dictionary<long, object[]>();
            foreach (var registro in registros.Values)
            {
                var valores = colunas.Select(c => ValorSqlite(registro.Dados.GetValue(c.Propriedade.Name.ToLowerInvariant()), c.Propriedade.PropertyType)).ToArray();
                Executar(conexao, $"insert into \"{tabela}\" values ({string.Join(", ", valores.Select((v, i) => "@v" + i))})", valores);
                antes[registro.Id] = valores;
            }

            // A column of the device's table that the entity lacks is kept too, under its own name.
            var extras = new List<string>();
            var numero = 0;
            var sql = Regex.Replace(consulta, @"\?", _ => "@p" + (++numero));
            while (true)
            {
                try
                {
                    Executar(conexao, sql, parametros.Select(p => ValorDoCliente(p.Tipo, p.Valor)).ToArray(), "@p", 1);
                    break;
                }
                catch (SqliteException ex) when (Regex.Match(ex.Message, @"no such column: (\w+)") is var falta && falta.Success && !extras.Contains(falta.Groups[1].Value.ToLowerInvariant()))
                {
                    extras.Add(falta.Groups[1].Value.ToLowerInvariant());
                    Executar(conexao, $"alter table \"{tabela}\" add column \"{extras.Last()}\"");
                }
                catch (SqliteException ex)
                {
                    return ex.Message + ": " + consulta;
                }
            }

            var depois = new HashSet<long>();
            using (var comando = conexao.CreateCommand())
            {
                comando.CommandText = $"select {string.Join(", ", colunas.Select(c => c.Coluna).Concat(extras).Select(c => "\"" + c + "\""))} from \"{tabela}\"";
                using var leitor = comando.ExecuteReader();
                var posicaoChave = colunas.FindIndex(c => c.Coluna == chave);
                while (leitor.Read())
                {
                    var valores = Enumerable.Range(0, colunas.Count + extras.Count).Select(i => leitor.IsDBNull(i) ? null : leitor.GetValue(i)).ToArray();
                    var id = Convert.ToInt64(valores[posicaoChave]);
                    depois.Add(id);
                    if (antes.TryGetValue(id, out var anteriores) && anteriores.Concat(extras.Select(e => (object)null)).Zip(valores, Igual).All(x => x))
                        continue;

                    var dados = registros.TryGetValue(id, out var existente) ? (JObject)existente.Dados.DeepClone() : new JObject();
                    for (int i = 0; i < colunas.Count; i++)
                        dados[colunas[i].Propriedade.Name.ToLowerInvariant()] = ValorJson(valores[i], colunas[i].Propriedade.PropertyType);
                    for (int i = 0; i < extras.Count; i++)
                        dados[extras[i]] = ValorJson(valores[colunas.Count + i], typeof(object));
                    store.Save(tipo.Name, tabela, id, dados);
                }
            }
            foreach (var removido in registros.Values.Where(r => !depois.Contains(r.Id)))
                store.Delete(removido, "Fisica");
            return null;
        }

        private static void Executar(SqliteConnection conexao, string sql, object[] valores = null, string prefixo = "@v", int primeiro = 0)
        {
            using var comando = conexao.CreateCommand();
            comando.CommandText = sql;
            for (int i = 0; valores != null && i < valores.Length; i++)
                comando.Parameters.AddWithValue(prefixo + (i + primeiro), valores[i] ?? DBNull.Value);
            comando.ExecuteNonQuery();
        }

        private static bool Igual(object a, object b)
        {
            if (a is byte[] x && b is byte[] y)
                return x.SequenceEqual(y);
            return Equals(a, b);
        }

        /// <summary>A stored value in the in-memory table: integers, reals, text (dates as yyyy-MM-ddTHH:mm:ss), bytes.</summary>
        private static object ValorSqlite(JToken valor, Type tipo)
        {
            if (valor == null || valor.Type == JTokenType.Null)
                return null;
            tipo = Nullable.GetUnderlyingType(tipo) ?? tipo;
            if (tipo == typeof(bool))
                return Verdadeiro(valor) ? 1L : 0L;
            if (tipo.IsEnum || tipo == typeof(long) || tipo == typeof(int) || tipo == typeof(short) || tipo == typeof(byte) || tipo == typeof(uint) || tipo == typeof(ulong))
                return Convert.ToInt64(((JValue)valor).Value, CultureInfo.InvariantCulture);
            if (tipo == typeof(decimal) || tipo == typeof(double) || tipo == typeof(float))
                return Convert.ToDouble(((JValue)valor).Value, CultureInfo.InvariantCulture);
            if (tipo == typeof(DateTime) || tipo == typeof(DateTimeOffset))
                return Data(valor).ToString("yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture);
            return valor.ToString();
        }

        /// <summary>A parameter of the device's log by its Tipo, as the in-memory table keeps values.</summary>
        private static object ValorDoCliente(string tipo, string valor)
        {
            switch (tipo)
            {
                case "DBNull": return null;
                case "Decimal":
                case "Double":
                case "Single": return double.Parse(valor, CultureInfo.InvariantCulture);
                case "Int64":
                case "Int32":
                case "Int16":
                case "Byte": return long.Parse(valor, CultureInfo.InvariantCulture);
                case "Boolean": return bool.Parse(valor) ? 1L : 0L;
                case "DateTime": return DateTime.ParseExact(valor, FormatosData, CultureInfo.InvariantCulture, DateTimeStyles.None).ToString("yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture);
                case "Binary":
                    // Two characters a byte, the low four bits of each (DCConnectionSinc.preparaImagem).
                    var bytes = new byte[valor.Length / 2];
                    for (int i = 0; i < bytes.Length; i++)
                        bytes[i] = (byte)(((valor[2 * i] & 0x0F) << 4) | (valor[2 * i + 1] & 0x0F));
                    return bytes;
                default: return valor;
            }
        }

        /// <summary>A value of the in-memory table as the store keeps the property's type.</summary>
        private static JToken ValorJson(object valor, Type tipo)
        {
            if (valor == null)
                return JValue.CreateNull();
            if (tipo == typeof(object))
                return JToken.FromObject(valor is byte[] conteudo ? Convert.ToBase64String(conteudo) : valor);
            tipo = Nullable.GetUnderlyingType(tipo) ?? tipo;
            if (tipo == typeof(bool))
                return valor is string texto ? texto == "1" || string.Equals(texto, "true", StringComparison.OrdinalIgnoreCase) : Convert.ToDouble(valor, CultureInfo.InvariantCulture) != 0;
            if (tipo.IsEnum || tipo == typeof(long) || tipo == typeof(int) || tipo == typeof(short) || tipo == typeof(byte) || tipo == typeof(uint) || tipo == typeof(ulong))
                return Convert.ToInt64(valor, CultureInfo.InvariantCulture);
            if (tipo == typeof(decimal) || tipo == typeof(double) || tipo == typeof(float))
                return Convert.ToDecimal(valor, CultureInfo.InvariantCulture);
            if (tipo == typeof(DateTime) || tipo == typeof(DateTimeOffset))
                return valor is string data ? SyncStore.ParseDate(data).ToString("yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture) : valor.ToString();
            if (valor is byte[] bytes)
                return Convert.ToBase64String(bytes);
            return Convert.ToString(valor, CultureInfo.InvariantCulture);
        }
    }
}
