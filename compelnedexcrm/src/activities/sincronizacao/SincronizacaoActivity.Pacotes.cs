using System;
using System.Linq;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using com.pelnedex.crm.arquitetura.cm.geral;

namespace com.pelnedex.crm.activities.sincronizacao
{
    /// <summary>
    /// Packages of the first sync protocol as the receiving loop reads them and the socket's ping
    /// sends them: the size in 8 ASCII digits, then the bytes zipped (a DCPACKAGE document whose
    /// Command is the protocol's number).
    /// </summary>
    public partial class SincronizacaoActivity
    {
        /// <summary>Sends the bytes zipped with their size ahead; protocolo names the package in the log.</summary>
        private Task EnviaPacote(byte[] pacote, string protocolo)
        {
            return Task.Run(() =>
            {
                pacote = DCUtils.Zip(pacote, "sync", 9);
                var tamanho = Encoding.ASCII.GetBytes(pacote.Length.ToString("D8"));
                var dados = new byte[tamanho.Length + pacote.Length];
                tamanho.CopyTo(dados, 0);
                pacote.CopyTo(dados, tamanho.Length);
                var resultado = socket.Send(dados);
                if (resultado != SocketError.Success)
                    throw new IOException($"{protocolo}: {resultado}");
                bytesEnviados += dados.Length;
            });
        }

        /// <summary>
        /// Sends bytes that follow a package already announced (the database after
        /// DCTRANSFERDATABASE) in parts of TAMANHO_PACOTE; with comTamanho they go as a package of
        /// their own.
        /// </summary>
        private async Task EnviaPacote2(byte[] dados, bool comTamanho)
        {
            if (comTamanho)
            {
                await EnviaPacote(dados, nameof(EnviaPacote2));
                return;
            }
            await Task.Run(() =>
            {
                for (int inicio = 0; inicio < dados.Length; inicio += TAMANHO_PACOTE)
                {
                    var parte = new byte[Math.Min(TAMANHO_PACOTE, dados.Length - inicio)];
                    Array.Copy(dados, inicio, parte, 0, parte.Length);
                    var resultado = socket.Send(parte);
                    if (resultado != SocketError.Success)
                        throw new IOException($"{nameof(EnviaPacote2)}: {resultado}");
                    bytesEnviados += parte.Length;
                }
            });
        }

        /// <summary>
        /// Answers the server: a package of its own whose Command is the protocol's number and
        /// whose Object is the content (the nodes the loop passes may belong to an earlier package:
        /// after DCINITLOG its comNode is not the Command of its dcPackageNode); the document goes
        /// as the receiving loop's packages do (inner XML and a new line).
        /// </summary>
        private async Task EnviaResposta(XElement dcPackageNode, XElement comNode, XElement objNode, Encoding uni, DCProtocol protocolo, string conteudo)
        {
            var documento = new XElement("DOC", new XElement("DCPACKAGE",
                new XElement("Command", ((int)protocolo).ToString()),
                new XElement("Object", conteudo ?? string.Empty)));
            var xmlReader = documento.CreateReader();
            xmlReader.MoveToContent();
            await EnviaPacote(uni.GetBytes(xmlReader.ReadInnerXml() + "\n"), protocolo.ToString());
        }

        /// <summary>
        /// Runs one of the server's logs on the local database: a DCDATABASELOG document with the
        /// syncid, the statement (consulta) and its parameters, each with its Tipo. The statement
        /// is counted as an insert, update or delete; a failure is kept with its syncid for the
        /// answer to the server. Returns the log's syncid.
        /// </summary>
        private long executaLogAsync(string log)
        {
            XElement doc = XElement.Parse("<Log>" + log + "</Log>").Elements().First();
            long id = Convert.ToInt64(doc.Element("syncid").Value);
            string consulta = doc.Element("consulta").Value;
            object[] parametros = (doc.Element("parametros")?.Elements("param") ?? Enumerable.Empty<XElement>())
                .Select(p => DCSincronizacao.GetObjectValue(p.Value, (string)p.Attribute("Tipo")))
                .ToArray();
            try
            {
                DCConnectionSinc.GetConnectionSinc().Execute(consulta, parametros, false);
                string comando = consulta.TrimStart().ToUpperInvariant();
                if (comando.StartsWith("INSERT"))
                    insert++;
                else if (comando.StartsWith("UPDATE"))
                    update++;
                else if (comando.StartsWith("DELETE"))
                    delete++;
            }
            catch (Exception e)
            {
                DCSincronizacao.Instance.idErro.Add(id + "," + consulta);
                DCSincronizacao.Instance.campoErro.Add(e.Message);
            }
            return id;
        }
    }
}
