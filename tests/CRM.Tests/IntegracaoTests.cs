using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using CRM.Integracao.OpenWeather.Utils;
using CRM.Integracao.TorlaRen.Models;
using CRM.Integracao.TorlaRen.RestClients;
using CRM.Integracao.Utils;
using IntegracaoServers;
using Xunit;

namespace CRM.Tests
{
    /// <summary>
    /// The CRM.Integracao clients against the local stand-ins of their services, each started here on
    /// 127.0.0.1 from a data file the test writes.
    /// </summary>
    public partial class IntegracaoTests
    {
        internal static string DataFile(string json)
        {
            var path = Path.GetTempFileName();
            File.WriteAllText(path, json);
            return path;
        }

        private static async Task<TorlaRenServer> TorlaRen(string seed = null)
        {
            var server = new TorlaRenServer(seed == null ? null : DataFile(seed));
            await server.StartAsync();
            return server;
        }

        private const string TORLAREN_SEED = @"{
            ""propriedades"": [ { ""id"": 7, ""nomepropriedade"": ""Fazenda Boa Vista"", ""tamanhopropriedade"": 320.5,
                                 ""cidade"": { ""id"": 1, ""nomecidade"": ""Londrina"" } } ],
            ""safras"": [ { ""id"": 1, ""nomesafra"": ""Soja 24/25"", ""ano"": 2024, ""safra"": ""24/25"", ""propriedade"": { ""id"": 7 }, ""cultura"": { ""id"": 2, ""nomecultura"": ""Soja"" } },
                          { ""id"": 2, ""nomesafra"": ""Milho 25"", ""ano"": 2025, ""safra"": ""25"", ""propriedade"": { ""id"": 8 } } ],
            ""diariodebordos"": [ { ""id"": 1, ""safra_id"": 1, ""dataavaliacao"": ""2025-01-10"", ""tipoincidencia"": ""Lagarta"" },
                                  { ""id"": 2, ""safra_id"": 2, ""dataavaliacao"": ""2025-02-11"" } ],
            ""mapaimagems"": [ { ""id"": 10, ""nomemapa"": ""Colheita"", ""data"": ""2024-03-01"", ""imagem"": ""AAAA"", ""imagemContentType"": ""image/png"" },
                               { ""id"": 11, ""nomemapa"": ""Plantio"", ""data"": ""2024-10-05"", ""propriedade_id"": 7 } ],
            ""mapaimagemscsv"": [ { ""id"": 100, ""mapa_id"": 11, ""csv"": ""bGF0O2xvbg=="", ""csvContentType"": ""application/vnd.ms-excel"" } ],
            ""mapaimagemswkt"": [ { ""id"": 11, ""wkt"": ""UE9MWUdPTigoMCAwKSk="", ""wktContentType"": """" } ]
        }";

        [Fact]
        public async Task TorlaRenPedidoPostedIsStoredAndReadBack()
        {
            await using var server = await TorlaRen();
            CRM.Integracao.TorlaRen.Utils.HttpClientUtil.TorlaRenUrl = server.Url;
            var client = new PedidoClient();

            var enviado = await client.PostPedido(new Pedido
            {
                IdsMapas = "10,11",
                Vazao = 12.5,
                Maquinario = new Maquinario { Id = 3, Marca = "Jacto", Modelo = "Uniport" },
                Safra = new Safra { Id = 1, Nome = "Soja 24/25" }
            });

            Assert.Equal("1", enviado.Id);
            var lido = await client.GetPedidoById(1);
            Assert.Equal("aguardando", lido.Status);
            Assert.Equal("Uniport", lido.Maquinario.Modelo);
            Assert.Equal("Soja 24/25", lido.Safra.Nome);
            Assert.Single(await client.GetPedidosAll());
        }

        [Fact]
        public async Task TorlaRenMissingRecordGivesNull()
        {
            await using var server = await TorlaRen(TORLAREN_SEED);
            var http = new HttpClient { BaseAddress = new Uri(server.Url) };

            Assert.Null(await new PropriedadeClient(http).GetPropriedadeById(99));
            Assert.Equal(320.5, (await new PropriedadeClient(http).GetPropriedadeById(7)).TamanhoPropriedade);
            Assert.Null(await new MapaClient(http).GetMapaShapeFile(11));
        }

        [Fact]
        public async Task TorlaRenSafrasByPropertyAndSummarized()
        {
            await using var server = await TorlaRen(TORLAREN_SEED);
            var client = new SafraClient(new HttpClient { BaseAddress = new Uri(server.Url) });

            var daPropriedade = await client.GetSafraByPropriedade(7);
            Assert.Equal(new long[] { 1 }, daPropriedade.Select(s => s.Id).ToArray());
            Assert.Equal("Soja", daPropriedade[0].Cultura.Nome);

            var resumo = await client.GetSafraSummarized();
            Assert.Equal(new[] { "Soja 24/25", "Milho 25" }, resumo.Select(s => s.Nome).ToArray());
            Assert.All(resumo, s => Assert.Null(s.Cultura));
        }

        [Fact]
        public async Task TorlaRenDiarioDeBordoBySafra()
        {
            await using var server = await TorlaRen(TORLAREN_SEED);
            var client = new DiarioDeBordoClient(new HttpClient { BaseAddress = new Uri(server.Url) });

            var diarios = await client.GetDiariosDeBordoPorSafra(1);

            Assert.Equal("Lagarta", Assert.Single(diarios).TipoIncidencia);
            Assert.Equal(new DateTime(2025, 1, 10), diarios[0].DataAvaliacaoData);
            Assert.Equal(2, (await client.GetDiarioDeBordos()).Count);
        }

        [Fact]
        public async Task TorlaRenMapasNewestFirstWithoutImageAndTheirRenderings()
        {
            await using var server = await TorlaRen(TORLAREN_SEED);
            var client = new MapaClient(new HttpClient { BaseAddress = new Uri(server.Url) });

            var mapas = await client.GetMapaSemImagem();
            Assert.Equal(new long[] { 11, 10 }, mapas.Select(m => m.Id).ToArray());
            Assert.Equal(new DateTime(2024, 10, 5), mapas[0].DataData);

            Assert.Equal("bGF0O2xvbg==", (await client.GetMapaCsv(11)).Csv);
            Assert.Null(await client.GetMapaCsv(10));
            Assert.Equal("", (await client.GetMapaWkt(11)).WktContentType);
        }

        [Fact]
        public async Task TorlaRenUploadsReachTheServer()
        {
            await using var server = await TorlaRen();
            var client = new UploadClient(new HttpClient { BaseAddress = new Uri(server.Url) });
            var zip = Path.GetTempFileName();
            File.WriteAllBytes(zip, new byte[] { 0x50, 0x4B, 3, 4 });

            await client.PostZip(zip);
            await client.PostTxt("talhao;area\n1;10", "mapa.csv");

            var uploads = server.Collection("uploads");
            Assert.Equal(2, uploads.Count);
            Assert.Equal(Convert.ToBase64String(new byte[] { 0x50, 0x4B, 3, 4 }), (string)uploads[0]["conteudo"]);
            Assert.Equal("mapa.csv", (string)uploads[1]["nome"]);
            Assert.Equal("talhao;area\n1;10", (string)uploads[1]["conteudo"]);
        }

        [Fact]
        public void FileUtilNamesTheFileByContentTypeAndRefusesOthers()
        {
            var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(dir);
            var bytes = FileUtil.ConvertBase64ToByteArray("UEsDBA==");

            Assert.Equal(dir + "5.zip", FileUtil.SaveFile(dir, "application/x-zip-compressed", 5, bytes));
            Assert.Equal(dir + "6.csv", FileUtil.SaveFile(dir, "application/vnd.ms-excel", 6, bytes));
            Assert.Equal(dir + "7.wkt", FileUtil.SaveFile(dir, "", 7, bytes));
            Assert.Equal(bytes, File.ReadAllBytes(dir + "5.zip"));

            Assert.Throws<ArgumentOutOfRangeException>(() => FileUtil.SaveFile(dir, "image/png", 8, bytes));
            Assert.Equal(3, Directory.GetFiles(dir).Length);
        }

        [Fact]
        public void StringUtilHashesAndDecodesUtf8()
        {
            Assert.Equal("A9993E364706816ABA3E25717850C26C9CD0D89D", "abc".Sha1Hash());
            Assert.Equal("Colheita de maçã", StringUtil.Base64StringDecode(Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("Colheita de maçã"))));
        }

        [Fact]
        public void PointWritesDecimalPointsInAnyCulture()
        {
            var culture = CultureInfo.CurrentCulture;
            try
            {
                CultureInfo.CurrentCulture = new CultureInfo("pt-BR");
                Assert.Equal("-23.5 -51.25", new Point(-23.5, -51.25).ToString());
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void DouglasPeuckerKeepsAClosedRingClosed()
        {
            var ring = new List<Point>
            {
                new Point(0, 0), new Point(2, 0.01), new Point(4, 0), new Point(4, 4), new Point(0, 4), new Point(0, 0)
            };

            var simplified = DouglasPeucker.Simplify(ring, 0.1);

            Assert.Equal("0 0,4 0,4 4,0 4,0 0", string.Join(",", simplified));
        }

        [Fact]
        public void WindDirectionBySectorWithNorthAtBothEnds()
        {
            Assert.Equal(WindUtil.GetWindDirection(0), WindUtil.GetWindDirection(355));
            Assert.NotEqual(WindUtil.GetWindDirection(0), WindUtil.GetWindDirection(340));
            Assert.Equal(WindUtil.GetWindDirectionCardinal(90) + "|" + WindUtil.GetWindDirectionDescription(90), WindUtil.GetWindDirection(90));
            Assert.Equal(WindUtil.GetWindDirection(45), WindUtil.GetWindDirection(34));
            Assert.Throws<IndexOutOfRangeException>(() => WindUtil.GetWindDirection(-12));
        }
    }
}
