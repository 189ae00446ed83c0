/*
 * Runs the client side of a synchronization session as a message loop over a socket. It opens the
 * session with a package that describes the device and user, then reads one length-prefixed,
 * compressed XML frame after another, takes its Command number and answers according to the
 * protocol step that number names. The branches share state held in fields of the partial
 * activity: the current outgoing package nodes, the client log XML with its insert/update/delete
 * counters, the log id pair (lastClientC, syncID) and the pending list of database logs. So a
 * later command depends on what earlier commands stored. Progress is saved through
 * SincronizacaoDAO along the way, and messages for the user go through AtualizaProcessamento.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Maps;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text;
using System.Xml.Linq;

using CRM.DAO;
using com.pelnedex.crm.adapters.pedido;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.produto;
using com.pelnedex.crm.domain.dcdatachanged;
using com.pelnedex.crm.domain.item;
using com.pelnedex.crm.services.alarm;
using com.pelnedex.crm.utils;



namespace com.pelnedex.crm.activities.sincronizacao {

    public partial class SincronizacaoActivity : CRMActivity, IOnMapReadyCallback  {


        /// <summary>
        /// Runs one whole session. The method is async void, so callers cannot await it and see its
        /// outcome only through fields such as finalizado and sincOK and through the progress list.
        /// An exception thrown before the try block below, for example by initContext, is not
        /// handled inside this method.
        /// </summary>
        public async void execute()
        {
            // Reports the session start as an analytics event carrying the new-base flag and the
            // user, host and port typed on screen.
            var EVENTO = "ACESSOS";
            var propriedades = new Dictionary<string, string>();
            propriedades.Add("NOVABASE", _novaBase.ToString());
            propriedades.Add("USUARIOSINC", ovTXT_Usuario.Text);
            propriedades.Add("ENDIP", ovTXT_Host.Text);
            propriedades.Add("Porta", ovTXT_Porta.Text);

            DCUtils.MobileCenterTrack(EVENTO, null, propriedades);

            // The counters for this session start at zero. The log-state branches below read and
            // write them, and they are saved with the client log.
            finalizado = false;
            iniciouSinc = true;
            insert = 0;
            delete = 0;
            update = 0;
            comandoDDL = 0;

            // The first package is appended to whatever xmlDoc already holds and carries Command
            // 0. Every frame received later replaces xmlDoc with a fresh DOC root.
            XElement dcPackageNode = new XElement("DCPACKAGE");
            xmlDoc.Add(dcPackageNode);

            XElement comNode = new XElement("Command", 0.ToString());
            dcPackageNode.Add(comNode);

            XElement objNode = new XElement("Object");

            // The last saved log-state id goes to the server as pocketSync, or 0 when none exists.
            // The app version name, platform, time zone display name and the MAC address of each
            // active adapter go with it.
            var idSync = SincronizacaoDAO.findLastIdDCLogState() ?? 0;
            var currentVersion = Start.currentActivity.PackageManager.GetPackageInfo(Start.currentActivity.PackageName, PackageInfoFlags.MetaData).VersionName;
            var plataforma = "ANDROID";
            var timeZoneInfo = TimeZoneInfo.Local.DisplayName;
            List<NetworkInterface> all = DroidUtils.GetAdaptadoresDeRedeAtivos();

            Dictionary<string, string> MacAdresses = new Dictionary<string, string>();

            // Each key joins the adapter type and name, e.g. ADAPTER_Wireless80211_wlan0. Adapters
            // without a physical address are skipped. Dictionary.Add throws if two adapters
            // produce the same key.
            foreach (NetworkInterface n in all)
            {
                var macAdress = DroidUtils.PhysicalAddressToString(n.GetPhysicalAddress(), ':');

                if (!string.IsNullOrEmpty(macAdress))
                {
                    MacAdresses.Add(String.Format("ADAPTER_{0}_{1}", n.NetworkInterfaceType, n.Name), macAdress);
                }
                
            }

            // initContext fills objNode with the login, password and the values gathered above and
            // returns a node. The returned node is the one added to the package further down.
            objNode = await DCSincronizacao.Instance.initContext(objNode, login, senha,
                                                                 versaoCRM: currentVersion, 
                                                                 tipoDispositivo: plataforma, 
                                                                 timezone: timeZoneInfo,
                                                                 pocketSync: idSync,
                                                                 MacAdresses);

            // Only when the session sends neither data nor logs are the cached classes the seller
            // may sell and the static list view of the product multi-selection adapter set to
            // null. The null check on Instance skips this when no repository exists.
            if (!DCSincronizacao.Instance.enviarDados && !DCSincronizacao.Instance.enviarLogs)
            {
                if (ProdutoRepository.Instance != null)
                {
                    ProdutoRepository.Instance.CLASSES_QUE_O_VENDEDOR_PODE_VENDER = null;
                    ItemConsultaProdutoMultiSelecaoAdapter.listView = null;

                }
            }

            AtualizaProcessamento((ItemSinc)null);

            dcPackageNode.Add(objNode);

            // The client log starts as DOC/DCLOGSTATE with INSERT, UPDATE and DELETE at 0.
            // DCRESPONSEDBSTATELOG may replace it with the stored log of the same server session,
            // and it is saved with each log-state update.
            xmlLog = new XElement("DOC");
            dcLogStateNode = new XElement("DCLOGSTATE");
            dcLogStateNode.Add(new XElement("INSERT", "0"));
            dcLogStateNode.Add(new XElement("UPDATE", "0"));
            dcLogStateNode.Add(new XElement("DELETE", "0"));
            xmlLog.Add(dcLogStateNode);

            // Nothing in this method sets alive to false. Inside this method the loop therefore
            // ends only through a break, a return or an exception.
            alive = true;
            StringBuilder strb = new StringBuilder();

            // Agenda alarms are removed for the length of the session, and the finally block puts
            // them back.
            IntentAlarms.ExcluirAlarmesAgenda(Android.App.Application.Context);
            // command keeps the last received Command number so the outer catch can report which
            // step failed.
            int command = 0;
            try
            {
                // Outgoing XML is encoded as UTF-8. The 8-byte size header and the unzipped
                // incoming frames are read as ISO-8859-1.
                System.Text.UTF8Encoding uni = new UTF8Encoding();
                System.Text.Encoding uniRead = System.Text.Encoding.GetEncoding("iso-8859-1");

                // The opening package is sent as DCVERIFY. From here on the server drives the
                // session, and each switch branch below answers one server command.
                await EnviaPacote(xmlDoc.GetBytes(uni), DCProtocol.DCVERIFY.ToString());
                
                while (alive)
                {
                    long inicioLoop = Contexto.Instance.DataHoraAtual.Ticks;

                    int socketBufferSize = 0;
                    int errorCode = 0;
                    int tentativas = 0;
                    // Each frame starts with an 8-byte header that holds the body size as decimal
                    // text, e.g. "00000512" gives 512. The receive call fills tentativas,
                    // errorCode and socketBufferSize, and these appear in the error messages.
                    byte[] buffer = socket.Receive(8, 8, ref socketBufferSize, ref tentativas, ref errorCode);

                    string sizeRec = uniRead.GetString(buffer, 0, 8);
                    int size = 0;
                    try
                    {
                        size = Convert.ToInt32(sizeRec);

                        // The received byte count includes the 8 header bytes, so a 512-byte body
                        // adds 520. This running total is stored with the log state.
                        bytesRecebidos += size + 8;
                        socketBufferSize = tentativas = 0;
                        // The body is read using the header's size for both arguments. A header
                        // that is not a number makes Convert.ToInt32 throw FormatException, which
                        // lands in the general catch below.
                        buffer = socket.Receive(size, size, ref socketBufferSize, ref tentativas, ref errorCode);
                    }
                    catch (System.OutOfMemoryException err)
                    {
                        // Running out of memory is shown, reported and rethrown, so it reaches the
                        // outer catch and ends the session.
                        AtualizaProcessamento(new ItemSinc { descricao = Drarator.Commom.TZ.TXT_MEMINSUFNAOFOIPOSCONCLSINC() , erro = true});
                        DCUtils.EnviaInsights(err, string.Format(Drarator.Commom.TZ.TXT_MEMORIAINSUFICIENTETENTATIVAS0M1Z2T() , new object[] { tentativas, numeroMaxTentativas, errorCode, socketBufferSize })); 
                        throw err;
                    }
                    catch (Exception err)
                    {
                        // Retry details are shown only after more than one attempt or an error
                        // code above 1, and numeroMaxTentativas keeps the highest attempt count
                        // seen. Any receive failure then shows a communication error and breaks
                        // out of the main loop, so the session ends without sincOK being set.
                        if (tentativas > 1 || errorCode > 1)
                        {
                            if (tentativas > numeroMaxTentativas)
                            {
                                numeroMaxTentativas = tentativas;
                            }
                            AtualizaProcessamento(new ItemSinc { descricao = Drarator.Commom.TZ.TXT_TENTATIVASDECONEXOESEXCEDIDAS() });
                            AtualizaProcessamento(new ItemSinc { descricao = string.Format(Drarator.Commom.TZ.TXT_TENTATIVAS0M1Z2T3() , new object[] { tentativas, numeroMaxTentativas, errorCode, socketBufferSize }) });
                            AtualizaProcessamento(new ItemSinc { descricao = string.Empty });
                        }
                        AtualizaProcessamento(new ItemSinc { descricao = string.Empty });
                        AtualizaProcessamento(new ItemSinc { descricao = GetString(Resource.String.txt_erro_de_comunicacao), erro = true });
                        DCUtils.EnviaInsights(err, string.Format(Drarator.Commom.TZ.TXT_TENTATIVAS0M1Z2T3() , new object[] { tentativas, numeroMaxTentativas, errorCode, socketBufferSize }));
                        break;
                    }

                    string doc = null;
                    try
                    {
                        // Frame bodies arrive compressed. An empty result after unzipping shows a
                        // message, reports it and returns. finalizado then stays false, while the
                        // finally block still recreates the alarms.
                        doc = DCUtils.UnzipToString(buffer, uniRead);

                        if (doc.IsNullOrEmpty())
                        {
                            AtualizaProcessamento(new ItemSinc { descricao = Drarator.Commom.TZ.TXT_HOUVALGUMINSTRECEBDADOSTENTNOV() , erro = true});

                            DCUtils.EnviaInsights(new Exception("método Unzip retornou um XML vazio"));

                            return;
                        }
                    }
                    catch (Exception ex234)
                    {
                        throw ex234;
                    }

                    // Numeric character references built from the numbers 0 to 31 are removed
                    // before parsing. For example, i = 8 removes "&#x8;" and "&#8;". Most
                    // references to control characters are not allowed in XML 1.0 and would make
                    // XElement.Parse throw.
                    for (int i = 0; i <= 31; i++)
                    {
                        doc = doc.Replace(string.Format("&#x{0};", i), "").Replace(string.Format("&#{0};", i), "");
                    }

                    // The parsed frame is wrapped in a new DOC root, so Descendants finds Command
                    // and Object whatever the frame's own root element is.
                    xmlDoc = new XElement("DOC");
                    xmlDoc.Add(XElement.Parse(doc));

                    // Only the first Command element counts. A frame without one makes First()
                    // throw, and the outer catch ends the session.
                    command = Convert.ToInt32(xmlDoc.Descendants("Command").First().Value);

                    // A command number with no case below sends nothing, and the loop waits for
                    // the next frame.
                    switch ((DCProtocol)command)
                    {
                        case DCProtocol.DCRESPONSEDBSTATE:
                            // The server sends the sequence range Inicio..Fim. When no current
                            // sequence start is stored, a row is inserted with Inicio passed twice
                            // plus Fim; otherwise the stored range is updated.
                            long inicio = Convert.ToInt64(xmlDoc.Descendants("Inicio").First().Value);
                            long fim = Convert.ToInt64(xmlDoc.Descendants("Fim").First().Value);

                            long? inicioAtual = SincronizacaoDAO.findInicioAtualSequence();
                            if (!inicioAtual.HasValue)
                                SincronizacaoDAO.insertDralaTra(inicio, inicio, fim);
                            else
                                SincronizacaoDAO.updateDralaTra(inicio, fim);

                            long last = Convert.ToInt64(DralaTra.getInstance().getSequence().sequencia ?? 0);
                            // The reply asks the server for the database state log.
                            await EnviaResposta(dcPackageNode, comNode, objNode, uni, DCProtocol.DCGETDBSTATELOG, "");
                            break;
                        case DCProtocol.DCRESPONSEDBSTATELOG:
                            try
                            {
                                // Deleting gps.txt is best effort; a failure there must not stop
                                // the session.
                                await DCUtils.ExcluirArquivo("gps.txt");
                            }
                            catch (Exception) { }

                            // The server's session id is compared with the last one saved locally.
                            // A different id starts a new log-state row holding the zeroed client
                            // log and the bytes moved so far. The same id resumes the stored log
                            // and its counters.
                            DCSincronizacao.Instance.idSync = Convert.ToInt64(xmlDoc.Descendants("Object").First().Value);

                            idSync = SincronizacaoDAO.findLastIdDCLogState() ?? 0;

                            if (idSync != DCSincronizacao.Instance.idSync)
                            {
                                SincronizacaoDAO.insertDCLogState(DCSincronizacao.Instance.idSync, Contexto.Instance.DataHoraAtual, xmlLog.GetBytes(uni), Convert.ToInt64(bytesEnviados + bytesRecebidos), 0);
                            }
                            else
                            {
                                try
                                {
                                    var log = SincronizacaoDAO.findLogClient(DCSincronizacao.Instance.idSync);
                                    var content = uni.GetString(log, 0, log.Length);
                                    // When resuming, dcLogStateNode points at the parsed root of
                                    // the stored log, and the counters continue from their saved
                                    // values. For example, a saved INSERT of 120 makes later
                                    // inserts count on from 120.
                                    xmlLog = XElement.Parse(content);
                                    dcLogStateNode = xmlLog;
                                    insert = Convert.ToInt32(xmlLog.Descendants("INSERT").First().Value);
                                    update = Convert.ToInt32(xmlLog.Descendants("UPDATE").First().Value);
                                    delete = Convert.ToInt32(xmlLog.Descendants("DELETE").First().Value);
                                }
                                catch (Exception)
                                {
                                    // A stored log that cannot be read, or that lacks one of the
                                    // counters, is replaced by a zeroed log as at session start.
                                    // It is not written back to the database here.
                                    xmlLog = new XElement("DOC");
                                    dcLogStateNode = new XElement("DCLOGSTATE");
                                    dcLogStateNode.Add(new XElement("INSERT", "0"));
                                    dcLogStateNode.Add(new XElement("UPDATE", "0"));
                                    dcLogStateNode.Add(new XElement("DELETE", "0"));
                                    xmlLog.Add(dcLogStateNode);
                                }
                            }
                            await EnviaResposta(dcPackageNode, comNode, objNode, uni, DCProtocol.DCLOGOPENED, "");

                            break;

                        case DCProtocol.DCRESETBASE:

                            // DCRESETBASE sends no reply. It prepares the temporary table of
                            // current products, and the loop waits for the server's next frame.
                            if (DCSincronizacao.Instance.novaBase)
                            {
                                iniciouSinc = true;
                            }

                            DCSincronizacao.Instance.CriaTabelaTempProdutoVigente();

                            break;

                        case DCProtocol.DCUSERINFO:
                            // Object carries the user id and a sync value separated by '#'. For
                            // example, "42#7" calls setDBID(42, 7). Without a '#', idx[1] throws
                            // and the outer catch ends the session.
                            string[] idx = xmlDoc.Descendants("Object").First().Value.Split('#');

                            long userID = Convert.ToInt64(idx[0].Trim());
                            long sync = Convert.ToInt64(idx[1].Trim());
                            DCSincronizacao.Instance.setDBID(userID, sync);

                            AtualizaProcessamento(new ItemSinc { descricao = string.Format(GetString(Resource.String.txt_sessao_aberta_pelo_utilizador), userID) });
                            await EnviaResposta(dcPackageNode, comNode, objNode, uni, DCProtocol.DCOK, "");

                            break;

                        case DCProtocol.DCEXECUTEAPP:

                            // An Object of 1 means the server wants the device database uploaded.
                            // Any other value goes straight to the DCCLOSESOCKET reply in the else
                            // branch.
                            if (Convert.ToInt32(xmlDoc.Descendants("Object").First().Value) == 1)
                            {
                                AtualizaProcessamento(new ItemSinc { descricao = GetString(Resource.String.txt_enviando_banco_de_dados) });

                                try
                                {
                                    // A separate package is built for the upload, and xmlDoc,
                                    // dcPackageNode, comNode and objNode are reassigned. Later
                                    // EnviaResposta calls in this session receive these new nodes.
                                    xmlDoc = new XElement("DOC");
                                    dcPackageNode = new XElement("DCPACKAGE");
                                    xmlDoc.Add(dcPackageNode);

                                    comNode = new XElement("Command", Convert.ToString((int)DCProtocol.DCTRANSFERDATABASE));
                                    dcPackageNode.Add(comNode);

                                    objNode = new XElement("Object");

                                    var database = await RecuperaBancoDeDados();

                                    // This initContext overload gets the package's Object node and
                                    // the database size in bytes.
                                    initContext(objNode, database.Length);

                                    dcPackageNode.Add(objNode);

                                    AtualizaProcessamento(new ItemSinc { descricao = GetString(Resource.String.txt_enviado) });

                                    // Only the inner XML of DOC, which is the DCPACKAGE element,
                                    // is sent, followed by a newline. The raw database bytes
                                    // follow in a second send through EnviaPacote2.
                                    var xmlReader = xmlDoc.CreateReader();
                                    xmlReader.MoveToContent();

                                    buffer = uni.GetBytes(xmlReader.ReadInnerXml() + "\n");

                                    await EnviaPacote(buffer, DCProtocol.DCTRANSFERDATABASE.ToString());
                                    await EnviaPacote2(database, false);

                                    // After the upload, the server's frames are read in this inner
                                    // loop. It stops on a frame whose Command is DCBANKEND, a
                                    // frame with no Command, or a header that is not a number.
                                    // Frames with any other command are read and dropped.
                                    bool finished = true;
                                    while (finished)
                                    {
                                        socketBufferSize = 0;
                                        errorCode = 0;
                                        tentativas = 0;
                                        buffer = socket.Receive(8, 8, ref socketBufferSize, ref tentativas, ref errorCode);

                                        sizeRec = uniRead.GetString(buffer, 0, 8);

                                        int sizeInt = 0;
                                        int finalizador = 0;

                                        try
                                        {
                                            // TryParse keeps a non-numeric header from throwing.
                                            // Such a header leaves the inner loop at once through
                                            // break, and sizeInt gives the body length otherwise.
                                            if (!int.TryParse(sizeRec,out sizeInt))
                                            {
                                                finalizador = (int)DCProtocol.DCBANKEND;
                                                break;
                                            }

                                            size = Convert.ToInt32(sizeRec);
                                            socketBufferSize = tentativas = 0;
                                            // Bytes read in this inner loop are not added to
                                            // bytesRecebidos.
                                            buffer = socket.Receive(sizeInt, sizeInt, ref socketBufferSize, ref tentativas, ref errorCode);

                                            var docRecBanco = DCUtils.UnzipToString(buffer, uniRead);

                                            xmlDoc = new XElement("DOC");

                                            // An empty unzipped body leaves DOC without a Command,
                                            // which is then treated as DCBANKEND.
                                            if (!string.IsNullOrEmpty(docRecBanco))
                                            {
                                                xmlDoc.Add(XElement.Parse(docRecBanco));
                                            }


                                            var XELement = xmlDoc.Descendants("Command").Select(s => s).FirstOrDefault();

                                            if (XELement != null)
                                            {
                                                finalizador = Convert.ToInt32(XELement.Value);
                                            }
                                            else
                                            {
                                                finalizador = (int)DCProtocol.DCBANKEND;
                                            }

                                        }
                                        catch
                                        {
                                            // A receive failure during the upload shows the same
                                            // messages as in the main loop but only leaves the
                                            // inner loop. The code after it still shows "received"
                                            // and replies DCCLOSESOCKET.
                                            if (tentativas > 1 || errorCode > 1)
                                            {
                                                if (tentativas > numeroMaxTentativas)
                                                {
                                                    numeroMaxTentativas = tentativas;
                                                }
                                                AtualizaProcessamento(new ItemSinc { descricao = Drarator.Commom.TZ.TXT_TENTATIVASDECONEXOESEXCEDIDAS() });
                                                AtualizaProcessamento(new ItemSinc { descricao = string.Format(Drarator.Commom.TZ.TXT_TENTATIVAS0M1Z2T3() , new object[] { tentativas, numeroMaxTentativas, errorCode, socketBufferSize }) });
                                                AtualizaProcessamento(new ItemSinc { descricao = string.Empty });
                                            }
                                            AtualizaProcessamento(new ItemSinc { descricao = string.Empty });
                                            AtualizaProcessamento(new ItemSinc { descricao = GetString(Resource.String.txt_erro_de_comunicacao), erro = true });

                                            break;
                                        }

                                        if (finalizador == (int)DCProtocol.DCBANKEND)
                                        {
                                            finished = false;
                                        }
                                    }

                                    AtualizaProcessamento(new ItemSinc { descricao = GetString(Resource.String.txt_recebido) });

                                    // Temporary products are deleted only in a sync that sends
                                    // neither data nor logs and does not start a new base.
                                    if (!DCSincronizacao.Instance.enviarDados && !DCSincronizacao.Instance.enviarLogs)
                                    {
                                        if (!deveInicializarNovaBase)
                                        {
                                            ProdutoRepository.Instance.DeletaTempProdutos();
                                        }

                                        AtualizaProcessamento(new ItemSinc { descricao = Drarator.Commom.TZ.TXT_AGUARDEEXECUTANDOFILTROSDEDADOSDOSEUUSUARIO() });
                                    }

                                    // The break after this reply leaves the switch, not the main
                                    // loop, which keeps reading the server's frames.
                                    await EnviaResposta(dcPackageNode, comNode, objNode, uni, DCProtocol.DCCLOSESOCKET, "");

                                    break;
                                }
                                catch (Exception ex)
                                {
                                    // An upload failure is shown with a hint chosen from the
                                    // exception message text: "assembly", "read data from" or
                                    // "Format", or else a general failure. It is reported, and the
                                    // break leaves the switch, so the main loop keeps reading.
                                    AtualizaProcessamento(new ItemSinc { descricao = "  **  " + Drarator.Commom.TZ.TXT_ERRO2() + "  **  " });
                                    AtualizaProcessamento(new ItemSinc { descricao = Drarator.Commom.TZ.TXT_MOTIVO2() + " " + ex.Message });

                                    if (ex.Message.IndexOf("assembly") > -1)
                                    {
                                        AtualizaProcessamento(new ItemSinc { descricao = Drarator.Commom.TZ.TXT_ERRODESISTEMAFACAUMRESETEREINICIEAAPLICACAO() });
                                    }
                                    else if (ex.Message.IndexOf("read data from") > -1)
                                    {
                                        AtualizaProcessamento(new ItemSinc { descricao = Drarator.Commom.TZ.TXT_CONEXAOPERDIDARECONECTEODISPOSITIVO() });
                                    }
                                    else if (ex.Message.IndexOf("Format") > -1)
                                    {
                                        AtualizaProcessamento(new ItemSinc { descricao = GetString(Resource.String.txt_erro_de_conexao), erro = true });
                                    }
                                    else
                                    {
                                        AtualizaProcessamento(new ItemSinc { descricao = GetString(Resource.String.txt_com_falha), erro = true });
                                    }

                                    DCUtils.EnviaInsights(ex, "execute EnviarBaseDeDados");
                                    break;
                                }

                            }
                            else
                            {
                                if (!DCSincronizacao.Instance.enviarDados && !DCSincronizacao.Instance.enviarLogs)
                                {
                                    AtualizaProcessamento(new ItemSinc { descricao = Drarator.Commom.TZ.TXT_AGUARDEEXECUTANDOFILTROSDEDADOSDOSEUUSUARIO() });
                                }
                                await EnviaResposta(dcPackageNode, comNode, objNode, uni, DCProtocol.DCCLOSESOCKET, "");

                            }
                            break;

                        case DCProtocol.DCSENDCLIENTLOG:
                            // The server names the last client log it holds, and that value
                            // replaces the saved one when the two differ. syncID is read from
                            // storage. The pair is passed to findDCDataChanged here and to
                            // findDCDataBaseLog in DCINITLOG.
                            long idLogCliente = Convert.ToInt64(xmlDoc.Descendants("Object").First().Value);

                            lastClientC = SincronizacaoDAO.findLastClientLog();
                            syncID = SincronizacaoDAO.findSyncid();

                            if (!lastClientC.Equals(idLogCliente))
                            {
                                lastClientC = idLogCliente;
                            }

                            // The reply is a DCSERVERREQUEST package with one Xml element per
                            // changed record.
                            xmlDoc = new XElement("DOC");
                            dcPackageNode = new XElement("DCPACKAGE");
                            xmlDoc.Add(dcPackageNode);

                            comNode = new XElement("Command", Convert.ToString((int)DCProtocol.DCSERVERREQUEST));
                            dcPackageNode.Add(comNode);

                            objNode = new XElement("Object");

                            var findDCDataChanged = SincronizacaoDAO.findDCDataChanged(lastClientC, syncID);

                            if (findDCDataChanged != null)
                            {
                                foreach (DCDataChanged data in findDCDataChanged)
                                {
                                    XElement xmlNode = new XElement("Xml");

                                    byte[] buffXml = data.xml;

                                    // A record's stored XML is used when it parses. If it parses
                                    // to an empty value, XML regenerated by geraXml is added after
                                    // it in the same Xml element. If parsing fails, the
                                    // regenerated XML is used instead.
                                    try
                                    {
                                        xmlNode.Add(XElement.Parse(uni.GetString(buffXml, 0, buffXml.Length)));

                                        if (xmlNode.Value.Equals(""))
                                        {
                                            buffXml = DCSincronizacao.Instance.geraXml(data);
                                            xmlNode.Add(XElement.Parse(uni.GetString(buffXml, 0, buffXml.Length)));
                                        }
                                    }
                                    catch
                                    {
                                        buffXml = DCSincronizacao.Instance.geraXml(data);
                                        xmlNode.Add(XElement.Parse(uni.GetString(buffXml, 0, buffXml.Length)));
                                    }


                                    objNode.Add(xmlNode);
                                }
                            }

                            dcPackageNode.Add(objNode);


                            // idErro and campoErro are read as parallel lists: entry j becomes one
                            // Erro element with Syncid and Campo under the log-state node. Both
                            // lists are then cleared, so each error is written only once.
                            for (int j = 0; j < DCSincronizacao.Instance.idErro.Count; j++)
                            {
                                erroNode = new XElement("Erro");
                                dcLogStateNode.Add(erroNode);
                                syncidNode = new XElement("Syncid", DCSincronizacao.Instance.idErro[j].ToString());
                                erroNode.Add(syncidNode);
                                campoNode = new XElement("Campo", DCSincronizacao.Instance.campoErro[j].ToString());
                                erroNode.Add(campoNode);
                            }

                            DCSincronizacao.Instance.idErro.Clear();
                            DCSincronizacao.Instance.campoErro.Clear();

                            //atualiza estado do log

                            dcLogStateNode.Element("INSERT").Value = insert.ToString();
                            dcLogStateNode.Element("UPDATE").Value = update.ToString();
                            dcLogStateNode.Element("DELETE").Value = delete.ToString();

                            // The client log, with its counters and errors, is saved under the
                            // server's session id together with the running byte total. This
                            // happens before the changed records are sent.
                            byte[] logClient = xmlLog.GetBytes(uni);

                            SincronizacaoDAO.updateDCLogState(logClient, Convert.ToInt64(bytesEnviados + bytesRecebidos), DCSincronizacao.Instance.idSync);

                            await EnviaPacote(xmlDoc.GetBytes(uni), DCProtocol.DCSERVERREQUEST.ToString());

                            break;

                        case DCProtocol.DCREQUESTSERVERLOG:
                            // The reply tells the server the client is ready to start the log
                            // transfer.
                            await EnviaResposta(dcPackageNode, comNode, objNode, uni, DCProtocol.DCOKTOINITLOG, "");
                            break;

                        case DCProtocol.DCINITLOG:
                            bool temLog = false;

                            // Database logs for the lastClientC and syncID set in DCSENDCLIENTLOG
                            // are loaded into a field list. DCSENDINGLOG keeps draining this list.
                            listDCDataBaseLog = SincronizacaoDAO.findDCDataBaseLog(lastClientC, syncID);

                            temLog = listDCDataBaseLog != null && listDCDataBaseLog.Count > 0;

                            xmlDoc = new XElement("DOC");
                            dcPackageNode = new XElement("DCPACKAGE");
                            dcPackageNode.Add(new XElement("Command", Convert.ToString((int)DCProtocol.DCSENDLOG)));
                            objNode = new XElement("Object");

                            var pacote = 0;
                            if (temLog)
                            {
                                // Entries are taken from the front and removed until the list is
                                // empty or the summed log sizes reach 10000 bytes. The size check
                                // runs before each entry, so a packet can pass the limit by its
                                // last entry. For example, logs of 6000, 6000 and 6000 bytes put
                                // two (12000 bytes) in this packet and leave one.
                                while (listDCDataBaseLog.Count > 0 && pacote < 10000)
                                {
                                    var pacoteLog = listDCDataBaseLog.ElementAt(0);
                                    var log = pacoteLog.log;
                                    pacote += log.Length;

                                    XElement logNode = new XElement("Log");
                                    var stringLog = uni.GetString(log, 0, log.Length);

                                    // Text holding a '&' but no "&amp;" anywhere gets every '&'
                                    // replaced by " &amp; ", spaces included, so it can be parsed.
                                    // Text that already holds one "&amp;" is left unchanged.
                                    // DCSENDINGLOG parses its entries without this step.
                                    if (stringLog.Contains("&") && !stringLog.Contains("&amp;"))
                                    {
                                        stringLog = stringLog.Replace("&", " &amp; ");
                                    }

                                    logNode.Add(XElement.Parse(stringLog));
                                    objNode.Add(logNode);
                                    listDCDataBaseLog.RemoveAt(0);
                                }
                            }

                            dcPackageNode.Add(objNode);
                            xmlDoc.Add(dcPackageNode);

                            // TrataXmlDoc receives every consulta element of the outgoing package
                            // before the package is serialized.
                            DCSincronizacao.Instance.TrataXmlDoc(xmlDoc.Descendants("consulta"));

                            var bufferSend = uni.GetBytes(xmlDoc.ReadInnerXml());

                            // The DCSENDLOG package is sent even when there are no logs; its
                            // Object is then empty.
                            await EnviaPacote(bufferSend, DCProtocol.DCSENDLOG.ToString());

                            if (temLog)
                            {
                                AtualizaProcessamento(new ItemSinc { descricao = GetString(Resource.String.txt_enviando_log) });
                            }

                            break;

                        case DCProtocol.DCSENDINGLOG:
                            // Each DCSENDINGLOG from the server asks for the next packet of the
                            // remaining logs. The packet is limited by TAMANHO_PACOTE in the same
                            // way the first packet was limited to 10000 bytes.
                            if (listDCDataBaseLog != null && listDCDataBaseLog.Count > 0)
                            {
                                xmlDoc = new XElement("DOC");
                                dcPackageNode = new XElement("DCPACKAGE");
                                dcPackageNode.Add(new XElement("Command", Convert.ToString((int)DCProtocol.DCSENDLOG)));
                                objNode = new XElement("Object");

                                pacote = 0;
                                while (listDCDataBaseLog.Count > 0 && pacote < TAMANHO_PACOTE)
                                {
                                    var pacoteLog = listDCDataBaseLog.ElementAt(0);
                                    var log = pacoteLog.log;
                                    pacote += log.Length;

                                    XElement logNode = new XElement("Log");
                                    var stringLog = uni.GetString(log, 0, log.Length);
                                    logNode.Add(XElement.Parse(stringLog));
                                    objNode.Add(logNode);
                                    listDCDataBaseLog.RemoveAt(0);
                                }

                                dcPackageNode.Add(objNode);
                                xmlDoc.Add(dcPackageNode);

                                DCSincronizacao.Instance.TrataXmlDoc(xmlDoc.Descendants("consulta"));

                                buffer = uni.GetBytes(xmlDoc.ReadInnerXml());

                                await EnviaPacote(buffer, DCProtocol.DCSENDLOG.ToString());
                            }
                            else
                            {
                                // When no logs are left, DCLOGRECEIVED is sent with syncID - 1,
                                // and that value is saved as the last client log. For example, a
                                // syncID of 501 stores 500.
                                await EnviaResposta(dcPackageNode, comNode, objNode, uni, DCProtocol.DCLOGRECEIVED, Convert.ToString(syncID - 1));
                                SincronizacaoDAO.updateLastClientLog(syncID - 1);
                            }
                            break;

                        case DCProtocol.DCVERIFYLOG:
                            // Local database logs and changed records are deleted for the last
                            // client log id saved in DCSENDINGLOG. The DCSENDCLIENTLOG reply then
                            // carries the last server log id saved locally.
                            long clientLog = SincronizacaoDAO.findLastClientLog();

                            SincronizacaoDAO.deleteDataBaseLog(clientLog);
                            SincronizacaoDAO.deleteDataBaseChanged(clientLog);


                            long clientST = SincronizacaoDAO.findLastServerLog();

                            await EnviaResposta(dcPackageNode, comNode, objNode, uni, DCProtocol.DCSENDCLIENTLOG, Convert.ToString(clientST));
                            break;

                        case DCProtocol.DCEXECUTELOG:

                            // No log is applied in this branch; it only replies DCEXECUTEBANK and
                            // shows that the log was received.
                            await EnviaResposta(dcPackageNode, comNode, objNode, uni, DCProtocol.DCEXECUTEBANK, "");

                            AtualizaProcessamento(new ItemSinc { descricao = GetString(Resource.String.txt_log_recebido) });
                            break;

                        case DCProtocol.DCSERVERLOGSENT:
                            AtualizaProcessamento(new ItemSinc { descricao = GetString(Resource.String.txt_executando_log) });

                            // The first child of each Log element's first child holds its sync id,
                            // which is assigned to syncID before that log is applied. The last
                            // value is sent back with DCGETCLIENTCARGALOGSTATE. The value
                            // executaLogAsync returns is not used here.
                            nodeList = xmlDoc.Descendants("Log");

                            foreach (XElement node in nodeList)
                            {
                                syncID = Convert.ToInt64(((XElement)((XElement)node.FirstNode).FirstNode).Value);

                                executaLogAsync(node.ReadInnerXml());
                            }

                            // These Insert, Update and Delete elements are added as new children
                            // of dcLogStateNode. Their case differs from the INSERT, UPDATE and
                            // DELETE elements that hold the saved counters.
                            dcLogStateNode.Add(new XElement("Insert", insert.ToString()));
                            dcLogStateNode.Add(new XElement("Update", update.ToString()));
                            dcLogStateNode.Add(new XElement("Delete", delete.ToString()));

                            await EnviaResposta(dcPackageNode, comNode, objNode, uni, DCProtocol.DCGETCLIENTCARGALOGSTATE, syncID.ToString());

                            break;
                        
                        case DCProtocol.DCCLIENTREQUEST:

                            if (!DCSincronizacao.Instance.enviarDados && !DCSincronizacao.Instance.enviarLogs)
                            {
                                AtualizaProcessamento(new ItemSinc { descricao = GetString(Resource.String.txt_verificando_logs) });
                            }

                            // The reply lets the server go on with DCOKTOLOG. The "verifying logs"
                            // line is shown only when the session sends neither data nor logs.
                            await EnviaResposta(dcPackageNode, comNode, objNode, uni, DCProtocol.DCOKTOLOG, "");

                            break;

                        case DCProtocol.DCSENDLOG:
                            nodeList = xmlDoc.Descendants("Log");

                            // Progress comes from Recebido and Total: 250 of 1000 shows 25.00%,
                            // and a Total of 0 shows 0 instead of dividing by zero. Both values
                            // stay in fields for DCLOGRECEIVED.
                            contRec = Convert.ToDecimal(xmlDoc.Descendants("Recebido").First().Value);
                            contTotal = Convert.ToDecimal(xmlDoc.Descendants("Total").First().Value);

                            AtualizaProcessamento(new ItemSinc { descricao = GetString(Resource.String.txt_recebendo_registros) + " " + contRec + " " + GetString(Resource.String.txt_de) + " " + contTotal + " (" + string.Format("{0:0.00}", contTotal != 0 ? (contRec / contTotal) * 100 : 0) + "%)" });

                            // When logs are present, syncID starts at -1 and takes the value
                            // returned for each applied log, so the last log's value wins. When
                            // there are no logs, the server's Object supplies it. A value of -1 is
                            // not stored as the last server log.
                            if (nodeList.Count() > 0)
                            {
                                syncID = -1;
                            }
                            else
                            {
                                syncID = Convert.ToInt64(xmlDoc.Descendants("Object").First().Value);
                            }

                            foreach (XElement node in nodeList)
                            {
                                syncID = executaLogAsync(node.ReadInnerXml());
                            }

                            if (syncID != -1)
                            {
                                SincronizacaoDAO.updateLastServerLog(syncID);
                            }
                            // Errors are added as in DCSENDCLIENTLOG, except that only the text
                            // before the first comma of each id is kept.
                            for (int j = 0; j < DCSincronizacao.Instance.idErro.Count; j++)
                            {
                                erroNode = new XElement("Erro");
                                erroNode.Add(new XElement("Syncid", DCSincronizacao.Instance.idErro[j].ToString().Split(',')[0]));
                                erroNode.Add(new XElement("Campo", DCSincronizacao.Instance.campoErro[j].ToString()));
                                dcLogStateNode.Add(erroNode);
                            }

                            DCSincronizacao.Instance.idErro.Clear();
                            DCSincronizacao.Instance.campoErro.Clear();

                            //atualiza estado do log

                            xmlLog.Descendants("INSERT").First().Value = insert.ToString();
                            xmlLog.Descendants("UPDATE").First().Value = update.ToString();
                            xmlLog.Descendants("DELETE").First().Value = delete.ToString();

                            // The counters are written through xmlLog.Descendants, which finds
                            // them whether dcLogStateNode is the fresh DCLOGSTATE node or the root
                            // of a resumed log. The log is then saved with the byte total.
                            logClient = xmlLog.GetBytes(uni);
                            SincronizacaoDAO.updateDCLogState(logClient, Convert.ToInt64(bytesEnviados + bytesRecebidos), DCSincronizacao.Instance.idSync);

                            // The DCSENDINGLOG reply carries syncID, using the text before any
                            // comma.
                            xmlDoc = new XElement("DOC");
                            dcPackageNode = new XElement("DCPACKAGE");
                            dcPackageNode.Add(new XElement("Command", Convert.ToString((int)DCProtocol.DCSENDINGLOG)));
                            dcPackageNode.Add(new XElement("Object", syncID.ToString().Split(',')[0]));
                            xmlDoc.Add(dcPackageNode);

                            await EnviaPacote(xmlDoc.GetBytes(uni), DCProtocol.DCSENDINGLOG.ToString());

                            break;

                        case DCProtocol.DCLOGRECEIVED:
                            // contRec and contTotal from the last DCSENDLOG frame tell whether
                            // every record arrived. The same summary goes through socket.Ping
                            // before the DCVERIFYLOG reply.
                            AtualizaProcessamento(new ItemSinc { descricao = string.Format(Drarator.Commom.TZ.TXT_RECEBILOGS0DE12() , contRec, contTotal, contRec == contTotal ? Drarator.Commom.TZ.TXT_COMPLETOS() : Drarator.Commom.TZ.TXT_INCOMPLETOS()) });
                            socket.Ping(String.Format("Recebeu {0} de {1} :: {2}", contRec, contTotal, (contRec == contTotal ? "LOG COMPLETO" : "LOG INCOMPLETO")));
                            await EnviaResposta(dcPackageNode, comNode, objNode, uni, DCProtocol.DCVERIFYLOG, "");
                            break;

                        case DCProtocol.DCGETDBSTATELOGEND:
                            // The log state's date and byte total are updated only when the
                            // session sends neither data nor logs. The stored client log for this
                            // session is then sent as text in DCRESPONSEDBSTATEEND.
                            if (!DCSincronizacao.Instance.enviarDados && !DCSincronizacao.Instance.enviarLogs)
                            {
                                SincronizacaoDAO.updateDCLogState(Contexto.Instance.DataHoraAtual, Convert.ToInt64(bytesEnviados + bytesRecebidos), DCSincronizacao.Instance.idSync);
                            }

                            byte[] log2 = SincronizacaoDAO.findLogClient(DCSincronizacao.Instance.idSync);
                            var contentLog2 = uni.GetString(log2, 0, log2.Length);

                            await EnviaResposta(dcPackageNode, comNode, objNode, uni, DCProtocol.DCRESPONSEDBSTATEEND, contentLog2);
                            break;

                        case DCProtocol.DCEXECUTEBANK:
                            AtualizaProcessamento(new ItemSinc { descricao = "DCProtocol.EXECUTE" });

                            // limpaDCBLOG runs before the reply asks the server for the client
                            // request step with DCCLIENTREQUEST.
                            DCSincronizacao.Instance.limpaDCBLOG();

                            AtualizaProcessamento((ItemSinc)null);

                            await EnviaResposta(dcPackageNode, comNode, objNode, uni, DCProtocol.DCCLIENTREQUEST, "");
                            break;

                        case DCProtocol.DCBANKEND:
                            // DCBANKEND is the normal end. The sequence row is updated, sincOK is
                            // set for the check after the loop, iniciouSinc is cleared and exit()
                            // is awaited.
                            SincronizacaoDAO.updateLastDralaTra();

                            AtualizaProcessamento(new ItemSinc { descricao = Drarator.Commom.TZ.TXT_FECHANDOSESSAO() });

                            sincOK = true;

                            iniciouSinc = false;

                            await exit();
                            break;

                        case DCProtocol.DCCLOSECONNECTIONTRDZ:
                            // The server ends the session with a message. Text starting with
                            // "{{TZ_" is translated with TraduzTrdz before it is shown as the
                            // final line.
                            var message = xmlDoc.Descendants("Object").First().Value;

                            if (message.StartsWith("{{TZ_"))
                            {
                                message = message.TraduzTrdz();
                            }

                            AtualizaProcessamento(message, concluido: true);

                            iniciouSinc = false;

                            await exit();

                            break;

                        case DCProtocol.DCFORCEUPDATE:

                            // The server demands an app update. Its message is shown as the final
                            // line, and a dialog posted to the UI thread offers to open the store
                            // page for this app's package.
                            var message1 = xmlDoc.Descendants("Object").First().Value;

                            AtualizaProcessamento(message1, concluido: true);

                            this.RunOnUiThread(() =>
                            {
                                    //EXIBE MENSAGEM NA TELA
                                    abreConfirmacao(ref builder,
                                  Resource.Drawable.error,
                                  Resource.String.txt_para_continuar_atualize_seu_app,
                                  (s1, e1) =>
                                  {

                                      //vai para tela do play store
                                      var appPackageName = Start.currentActivity.PackageName;
                                      try
                                      {
                                          StartActivity(new Intent(Android.Content.Intent.ActionView,
                                                                    Android.Net.Uri.Parse("market://details?id=" + appPackageName)));
                                      }
                                      catch (Android.Content.ActivityNotFoundException)
                                      {
                                          StartActivity(new Intent(Android.Content.Intent.ActionView,
                                                                   Android.Net.Uri.Parse("https://play.google.com/store/apps/details?id="
                                                                      + appPackageName)));
                                      }


                                  },
                                  (s1, e1) => { },
                                  false, 
                                  false);
                            });

                            // exit() is awaited right after the dialog is posted, without waiting
                            // for the user's choice.
                            iniciouSinc = false;

                            await exit();

                            break;
                    }


                }

                // This line is reached when the loop ends by break or when alive is false. A
                // return or an exception skips it.
                finalizado = true;

                // The session ended well (DCBANKEND; exit has put a new base in place): the user
                // goes on as at the end of the new protocol's sync.
                if (sincOK)
                    RunOnUiThread(() => { finalizadoOK = true; SincronizacaoFinalizada(); });
            }
            catch (Exception ex)
            {
                // The error line names the last syncID, the command number, the exception message
                // and a hint. The log text from strb is appended only when the hint is not the
                // "assembly" one.
                string err = string.Format("  **  {0} : {1}  **  ", Drarator.Commom.TZ.TXT_ERROSYNCID(), syncID);
                err += string.Format("{0} {1} ", Drarator.Commom.TZ.TXT_COMANDO(), command);
                err += Drarator.Commom.TZ.TXT_MOTIVO2() + " " + ex.Message;

                if (ex.Message.IndexOf("assembly") > -1)
                {
                    err += Drarator.Commom.TZ.TXT_ERRODESISTEMAFACAUMRESETEREINICIEAAPLICACAO();
                }
                else
                {
                    err += GetString(Resource.String.txt_com_falha);

                    if (strb != null)
                    {
                        err += "Log: " + strb.ToString();
                    }
                }
                // The error line, the current XML and the current query are logged and reported to
                // insights. In debug builds the current XML is also shown in the progress list.
                Log(err);
                Log("XML:" + DCSincronizacao.Instance.logAtual);
                Log("CONSULTA: " + consulta);
                
                DCUtils.EnviaInsights(ex, DCSincronizacao.Instance.logAtual);

                AtualizaProcessamento(new ItemSinc { descricao = err, erro = true });

                if (DroidUtils.isDebug())
                {
                    AtualizaProcessamento(new ItemSinc { descricao = DCSincronizacao.Instance.logAtual, erro = true });
                }

                DCUtils.EnviaInsights(ex, err + " : " + consultaComErro);
            }
            finally
            {
                // Runs on every exit from the try, including the return after an empty frame, so
                // the agenda alarms removed at the start are always restored.
                IntentAlarms.CriaAlarmesAgenda(Android.App.Application.Context);
            }

        }
    }
}
