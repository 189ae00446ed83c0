using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.IO;
using System.Linq;
using System.Reflection;
using CRM.Entidades.entidades;
using CRMSync.Data.Native;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.Logging.Abstractions;
using Xunit;

namespace CRM.Tests
{
    public class MigrationTests
    {
        [Fact]
        public void MigrateCreatesTheClientSchemaWithItsSyncTriggersOnAnEmptyFileAndRecordsIt()
        {
            var arquivo = Path.Combine(Path.GetTempPath(), "crm-migration-" + Guid.NewGuid().ToString("N") + ".db");
            try
            {
                var contexto = new SqlContext(() => new SqliteConnection("Data Source=" + arquivo), NullLogger<SqlContext>.Instance);
                Assert.True(contexto.IsMigrationPending());

                var passos = new List<string>();
                contexto.Migrate((mensagem, total) => passos.Add(mensagem + " " + total), _ => passos.Add("script"));

                Assert.Equal(new[] { "Atualizando o banco de dados... 2", "script", "script" }, passos);
                Assert.False(contexto.IsMigrationPending());
                Assert.Equal(new List<string> { "0001_INIT", "20220309173827_V93_1" }, contexto.ListExecutedMigrations());

                using var conexao = new SqliteConnection("Data Source=" + arquivo);
                conexao.Open();
                Executar(conexao, "INSERT INTO DCDBID (DBID, IDUSUARIO, INICIOULTIMATRANSMISSAO, TRANSMISAOFINALIZADA) VALUES (1, 1, '2026-01-01', 1)");
                Executar(conexao, @"INSERT INTO USUARIO (IDUSUARIO, LOGIN, NOME, CREATED_AT, UPDATED_AT, VERSIONSYNC, SYNCED, NOTIFICACAONAOFECHAMENTO, ROOT, USACHAT, SYNCHRONIZATION_KEY)
                                    VALUES (7, @LOGIN, 'Ana', '2026-01-01', '2026-01-01', 1, 1, 0, 0, 0, 'k-7')", "ana");

                // UsuarioDAO.GetListByIDUsuario's query, on every column the DAO reads from its entity.
                var colunas = typeof(Usuario).GetProperties()
                    .Where(p => p.GetCustomAttribute<ColumnAttribute>() != null && p.GetCustomAttribute<NotMappedAttribute>() == null)
                    .Select(p => "U." + p.GetCustomAttribute<ColumnAttribute>().Name).ToList();
                Assert.Contains("U.LOGIN", colunas);
                using (var consulta = conexao.CreateCommand())
                {
                    consulta.CommandText = "SELECT " + string.Join(", ", colunas) + " FROM USUARIO U WHERE U.IDUSUARIO IN (7)";
                    using var leitor = consulta.ExecuteReader();
                    Assert.True(leitor.Read());
                    Assert.Equal("ana", leitor.GetString(colunas.IndexOf("U.LOGIN")));
                }

                // The insert trigger marked the table for upload; the delete trigger records the key.
                Assert.Equal(0L, Escalar(conexao, "SELECT LOCAL_SYNCED FROM CONTROLESINCRONIZACAO WHERE TABLE_NAME = 'usuario'"));
                Executar(conexao, "DELETE FROM USUARIO WHERE IDUSUARIO = 7");
                Assert.Equal("usuario", Escalar(conexao, "SELECT TABLE_NAME FROM DELETEDRECORD WHERE SYNCHRONIZATION_KEY = 'k-7'"));
            }
            finally
            {
                SqliteConnection.ClearAllPools();
                File.Delete(arquivo);
            }
        }

        private static void Executar(SqliteConnection conexao, string sql, string login = null)
        {
            using var comando = conexao.CreateCommand();
            comando.CommandText = sql;
            if (login != null)
                comando.Parameters.AddWithValue("@LOGIN", login);
            comando.ExecuteNonQuery();
        }

        private static object Escalar(SqliteConnection conexao, string sql)
        {
            using var comando = conexao.CreateCommand();
            comando.CommandText = sql;
            return comando.ExecuteScalar();
        }
    }
}
