using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace com.pelnedex.crm.arquitetura.cm.geral
{
    /// <summary>
    /// Schema update of the app's database (database.db) for the tables of this data stack: each
    /// migration runs once and is recorded in DCATUALIZACAODB. The tables come from the sqlite-net
    /// mapping of the domain entities that carry [Table]; columns of a type SQLite cannot hold
    /// (lists, other entities) are in-memory links and get no column. The CRM.Entidades tables come
    /// from the sync's own migration, not from here.
    /// </summary>
    public static partial class AtualizacaoDB
    {
        private const string TABELA_HISTORICO = "DCATUALIZACAODB";

        /// <summary>
        /// Migrations in the order they run: id and the step that applies it.
        /// </summary>
        private static readonly List<KeyValuePair<string, Action<SQLiteConnection>>> migracoes =
            new List<KeyValuePair<string, Action<SQLiteConnection>>>
            {
                new KeyValuePair<string, Action<SQLiteConnection>>("0001_TABELASDOMINIO", CriaTabelasDominio),
                new KeyValuePair<string, Action<SQLiteConnection>>("0002_TABELASREPOSITORIOS", CriaTabelasRepositorios),
            };

        private static SQLiteConnection Conexao
        {
            get { return MobileConnection.connection; }
        }

        private static void CriaHistorico(SQLiteConnection cx)
        {
            cx.Execute("CREATE TABLE IF NOT EXISTS " + TABELA_HISTORICO + " (MIGRACAO VARCHAR(150) PRIMARY KEY, DATAHORAEXECUCAO DATETIME)");
        }

        /// <summary>
        /// Ids (upper case) of the migrations already applied to the open database.
        /// </summary>
        public static List<string> ListExecutedMigrations()
        {
            var cx = Conexao;
            CriaHistorico(cx);
            return cx.QueryScalars<string>("SELECT MIGRACAO FROM " + TABELA_HISTORICO).Select(m => m.ToUpper()).ToList();
        }

        public static List<string> ListPendingMigrations(List<string> migracoesExecutadas)
        {
            return migracoes.Select(m => m.Key.ToUpper()).Where(m => !migracoesExecutadas.Contains(m)).ToList();
        }

        /// <summary>
        /// Applies each pending migration in its own transaction. PassoExterno gets the migration
        /// id and the number of pending migrations; PassoInterno the id once it is done.
        /// </summary>
        public static void AtualizaBancoDeDados(Action<string, int> PassoExterno, Action<string> PassoInterno)
        {
            var cx = Conexao;
            var pendentes = ListPendingMigrations(ListExecutedMigrations());

            foreach (var migracao in migracoes.Where(m => pendentes.Contains(m.Key.ToUpper())))
            {
                PassoExterno?.Invoke(migracao.Key, pendentes.Count);
                cx.RunInTransaction(() =>
                {
                    migracao.Value(cx);
                    cx.Execute("INSERT INTO " + TABELA_HISTORICO + " (MIGRACAO, DATAHORAEXECUCAO) VALUES (?, ?)", migracao.Key.ToUpper(), DateTime.Now);
                });
                DCUtils.ExibeMensagemAtualizandoBanco(true);
                PassoInterno?.Invoke(migracao.Key);
            }

            // The sync may have created (or recreated) its tables since the last start.
            cx.RunInTransaction(() => CompletaTabelasSincronizacao(cx));
        }

        /// <summary>
        /// Drops the work tables (TEMP_*) that queries build for one search and that are rebuilt on
        /// demand.
        /// </summary>
        public static void RemoveTabelasDesnecessarias()
        {
            var cx = Conexao;
            foreach (var tabela in cx.QueryScalars<string>("SELECT name FROM sqlite_master WHERE type = 'table' AND UPPER(name) LIKE 'TEMP\\_%' ESCAPE '\\'"))
                cx.Execute("DROP TABLE IF EXISTS " + tabela);
        }

        private static void CriaTabelasDominio(SQLiteConnection cx)
        {
            Assembly dominio = typeof(CRM_Mobile.Domain.Contexto).Assembly;
            var tipos = dominio.GetTypes()
                .Where(t => t.IsClass && !t.IsAbstract && t.GetCustomAttribute<TableAttribute>() != null)
                .OrderBy(t => t.FullName);

            foreach (var tipo in tipos)
                CriaTabela(cx, cx.GetMapping(tipo));
        }

        /// <summary>
        /// CREATE TABLE for a new table, ALTER TABLE ADD COLUMN for the columns an existing table
        /// lacks.
        /// </summary>
        private static void CriaTabela(SQLiteConnection cx, TableMapping mapping)
        {
            var colunas = mapping.Columns.Where(c => TipoSql(c.ColumnType) != null).ToList();
            if (colunas.Count == 0)
                return;
            var existentes = cx.GetTableInfo(mapping.TableName).Select(c => c.Name.ToUpper()).ToList();

            if (existentes.Count == 0)
            {
                var definicoes = colunas.Select(c => c.Name + " " + TipoSql(c.ColumnType) + (c.IsPK ? " PRIMARY KEY" : ""));
                cx.Execute("CREATE TABLE " + mapping.TableName + " (" + string.Join(", ", definicoes) + ")");
                return;
            }

            foreach (var c in colunas.Where(c => !existentes.Contains(c.Name.ToUpper())))
                cx.Execute("ALTER TABLE " + mapping.TableName + " ADD COLUMN " + c.Name + " " + TipoSql(c.ColumnType));
        }

        private static string TipoSql(Type tipo)
        {
            tipo = Nullable.GetUnderlyingType(tipo) ?? tipo;
            if (tipo == typeof(string) || tipo == typeof(Guid)) return "VARCHAR";
            if (tipo == typeof(bool) || tipo == typeof(byte) || tipo == typeof(short) || tipo == typeof(int) || tipo == typeof(long)
                || tipo == typeof(uint) || tipo == typeof(ulong) || tipo == typeof(sbyte) || tipo == typeof(ushort) || tipo.IsEnum) return "INTEGER";
            if (tipo == typeof(decimal) || tipo == typeof(double) || tipo == typeof(float)) return "NUMERIC";
            if (tipo == typeof(DateTime) || tipo == typeof(DateTimeOffset)) return "DATETIME";
            if (tipo == typeof(TimeSpan)) return "BIGINT";
            if (tipo == typeof(byte[])) return "BLOB";
            return null;
        }
    }
}
