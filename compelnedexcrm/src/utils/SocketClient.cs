/*
 * Blocking TCP client built on SocketAsyncEventArgs. Connect, Send and Receive each start an
 * asynchronous operation and then wait on a static ManualResetEvent that the completion handler
 * sets, so callers see synchronous calls. Connect must run first, because Send and Receive use the
 * socket it creates. Ping wraps a command in an XML envelope, and EnviaPacoteInterno sends it
 * compressed after an eight-digit length header, retrying each part. The wait handle is static, so
 * all instances share it.
 */
using Android.Graphics;
using com.pelnedex.crm.arquitetura.cm.geral;
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace com.pelnedex.crm.utils
{
    public class SocketClient
    {
        /// <summary>
        /// The empty default delegates let these events be raised without null checks.
        /// </summary>
        public event EventHandler<SocketAsyncEventArgs> SocketConnect = delegate{ };
        public event EventHandler<SocketAsyncEventArgs> SocketReceive = delegate{ };
        public event EventHandler<SocketAsyncEventArgs> SocketReceive2 = delegate{ };
        /// <summary>
        /// One handle serves every operation of every instance. Each call Resets it, then waits for
        /// its own completion handler to Set it.
        /// </summary>
        static ManualResetEvent _clientDone = new ManualResetEvent(false);
        const int TIMEOUT_54SEGUNDOS = 54000;//54000
        const int TIMEOUT_1MINUTO = 60000;
        /// <summary>
        /// MAXIMO_TENTATIVAS caps consecutive reads that returned data and the
        /// InvalidOperationException retries in Receive. MAXIMO_TENTATIVAS_ZERADAS caps consecutive
        /// empty reads and the retries in EnviaPacoteInterno.
        /// </summary>
        const int MAXIMO_TENTATIVAS = 1200;
        const int MAXIMO_TENTATIVAS_ZERADAS = 10;

        private Socket _socket;

        /// <summary>
        /// tipo "IP" means hostName is a literal address, and any other value means it is resolved
        /// by DNS. Returns the SocketError name of the completion, such as "Success", or an
        /// exception message. An empty string means the 54-second wait ran out before completion.
        /// </summary>
        public string Connect(string hostName, int portNumber, string tipo)
        {
            string retorno = "";
            try
            {
                DnsEndPoint hostEntry = null;
                IPEndPoint endPoint = null;
                IPHostEntry enderecoDNS = null;
                if (!tipo.Equals("IP"))
                {
                    try
                    {
                        enderecoDNS = Dns.GetHostEntry(hostName);
                    }
                    catch
                    {
                        // Fallback resolver, used when GetHostEntry throws.
                        enderecoDNS = Dns.Resolve(hostName);
                    }

                    // The endpoint carries the resolved host name rather than an address, so
                    // ConnectAsync resolves it again.
                    hostEntry = new DnsEndPoint(enderecoDNS.HostName, portNumber);
                }
                else
                {
                    endPoint = new IPEndPoint(IPAddress.Parse(hostName), portNumber);
                }


                _socket = new Socket(AddressFamily.InterNetworkV6, SocketType.Stream, ProtocolType.Tcp);
                // Android's socket takes IPv4 addresses too; .NET opens an IPv6 socket as IPv6-only.
                _socket.DualMode = true;

                SocketAsyncEventArgs SAEA = new SocketAsyncEventArgs();
                if (!tipo.Equals("IP"))
                {
                    SAEA.RemoteEndPoint = hostEntry;
                }
                else
                {
                    SAEA.RemoteEndPoint = endPoint;
                }



                // Records the result, raises SocketConnect and releases the waiting caller.
                EventHandler<SocketAsyncEventArgs> concluido = (s, e) =>
                {
                    retorno = e.SocketError.ToString();
                    SocketConnect(this, e);
                    _clientDone.Set();
                };
                SAEA.Completed += concluido;

                _clientDone.Reset();
                // .NET completes an operation at once when it can, without raising Completed
                // (Android's socket always raised it): the handler then runs here.
                if (!_socket.ConnectAsync(SAEA))
                    concluido(this, SAEA);
                // The timeout does not cancel the connect. If it runs out, the method returns ""
                // while the connect may still finish later and raise SocketConnect.
                _clientDone.WaitOne(TIMEOUT_54SEGUNDOS);
                return retorno;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// lock(data) locks on the caller's array, so it serializes only sends of that same array.
        /// Returns NotInitialized before Connect, InProgress if the 54-second wait runs out, and
        /// SocketError.SocketError on any exception.
        /// </summary>
        public SocketError Send(byte[] data)
        {
            lock (data)
            {
                try
                {
                    #region validacao de dados
                    if (_socket == null)
                    {
                        return SocketError.NotInitialized;
                    }
                    #endregion

                    SocketError retorno = SocketError.InProgress;

                    var SAEA = new SocketAsyncEventArgs
                    {
                        RemoteEndPoint = _socket.RemoteEndPoint,
                        UserToken = null
                    };

                    EventHandler<SocketAsyncEventArgs> concluido = (s, e) =>
                    {
                        retorno = e.SocketError;
                        _clientDone.Set();
                    };
                    SAEA.Completed += concluido;

                    // The whole array goes in one operation; BytesTransferred of the completion is
                    // not checked.
                    SAEA.SetBuffer(data, 0, data.Length);
                    _clientDone.Reset();
                    if (!_socket.SendAsync(SAEA))
                        concluido(this, SAEA);
                    _clientDone.WaitOne(TIMEOUT_54SEGUNDOS);

                    return retorno;
                }
                catch (Exception e)
                {
                    return SocketError.SocketError;
                }
            }
        }

        /// <summary>
        /// Reads until len bytes have arrived or a retry limit is reached, returning a len-byte
        /// array whose unfilled tail stays zero. size must be at least len, since each read uses
        /// the first len bytes of a size-byte buffer. The ref outputs report total bytes, data
        /// reads since the last empty read, and consecutive empty reads, so the caller can tell a
        /// full message from a stall.
        /// </summary>
        public byte[] Receive(int size, int len, ref int nroBytesTransferidosOut, ref int nroTentativasOut, ref int nroTentativasZeradasOut)
        {
            byte[] retorno = new byte[len];
            lock (retorno)
            {
                int nroBytesTransferidos = 0;
                int nroBytesTransferidosAuxiliar = 0;
                nroBytesTransferidosOut = 0;
                nroTentativasOut = 0;
                nroTentativasZeradasOut = 0;
                if (_socket != null)
                {
                    var SAEA = new SocketAsyncEventArgs
                    {
                        RemoteEndPoint = _socket.RemoteEndPoint
                    };

                    SAEA.SetBuffer(new byte[size], 0, len);

                    EventHandler<SocketAsyncEventArgs> concluido = (s, e) =>
                    {
                        // Only successful completions add bytes. Each read lands at the start of
                        // the SAEA buffer and is copied into retorno at the running offset.
                        if (e.SocketError == SocketError.Success)
                        {
                            nroBytesTransferidosAuxiliar = e.BytesTransferred;

                            if (nroBytesTransferidosAuxiliar > 0)
                            {
                                Array.Copy(e.Buffer, 0, retorno, nroBytesTransferidos, e.BytesTransferred);
                            }
                            nroBytesTransferidos += e.BytesTransferred;
                        }
                        _clientDone.Set();
                    };
                    SAEA.Completed += concluido;

                    // Example with len 100: reading goes on while fewer than 100 bytes have
                    // arrived and either there has been no empty read and fewer than 1200 data
                    // reads, or there have been 1 to 9 consecutive empty reads.
                    bool executar = nroBytesTransferidos < len && ((nroTentativasZeradasOut == 0 && nroTentativasOut < MAXIMO_TENTATIVAS) || (nroTentativasZeradasOut > 0 && nroTentativasZeradasOut < MAXIMO_TENTATIVAS_ZERADAS));


                    #region loop de recebimento de pacote de dados
                    //finaliza a leitura dos dados caso nao tenha lido tudo e naum tenha atingido o tempo limite da tentativa de leitura
                    bool executado = false;
                    int tentativasErro = 0;
                    while (executar)
                    {
                        do
                        {
                            try
                            {
                                _clientDone.Reset();

                                // A synchronous completion raises no Completed event, so the
                                // handler runs inline here, as in Connect.
                                if (!_socket.ReceiveAsync(SAEA))
                                    concluido(this, SAEA);

                                // Unlike in Connect and Send, this wait has no timeout.
                                _clientDone.WaitOne();
                                executado = true;
                            }
                            catch (System.InvalidOperationException ioEx)
                            {
                                tentativasErro++;
                                if (tentativasErro < MAXIMO_TENTATIVAS)
                                {
                                    System.Threading.Thread.Sleep(500);
                                    executado = false;
                                }
                                else
                                {
                                    executado = true;
                                    throw new System.InvalidOperationException(ioEx.Message);
                                }
                            }
                        } while (!executado);

                        nroTentativasOut++;
                        nroBytesTransferidosOut = nroBytesTransferidos;

                        // An empty read resets the data-read count, adds one to the empty count
                        // and pauses 100 ms, so ten empty reads in a row end the loop. Any data
                        // resets the empty count.
                        if (nroBytesTransferidosAuxiliar == 0)
                        {
                            nroTentativasOut = 0;
                            nroTentativasZeradasOut++;
                            System.Threading.Thread.Sleep(100);
                        }
                        else
                        {
                            nroTentativasZeradasOut = 0;
                        }

                        executar = nroBytesTransferidos < len && ((nroTentativasZeradasOut == 0 && nroTentativasOut < MAXIMO_TENTATIVAS) || (nroTentativasZeradasOut > 0 && nroTentativasZeradasOut < MAXIMO_TENTATIVAS_ZERADAS));
                    }

                    #endregion
                }
            }

            return retorno;
        }

        public void Ping(string msg)
        {
            // Builds <DOC><DCPACKAGE><Command>n</Command><PING>msg</PING></DCPACKAGE></DOC>, where
            // n is the PING command code as an integer.
            XElement xml = new XElement("DOC");
            XElement DCPACKAGE = new XElement("DCPACKAGE");
            DCPACKAGE.Add(new XElement("Command", ((int)CRM.Integracao.GeradorComandos.GeradorComandos.Comando.PING).ToString()));
            DCPACKAGE.Add(new XElement("PING", msg));
            xml.Add(DCPACKAGE);

            EnviaPacoteInterno(xml.GetBytes(new UTF8Encoding()));
        }

        private void EnviaPacoteInterno(byte[] pacote)
        {
            #region enviando o pacote xml
            byte[] data = DCUtils.Zip(pacote, "sync", 9);

            // The header is the compressed size in eight digits, e.g. 1234 bytes gives "00001234".
            // PadLeft never truncates, so a size above 99,999,999 would give more digits.
            string stQtdeBytes = data.Length.ToString().PadLeft(8, '0');

            SocketError enviar = Send(Encoding.UTF8.GetBytes(stQtdeBytes));
            int maxTentativas = MAXIMO_TENTATIVAS_ZERADAS;
            int nroTentativas = 0;
            // Retries up to ten times, 100 ms apart, after the first attempt. Once ten retries
            // have been used, the method returns without sending the body.
            while (!SocketError.Success.Equals(enviar) && nroTentativas < maxTentativas)
            {
                Thread.Sleep(100);
                enviar = Send(Encoding.UTF8.GetBytes(stQtdeBytes));
                nroTentativas++;
            }

            if (nroTentativas >= maxTentativas)
            {
                return;
            }

            // The body is retried the same way, and no result is returned either way.
            enviar = Send(data);
            nroTentativas = 0;
            while (!SocketError.Success.Equals(enviar) && nroTentativas < maxTentativas)
            {
                Thread.Sleep(100);
                enviar = Send(data);
                nroTentativas++;
            }
            #endregion
        }

        /// <summary>
        /// Close leaves _socket set, so a later Send does not return NotInitialized. It fails on
        /// the closed socket and returns SocketError.SocketError.
        /// </summary>
        public void Close()
        {
            if (_socket != null)
            {
                _socket.Close();
            }
        }
    }
}
