// Stand-in runner: starts one of the local service replacements until it is stopped.
using System;
using System.Threading.Tasks;

namespace IntegracaoServers
{
    public static class Program
    {
        /// <summary>
        /// IntegracaoServers openweather|sentinelhub|torlaren|credito|cadastrocliente|coletaponto [port] [data file]
        /// (the data file: places for openweather, seed records for torlaren, credit records for credito, partner records for cadastrocliente,
        /// the file the received points are appended to for coletaponto; an instance id for sentinelhub).
        /// </summary>
        public static async Task<int> Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("uso: IntegracaoServers openweather|sentinelhub|torlaren|credito|cadastrocliente|coletaponto [porta] [arquivo de dados|instancia]");
                return 2;
            }
            int port = args.Length > 1 ? int.Parse(args[1]) : 0;
            string data = args.Length > 2 ? args[2] : null;

            LocalServer server;
            switch (args[0].ToLowerInvariant())
            {
                case "openweather": server = new OpenWeatherServer(data); break;
                case "sentinelhub": server = new SentinelHubServer(data); break;
                case "torlaren": server = new TorlaRenServer(data); break;
                case "credito": server = new CreditoServer(data); break;
                case "cadastrocliente": server = new CadastroClienteServer(data); break;
                case "coletaponto": server = new ColetaPontoServer(data); break;
                default:
                    Console.Error.WriteLine("servidor desconhecido: " + args[0]);
                    return 2;
            }

            await server.StartAsync(port);
            Console.WriteLine(server.Url);
            await server.WaitForShutdownAsync();
            return 0;
        }
    }
}
