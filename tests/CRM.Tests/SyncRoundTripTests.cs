using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using CRM.Entidades.entidades;
using CRMSync.Client.Models;
using CRMSync.Client.Sincronizador;
using CRMSync.Common.Database.Native;
using CRMSync.Common.Models;
using CRMSync.Common.Reflections;
using CRMSync.Data.Database;
using CRMSync.Data.Native;
using Microsoft.AspNetCore.Builder;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.Logging.Abstractions;
using SyncServer;
using Xunit;

namespace CRM.Tests
{
    /// <summary>
    /// Sync sessions through Sincronizador against the sync server stand-in, started here on a
    /// free port of 127.0.0.1 with a seed written by the test.
    /// </summary>
    public class SyncRoundTripTests : IAsyncLifetime
    {
        private readonly string pasta = Path.Combine(Path.GetTempPath(), "crm-sync-" + Guid.NewGuid().ToString("N"));
        private string bancoCliente;
        private string bancoServidor;
        private int porta;
        private WebApplication servidor;

        public async Task InitializeAsync()
        {
            Directory.CreateDirectory(pasta);
            bancoCliente = Path.Combine(pasta, "database.db");
            bancoServidor = Path.Combine(pasta, "servidor.db");
            var semente = Path.Combine(pasta, "semente.json");
            File.WriteAllText(semente, @"{
                ""usuarios"": [ { ""idusuario"": 7, ""login"": ""ana"", ""senha"": ""s3nha"", ""nome"": ""Ana"" } ],
                ""tabelas"": [ ""Cultura"" ],
                ""registros"": { ""Cultura"": [ { ""IDCultura"": 10, ""Descricao"": ""Soja"" } ] }
            }");

            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            porta = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            servidor = await SyncServerHost.StartAsync(porta, semente, bancoServidor);
            CriarBancoCliente();
        }

        public async Task DisposeAsync()
        {
            await servidor.StopAsync();
            await servidor.DisposeAsync();
            SqliteConnection.ClearAllPools();
            try { Directory.Delete(pasta, true); } catch (IOException) { }
        }

        [Fact]
        public async Task ARecordSeededOnTheServerArrivesAndARecordCreatedOnTheClientGoesUp()
        {
            await NovoSincronizador("ana", "s3nha").Sincronizar(Host());

            using (var contexto = ContextoCliente())
            {
                var soja = new SqlRepository<Cultura>(contexto).GetById(10L);
                Assert.NotNull(soja);
                Assert.Equal("Soja", soja.Descricao);
                Assert.True(soja.Synced);
                Assert.NotNull(soja.SynchronizationKey);

                // As the app's triggers do: a new row, unsent, and its table flagged.
                new SqlRepository<Cultura>(contexto).InsertNoResult(new Cultura { IDCultura = 1000001, Descricao = "Trigo", Synced = false });
                contexto.ExecuteSqlCommand("update controlesincronizacao set local_synced = 0 where table_name = 'cultura'");
            }

            await NovoSincronizador("ana", "s3nha").Sincronizar(Host());

            var noServidor = new SyncStore(bancoServidor).Get("Cultura", 1000001);
            Assert.NotNull(noServidor);
            Assert.Equal("Trigo", (string)noServidor.Dados["descricao"]);

            using (var contexto = ContextoCliente())
            {
                var trigo = new SqlRepository<Cultura>(contexto).GetById(1000001L);
                Assert.True(trigo.Synced);
                Assert.Equal(Guid.Parse((string)noServidor.Dados["synchronizationkey"]), trigo.SynchronizationKey);
                Assert.Equal(2, new SqlRepository<Cultura>(contexto).GetAll().Count());
            }
        }

        [Fact]
        public async Task ADeletionOnTheClientReachesTheServerAndOneOnTheServerReachesTheClient()
        {
            var servidorStore = new SyncStore(bancoServidor);
            servidorStore.Save("Cultura", "cultura", 11, Newtonsoft.Json.Linq.JObject.Parse("{ \"idcultura\": 11, \"descricao\": \"Milho\" }"));
            await NovoSincronizador("ana", "s3nha").Sincronizar(Host());

            using (var contexto = ContextoCliente())
            {
                // As the app's delete trigger does: the key goes to deletedrecord, the row away.
                var culturas = new SqlRepository<Cultura>(contexto);
                var soja = culturas.GetById(10L);
                new SqlRepository<DeletedRecord>(contexto).InsertNoResult(new DeletedRecord { SynchronizationKey = soja.SynchronizationKey.Value, TableName = "cultura", DeletedAt = DateTime.Now });
                culturas.Delete(soja);
            }
            servidorStore.Delete(servidorStore.Get("Cultura", 11), "Fisica");

            await NovoSincronizador("ana", "s3nha").Sincronizar(Host());

            Assert.Null(servidorStore.Get("Cultura", 10));
            using var depois = ContextoCliente();
            Assert.Empty(new SqlRepository<Cultura>(depois).GetAll());
            Assert.Empty(new SqlRepository<DeletedRecord>(depois).GetAll());
        }

        [Fact]
        public async Task AWrongPasswordIsRefusedAndNothingIsSynced()
        {
            var sincronizador = NovoSincronizador("ana", "errada");

            var erro = await Assert.ThrowsAsync<Exception>(() => sincronizador.Sincronizar(Host()));

            Assert.Contains("Usuário ou senha inválidos", erro.Message);
            Assert.False(sincronizador.loginResponse.Success);
            using var contexto = ContextoCliente();
            Assert.Empty(new SqlRepository<Cultura>(contexto).GetAll());
            Assert.Empty(new SqlRepository<DCDbId>(contexto).GetAll());
        }

        private Sincronizador NovoSincronizador(string usuario, string senha)
        {
            return new Sincronizador(
                new LoginConfig { Url = $"http://127.0.0.1:{porta}/graphql", User = usuario, Password = senha },
                new ApplicationConfig { ConnectionString = "Data Source=" + bancoCliente, RootPath = pasta, RequestTimeoutInSeconds = 30, FilterTimeoutInMinutes = 1 });
        }

        private static HostInfo Host()
        {
            return new HostInfo
            {
                HostTime = DateTime.Now,
                Latitude = "0",
                Longitude = "0",
                Altitude = "0",
                App = new AppInfo { PackageName = "crm.teste", VersionCode = "1", VersionName = "1.0", Plataforma = "Teste" },
                Device = new DeviceInfo { Brand = "Teste", Model = "Teste", Manufacturer = "Teste", VersionRelease = "1", VersionSdk = "1" },
                NetworkInfo = new NetworkInfo { TypeName = "WIFI", ExtraInfo = "teste", WiFiLevel = "10/10" }
            };
        }

        private SqlContext ContextoCliente()
        {
            return new SqlContext(() => new SqliteConnection("Data Source=" + bancoCliente), NullLogger<SqlContext>.Instance);
        }

        /// <summary>
        /// The client database as the app's migrations leave it: one table an entity of the
        /// client database, with the columns the entity maps.
        /// </summary>
        private void CriarBancoCliente()
        {
            using var contexto = ContextoCliente();
            contexto.BeginTransaction(System.Data.IsolationLevel.ReadCommitted);
            foreach (var tipo in EntityUtils.GetEntities("sqlite"))
            {
                var metadados = Activator.CreateInstance(typeof(EntityMetadata<>).MakeGenericType(tipo));
                var tabela = (string)metadados.GetType().GetProperty("TableName").GetValue(metadados);
                var chave = (string)metadados.GetType().GetProperty("KeyColumn").GetValue(metadados);
                var propriedadeChave = (string)metadados.GetType().GetProperty("KeyField").GetValue(metadados);
                var chaveInteira = propriedadeChave != null && (Nullable.GetUnderlyingType(tipo.GetProperty(propriedadeChave).PropertyType) ?? tipo.GetProperty(propriedadeChave).PropertyType) == typeof(long);
                var colunas = ((System.Collections.Generic.IDictionary<string, string>)metadados.GetType().GetProperty("Columns").GetValue(metadados))
                    .Keys.Select(c => $"\"{c}\"" + (c == chave ? (chaveInteira ? " integer primary key" : " primary key") : ""));
                contexto.ExecuteSqlCommand($"create table if not exists \"{tabela}\" ({string.Join(", ", colunas)})");
            }
            contexto.CommitTransaction();
        }
    }
}
