// Stand-in sync server: the HTTP host (127.0.0.1 only) and the seed loading.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using CRM.Entidades.entidades;
using CRMSync.Common.Reflections;
using CRMSync.Common.Utils;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SyncServer
{
    public static class SyncServerHost
    {
        /// <summary>
        /// Starts the server on 127.0.0.1:port with a new database at databasePath filled from the
        /// seed file (users, settings, the tables users receive and their records); with a
        /// socketPort, also the first protocol's listener on it, from the same store.
        /// </summary>
        public static async Task<WebApplication> StartAsync(int port, string seedPath, string databasePath, int? socketPort = null)
        {
            if (File.Exists(databasePath))
                File.Delete(databasePath);

            var store = new SyncStore(databasePath);
            var resolver = new SyncResolver(store);
            if (!string.IsNullOrEmpty(seedPath))
                Seed(store, resolver, JObject.Parse(File.ReadAllText(seedPath)));
            Endereco(store, port, socketPort);

            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.ConfigureKestrel(options => options.Listen(IPAddress.Loopback, port));
            var app = builder.Build();

            app.MapPost("/graphql", async context => await GraphQL(context, resolver));
            app.MapPost("/api/streaming", async context => await ReceberArquivo(context, resolver));
            app.MapGet("/api/streaming/{tabela}/{idsync}/{campo}", async context =>
            {
                var values = context.Request.RouteValues;
                var conteudo = resolver.LerArquivo((string)values["tabela"], (string)values["idsync"], (string)values["campo"]);
                if (conteudo == null)
                {
                    context.Response.StatusCode = StatusCodes.Status404NotFound;
                    return;
                }
                context.Response.ContentType = "application/octet-stream";
                await context.Response.Body.WriteAsync(conteudo);
            });
            app.MapPost("/api/streamingdb", async context => await ReceberBanco(context, store));

            if (socketPort != null)
            {
                var listener = new SocketSyncListener(store, resolver, socketPort.Value, port);
                listener.Start();
                app.Lifetime.ApplicationStopping.Register(listener.Stop);
            }

            await app.StartAsync();
            return app;
        }

        private static async Task GraphQL(HttpContext context, SyncResolver resolver)
        {
            string body;
            using (var reader = new StreamReader(context.Request.Body))
                body = await reader.ReadToEndAsync();

            var authorization = context.Request.Headers.Authorization.ToString();
            var token = authorization.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? authorization.Substring(7).Trim() : null;

            JObject response;
            try
            {
                var query = JObject.Parse(body).Value<string>("query");
                var operation = GraphQLReader.Parse(query);
                response = new JObject { ["data"] = resolver.Execute(operation, token) };
            }
            catch (UnauthorizedException ex)
            {
                context.Response.StatusCode = StatusCodes.Status401Unauthorized;
                await Json(context, new JObject { ["message"] = ex.Message });
                return;
            }
            catch (Exception ex)
            {
                response = new JObject { ["data"] = null, ["errors"] = new JArray(new JObject { ["message"] = ex.GetBaseException().Message }) };
            }

            await Json(context, response);
        }

        private static async Task ReceberArquivo(HttpContext context, SyncResolver resolver)
        {
            var form = await context.Request.ReadFormAsync();
            var file = form.Files["file"];
            var (tabela, idsync, campo) = UploadUtils.ExtractFromFileName(file?.FileName);
            if (file == null || string.IsNullOrEmpty(tabela))
            {
                context.Response.StatusCode = StatusCodes.Status400BadRequest;
                await context.Response.WriteAsync("Arquivo inválido.");
                return;
            }

            using var memory = new MemoryStream();
            await file.CopyToAsync(memory);
            resolver.SalvarArquivo(tabela, idsync, campo, memory.ToArray());
            await context.Response.WriteAsync($"Arquivo {file.FileName} recebido.");
        }

        private static async Task ReceberBanco(HttpContext context, SyncStore store)
        {
            var form = await context.Request.ReadFormAsync();
            var file = form.Files["file"];
            if (file == null)
            {
                context.Response.StatusCode = StatusCodes.Status400BadRequest;
                await Json(context, new JObject { ["File"] = new JArray("Arquivo não enviado.") });
                return;
            }

            using var memory = new MemoryStream();
            await file.CopyToAsync(memory);
            store.Execute("insert into envio (nome, conteudo, recebido) values (@nome, @conteudo, @at)",
                ("@nome", file.FileName), ("@conteudo", memory.ToArray()), ("@at", SyncStore.FormatDate(DateTime.Now)));
            await context.Response.WriteAsync($"Arquivo {file.FileName} recebido.");
        }

        private static Task Json(HttpContext context, JObject value)
        {
            context.Response.ContentType = "application/json";
            return context.Response.WriteAsync(value.ToString(Formatting.None));
        }

        /// <summary>
        /// The server's address as the devices keep it (PROPERTIESTAG, sent with the records of both
        /// protocols), unless the seed gives its own: host 127.0.0.1, the socket and HTTP ports.
        /// </summary>
        private static void Endereco(SyncStore store, int port, int? socketPort)
        {
            if (Convert.ToInt64(store.Scalar("select count(*) from tabela where tipo = @tipo", ("@tipo", nameof(PropertiesTag)))) > 0)
                return;
            store.Execute("insert into tabela (idtable, tablename, tipo) values ((select coalesce(max(idtable), 0) + 1 from tabela), 'PROPERTIESTAG', @tipo)", ("@tipo", nameof(PropertiesTag)));
            var propriedades = new[]
            {
                ("HOST_SINCRONIZACAO_INT", "127.0.0.1"), ("HOST_SINCRONIZACAO_EXT", "127.0.0.1"),
                ("HOST_SINCRONIZACAO_INT_NEW_SYNC", "127.0.0.1"), ("HOST_SINCRONIZACAO_EXT_NEW_SYNC", "127.0.0.1"),
                ("TIPO_HOST", "IP"), ("SINCRONIZACAO_DEFAULT", "INTERNA"),
                ("PORTA", (socketPort ?? 9051).ToString()), ("PORTA_HTTP_NEW_SYNC", port.ToString()),
            };
            for (int i = 0; i < propriedades.Length; i++)
                store.Save(nameof(PropertiesTag), "PROPERTIESTAG", i + 1,
                    new JObject { ["idpropertiestag"] = i + 1, ["nome"] = propriedades[i].Item1, ["padrao"] = propriedades[i].Item2 });
        }

        /// <summary>
        /// Seed file:
        /// { "usuarios": [{ "idusuario", "login", "senha", "nome", "mudarsenhalogin" }],
        ///   "configuracoes": [{ "chave", "valor" }],
        ///   "tabelas": ["Cultura", ...] (entity or table names: what users receive),
        ///   "registros": { "Cultura": [{ "idcultura": 10, "descricao": "Soja" }] } }
        /// (a byte[] field given in base 64 is stored as the record's file).
        /// </summary>
        private static void Seed(SyncStore store, SyncResolver resolver, JObject seed)
        {
            foreach (JObject usuario in seed["usuarios"] ?? new JArray())
                store.Execute("insert into usuario (idusuario, login, senha, nome, mudarsenhalogin, enviarbasedados, validarbasedados) values (@id, @login, @senha, @nome, @mudar, @enviar, @validar)",
                    ("@id", usuario.Value<long>("idusuario")), ("@login", usuario.Value<string>("login")), ("@senha", usuario.Value<string>("senha")),
                    ("@nome", usuario.Value<string>("nome")), ("@mudar", usuario.Value<bool?>("mudarsenhalogin") == true ? 1 : 0),
                    ("@enviar", usuario.Value<long?>("enviarbasedados") ?? 0), ("@validar", usuario.Value<bool?>("validarbasedados") == true ? 1 : 0));

            long idConfiguracao = 0;
            foreach (JObject configuracao in seed["configuracoes"] ?? new JArray())
                store.Execute("insert into configuracao (idconfiguracao, chave, valor) values (@id, @chave, @valor)",
                    ("@id", configuracao.Value<long?>("idconfiguracao") ?? ++idConfiguracao), ("@chave", configuracao.Value<string>("chave")), ("@valor", configuracao.Value<string>("valor")));

            long idTable = 0;
            foreach (var nome in (seed["tabelas"] ?? new JArray()).Select(t => t.ToString()))
            {
                var type = resolver.FindType(nome) ?? throw new InvalidOperationException($"Tabela {nome} desconhecida.");
                store.Execute("insert into tabela (idtable, tablename, tipo) values (@id, @nome, @tipo)",
                    ("@id", ++idTable), ("@nome", EntityUtils.GetTableName(type).ToUpperInvariant()), ("@tipo", type.Name));
            }

            foreach (var registros in (seed["registros"] as JObject ?? new JObject()).Properties())
            {
                var type = resolver.FindType(registros.Name) ?? throw new InvalidOperationException($"Entidade {registros.Name} desconhecida.");
                var key = EntityUtils.GetKeyProperty(type).Name.ToLowerInvariant();
                foreach (JObject registro in registros.Value)
                {
                    var dados = new JObject(registro.Properties().Select(p => new JProperty(p.Name.ToLowerInvariant(), p.Value)));
                    store.Save(type.Name, EntityUtils.GetTableName(type), dados.Value<long>(key), dados);
                    // a file field (byte[]) given in base 64 is the record's file, sent as uploads are
                    foreach (var campo in TypeUtils.GetByteArrayFields(type).Select(p => p.Name.ToLowerInvariant()).Where(c => dados[c]?.Type == JTokenType.String))
                        resolver.SalvarArquivo(type.Name, dados.Value<long>(key).ToString(), campo, Convert.FromBase64String((string)dados[campo]));
                }
            }
        }
    }
}
