// Calls CRM.Integracao's SentinelHub and TorlaRen clients against their stand-ins (stubs/IntegracaoServers)
// and prints what came back.
// usage: IntegracaoExemplo SENTINELHUB_URL_WITH_INSTANCE TORLAREN_URL
using System;
using System.Linq;
using System.Net.Http;
using CRM.Entidades.container;
using CRM.Integracao.SentinelHub.Clients;
using CRM.Integracao.SentinelHub.Utils;
using CRM.Integracao.TorlaRen.Models;
using CRM.Integracao.TorlaRen.RestClients;

var sentinelHub = new HttpClient { BaseAddress = new Uri(args[0]) };
var talhao = new ContainerMapaSolicitacaoImagemNDVI
{
    BBOX = "-23.40,-51.20,-23.30,-51.10", Width = 100, Height = 100, Format = "image/png",
    Geometry = "POLYGON((-23.40 -51.20,-23.30 -51.15,-23.40 -51.10,-23.40 -51.20))",
    DataInicial = new DateTime(2020, 1, 1), DataFinal = new DateTime(2020, 1, 10)
};
Console.WriteLine("SentinelHub, data da imagem: " + await new FeatureInfoClient(sentinelHub).GetDataImagem(talhao));
var histograma = MapClientUtil.Histograma(await new MapClient(sentinelHub).GetImagem(talhao));
Console.WriteLine("SentinelHub, histograma NDVI: " + string.Join(" ", histograma.Select(h => h.Key + "=" + h.Value.ToString("0.00"))));

var pedidos = new PedidoClient(new HttpClient { BaseAddress = new Uri(args[1]) });
var enviado = await pedidos.PostPedido(new Pedido { IdsMapas = "10", Vazao = 12.5, Maquinario = new Maquinario { Id = 3, Modelo = "Uniport" }, Safra = new Safra { Id = 1, Nome = "Soja 24/25" } });
var lido = await pedidos.GetPedidoById(long.Parse(enviado.Id));
Console.WriteLine("TorlaRen, pedido " + lido.Id + ": " + lido.Status + ", " + lido.Maquinario.Modelo + ", " + lido.Safra.Nome);
