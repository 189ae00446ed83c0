using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using CRM.Entidades.entidades;
using CRM.Entidades.sincronizador;
using CRMSync.Client.GraphQL.MutationBuilders;
using CRMSync.Client.Models;
using CRMSync.Client.Services;
using CRMSync.Common.Database.Native;
using CRMSync.Common.Json;
using CRMSync.Common.Repository;
using CRMSync.Data.Database;
using CRMSync.Data.Factory;
using CRMSync.Data.Native;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Migrations.Operations;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using Newtonsoft.Json;
using Xunit;

namespace CRM.Tests
{
    public enum SituacaoProdutoTeste { Ativo = 1, Inativo = 2 }

    /// <summary>A synced entity of the shape the sync moves: key, text, enum and a file.</summary>
    [Table("PRODUTOTESTE")]
    public class ProdutoTeste : SyncEntity
    {
        [Key] [Column("IDPRODUTOTESTE")]
        public long IdProdutoTeste { get; set; }
        [Column("NOME")]
        public string Nome { get; set; }
        [Column("SITUACAO")]
        public SituacaoProdutoTeste Situacao { get; set; }
        [Column("FOTO")]
        public byte[] Foto { get; set; }
    }

    public class SyncTests
    {
        [Fact]
        public void AddListMutationSendsEachRecordUnderItsOwnAliasWithUnquotedLowercaseKeys()
        {
            var novo = new ProdutoTeste { IdProdutoTeste = -12, Nome = "Sabão \"neutro\"", Situacao = SituacaoProdutoTeste.Inativo, Foto = new byte[] { 1, 2 } };
            var outro = new ProdutoTeste { IdProdutoTeste = 7, Nome = "Detergente", Situacao = SituacaoProdutoTeste.Ativo };

            var mutation = new AddListMutationBuilder(new[] { novo, outro }).Build();

            Assert.StartsWith("mutation { ", mutation);
            Assert.Contains("result_ProdutoTeste__12: addProdutoTeste(entity:{", mutation);
            Assert.Contains("result_ProdutoTeste_7: addProdutoTeste(entity:{", mutation);
            Assert.Contains("{id,entityname,message,success,synchronizationkey,version}", mutation);
            Assert.Contains("nome: \"Sabão \\\"neutro\\\"\"", mutation);
            Assert.Contains("situacao: \"Inativo\"", mutation);
            Assert.Contains("idprodutoteste: -12", mutation);
            Assert.Contains("synchronizationkey: null", mutation);
            // Files go apart from the row, and IdSync is no column.
            Assert.DoesNotContain("foto", mutation);
            Assert.DoesNotContain("idsync", mutation);
            Assert.DoesNotContain("\"nome\"", mutation);
        }

        [Fact]
        public void MutationConverterReadsServerJsonWithEnumNamesNumbersAndIsoDates()
        {
            var json = "{ \"idprodutoteste\": 5, \"nome\": \"Adubo\", \"situacao\": \"Inativo\", \"updatedat\": \"2020-03-01T10:15:30\", \"synchronizationkey\": \"0f8fad5b-d9cb-469f-a165-70867728950e\", \"synced\": true }";
            var porNumero = "{ \"idprodutoteste\": 6, \"situacao\": 1 }";

            var produto = JsonConvert.DeserializeObject<ProdutoTeste>(json, JsonDefaults.DefaultConfigs());
            var outro = JsonConvert.DeserializeObject<ProdutoTeste>(porNumero, JsonDefaults.DefaultConfigs());

            Assert.Equal(5, produto.IdProdutoTeste);
            Assert.Equal("Adubo", produto.Nome);
            Assert.Equal(SituacaoProdutoTeste.Inativo, produto.Situacao);
            Assert.Equal(new DateTime(2020, 3, 1, 10, 15, 30), produto.UpdatedAt);
            Assert.Equal(Guid.Parse("0f8fad5b-d9cb-469f-a165-70867728950e"), produto.SynchronizationKey);
            Assert.True(produto.Synced);
            Assert.Equal(SituacaoProdutoTeste.Ativo, outro.Situacao);
            Assert.Null(outro.Nome);
        }

        [Fact]
        public void ConflictStrategyRecordsDeletesOfUnsentRowsWithIdsFromTheDbIdRange()
        {
            using var banco = new BancoTeste();
            banco.CriarTabela<ConflitoSincronizacao>();
            banco.CriarTabela<DCDbId>();
            banco.CriarTabela<ControleSincronizacao>();
            new SqlRepository<DCDbId>(banco.Contexto).InsertNoResult(new DCDbId { DbId = 3, IdUsuario = 1 });

            var conflitos = new SqlRepository<ConflitoSincronizacao>(banco.Contexto);
            var controles = new SqlRepository<ControleSincronizacao>(banco.Contexto);
            var estrategia = banco.EstrategiaDeConflito<ProdutoTeste>(syncId: 77);

            estrategia.OnDelete(new ProdutoTeste { IdProdutoTeste = 1, Nome = "Não enviado", Synced = false });
            estrategia.OnDelete(new ProdutoTeste { IdProdutoTeste = 2, Nome = "Já enviado", Synced = true });
            estrategia.OnDelete(new ProdutoTeste { IdProdutoTeste = 3, Nome = "Outro não enviado", Synced = false });

            var gravados = conflitos.GetAll().OrderBy(c => c.IdConflitoSincronizacao).ToList();
            Assert.Equal(new[] { 3000000000L, 3000000001L }, gravados.Select(c => c.IdConflitoSincronizacao).ToArray());
            Assert.All(gravados, c => Assert.Equal(77, c.SyncId));
            Assert.All(gravados, c => Assert.Equal("produtoteste", c.TableName));
            Assert.Contains("Não enviado", gravados[0].OldState);

            // The conflict table is flagged so the new rows go up on the next sync.
            var controle = controles.GetById("conflitosincronizacao");
            Assert.NotNull(controle);
            Assert.False(controle.LocalSynced);
        }

        [Fact]
        public void ConflictStrategyCannotNumberAConflictWithoutADbId()
        {
            using var banco = new BancoTeste();
            banco.CriarTabela<ConflitoSincronizacao>();
            banco.CriarTabela<DCDbId>();
            banco.CriarTabela<ControleSincronizacao>();
            var estrategia = banco.EstrategiaDeConflito<ProdutoTeste>(syncId: 1);

            var erro = Assert.Throws<Exception>(() => estrategia.OnDelete(new ProdutoTeste { IdProdutoTeste = 1, Synced = false }));

            Assert.Equal("DBId não encontrado.", erro.Message);
            Assert.Empty(new SqlRepository<ConflitoSincronizacao>(banco.Contexto).GetAll());
        }

        [Fact]
        public void SqliteGeneratorAddsTheSyncTriggersToATableWithASyncedColumn()
        {
            var amostra = PrepararBancoDeAmostra();
            var comandos = GerarSql(TabelaProduto(comSynced: true));

            var criacao = comandos.Single(c => c.Contains("CREATE TABLE"));
            Assert.Contains("\"produtoteste\"", criacao);
            Assert.Contains("\"idprodutoteste\" INTEGER NOT NULL CONSTRAINT \"PK_produtoteste\" PRIMARY KEY", criacao);

            var insercao = comandos.Single(c => c.Contains("CREATE TRIGGER CRMSYNC_INSERT_produtoteste BEFORE INSERT"));
            Assert.Contains("INSERT OR IGNORE INTO controlesincronizacao", insercao);
            var alteracao = comandos.Single(c => c.Contains("CREATE TRIGGER CRMSYNC_UPDATE_produtoteste BEFORE UPDATE"));
            Assert.Contains("WHERE idprodutoteste = OLD.idprodutoteste", alteracao);
            Assert.Contains("SYNCED=0", alteracao);
            var exclusao = comandos.Single(c => c.Contains("CREATE TRIGGER CRMSYNC_DELETE_produtoteste AFTER DELETE"));
            Assert.Contains("AND OLD.SYNCHRONIZATION_KEY IS NOT NULL", exclusao);
            Assert.Contains("INSERT INTO DELETEDRECORD", exclusao);

            // The generator also applies what it generates to the sample database.
            using var conexao = new SqliteConnection("Data Source=" + amostra);
            conexao.Open();
            using var consulta = conexao.CreateCommand();
            consulta.CommandText = "select count(*) from sqlite_master where tbl_name = 'produtoteste' and type = 'trigger'";
            Assert.Equal(3L, (long)consulta.ExecuteScalar());
        }

        [Fact]
        public void SqliteGeneratorLeavesTablesWithoutSyncedColumnWithoutTriggersAndRefusesTablesWithoutKey()
        {
            PrepararBancoDeAmostra();

            var comandos = GerarSql(TabelaProduto(comSynced: false, nome: "produtolocal"));
            Assert.Contains(comandos, c => c.Contains("CREATE TABLE \"produtolocal\""));
            Assert.DoesNotContain(comandos, c => c.Contains("CREATE TRIGGER"));

            var semChave = TabelaProduto(comSynced: true, nome: "semchave");
            semChave.PrimaryKey = null;
            var erro = Assert.Throws<Exception>(() => GerarSql(semChave));
            Assert.Contains("chave primária da entidade semchave", erro.Message);
        }

        // ResultBuilder.cs: a single-digit negative IdSync keeps its minus in the alias
        [Fact]
        public void AddListMutationAliasesASingleDigitNegativeIdWithoutTheMinus()
        {
            var mutation = new AddListMutationBuilder(new[] { new ProdutoTeste { IdProdutoTeste = -5, Nome = "Novo" } }).Build();

            Assert.Contains("result_ProdutoTeste__5: addProdutoTeste(entity:{", mutation);
        }

        // FileClientManager.cs: an upload answered with 500 is logged as finished, no error
        [Fact]
        public async Task FileUploadAnsweredWithAServerErrorFails()
        {
            using var banco = new BancoTeste();
            banco.CriarTabela<DCDbId>();
            var servicos = new ServiceCollection().AddSingleton<ISimpleRepository<DCDbId>>(new SqlRepository<DCDbId>(banco.Contexto)).BuildServiceProvider();
            var cliente = new HttpClient(new RespostaFixa(HttpStatusCode.InternalServerError)) { BaseAddress = new Uri("http://127.0.0.1/") };
            var arquivo = Path.Combine(Path.GetTempPath(), "crm-upload-" + Guid.NewGuid().ToString("N") + ".log");
            File.WriteAllText(arquivo, "log");
            try
            {
                var gerente = new FileClientManager(cliente, servicos, NullLogger<FileClientManager>.Instance);
                await Assert.ThrowsAsync<Exception>(() => gerente.EnviarVariosArquivos(new[] { arquivo }));
            }
            finally
            {
                File.Delete(arquivo);
            }
        }

        // GraphQLCrud.cs: GetOne sent the same query whatever the id
        [Fact]
        public async Task GetOneAsksTheServerForTheGivenId()
        {
            var servidor = new RespostaFixa(HttpStatusCode.OK, "{\"data\":{\"entity\":{\"idProdutoTeste\":42,\"nome\":\"Detergente\"}}}");
            var cliente = new HttpClient(servidor) { BaseAddress = new Uri("http://127.0.0.1/") };
            var crud = new CRMSync.Client.GraphQL.GraphQLCrud(new CRMSync.Client.GraphQL.CustomGraphQLClient(cliente, new SessionInfoHolder(), NullLogger.Instance), NullLogger<CRMSync.Client.GraphQL.GraphQLCrud>.Instance);

            Assert.Equal("Detergente", (await crud.GetOne<ProdutoTeste>(42)).Nome);
            Assert.Contains("getProdutoTeste(id:42)", servidor.Pedido);
        }

        // ObjectExtension.cs: a list property breaks the clone; the filter is not passed to nested objects
        [Fact]
        public void CloneObjectCopiesListItemsAndFiltersNestedObjects()
        {
            var origem = new ItemClone { Nome = "pai", Itens = new List<string> { "a", "b" }, Filho = new ItemClone { Nome = "filho" } };

            var copia = CRMSync.Common.Extensions.ObjectExtension.CloneObject(origem, (valor, id, propriedade) => propriedade.Name != nameof(ItemClone.Nome));

            Assert.Equal(new[] { "a", "b" }, copia.Itens);
            Assert.NotSame(origem.Itens, copia.Itens);
            Assert.Null(copia.Nome);
            Assert.Null(copia.Filho.Nome);
        }

        public class ItemClone
        {
            public string Nome { get; set; }
            public List<string> Itens { get; set; }
            public ItemClone Filho { get; set; }
        }

        private sealed class RespostaFixa : HttpMessageHandler
        {
            private readonly HttpStatusCode status;
            private readonly string resposta;

            public string Pedido { get; private set; }

            public RespostaFixa(HttpStatusCode status, string resposta = "")
            {
                this.status = status;
                this.resposta = resposta;
            }

            protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, System.Threading.CancellationToken cancellationToken)
            {
                Pedido = request.Content == null ? null : await request.Content.ReadAsStringAsync();
                return new HttpResponseMessage(status) { Content = new StringContent(resposta) };
            }
        }

        private static CreateTableOperation TabelaProduto(bool comSynced, string nome = "produtoteste")
        {
            var tabela = new CreateTableOperation { Name = nome };
            tabela.Columns.Add(new AddColumnOperation { Name = "idprodutoteste", Table = nome, ClrType = typeof(long), ColumnType = "INTEGER", IsNullable = false });
            tabela.Columns.Add(new AddColumnOperation { Name = "nome", Table = nome, ClrType = typeof(string), ColumnType = "TEXT", IsNullable = true });
            if (comSynced)
                tabela.Columns.Add(new AddColumnOperation { Name = "synced", Table = nome, ClrType = typeof(int), ColumnType = "INTEGER", IsNullable = false, DefaultValue = 0 });
            tabela.PrimaryKey = new AddPrimaryKeyOperation { Name = "PK_" + nome, Table = nome, Columns = new[] { "idprodutoteste" } };
            return tabela;
        }

        private static List<string> GerarSql(MigrationOperation operacao)
        {
            var opcoes = DbContextOptionsClientFactory.GetOptionsBuilder<DbContext>(null, "Data Source=:memory:").Options;
            using var contexto = new DbContext(opcoes);
            var gerador = contexto.GetService<IMigrationsSqlGenerator>();
            return gerador.Generate(new[] { operacao }).Select(c => c.CommandText).ToList();
        }

        /// <summary>
        /// The generator mirrors each migration into the sample database two folders above the
        /// working folder (Migrations/Migrations/DatabaseSample/migration_temp.db).
        /// </summary>
        private static string PrepararBancoDeAmostra()
        {
            var pasta = Path.GetFullPath(Path.Combine(Environment.CurrentDirectory, "..", "..", "Migrations", "Migrations", "DatabaseSample"));
            Directory.CreateDirectory(pasta);
            var arquivo = Path.Combine(pasta, "migration_temp.db");
            SqliteConnection.ClearAllPools();
            if (File.Exists(arquivo))
                File.Delete(arquivo);
            return arquivo;
        }

        /// <summary>
        /// A local SQLite database in a temporary file, reached through the sync's SqlContext.
        /// </summary>
        private sealed class BancoTeste : IDisposable
        {
            private readonly string arquivo = Path.Combine(Path.GetTempPath(), "crm-sync-" + Guid.NewGuid().ToString("N") + ".db");

            public BancoTeste()
            {
                Contexto = new SqlContext(() => new SqliteConnection("Data Source=" + arquivo), NullLogger<SqlContext>.Instance);
            }

            public SqlContext Contexto { get; }

            public void CriarTabela<T>() where T : class
            {
                var metadados = new EntityMetadata<T>();
                var colunas = metadados.Columns.Keys.Select(c => c == metadados.KeyColumn ? c + " primary key" : c);
                Contexto.ExecuteSqlCommand($"create table {metadados.TableName} ({string.Join(", ", colunas)})");
            }

            public ClientConflictStrategy<T> EstrategiaDeConflito<T>(long syncId) where T : SyncEntity
            {
                var transacao = new SqlDatabaseTransaction(Contexto);
                var status = new StatusSincronizacaoService(
                    new SqlRepository<ControleSincronizacao>(Contexto),
                    new SqlRepository<DCDbId>(Contexto),
                    null,
                    transacao,
                    NullLogger<StatusSincronizacaoService>.Instance);
                return new ClientConflictStrategy<T>(
                    new SqlRepository<ConflitoSincronizacao>(Contexto),
                    new SqlRepository<DCDbId>(Contexto),
                    status,
                    new SessionInfoHolder { SyncId = syncId });
            }

            public void Dispose()
            {
                Contexto.Dispose();
                SqliteConnection.ClearAllPools();
                if (File.Exists(arquivo))
                    File.Delete(arquivo);
            }
        }
    }
}
