// Stand-in sync server: the records and the sync control data, in a SQLite file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.Data.Sqlite;
using Newtonsoft.Json.Linq;

namespace SyncServer
{
    public class StoredRecord
    {
        public string Tipo { get; set; }
        public string Tabela { get; set; }
        public long Id { get; set; }
        public JObject Dados { get; set; }
    }

    /// <summary>
    /// One table a synced record type; each record keeps its JSON (lowercase keys) beside the
    /// columns the server fills: synchronization_key, version, created_at, updated_at.
    /// </summary>
    public class SyncStore
    {
        private readonly string connectionString;
        private readonly object gate = new object();

        public SyncStore(string databasePath)
        {
            connectionString = new SqliteConnectionStringBuilder { DataSource = databasePath, Pooling = false }.ToString();
            Execute(@"
                create table if not exists registro (tipo text not null, tabela text not null, id integer not null, synchronization_key text not null, version integer not null, created_at text not null, updated_at text not null, dados text not null, primary key (tipo, id));
                create table if not exists exclusao (synchronization_key text not null, tabela text not null, tipo text not null, modo text not null, deleted_at text not null, confirmada integer not null default 0);
                create table if not exists usuario (idusuario integer primary key, login text not null, senha text not null, nome text, mudarsenhalogin integer not null default 0, enviarbasedados integer not null default 0, validarbasedados integer not null default 0);
                create table if not exists configuracao (idconfiguracao integer primary key, chave text not null, valor text);
                create table if not exists tabela (idtable integer primary key, tablename text not null, tipo text not null);
                create table if not exists sessao (id integer primary key autoincrement, dbid integer, idusuario integer, hostinfo text, tiposincronizacao integer, status text, inicio text, fim text);
                create table if not exists dbid (iddatabase integer primary key autoincrement, idusuario integer, criado text);
                create table if not exists faixa (id integer primary key autoincrement, inicio integer not null, fim integer not null);
                create table if not exists arquivo (tabela text not null, idsync text not null, campo text not null, conteudo blob, primary key (tabela, idsync, campo));
                create table if not exists envio (id integer primary key autoincrement, nome text, conteudo blob, recebido text);
                create table if not exists token (token text primary key, idusuario integer not null);");
        }

        public static string FormatDate(DateTime date) => date.ToString("yyyy-MM-dd'T'HH:mm:ss.fffffff", CultureInfo.InvariantCulture);

        /// <summary>
        /// Reads a date the client sends ("2020-03-01T10:15:30.250-03:00"): the wall-clock part,
        /// as client and server share this machine's clock.
        /// </summary>
        public static DateTime ParseDate(string value)
        {
            if (string.IsNullOrEmpty(value))
                return DateTime.MinValue;
            var local = value.Length > 19 ? System.Text.RegularExpressions.Regex.Replace(value, "([+-]\\d{2}:\\d{2}|Z)$", "") : value;
            return DateTime.Parse(local, CultureInfo.InvariantCulture, DateTimeStyles.None);
        }

        public int Execute(string sql, params (string, object)[] parameters)
        {
            lock (gate)
            {
                using var connection = Open();
                using var command = Command(connection, sql, parameters);
                return command.ExecuteNonQuery();
            }
        }

        public object Scalar(string sql, params (string, object)[] parameters)
        {
            lock (gate)
            {
                using var connection = Open();
                using var command = Command(connection, sql, parameters);
                var value = command.ExecuteScalar();
                return value == DBNull.Value ? null : value;
            }
        }

        public List<Dictionary<string, object>> Query(string sql, params (string, object)[] parameters)
        {
            lock (gate)
            {
                using var connection = Open();
                using var command = Command(connection, sql, parameters);
                using var reader = command.ExecuteReader();
                var rows = new List<Dictionary<string, object>>();
                while (reader.Read())
                {
                    var row = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                    for (int i = 0; i < reader.FieldCount; i++)
                        row[reader.GetName(i)] = reader.IsDBNull(i) ? null : reader.GetValue(i);
                    rows.Add(row);
                }
                return rows;
            }
        }

        public StoredRecord Get(string tipo, long id)
        {
            return ToRecords(Query("select * from registro where tipo = @tipo and id = @id", ("@tipo", tipo), ("@id", id))).FirstOrDefault();
        }

        public StoredRecord GetByKey(string tipo, string synchronizationKey)
        {
            return ToRecords(Query("select * from registro where tipo = @tipo and synchronization_key = @key", ("@tipo", tipo), ("@key", synchronizationKey))).FirstOrDefault();
        }

        /// <summary>
        /// Records of a type changed after from, oldest change first.
        /// </summary>
        public List<StoredRecord> Find(string tipo, DateTime from, long limit, long offset)
        {
            return ToRecords(Query("select * from registro where tipo = @tipo and updated_at > @from order by updated_at, id limit @limit offset @offset",
                ("@tipo", tipo), ("@from", FormatDate(from)), ("@limit", limit), ("@offset", offset)));
        }

        public List<StoredRecord> Where(string tipo, string property, object value)
        {
            return ToRecords(Query("select * from registro where tipo = @tipo", ("@tipo", tipo)))
                .Where(r => r.Dados.TryGetValue(property, StringComparison.OrdinalIgnoreCase, out var token) && token.Type != JTokenType.Null && token.ToString() == Convert.ToString(value, CultureInfo.InvariantCulture))
                .ToList();
        }

        public long Count(string tipo)
        {
            return (long)Scalar("select count(*) from registro where tipo = @tipo", ("@tipo", tipo));
        }

        /// <summary>
        /// Inserts or replaces a record; a new one gets a synchronization key and version 1, a
        /// replaced one keeps its key and goes one version up. Returns the stored record.
        /// </summary>
        public StoredRecord Save(string tipo, string tabela, long id, JObject dados)
        {
            lock (gate)
            {
                var existing = Get(tipo, id);
                var now = DateTime.Now;
                var key = existing?.Dados.Value<string>("synchronizationkey") ?? dados.Value<string>("synchronizationkey") ?? Guid.NewGuid().ToString("D");
                var version = existing == null ? 1 : existing.Dados.Value<long>("version") + 1;
                var createdAt = existing?.Dados.Value<string>("createdat") ?? FormatDate(now);

                dados["synchronizationkey"] = key;
                dados["version"] = version;
                dados["createdat"] = createdAt;
                dados["updatedat"] = FormatDate(now);

                Execute("insert or replace into registro (tipo, tabela, id, synchronization_key, version, created_at, updated_at, dados) values (@tipo, @tabela, @id, @key, @version, @created, @updated, @dados)",
                    ("@tipo", tipo), ("@tabela", tabela), ("@id", id), ("@key", key), ("@version", version),
                    ("@created", createdAt), ("@updated", FormatDate(now)), ("@dados", dados.ToString(Newtonsoft.Json.Formatting.None)));

                return Get(tipo, id);
            }
        }

        public void Delete(StoredRecord record, string modo)
        {
            lock (gate)
            {
                Execute("delete from registro where tipo = @tipo and id = @id", ("@tipo", record.Tipo), ("@id", record.Id));
                Execute("insert into exclusao (synchronization_key, tabela, tipo, modo, deleted_at) values (@key, @tabela, @tipo, @modo, @at)",
                    ("@key", record.Dados.Value<string>("synchronizationkey")), ("@tabela", record.Tabela), ("@tipo", record.Tipo), ("@modo", modo), ("@at", FormatDate(DateTime.Now)));
            }
        }

        private static List<StoredRecord> ToRecords(List<Dictionary<string, object>> rows)
        {
            return rows.Select(r => new StoredRecord
            {
                Tipo = (string)r["tipo"],
                Tabela = (string)r["tabela"],
                Id = (long)r["id"],
                Dados = JObject.Parse((string)r["dados"])
            }).ToList();
        }

        private SqliteConnection Open()
        {
            var connection = new SqliteConnection(connectionString);
            connection.Open();
            return connection;
        }

        private static SqliteCommand Command(SqliteConnection connection, string sql, (string, object)[] parameters)
        {
            var command = connection.CreateCommand();
            command.CommandText = sql;
            foreach (var (name, value) in parameters)
                command.Parameters.AddWithValue(name, value ?? DBNull.Value);
            return command;
        }
    }
}
