// Stand-in sync server, first protocol (1.0): the sync screen's socket exchange
// (SincronizacaoActivity.execute) on 127.0.0.1, from the same store as the GraphQL server.
// Packages both ways: the size in 8 ASCII digits, then a zip whose entry is a DCPACKAGE document
// (Command: the DCProtocol number, Object: its content); the client reads the server's text as
// ISO-8859-1 and writes its own as UTF-8.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using com.pelnedex.crm.arquitetura.cm.geral;

namespace SyncServer
{
    public class SocketSyncListener
    {
        /// <summary>Server logs a DCSENDLOG package carries.</summary>
        private const int LogsPorPacote = 200;

        /// <summary>The message of a refused login: the app's own text, which it translates from the key.</summary>
        public const string MensagemLoginInvalido = "{{TZ_MSG_LOGIN_SENHA_INVALIDA}}";

        private readonly SyncStore store;
        private readonly SyncResolver resolver;
        private readonly SocketLogs logs;
        private readonly int porta;
        private readonly int portaHttp;
        private TcpListener listener;
        private volatile bool parado;

        public SocketSyncListener(SyncStore store, SyncResolver resolver, int porta, int portaHttp)
        {
            this.store = store;
            this.resolver = resolver;
            this.porta = porta;
            this.portaHttp = portaHttp;
            logs = new SocketLogs(store, resolver);
            store.Execute("create table if not exists dispositivo (dbid integer primary key, idusuario integer, lastserverlog integer not null default 0, lastclientlog integer not null default 0, ultimasessao text)");
        }

        public void Start()
        {
            listener = new TcpListener(IPAddress.Loopback, porta);
            listener.Start();
            _ = Task.Run(Aceitar);
        }

        public void Stop()
        {
            parado = true;
            listener?.Stop();
        }

        private async Task Aceitar()
        {
            while (!parado)
            {
                TcpClient cliente;
                try
                {
                    cliente = await listener.AcceptTcpClientAsync();
                }
                catch (Exception) when (parado)
                {
                    return;
                }
                _ = Task.Run(() => Atender(cliente));
            }
        }

        /// <summary>
        /// One session: each of the client's packages gets the server's next one, until the
        /// session ends (DCBANKEND) or the login is refused (DCCLOSECONNECTIONTRDZ).
        /// </summary>
        private void Atender(TcpClient cliente)
        {
            using (cliente)
            using (var fluxo = cliente.GetStream())
            {
                var sessao = new Sessao(this, fluxo);
                try
                {
                    while (!sessao.Encerrada)
                    {
                        var pacote = LerPacote(fluxo);
                        if (pacote == null)
                            return;
                        // The socket's ping (Command 0 with PING) asks for no answer.
                        if (pacote.Element("PING") != null)
                            continue;
                        var resposta = sessao.Responder((DCProtocol)int.Parse(pacote.Element("Command").Value.Trim(), CultureInfo.InvariantCulture), pacote);
                        EnviarPacote(fluxo, resposta);
                    }
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine("Sincronização 1.0 interrompida: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// A package of the client: the last DCPACKAGE of the document (the first package of a
        /// second try on the same screen still carries the previous session's last one).
        /// </summary>
        private static XElement LerPacote(Stream fluxo)
        {
            var cabecalho = new byte[8];
            if (!Ler(fluxo, cabecalho))
                return null;
            var tamanho = int.Parse(Encoding.ASCII.GetString(cabecalho), CultureInfo.InvariantCulture);
            var conteudo = new byte[tamanho];
            if (!Ler(fluxo, conteudo))
                return null;
            string texto;
            using (var zip = new ZipArchive(new MemoryStream(conteudo), ZipArchiveMode.Read))
            using (var leitor = new StreamReader(zip.Entries[0].Open(), Encoding.UTF8))
                texto = leitor.ReadToEnd();
            return XElement.Parse("<DOC>" + texto + "</DOC>").Elements("DCPACKAGE").Last();
        }

        private static bool Ler(Stream fluxo, byte[] destino)
        {
            int lidos = 0;
            while (lidos < destino.Length)
            {
                var n = fluxo.Read(destino, lidos, destino.Length - lidos);
                if (n == 0)
                    return false;
                lidos += n;
            }
            return true;
        }

        private static void EnviarPacote(Stream fluxo, XElement pacote)
        {
            // Characters ISO-8859-1 lacks go as character references.
            var texto = new StringBuilder();
            foreach (var c in pacote.ToString(SaveOptions.DisableFormatting))
                texto.Append(c > '\u00FF' ? $"&#x{(int)c:X};" : c.ToString());
            byte[] zipado;
            using (var memoria = new MemoryStream())
            {
                using (var zip = new ZipArchive(memoria, ZipArchiveMode.Create, true))
                using (var entrada = zip.CreateEntry("sync").Open())
                {
                    var bytes = Encoding.Latin1.GetBytes(texto.ToString());
                    entrada.Write(bytes, 0, bytes.Length);
                }
                zipado = memoria.ToArray();
            }
            var cabecalho = Encoding.ASCII.GetBytes(zipado.Length.ToString("D8", CultureInfo.InvariantCulture));
            fluxo.Write(cabecalho, 0, cabecalho.Length);
            fluxo.Write(zipado, 0, zipado.Length);
            fluxo.Flush();
        }

        private static XElement Pacote(DCProtocol comando, object conteudo = null)
        {
            return new XElement("DCPACKAGE", new XElement("Command", ((int)comando).ToString(CultureInfo.InvariantCulture)), new XElement("Object", conteudo ?? string.Empty));
        }

        /// <summary>
        /// The server's side of one session, answering each package of the client
        /// (SincronizacaoActivity.execute) with the next step:
        /// DCVERIFY (user, password, DBID -1 for a new base, NEXT) → DCUSERINFO "dbid#idusuario"
        /// for a new base → (DCOK) DCRESPONSEDBSTATE with a new id range when NEXT asks for one →
        /// (DCGETDBSTATELOG) DCRESPONSEDBSTATELOG with the session's id → (DCLOGOPENED) the
        /// server's logs in DCSENDLOG packages, each acknowledged by DCSENDINGLOG, then
        /// DCLOGRECEIVED → (DCVERIFYLOG) DCSENDCLIENTLOG with the last device log the server has →
        /// (DCSERVERREQUEST) DCINITLOG → the device's logs in DCSENDLOG packages, each applied and
        /// answered by DCSENDINGLOG → (DCLOGRECEIVED) DCVERIFYLOG, so the device drops the logs
        /// sent → (DCSENDCLIENTLOG) DCEXECUTELOG → (DCEXECUTEBANK) DCEXECUTEBANK →
        /// (DCCLIENTREQUEST) DCGETDBSTATELOGEND → (DCRESPONSEDBSTATEEND) DCEXECUTEAPP, 1 when the
        /// user is to send the database (DCTRANSFERDATABASE, answered by DCBANKEND) → (DCCLOSESOCKET)
        /// DCBANKEND, the end. A refused login is answered by DCCLOSECONNECTIONTRDZ.
        /// </summary>
        private class Sessao
        {
            private readonly SocketSyncListener servidor;
            private readonly Stream fluxo;
            private string login;
            private string senha;
            private long idUsuario;
            private long dbid;
            private long idSessao;
            private bool novaBase;
            private bool pedeFaixa;
            private List<LogSincronizacao> logsServidor;
            private int enviados;
            private long primeiroLog;

            public bool Encerrada { get; private set; }

            public Sessao(SocketSyncListener servidor, Stream fluxo)
            {
                this.servidor = servidor;
                this.fluxo = fluxo;
            }

            private SyncStore Store => servidor.store;

            public XElement Responder(DCProtocol comando, XElement pacote)
            {
                var objeto = pacote.Element("Object");
                switch (comando)
                {
                    case DCProtocol.START_SESSION:
                        return Verificar(objeto);
                    case DCProtocol.DCOK:
                        return EstadoDaBase();
                    case DCProtocol.DCGETDBSTATELOG:
                        return Pacote(DCProtocol.DCRESPONSEDBSTATELOG, idSessao);
                    case DCProtocol.DCLOGOPENED:
                        PreparaLogsDoServidor();
                        return ProximosLogs();
                    case DCProtocol.DCSENDINGLOG:
                        if (long.TryParse(objeto?.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var executado) && executado > 0)
                            Store.Execute("update dispositivo set lastserverlog = @log where dbid = @dbid", ("@log", executado), ("@dbid", dbid));
                        return enviados < logsServidor.Count ? ProximosLogs() : Pacote(DCProtocol.DCLOGRECEIVED);
                    case DCProtocol.DCVERIFYLOG:
                        return Pacote(DCProtocol.DCSENDCLIENTLOG, Dispositivo("lastclientlog"));
                    case DCProtocol.DCSERVERREQUEST:
                        return Pacote(DCProtocol.DCINITLOG);
                    case DCProtocol.DCSENDLOG:
                        AplicaLogsDoCliente(objeto);
                        return Pacote(DCProtocol.DCSENDINGLOG);
                    case DCProtocol.DCLOGRECEIVED:
                        if (long.TryParse(objeto?.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var ultimo) && ultimo > Dispositivo("lastclientlog"))
                            Store.Execute("update dispositivo set lastclientlog = @log where dbid = @dbid", ("@log", ultimo), ("@dbid", dbid));
                        return Pacote(DCProtocol.DCVERIFYLOG);
                    case DCProtocol.DCSENDCLIENTLOG:
                        return Pacote(DCProtocol.DCEXECUTELOG);
                    case DCProtocol.DCEXECUTEBANK:
                        return Pacote(DCProtocol.DCEXECUTEBANK);
                    case DCProtocol.DCCLIENTREQUEST:
                        return Pacote(DCProtocol.DCGETDBSTATELOGEND);
                    case DCProtocol.DCRESPONSEDBSTATEEND:
                        var enviarBase = Convert.ToInt64(Store.Scalar("select enviarbasedados from usuario where idusuario = @id", ("@id", idUsuario)) ?? 0L) == 1;
                        return Pacote(DCProtocol.DCEXECUTEAPP, enviarBase ? 1 : 0);
                    case DCProtocol.DCTRANSFERDATABASE:
                        RecebeBanco(objeto);
                        return Pacote(DCProtocol.DCBANKEND);
                    case DCProtocol.DCCLOSESOCKET:
                        var agora = SyncStore.FormatDate(DateTime.Now);
                        Store.Execute("update sessao set status = 'finalizado', fim = @at where id = @id", ("@at", agora), ("@id", idSessao));
                        Store.Execute("update dispositivo set ultimasessao = @at where dbid = @dbid", ("@at", agora), ("@dbid", dbid));
                        Encerrada = true;
                        return Pacote(DCProtocol.DCBANKEND);
                    default:
                        Encerrada = true;
                        return Pacote(DCProtocol.DCCLOSECONNECTIONTRDZ, $"Comando {(int)comando} inesperado.");
                }
            }

            /// <summary>
            /// The login: the user's password comes as the app keeps it (Criptografia: its UTF-8
            /// bytes in base 64). A new base (DBID -1) gets a new DBID; the session is opened.
            /// </summary>
            private XElement Verificar(XElement objeto)
            {
                login = objeto?.Element("Login")?.Value;
                senha = objeto?.Element("Password")?.Value;
                var usuario = Store.Query("select * from usuario where login = @login", ("@login", login ?? string.Empty)).FirstOrDefault();
                if (usuario == null || Decodifica(senha) != (string)usuario["senha"])
                {
                    Encerrada = true;
                    return Pacote(DCProtocol.DCCLOSECONNECTIONTRDZ, MensagemLoginInvalido);
                }

                idUsuario = (long)usuario["idusuario"];
                novaBase = objeto.Element("DBID")?.Value.Trim() == "-1";
                pedeFaixa = string.Equals(objeto.Element("NEXT")?.Value.Trim(), "true", StringComparison.OrdinalIgnoreCase);
                dbid = novaBase ? (long)servidor.resolver.NovoDbId(idUsuario)["iddatabase"] : long.Parse(objeto.Element("DBID").Value.Trim(), CultureInfo.InvariantCulture);
                Store.Execute("insert or ignore into dispositivo (dbid, idusuario) values (@dbid, @id)", ("@dbid", dbid), ("@id", idUsuario));

                Store.Execute("insert into sessao (dbid, idusuario, hostinfo, status, inicio) values (@dbid, @usuario, @host, 'iniciado', @at)",
                    ("@dbid", dbid), ("@usuario", idUsuario), ("@host", objeto.ToString(SaveOptions.DisableFormatting)), ("@at", SyncStore.FormatDate(DateTime.Now)));
                idSessao = (long)Store.Scalar("select max(id) from sessao");

                return novaBase ? Pacote(DCProtocol.DCUSERINFO, dbid + "#" + idUsuario) : EstadoDaBase();
            }

            private static string Decodifica(string senha)
            {
                try
                {
                    return new UTF8Encoding(false, true).GetString(Convert.FromBase64String(senha ?? string.Empty));
                }
                catch (Exception ex) when (ex is FormatException || ex is ArgumentException)
                {
                    return null;
                }
            }

            private XElement EstadoDaBase()
            {
                if (!pedeFaixa)
                    return Pacote(DCProtocol.DCRESPONSEDBSTATELOG, idSessao);
                var faixa = servidor.resolver.NovaFaixa();
                return Pacote(DCProtocol.DCRESPONSEDBSTATE, new object[] { new XElement("Inicio", (long)faixa["inicio"]), new XElement("Fim", (long)faixa["fim"]) });
            }

            private long Dispositivo(string coluna)
            {
                return Convert.ToInt64(Store.Scalar($"select {coluna} from dispositivo where dbid = @dbid", ("@dbid", dbid)) ?? 0L);
            }

            /// <summary>
            /// What the device receives: a whole new base, or what changed after its last session;
            /// numbered after the last server log it ran.
            /// </summary>
            private void PreparaLogsDoServidor()
            {
                if (novaBase)
                    logsServidor = servidor.logs.BaseNova(idUsuario, senha);
                else
                {
                    var ultima = (string)Store.Scalar("select ultimasessao from dispositivo where dbid = @dbid", ("@dbid", dbid));
                    logsServidor = servidor.logs.Alteracoes(ultima == null ? DateTime.MinValue : SyncStore.ParseDate(ultima));
                }
                primeiroLog = Dispositivo("lastserverlog") + 1;
                enviados = 0;
            }

            /// <summary>The next DCSENDLOG package of the server's logs (with none left, only the last log's id).</summary>
            private XElement ProximosLogs()
            {
                var lote = logsServidor.Skip(enviados).Take(LogsPorPacote).ToList();
                var objeto = new XElement("Object");
                if (lote.Count == 0)
                    objeto.Value = (primeiroLog - 1).ToString(CultureInfo.InvariantCulture);
                foreach (var log in lote)
                {
                    var syncid = primeiroLog + enviados++;
                    objeto.Add(new XElement("Log", new XElement("DCDATABASELOG",
                        new XElement("syncid", syncid),
                        new XElement("consulta", log.Consulta),
                        new XElement("parametros", log.Parametros.Select(p => new XElement("param", new XAttribute("Tipo", p.Tipo), p.Valor))))));
                }
                return new XElement("DCPACKAGE",
                    new XElement("Command", ((int)DCProtocol.DCSENDLOG).ToString(CultureInfo.InvariantCulture)),
                    new XElement("Recebido", enviados),
                    new XElement("Total", logsServidor.Count),
                    objeto);
            }

            /// <summary>The device's logs of a DCSENDLOG package, those the server has not had yet, on the store.</summary>
            private void AplicaLogsDoCliente(XElement objeto)
            {
                var ultimo = Dispositivo("lastclientlog");
                foreach (var log in objeto?.Elements("Log").Select(l => l.Elements().First()) ?? Enumerable.Empty<XElement>())
                {
                    var syncid = long.Parse(log.Element("syncid").Value.Trim(), CultureInfo.InvariantCulture);
                    if (syncid <= ultimo)
                        continue;
                    var parametros = (log.Element("parametros")?.Elements("param") ?? Enumerable.Empty<XElement>())
                        .Select(p => ((string)p.Attribute("Tipo"), p.Value)).ToList();
                    var erro = servidor.logs.AplicarLogCliente(log.Element("consulta").Value, parametros);
                    if (erro != null)
                        Console.Error.WriteLine($"Log {syncid} do dispositivo {dbid} não aplicado: {erro}");
                }
            }

            /// <summary>
            /// The device's database after DCTRANSFERDATABASE: DataBaseSize bytes that follow the
            /// package as they are; kept beside the new protocol's uploads.
            /// </summary>
            private void RecebeBanco(XElement objeto)
            {
                var tamanho = int.Parse(objeto.Element("DataBaseSize").Value.Trim(), CultureInfo.InvariantCulture);
                var banco = new byte[tamanho];
                if (!Ler(fluxo, banco))
                    throw new IOException("Base de dados incompleta.");
                var zipado = tamanho > 4 && banco[0] == (byte)'P' && banco[1] == (byte)'K';
                Store.Execute("insert into envio (nome, conteudo, recebido) values (@nome, @conteudo, @at)",
                    ("@nome", login + (zipado ? ".zip" : ".db")), ("@conteudo", banco), ("@at", SyncStore.FormatDate(DateTime.Now)));
                Store.Execute("update usuario set enviarbasedados = 0 where idusuario = @id", ("@id", idUsuario));
            }
        }
    }
}
