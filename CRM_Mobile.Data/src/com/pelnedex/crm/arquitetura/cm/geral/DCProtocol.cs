/*
 * Numeric message codes for a sync exchange, with every value set explicitly rather than by
 * position. They fall into groups: message codes 0–29, a few loose codes, state codes from 1000,
 * and a separate block from 100 to 130. Codes that are stored or sent as numbers must keep their
 * values. No two members share a value, so turning a number back into a member always gives one
 * name.
 */
namespace com.pelnedex.crm.arquitetura.cm.geral
{
    public enum DCProtocol
    {
        START_SESSION = 0,
        INIT_DBID = 1,
        /// <summary>
        /// The acknowledgement codes take the values 15–21 and 27, out of step with the order their
        /// requests are listed in. Reordering these lines is harmless, but changing a value breaks
        /// peers that use the old number.
        /// </summary>
        ACK_INIT_DBID = 15,
        LAST_SYNC_ID = 2,
        ACK_LAST_SYNC_ID = 19,
        SEND_DATA_LOG = 3,
        ACK_SEND_DATA_LOG = 17,
        END_DATA_LOG = 4,
        ACK_END_DATA_LOG = 5,
        SEND_DATA = 6,
        ACK_SEND_DATA = 18,
        END_DATA = 7,
        ACK_END_DATA = 8,
        EXECUTE = 9,
        INSERT = 10,
        ACK_INSERT = 21,
        END_EXECUTE = 11,
        SEND_ERROR = 12,
        ACK_END_EXECUTE = 20,
        END_SESSION = 13,
        NEXT_RANGE = 14,
        ACK_NEXT_RANGE = 16,
        SEND_APPLICATION = 22,
        ACK_SEND_APPLICATION = 23,
        END_APPLICATION = 24,
        ACK_END_APPLICATION = 25,
        ID_SYNC = 26,
        ACK_ID_SYNC = 27,
        END_LOG = 28,
        LOG_SYNC_CLIENT = 29,

        /// <summary>
        /// States begin at 1000, well above every message code, so a state value can never be
        /// mistaken for a message value.
        /// </summary>
        STATE_WAITING = 1000,
        STATE_RECEIVING = 1001,
        STATE_SENDING = 1002,
        STATE_PROCESSING = 1003,

        /// <summary>
        /// These loose codes lie outside the 0–29, 100–130 and 1000–1003 ranges. 51 and 69 sit in
        /// the gap between 29 and 100.
        /// </summary>
        SEND_DATABASE = 666,
        SEND_PING = 333,
        PEDE_DATABASE = 667,
        VERIFICA_PEDIDO_DATABASE = 668,
        APLICACAO_DESATUALIZADA = 670,
        ENABLED_APP_LOG = 69,
        SEND_OE = 51,

        /// <summary>
        /// Codes of the socket protocol the sync screen's log run (SincronizacaoActivity.executaLogAsync)
        /// exchanges in DCPACKAGE/Command (the sync server stand-in's socket listener builds with this
        /// file); its codes have values of their own, apart from every code above.
        /// </summary>
        DCBANKEND = 100,
        DCCLIENTREQUEST = 101,
        DCCLOSECONNECTIONTRDZ = 102,
        DCCLOSESOCKET = 103,
        DCEXECUTEAPP = 104,
        DCEXECUTEBANK = 105,
        DCEXECUTELOG = 106,
        DCFORCEUPDATE = 107,
        DCGETCLIENTCARGALOGSTATE = 108,
        DCGETDBSTATELOG = 109,
        DCGETDBSTATELOGEND = 110,
        DCINITLOG = 111,
        DCLOGOPENED = 112,
        DCLOGRECEIVED = 113,
        DCOK = 114,
        DCOKTOINITLOG = 115,
        DCOKTOLOG = 116,
        DCREQUESTSERVERLOG = 117,
        DCRESETBASE = 118,
        DCRESPONSEDBSTATE = 119,
        DCRESPONSEDBSTATEEND = 120,
        DCRESPONSEDBSTATELOG = 121,
        DCSENDCLIENTLOG = 122,
        DCSENDINGLOG = 123,
        DCSENDLOG = 124,
        DCSERVERLOGSENT = 125,
        DCSERVERREQUEST = 126,
        DCTRANSFERDATABASE = 127,
        DCUSERINFO = 128,
        DCVERIFY = 129,
        DCVERIFYLOG = 130,
    }
}
