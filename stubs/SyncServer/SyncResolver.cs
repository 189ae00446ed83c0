// Stand-in sync server: answers the fields of the queries and mutations CRMSync.Client sends,
// from the records and control data in SyncStore.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CRM.Entidades.sincronizador;
using CRMSync.Common.Reflections;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SyncServer
{
    public class UnauthorizedException : Exception
    {
        public UnauthorizedException() : base("Token de acesso inválido ou ausente.") { }
    }

    public class SyncResolver
    {
        private static readonly HashSet<string> PublicFields = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "__typename", "login", "configuracaobychave", "configuracaoUsuario", "alterarUsuario"
        };

        private const int TamanhoFaixa = 100000;

        private readonly SyncStore store;
        private readonly Dictionary<string, Type> entityTypes;

        public SyncResolver(SyncStore store)
        {
            this.store = store;
            entityTypes = typeof(SyncEntity).Assembly.GetTypes()
                .Where(t => t.IsClass && !t.IsAbstract && EntityUtils.IsSyncEntity(t))
                .GroupBy(t => t.Name, StringComparer.OrdinalIgnoreCase)
                .ToDictionary(g => g.Key, g => g.First(), StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Entity type by class name or by table name.
        /// </summary>
        public Type FindType(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            if (entityTypes.TryGetValue(name, out var type))
                return type;
            return entityTypes.Values.FirstOrDefault(t => string.Equals(EntityUtils.GetTableName(t), name, StringComparison.OrdinalIgnoreCase));
        }

        public JObject Execute(GraphQLOperation operation, string accessToken)
        {
            long? idUsuario = null;
            if (!string.IsNullOrEmpty(accessToken))
                idUsuario = (long?)store.Scalar("select idusuario from token where token = @token", ("@token", accessToken));

            var data = new JObject();
            foreach (var field in operation.Fields)
            {
                if (!PublicFields.Contains(field.Name) && idUsuario == null)
                    throw new UnauthorizedException();

                data[field.ResultName] = Resolve(operation.Type, field, idUsuario ?? 0);
            }
            return data;
        }

        private JToken Resolve(string operationType, GraphQLField field, long idUsuario)
        {
            var args = field.Arguments;
            switch (field.Name)
            {
                case "__typename": return operationType == "mutation" ? "Mutation" : "Query";
                case "login": return Select(Login(Text(args, "login"), Text(args, "senha")), field.Selection);
                case "alterarUsuario": return Select(AlterarUsuario((JObject)args["usuario"]), field.Selection);
                case "configuracaoUsuario": return Select(ConfiguracaoUsuario(Long(args, "idusuario")), field.Selection);
                case "configuracaobychave": return Select(Configuracao(Text(args, "chave")), field.Selection);
                case "dbid": return Select(NovoDbId(idUsuario), field.Selection);
                case "faixaid": return Select(NovaFaixa(), field.Selection);
                case "tableName": return Select(new JArray(Tabelas().Select(TabelaJson)), field.Selection);
                case "findStatusTabela": return Select(new JArray(Tabelas().Select(StatusJson)), field.Selection);
                case "consultaStatusTabela":
                    var tabela = Tabelas().FirstOrDefault(t => (long)t["idtable"] == Long(args, "idtable"));
                    return Select(tabela == null ? JValue.CreateNull() : StatusJson(tabela), field.Selection);
                case "logState": return Select(Sessao(Long(args, "sessionid")), field.Selection);
                case "iniciarSessao": return Select(IniciarSessao(args), field.Selection);
                case "finalizarSessaoWithData": return Select(FinalizarSessao((JObject)args["processData"]), field.Selection);
                case "confirmarGravacaoRegistro": return Select(Resultado(true, "Gravação confirmada."), field.Selection);
                case "confirmarRemocaoRegistro": return Select(ConfirmarRemocao((JObject)args["confirmData"]), field.Selection);
                case "deletedRecordFisica": return Select(Exclusoes("Fisica", Text(args, "tablename"), args), field.Selection);
                case "deletedRecordLogica": return Select(Exclusoes("Logica", Text(args, "tablename"), args), field.Selection);
                case "deletedRecordCompleteFisica": return Select(Exclusoes("Fisica", null, args), field.Selection);
                case "deletedRecordCompleteLogica": return Select(Exclusoes("Logica", null, args), field.Selection);
            }

            foreach (var prefix in new[] { "add", "update", "delete", "get", "find" })
            {
                if (!field.Name.StartsWith(prefix))
                    continue;
                var type = FindType(field.Name.Substring(prefix.Length));
                if (type == null)
                    continue;
                switch (prefix)
                {
                    case "add": return Select(Add(type, (JObject)args["entity"]), field.Selection);
                    case "update": return Select(Update(type, Long(args, "id"), (JObject)args["entity"]), field.Selection);
                    case "delete": return Select(Delete(type, Text(args, "synchronizationkey")), field.Selection);
                    case "get":
                        var record = store.Get(type.Name, Long(args, "id"));
                        return record == null ? JValue.CreateNull() : EntityJson(type, record, field.Selection);
                    case "find":
                        var from = SyncStore.ParseDate(Text(args, "from"));
                        var records = store.Find(type.Name, from, Long(args, "limit"), Long(args, "offset"));
                        return new JArray(records.Select(r => EntityJson(type, r, field.Selection)));
                }
            }

            throw new InvalidOperationException($"Campo {field.Name} desconhecido.");
        }

        // Login e usuários

        private JObject Login(string login, string senha)
        {
            var usuario = store.Query("select * from usuario where login = @login", ("@login", login)).FirstOrDefault();
            if (usuario == null || (string)usuario["senha"] != senha)
                return new JObject { ["success"] = false, ["message"] = "Usuário ou senha inválidos." };

            var token = Guid.NewGuid().ToString("N");
            store.Execute("insert into token (token, idusuario) values (@token, @id)", ("@token", token), ("@id", usuario["idusuario"]));
            return new JObject
            {
                ["success"] = true,
                ["message"] = "Login efetuado.",
                ["accesstoken"] = token,
                ["mudarsenhalogin"] = Convert.ToInt64(usuario["mudarsenhalogin"]) == 1
            };
        }

        private JObject AlterarUsuario(JObject usuario)
        {
            var id = usuario.Value<long?>("iduser") ?? 0;
            if (usuario.Value<bool?>("mudarsenhalogin") == true)
                store.Execute("update usuario set mudarsenhalogin = 0 where idusuario = @id", ("@id", id));
            if (usuario.Value<bool?>("mudarenviarbase") == true)
                store.Execute("update usuario set enviarbasedados = 0 where idusuario = @id", ("@id", id));
            return Resultado(store.Query("select 1 from usuario where idusuario = @id", ("@id", id)).Any(), null);
        }

        private JObject ConfiguracaoUsuario(long idUsuario)
        {
            var usuario = store.Query("select * from usuario where idusuario = @id", ("@id", idUsuario)).FirstOrDefault();
            if (usuario == null)
                return Resultado(false, "Usuário não encontrado.");
            var resultado = Resultado(true, null);
            resultado["enviarbasedados"] = Convert.ToInt64(usuario["enviarbasedados"]);
            resultado["validarbasedados"] = Convert.ToInt64(usuario["validarbasedados"]) == 1;
            return resultado;
        }

        private JToken Configuracao(string chave)
        {
            var row = store.Query("select * from configuracao where chave = @chave", ("@chave", chave)).FirstOrDefault();
            return row == null ? JValue.CreateNull() : JObject.FromObject(row);
        }

        // Controle da sessão

        public JObject NovoDbId(long idUsuario)
        {
            store.Execute("insert into dbid (idusuario, criado) values (@id, @at)", ("@id", idUsuario), ("@at", SyncStore.FormatDate(DateTime.Now)));
            return new JObject { ["iddatabase"] = (long)store.Scalar("select max(iddatabase) from dbid"), ["idusuario"] = idUsuario };
        }

        /// <summary>
        /// Consecutive ranges of 100000 ids, each given from its top down (the client issues ids
        /// from inicio down to fim, DralaTra), the first from 1100000 to 1000001.
        /// </summary>
        public JObject NovaFaixa()
        {
            var ultimo = (long?)store.Scalar("select max(inicio) from faixa") ?? 1000000;
            var inicio = ultimo + TamanhoFaixa;
            var fim = ultimo + 1;
            store.Execute("insert into faixa (inicio, fim) values (@inicio, @fim)", ("@inicio", inicio), ("@fim", fim));
            return new JObject { ["inicio"] = inicio, ["fim"] = fim };
        }

        private List<JObject> Tabelas()
        {
            return store.Query("select * from tabela order by idtable").Select(r => new JObject
            {
                ["idtable"] = (long)r["idtable"],
                ["tablename"] = ((string)r["tablename"]).ToUpperInvariant(),
                ["tipo"] = (string)r["tipo"]
            }).ToList();
        }

        private JObject TabelaJson(JObject tabela)
        {
            var ultimaExclusao = (string)store.Scalar("select max(deleted_at) from exclusao where tabela = @tabela", ("@tabela", ((string)tabela["tablename"]).ToLowerInvariant()));
            return new JObject
            {
                ["idtable"] = tabela["idtable"],
                ["tablename"] = tabela["tablename"],
                ["tamanholotetransferencia"] = 500,
                ["lastdeletetimestamp"] = ultimaExclusao,
                ["limitediasenviocampoimagem"] = null
            };
        }

        /// <summary>
        /// Every table is ready to be read while the session lasts (state Processing), with its
        /// row count and its logical deletions not yet confirmed.
        /// </summary>
        private JObject StatusJson(JObject tabela)
        {
            var tipo = (string)tabela["tipo"];
            var exclusoes = (long)store.Scalar("select count(*) from exclusao where tipo = @tipo and modo = 'Logica' and confirmada = 0", ("@tipo", tipo));
            return new JObject
            {
                ["idtable"] = tabela["idtable"],
                ["rowcount"] = store.Count(tipo),
                ["rowcountconfirmed"] = 0,
                ["rowcountdelete"] = exclusoes,
                ["rowcountdeleteconfirmed"] = 0,
                ["sequence"] = tabela["idtable"],
                ["state"] = "Processing"
            };
        }

        private JObject IniciarSessao(Dictionary<string, JToken> args)
        {
            store.Execute("insert into sessao (dbid, idusuario, hostinfo, tiposincronizacao, status, inicio) values (@dbid, @usuario, @host, @tipo, 'iniciado', @at)",
                ("@dbid", Long(args, "dbid")), ("@usuario", Long(args, "idusuario")), ("@host", args.TryGetValue("hostinfo", out var host) ? host.ToString(Formatting.None) : null),
                ("@tipo", Long(args, "tiposincronizacao")), ("@at", SyncStore.FormatDate(DateTime.Now)));
            var id = (long)store.Scalar("select max(id) from sessao");
            var resultado = Resultado(true, "Sessão iniciada.");
            resultado["id"] = id;
            return resultado;
        }

        private JObject FinalizarSessao(JObject processData)
        {
            var id = processData.Value<long>("sessionid");
            var status = processData.Value<string>("status") ?? "finalizado";
            var alterados = store.Execute("update sessao set status = @status, fim = @at where id = @id", ("@status", status), ("@at", SyncStore.FormatDate(DateTime.Now)), ("@id", id));
            var resultado = Resultado(alterados == 1, alterados == 1 ? "Sessão finalizada." : $"Sessão {id} não encontrada.");
            resultado["id"] = id;
            return resultado;
        }

        private JToken Sessao(long id)
        {
            var sessao = store.Query("select * from sessao where id = @id", ("@id", id)).FirstOrDefault();
            if (sessao == null)
                return JValue.CreateNull();
            return new JObject
            {
                ["iddclogstate"] = id,
                ["idsync"] = id,
                ["dbid"] = JToken.FromObject(sessao["dbid"] ?? 0L),
                ["idusuario"] = JToken.FromObject(sessao["idusuario"] ?? 0L),
                ["status"] = (string)sessao["status"],
                ["datainicio"] = (string)sessao["inicio"],
                ["datafim"] = (string)sessao["fim"],
                ["createdat"] = (string)sessao["inicio"],
                ["updatedat"] = (string)(sessao["fim"] ?? sessao["inicio"]),
                ["version"] = 1,
                ["synced"] = true
            };
        }

        private JObject ConfirmarRemocao(JObject confirmData)
        {
            foreach (var key in confirmData["keys"] ?? new JArray())
                store.Execute("update exclusao set confirmada = 1 where synchronization_key = @key", ("@key", key.ToString()));
            return Resultado(true, "Remoção confirmada.");
        }

        private JArray Exclusoes(string modo, string tabela, Dictionary<string, JToken> args)
        {
            var from = SyncStore.FormatDate(SyncStore.ParseDate(Text(args, "from")));
            var sql = "select * from exclusao where modo = @modo and deleted_at > @from" + (tabela == null ? "" : " and tabela = @tabela") + " order by deleted_at limit @limit offset @offset";
            var rows = store.Query(sql, ("@modo", modo), ("@from", from), ("@tabela", tabela?.ToLowerInvariant()), ("@limit", Long(args, "limit")), ("@offset", Long(args, "offset")));
            return new JArray(rows.Select(r => new JObject
            {
                ["deletedat"] = (string)r["deleted_at"],
                ["synchronizationkey"] = (string)r["synchronization_key"],
                ["tablename"] = (string)r["tabela"]
            }));
        }

        // Registros

        /// <summary>
        /// Stores a record sent by a client, and the dependents that came nested in it as records
        /// of their own.
        /// </summary>
        private JObject Add(Type type, JObject entity)
        {
            var key = EntityUtils.GetKeyProperty(type);
            var id = entity.Value<long?>(key.Name.ToLowerInvariant());
            if (id == null)
                return Resultado(false, $"{type.Name} sem {key.Name}.", type, null);

            var stored = store.Save(type.Name, EntityUtils.GetTableName(type), id.Value, SepararDependentes(type, entity));
            var resultado = Resultado(true, "Registro incluído.", type, id);
            resultado["synchronizationkey"] = stored.Dados["synchronizationkey"];
            resultado["version"] = stored.Dados["version"];
            return resultado;
        }

        private JObject Update(Type type, long id, JObject entity)
        {
            if (store.Get(type.Name, id) == null)
                return Resultado(false, $"{type.Name} {id} não encontrado.", type, id);
            var stored = store.Save(type.Name, EntityUtils.GetTableName(type), id, SepararDependentes(type, entity));
            var resultado = Resultado(true, "Registro alterado.", type, id);
            resultado["version"] = stored.Dados["version"];
            return resultado;
        }

        private JObject Delete(Type type, string synchronizationKey)
        {
            var record = store.GetByKey(type.Name, synchronizationKey);
            if (record == null)
                return Resultado(true, "Registro já removido.", type, null);
            store.Delete(record, "Fisica");
            return Resultado(true, "Registro removido.", type, record.Id);
        }

        private JObject SepararDependentes(Type type, JObject entity)
        {
            foreach (var property in TypeUtils.GetProperties(type).Where(EntityUtils.IsSyncDependent))
            {
                var name = property.Name.ToLowerInvariant();
                if (!(entity[name] is JArray children))
                    continue;
                entity.Remove(name);
                var childType = ReflectionUtils.GetCollectioElementType(property.PropertyType);
                foreach (JObject child in children.OfType<JObject>())
                    Add(childType, child);
            }
            return entity;
        }

        /// <summary>
        /// A record as the client asked for it: its fields, files as base64 and, for each
        /// dependent in the selection, the stored children that point to it.
        /// </summary>
        private JToken EntityJson(Type type, StoredRecord record, List<GraphQLField> selection)
        {
            var json = (JObject)record.Dados.DeepClone();

            foreach (var property in TypeUtils.GetByteArrayFields(type))
            {
                var conteudo = store.Scalar("select conteudo from arquivo where tabela = @tabela and idsync = @id and campo = @campo",
                    ("@tabela", record.Tabela), ("@id", record.Id.ToString()), ("@campo", property.Name.ToLowerInvariant())) as byte[];
                json[property.Name.ToLowerInvariant()] = conteudo == null ? JValue.CreateNull() : Convert.ToBase64String(conteudo);
            }

            foreach (var field in selection?.Where(f => f.Selection != null) ?? Enumerable.Empty<GraphQLField>())
            {
                var property = type.GetProperty(field.Name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (property == null || !EntityUtils.IsSyncDependent(property))
                    continue;
                var childType = ReflectionUtils.GetCollectioElementType(property.PropertyType);
                var foreignKey = EntityUtils.GetForeignKeyIdFieldNameOnCollectionProperty(type, property);
                var children = foreignKey == null ? new List<StoredRecord>() : store.Where(childType.Name, foreignKey.ToLowerInvariant(), record.Id);
                json[field.Name.ToLowerInvariant()] = new JArray(children.Select(c => EntityJson(childType, c, field.Selection)));
            }

            return Select(json, selection);
        }

        public void SalvarArquivo(string tabela, string idsync, string campo, byte[] conteudo)
        {
            var type = FindType(tabela);
            var nomeTabela = type == null ? tabela.ToLowerInvariant() : EntityUtils.GetTableName(type);
            store.Execute("insert or replace into arquivo (tabela, idsync, campo, conteudo) values (@tabela, @id, @campo, @conteudo)",
                ("@tabela", nomeTabela), ("@id", idsync), ("@campo", campo.ToLowerInvariant()), ("@conteudo", conteudo));
        }

        public byte[] LerArquivo(string tabela, string idsync, string campo)
        {
            var type = FindType(tabela);
            var nomeTabela = type == null ? tabela.ToLowerInvariant() : EntityUtils.GetTableName(type);
            return store.Scalar("select conteudo from arquivo where tabela = @tabela and idsync = @id and campo = @campo",
                ("@tabela", nomeTabela), ("@id", idsync), ("@campo", campo.ToLowerInvariant())) as byte[];
        }

        // Auxiliares

        private static JObject Resultado(bool success, string message, Type type = null, long? id = null)
        {
            var resultado = new JObject { ["success"] = success, ["message"] = message };
            if (type != null)
            {
                resultado["entityname"] = type.Name;
                resultado["id"] = id;
            }
            return resultado;
        }

        /// <summary>
        /// Keeps only the selected fields (by name, ignoring case), under their aliases; a field
        /// the server does not hold is left out, so the client keeps its default.
        /// </summary>
        public static JToken Select(JToken value, List<GraphQLField> selection)
        {
            if (selection == null || value == null || value.Type == JTokenType.Null)
                return value ?? JValue.CreateNull();
            if (value is JArray array)
                return new JArray(array.Select(item => Select(item, selection)));
            if (!(value is JObject obj))
                return value;

            var result = new JObject();
            foreach (var field in selection)
            {
                var token = obj.GetValue(field.Name, StringComparison.OrdinalIgnoreCase);
                if (token != null)
                    result[field.ResultName] = Select(token, field.Selection);
            }
            return result;
        }

        private static string Text(Dictionary<string, JToken> args, string name)
        {
            return args.TryGetValue(name, out var token) && token.Type != JTokenType.Null ? token.ToString() : null;
        }

        private static long Long(Dictionary<string, JToken> args, string name)
        {
            return args.TryGetValue(name, out var token) && token.Type != JTokenType.Null ? token.Value<long>() : 0;
        }
    }
}
