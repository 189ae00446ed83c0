using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using CRM.DAO;
using CRM.DAO.contexto;
using CRM.DAO.interfaces;
using CRM.DAO.SQLite;
using CRM.DAO.utils;
using CRM.Entidades.container;
using CRM.Integracao.Exceptions;
using CRM.Integracao.OpenWeather.Clients;
using CRM.Integracao.OpenWeather.Utils;
using CRM.Integracao.SentinelHub.Clients;
using CRM.Integracao.SentinelHub.Utils;
using CRM.Integracao.Utils;
using IntegracaoServers;
using Xunit;

namespace CRM.Tests
{
    public partial class IntegracaoTests
    {
        internal const string OPENWEATHER_DATA = @"{
            ""appid"": ""chave-teste"",
            ""places"": [
                { ""id"": 3458449, ""name"": ""Londrina"", ""state"": ""Paraná"", ""country"": ""BR"", ""lat"": -23.31, ""lon"": -51.16,
                  ""temp"": 24, ""amplitude"": 10, ""humidity"": 65, ""pressure"": 1015, ""wind_speed"": 5, ""wind_deg"": 90, ""rain"": [ 5 ] },
                { ""id"": 3466779, ""name"": ""Cascavel"", ""state"": ""Paraná"", ""country"": ""BR"", ""lat"": -24.95, ""lon"": -53.45,
                  ""temp"": 20, ""amplitude"": 8, ""humidity"": 70, ""pressure"": 1012, ""wind_speed"": 2, ""wind_deg"": 200 } ]
        }";

        private static async Task<OpenWeatherServer> OpenWeather()
        {
            var server = new OpenWeatherServer(DataFile(OPENWEATHER_DATA));
            await server.StartAsync();
            return server;
        }

        private static HttpClient OpenWeatherHttp(OpenWeatherServer server)
        {
            return new HttpClient { BaseAddress = new Uri(server.Url + "data/2.5/") };
        }

        [Fact]
        public async Task OneCallForecastFillsTheWeatherScreenContainer()
        {
            await using var server = await OpenWeather();
            var clima = await new OneCallClient(OpenWeatherHttp(server), "chave-teste").GetWeatherByLatLon("-23.30", "-51.10");

            var dados = OneCallUtil.OrganizaDadosClimaticosEmContainerDadosClima(clima, "Londrina");

            Assert.True(dados.Preenchido);
            Assert.Equal("19º", dados.Agora_Temperatura_Minima);
            Assert.Equal("29º", dados.Agora_Temperatura_Maxima);
            Assert.Equal("5mm", dados.Agora_ChuvaAcumulada);
            Assert.Equal("1015 hPa", dados.Agora_Pressao);
            Assert.Equal(WindUtil.GetWindDirectionCardinal(90), dados.Agora_VentoDirecao);
            Assert.Equal("chuva moderada", dados.Agora_Descricao);
            Assert.True(dados.HojeTemperatura.Count >= 9);
            Assert.Equal(7, dados.Diario.Count);
            Assert.All(dados.Diario, d => Assert.Equal("60%", d.ChuvaProbabilidade));
            Assert.All(dados.HojeVento, v => Assert.StartsWith("90|", v.Direcao));
        }

        [Fact]
        public async Task CurrentWeatherByNameAndPlaceNameByCoordinates()
        {
            await using var server = await OpenWeather();

            var atual = await new CurrentWeatherClient(OpenWeatherHttp(server), "chave-teste").GetWeatherByCityName("Cascavel", "PR", "BR");
            Assert.Equal(3466779, atual.Id);
            Assert.Equal(1012, atual.Main.Pressure);
            Assert.Equal(200, atual.Wind.Deg);

            var locais = await new GeocodingClient(OpenWeatherHttp(server), "chave-teste").GetReverseGeocodingByLatLon("-24.9", "-53.4", 1);
            Assert.Equal("Cascavel", Assert.Single(locais).Name);
        }

        [Fact]
        public async Task CurrentWeatherUnknownCityGivesNullAndAWrongKeyThrows()
        {
            await using var server = await OpenWeather();

            Assert.Null(await new CurrentWeatherClient(OpenWeatherHttp(server), "chave-teste").GetWeatherByCityID(1));
            await Assert.ThrowsAsync<ClientException>(() => new CurrentWeatherClient(OpenWeatherHttp(server), "outra").GetWeatherByLatLon("-23.3", "-51.1"));
        }


        private static async Task<SentinelHubServer> SentinelHub()
        {
            var server = new SentinelHubServer("instancia-teste");
            await server.StartAsync();
            return server;
        }

        private static HttpClient SentinelHttp(SentinelHubServer server, string instancia = "instancia-teste")
        {
            return new HttpClient { BaseAddress = new Uri(server.Url + "v1/wms/" + instancia) };
        }

        internal static ContainerMapaSolicitacaoImagemNDVI Talhao(DateTime inicio, DateTime fim, string geometria = "POLYGON((-23.40 -51.20,-23.30 -51.15,-23.40 -51.10,-23.40 -51.20))")
        {
            return new ContainerMapaSolicitacaoImagemNDVI
            {
                BBOX = "-23.40,-51.20,-23.30,-51.10",
                Width = 100,
                Height = 100,
                Format = "image/png",
                Geometry = geometria,
                DataInicial = inicio,
                DataFinal = fim
            };
        }

        [Fact]
        public async Task SentinelHubImageDateIsTheLatestPassInThePeriod()
        {
            await using var server = await SentinelHub();
            var client = new FeatureInfoClient(SentinelHttp(server));

            Assert.Equal(new DateTime(2020, 1, 6, 13, 30, 0), await client.GetDataImagem(Talhao(new DateTime(2020, 1, 1), new DateTime(2020, 1, 10))));
            Assert.Null(await client.GetDataImagem(Talhao(new DateTime(2020, 1, 7), new DateTime(2020, 1, 8))));
        }

        [Fact]
        public async Task SentinelHubWrongInstanceThrows()
        {
            await using var server = await SentinelHub();

            await Assert.ThrowsAsync<ClientException>(() => new FeatureInfoClient(SentinelHttp(server, "outra")).GetDataImagem(Talhao(new DateTime(2020, 1, 1), new DateTime(2020, 1, 10))));
        }

        [Fact]
        public async Task SentinelHubImageOfTheFieldGivesAHistogramOfItsPixels()
        {
            await using var server = await SentinelHub();
            var parametros = Talhao(new DateTime(2020, 1, 1), new DateTime(2020, 1, 10));
            parametros.Width = 3000;
            parametros.Height = 1500;

            var imagem = await new MapClient(SentinelHttp(server)).GetImagem(parametros);

            Assert.Equal(2500, parametros.Width);
            Assert.Equal(1250, parametros.Height);
            var histograma = MapClientUtil.Histograma(imagem);
            Assert.Equal(18, histograma.Count);
            Assert.Equal(1.0, histograma.Values.Sum(), 6);
            Assert.Equal(0, histograma["0.10"]);
        }

        [Fact]
        public async Task SentinelHubLongFieldOutlineIsSimplifiedToFitTheQuery()
        {
            await using var server = await SentinelHub();
            var pontos = Enumerable.Range(0, 720).Select(i => new Point(-23.35 + 0.05 * Math.Sin(i * Math.PI / 360), -51.15 + 0.05 * Math.Cos(i * Math.PI / 360))).ToList();
            pontos.Add(pontos[0]);
            var parametros = Talhao(new DateTime(2020, 1, 1), new DateTime(2020, 1, 10), $"POLYGON(({string.Join(",", pontos)}))");
            Assert.True(parametros.Geometry.Length > 8000);

            var imagem = await new MapClient(SentinelHttp(server)).GetImagem(parametros);

            Assert.NotNull(imagem);
            Assert.True(MapClientUtil.Histograma(imagem).Values.Sum() > 0.99);
        }
    }

    /// <summary>
    /// The clients as the app builds them: no HttpClient given, so the service address comes from
    /// the URL setting and the key or instance from CONFIGURACOES, read through ConfiguracoesBO on
    /// a SQLite file. Contexto is process-wide, so these run in the DAO tests' collection.
    /// </summary>
    [Collection("CRM.DAO.Contexto")]
    public class IntegracaoConfiguracaoTests : IDisposable
    {
        private readonly string banco;

        public IntegracaoConfiguracaoTests()
        {
            banco = Path.Combine(Path.GetTempPath(), "crm-integracao-" + Guid.NewGuid().ToString("N") + ".db");
            Contexto.AssignNewInstance(TipoContexto.Smart, new TestContextoUtil(), banco, new CultureInfo("pt-BR"));
            Executar(@"CREATE TABLE CONFIGURACOES (IDCONFIGURACAO INTEGER PRIMARY KEY, CHAVE TEXT, IDUSUARIO INTEGER, VALOR TEXT,
                        CREATED_AT TEXT, UPDATED_AT TEXT, VERSIONSYNC INTEGER, SYNCHRONIZATION_KEY TEXT, SYNCED INTEGER)");
        }

        public void Dispose()
        {
            File.Delete(banco);
        }

        private static void Executar(string sql)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance())
            {
                oSQL.SQL = sql;
                oSQL.ExecSQL();
            }
        }

        private static void Configurar(long id, string chave, string valor)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance())
            {
                oSQL.SQL = "INSERT INTO CONFIGURACOES (IDCONFIGURACAO, CHAVE, VALOR) VALUES (@ID, @CHAVE, @VALOR)";
                oSQL.ParamByName["ID"] = id;
                oSQL.ParamByName["CHAVE"] = chave;
                oSQL.ParamByName["VALOR"] = valor;
                oSQL.ExecSQL();
            }
        }

        [Fact]
        public async Task WeatherWidgetForACityWithTheStoredKey()
        {
            Configurar(1, DCConfiguracao.OPENWEATHER_APPID, "chave-teste");
            await using var server = new OpenWeatherServer(IntegracaoTests.DataFile(IntegracaoTests.OPENWEATHER_DATA));
            await server.StartAsync();
            CRM.Integracao.OpenWeather.Utils.HttpClientUtil.OpenWeatherUrl = server.Url + "data/2.5/";

            var html = await CurrentWeatherUtil.GetWeatherWidget("https://app", new CRM.Entidades.entidades.Cidade
            {
                Descricao = "Londrina",
                Latitude = "-23.31",
                Longitude = "-51.16",
                UnidadefederativaEntidade = new CRM.Entidades.entidades.UnidadeFederativa { Sigla = "PR" }
            });

            Assert.Contains("Londrina<span class='uf'> / PR</span>", html);
            Assert.Contains("chuva moderada", html);
            Assert.Contains("rotate(90deg)", html);
        }

        [Fact]
        public async Task SentinelHubInstanceComesFromTheConfiguration()
        {
            Configurar(1, DCConfiguracao.SENTINELHUB_INSTANCE, "instancia-teste");
            await using var server = new SentinelHubServer("instancia-teste");
            await server.StartAsync();
            CRM.Integracao.SentinelHub.Utils.HttpClientUtil.SentinelHubUrl = server.Url + "v1/wms/";

            var data = await new FeatureInfoClient().GetDataImagem(IntegracaoTests.Talhao(new DateTime(2020, 1, 1), new DateTime(2020, 1, 10)));

            Assert.Equal(new DateTime(2020, 1, 6, 13, 30, 0), data);
        }
    }
}
