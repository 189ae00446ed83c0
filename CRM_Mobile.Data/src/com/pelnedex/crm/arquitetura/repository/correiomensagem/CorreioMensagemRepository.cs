/*
 * Reads and writes internal mail messages in CORREIOMENSAGEM and their recipient rows in
 * CORREIOMENSAGEMUSUARIO, joining USUARIO to return sender or recipient names. The inbox, sent,
 * outbox and unread queries scope themselves to the current user from
 * MobileContext.Instance.getIdUsuario(). Inserts reserve their key with getNextID before writing,
 * so a message row is created first and its ID is then used for each recipient row. Deletion of a
 * message removes its recipient and partner rows before the message itself, inside one
 * transaction. Several queries switch between two sync-state filters depending on
 * DCUtils.VersaoSync().
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CRM_Mobile.Data;
using com.pelnedex.crm.arquitetura.cm.geral;
using System.Threading.Tasks;
using com.pelnedex.crm.domain.correiomensagem;

namespace com.pelnedex.crm.arquitetura.repository.correiomensagem
{
    /// <summary>
    /// Repository for mail messages and their per-recipient rows, built on the generic Repository
    /// base whose Select, Execute, Insert and Delete helpers run every statement here with
    /// positional "?" parameters.
    /// </summary>
    public class CorreioMensagemRepository : Repository<CorreioMensagem>, contracts.correiomensagem.ICorreioMensagemRepository
    {
        /// <summary>
        /// Backing field for Instance; it stays null until the first read of Instance.
        /// </summary>
        private static CorreioMensagemRepository _Instance;
        /// <summary>
        /// Shared repository created lazily on first access and reused afterwards, so every caller
        /// going through Instance works with the same object.
        /// </summary>
        public static CorreioMensagemRepository Instance
        {
            get
            {
                if (_Instance == null) { _Instance = new CorreioMensagemRepository(); }
                return _Instance;
            }
        }

        /// <summary>
        /// Inserts a complete message using the ID already set on correioMensagem rather than
        /// reserving a new one. It returns true only when exactly one row was affected.
        /// </summary>
        public bool Salvar(domain.correiomensagem.CorreioMensagem correioMensagem)
        {
            // The values must stay in the same order as the column list below, because the
            // placeholders are bound by position.
            object[] parametros =
        {
                correioMensagem.idCorreioMensagem,
                correioMensagem.assunto,
                correioMensagem.mensagem,
                correioMensagem.idTipoDeAtendimento,
                correioMensagem.dataHoraLembrete,
                correioMensagem.dataCadastro,
                correioMensagem.copiaPorEmail,
                correioMensagem.idUsuario,
            };

            return Execute(@"INSERT 
                               INTO CORREIOMENSAGEM (IDCORREIOMENSAGEM, 
                                                     ASSUNTO, 
                                                     MENSAGEM, 
                                                     IDTIPODEATENDIMENTO, 
                                                     DATAHORALEMBRETE, 
                                                     DATACADASTRO, 
                                                     COPIAPOREMAIL, 
                                                     IDUSUARIO)
                             VALUES (?,?,?,?,?,?,?,?)", parametros, true) == 1;
        }

        /// <summary>
        /// Returns every message with its sender name and recipient columns. Because
        /// CORREIOMENSAGEMUSUARIO is left-joined, a message yields one row per recipient row. For
        /// example, a message sent to three users appears three times. A message with no recipient
        /// rows appears once, with null recipient fields.
        /// </summary>
        public List<domain.correiomensagem.CorreioMensagem> Select()
        {
            return Select<domain.correiomensagem.CorreioMensagem>(@"SELECT CM.IDCORREIOMENSAGEM AS IDCORREIOMENSAGEM, 
                                                    CM.ASSUNTO AS ASSUNTO, 
                                                    CM.MENSAGEM AS MENSAGEM, 
                                                    CM.IDTIPODEATENDIMENTO AS IDTIPODEATENDIMENTO, 
                                                    CM.DATAHORALEMBRETE AS DATAHORALEMBRETE, 
                                                    CM.DATACADASTRO AS DATACADASTRO, 
                                                    CM.COPIAPOREMAIL AS COPIAPOREMAIL, 
                                                    CM.IDUSUARIO AS IDUSUARIO,
                                                    CMU.IDCORREIOMENSAGEMUSUARIO AS IDCORREIOMENSAGEMUSUARIO,
                                                    CMU.DATAHORALEITURA AS DATAHORALEITURA,
                                                    U.NOME AS NOME_USUARIO
                                               FROM CORREIOMENSAGEM CM
                                               LEFT JOIN USUARIO U ON U.IDUSUARIO = CM.IDUSUARIO 
                                               LEFT JOIN CORREIOMENSAGEMUSUARIO CMU ON CMU.IDCORREIOMENSAGEM = CM.IDCORREIOMENSAGEM");
        }

        /// <summary>
        /// Fetches one message by ID using the same joins as Select. When the message has several
        /// recipient rows, FirstOrDefault keeps only the first one returned. It gives null when no
        /// message has that ID.
        /// </summary>
        public domain.correiomensagem.CorreioMensagem GetPorID(long IDCorreioMensagem)
        {
            return Select<domain.correiomensagem.CorreioMensagem>(@"SELECT CM.IDCORREIOMENSAGEM AS IDCORREIOMENSAGEM, 
                                                    CM.ASSUNTO AS ASSUNTO, 
                                                    CM.MENSAGEM AS MENSAGEM, 
                                                    CM.IDTIPODEATENDIMENTO AS IDTIPODEATENDIMENTO, 
                                                    CM.DATAHORALEMBRETE AS DATAHORALEMBRETE, 
                                                    CM.DATACADASTRO AS DATACADASTRO, 
                                                    CM.COPIAPOREMAIL AS COPIAPOREMAIL, 
                                                    CM.IDUSUARIO AS IDUSUARIO,
                                                    CMU.IDCORREIOMENSAGEMUSUARIO AS IDCORREIOMENSAGEMUSUARIO,
                                                    CMU.DATAHORALEITURA AS DATAHORALEITURA,
                                                    U.NOME AS NOME_USUARIO
                                               FROM CORREIOMENSAGEM CM
                                               LEFT JOIN USUARIO U ON U.IDUSUARIO = CM.IDUSUARIO 
                                               LEFT JOIN CORREIOMENSAGEMUSUARIO CMU ON CMU.IDCORREIOMENSAGEM = CM.IDCORREIOMENSAGEM
                                              WHERE CM.IDCORREIOMENSAGEM = ? ", IDCorreioMensagem).FirstOrDefault();
        }

        /// <summary>
        /// Like GetPorID, but it can narrow the recipient join to one CORREIOMENSAGEMUSUARIO row,
        /// so the read time returned belongs to that recipient.
        /// </summary>
        public domain.correiomensagem.CorreioMensagem findCorreioMensagemUsuario(long IDCorreioMensagem, long? IDCorreioMensagemUsuario)
        {
            var paremetros = new List<object>();
            paremetros.Add(IDCorreioMensagem);
            string strWhere = string.Empty;

            // Null and zero both mean no recipient filter. In that case only the message ID is
            // bound, and the first joined row is returned.
            if (IDCorreioMensagemUsuario.HasValue && IDCorreioMensagemUsuario.Value != 0)
            {
                strWhere = " AND CMU.IDCORREIOMENSAGEMUSUARIO = ? ";
                // This parameter is added after the message ID to match the order of the
                // placeholders. The message ID comes first in the base WHERE clause, and this
                // condition is appended after it.
                paremetros.Add(IDCorreioMensagemUsuario);
            }

            // The optional recipient condition is concatenated onto the fixed query text, so the
            // SQL itself holds no values. Every value is passed through paremetros.
            return Select<domain.correiomensagem.CorreioMensagem>((@"SELECT CM.IDCORREIOMENSAGEM AS IDCORREIOMENSAGEM, 
                                                    CM.ASSUNTO AS ASSUNTO, 
                                                    CM.MENSAGEM AS MENSAGEM, 
                                                    CM.IDTIPODEATENDIMENTO AS IDTIPODEATENDIMENTO, 
                                                    CM.DATAHORALEMBRETE AS DATAHORALEMBRETE, 
                                                    CM.DATACADASTRO AS DATACADASTRO, 
                                                    CM.COPIAPOREMAIL AS COPIAPOREMAIL, 
                                                    CM.IDUSUARIO AS IDUSUARIO,
                                                    CMU.IDCORREIOMENSAGEMUSUARIO AS IDCORREIOMENSAGEMUSUARIO,
                                                    CMU.DATAHORALEITURA AS DATAHORALEITURA,
                                                    U.NOME AS NOME_USUARIO
                                               FROM CORREIOMENSAGEM CM
                                               LEFT JOIN USUARIO U ON U.IDUSUARIO = CM.IDUSUARIO 
                                               LEFT JOIN CORREIOMENSAGEMUSUARIO CMU ON CMU.IDCORREIOMENSAGEM = CM.IDCORREIOMENSAGEM
                                              WHERE CM.IDCORREIOMENSAGEM = ? ") + strWhere, paremetros.ToArray()).FirstOrDefault();
        }

        /// <summary>
        /// Returns the message with its sender name only, without recipient columns. Because
        /// USUARIO is inner-joined, a message whose IDUSUARIO has no matching user row comes back
        /// as null.
        /// </summary>
        public domain.correiomensagem.CorreioMensagem findCorreioMensagem(long idCorreioMensagem)
        {
            return Select<domain.correiomensagem.CorreioMensagem>(@"SELECT CM.IDCORREIOMENSAGEM AS IDCORREIOMENSAGEM, 
                                                    CM.ASSUNTO AS ASSUNTO, 
                                                    CM.MENSAGEM AS MENSAGEM, 
                                                    CM.IDTIPODEATENDIMENTO AS IDTIPODEATENDIMENTO, 
                                                    CM.DATAHORALEMBRETE AS DATAHORALEMBRETE, 
                                                    CM.DATACADASTRO AS DATACADASTRO, 
                                                    CM.COPIAPOREMAIL AS COPIAPOREMAIL, 
                                                    CM.IDUSUARIO AS IDUSUARIO,
                                                    USUARIO.NOME AS NOME_USUARIO
                                               FROM CORREIOMENSAGEM CM 
                                              INNER JOIN USUARIO ON (USUARIO.IDUSUARIO = CM.IDUSUARIO) 
                                              WHERE CM.IDCORREIOMENSAGEM = ?", idCorreioMensagem).FirstOrDefault();
        }

        /// <summary>
        /// Lists the current user's inbox, meaning the messages that have a CORREIOMENSAGEMUSUARIO
        /// row for that user. The list is ordered newest first by creation time. It can be limited
        /// to messages created on or after the day of data.
        /// </summary>
        public List<domain.correiomensagem.CorreioMensagem> findCorreioMensagemEntrada(DateTime? data)
        {
            List<object> paremetros = new List<object>();
            // The current user ID is always the first parameter because it binds the CMU.IDUSUARIO
            // placeholder, which comes before any optional condition.
            paremetros.Add(MobileContext.Instance.getIdUsuario());
            string strWhere = "";

            if (data.HasValue)
            {

                strWhere = " AND CM.DATACADASTRO >= ? ";
                // Only the day part of data is sent, as a "yyyy-MM-dd" string. The time part is
                // dropped, so a cutoff taken late in a day still includes that whole day.
                paremetros.Add(data.Value.ToString("yyyy-MM-dd"));

            }

            // USING joins the sender on the shared IDUSUARIO column and the recipient row on the
            // shared IDCORREIOMENSAGEM column. The WHERE clause then selects recipient rows
            // belonging to the current user. Messages without a matching sender user are left out.
            // No sync filter is applied here, unlike the sent and unread queries.
            return Select<domain.correiomensagem.CorreioMensagem>(@"SELECT CM.IDCORREIOMENSAGEM AS IDCORREIOMENSAGEM, 
                                                    CMU.IDCORREIOMENSAGEMUSUARIO AS IDCORREIOMENSAGEMUSUARIO,
                                                    CM.ASSUNTO AS ASSUNTO, 
                                                    CM.MENSAGEM AS MENSAGEM, 
                                                    CM.IDUSUARIO AS IDUSUARIO, 
                                                    U.NOME AS NOME_USUARIO, 
                                                    CM.COPIAPOREMAIL AS COPIAPOREMAIL, 
                                                    CM.DATACADASTRO AS DATACADASTRO,
                                                    CMU.DATAHORALEITURA AS DATAHORALEITURA
                                               FROM CORREIOMENSAGEM CM   
                                              INNER JOIN USUARIO U USING(IDUSUARIO)   
                                              INNER JOIN CORREIOMENSAGEMUSUARIO CMU USING(IDCORREIOMENSAGEM)
                                              WHERE CMU.IDUSUARIO = ? " + strWhere, paremetros.ToArray(), "ORDER BY CM.DATACADASTRO DESC");
        }

        /// <summary>
        /// Lists the messages the current user created, newest first, with the service type
        /// description. An optional date cutoff works the same way as in
        /// findCorreioMensagemEntrada.
        /// </summary>
        public List<domain.correiomensagem.CorreioMensagem> findCorreioMensagemEnviadas(DateTime? data)
        {
            List<object> paremetros = new List<object>();
            paremetros.Add(MobileContext.Instance.getIdUsuario());
            string strWhere = "";

            if (data.HasValue)
            {

                strWhere = " AND CM.DATACADASTRO >= ? ";
                paremetros.Add(data.Value.ToString("yyyy-MM-dd"));

            }

            // When VersaoSync() is 1, only messages with no DCDATACHANGED row for table
            // CORREIOMENSAGEM are kept. Otherwise only rows flagged CM.SYNCED = 1 are kept. The
            // filter is inserted as SQL text without parameters, so the parameter order stays:
            // user ID, then the optional date.
            return Select<domain.correiomensagem.CorreioMensagem>(@"SELECT CM.IDCORREIOMENSAGEM, 
                                                     CM.ASSUNTO, 
                                                     CM.MENSAGEM, 
                                                     CM.IDUSUARIO, 
                                                     TA.IDTIPODEATENDIMENTO, 
                                                     CM.DATAHORALEMBRETE, 
                                                     CM.COPIAPOREMAIL, 
                                                     CM.DATACADASTRO, 
                                                     USUARIO.NOME AS NOME_USUARIO, 
                                                     TA.DESCRICAO AS TIPODEATENDIMENTO 
                                                FROM CORREIOMENSAGEM CM 
                                               INNER JOIN USUARIO ON (USUARIO.IDUSUARIO = CM.IDUSUARIO) 
                                                LEFT JOIN TIPODEATENDIMENTO TA ON (TA.IDTIPODEATENDIMENTO = CM.IDTIPODEATENDIMENTO) 
                                                LEFT JOIN DCDATACHANGED DC ON DC.ID = CM.IDCORREIOMENSAGEM 
                                                                                                    AND DC.TABLENAME LIKE 'CORREIOMENSAGEM'
                                               WHERE CM.IDUSUARIO = ? 
                                                 AND " + (DCUtils.VersaoSync() == 1 ? "DC.ID IS NULL" : "CM.SYNCED = 1") + "  " + strWhere, paremetros.ToArray(), " ORDER BY CM.DATACADASTRO DESC");
        }

        /// <summary>
        /// Returns the current user's created messages using the same shape and date cutoff as
        /// findCorreioMensagemEnviadas.
        /// </summary>
        public List<domain.correiomensagem.CorreioMensagem> findCorreioMensagemSaida(DateTime? data)
        {
            List<object> paremetros = new List<object>();
            paremetros.Add(MobileContext.Instance.getIdUsuario());
            string strWhere = "";

            if (data.HasValue)
            {

                strWhere = " AND CM.DATACADASTRO >= ? ";
                paremetros.Add(data.Value.ToString("yyyy-MM-dd"));

            }

            // This join also requires COMMAND = 1. Under sync version 1, a message is excluded
            // only by a change row carrying that command; change rows with other commands do not
            // remove it. Under any other version, the CM.SYNCED = 1 condition applies unchanged.
            return Select<domain.correiomensagem.CorreioMensagem>(@"SELECT CM.IDCORREIOMENSAGEM, 
                                                     CM.ASSUNTO, 
                                                     CM.MENSAGEM, 
                                                     CM.IDUSUARIO,
                                                     TA.IDTIPODEATENDIMENTO, 
                                                     CM.DATAHORALEMBRETE, 
                                                     CM.COPIAPOREMAIL, 
                                                     CM.DATACADASTRO, 
                                                     USUARIO.NOME AS NOME_USUARIO, 
                                                     TA.DESCRICAO AS TIPODEATENDIMENTO
                                                FROM CORREIOMENSAGEM CM 
                                               INNER JOIN USUARIO ON (USUARIO.IDUSUARIO = CM.IDUSUARIO) 
                                                LEFT JOIN TIPODEATENDIMENTO TA ON (TA.IDTIPODEATENDIMENTO = CM.IDTIPODEATENDIMENTO) 
                                                LEFT JOIN DCDATACHANGED DC ON DC.ID = CM.IDCORREIOMENSAGEM 
                                                                          AND DC.TABLENAME LIKE 'CORREIOMENSAGEM' 
                                                                          AND COMMAND = 1
                                               WHERE CM.IDUSUARIO = ? 
                                                 AND " + (DCUtils.VersaoSync() == 1 ? "DC.ID IS NULL" : "CM.SYNCED = 1") + "  " + strWhere, paremetros.ToArray(), "ORDER BY CM.DATACADASTRO DESC");
        }

        /// <summary>
        /// Removes a message together with its recipient and partner rows. It returns 1 when all
        /// three deletes and the commit succeed, and 0 after a rollback otherwise.
        /// </summary>
        public int deleteCorreioMensagem(long idCorreioMensagem)
        {
            // The transaction makes the three deletes all-or-nothing. A failure on the last delete
            // also undoes the child-row deletes.
            BeginTransaction();

            try
            {
                // Child rows are deleted before the CORREIOMENSAGEM row that they reference by
                // IDCORREIOMENSAGEM.
                if (!Delete("CORREIOMENSAGEMUSUARIO", "IDCORREIOMENSAGEM", idCorreioMensagem, true))
                    throw new Exception("Não foi possível Remover o registro de CORREIOMENSAGEMUSUARIO!");

                if (!Delete("CORREIOMENSAGEMPARCEIRO", "IDCORREIOMENSAGEM", idCorreioMensagem, true))
                    throw new Exception("Não foi possível Remover o registro de CORREIOMENSAGEMPARCEIRO!");


                // The parent row goes last, once nothing in the two child tables points to it any
                // more.
                if (!Delete("CORREIOMENSAGEM", "IDCORREIOMENSAGEM", idCorreioMensagem, true)) throw new Exception("Não foi possível Remover o registro de CORREIOMENSAGEM!");

                // Commit sits inside the try, so an exception raised while committing also leads
                // to Rollback and a return of 0.
                Commit(true);

                return 1;
            }
            catch
            {
                // The catch swallows the exception, including the messages thrown above. Callers
                // only see the 0 return value.
                Rollback();

                return 0;
            }
        }

        /// <summary>
        /// Creates a new message from the current user and returns its reserved ID. That ID is what
        /// insertCorreioMensagemUsuario needs to attach recipients. It throws instead of returning
        /// null when no ID is available or the insert fails.
        /// </summary>
        public long? insertCorreioMensagem(string assunto, string mensagem)
        {
            // The key is reserved before the insert, so the caller gets the ID even though the
            // INSERT itself returns only a row count.
            long idCorreioMensagem = DralaTra.getInstance().getNextID("CORREIOMENSAGEM");

            // A reserved ID of 0 is treated as no ID being available. The message asks the user to
            // synchronize before trying again.
            if (idCorreioMensagem.Equals(0))
            {
                throw new Exception("Não foi possível inserir o registro. Realize uma sincronização.");
            }

            long? idTipoAtendimento = null;
            decimal copiaPorEmail = 0;
            // The order here follows this INSERT's column list, which differs from Salvar's: user,
            // then service type, reminder, e-mail copy flag, and creation time. The service type
            // and reminder are stored as null, the copy flag as 0, and the creation time comes
            // from Contexto.Instance.DataHoraAtual.
            object[] parametros =
            {
                idCorreioMensagem,
                assunto,
                mensagem,
                MobileContext.Instance.getIdUsuario(),
                idTipoAtendimento,
                null,
                copiaPorEmail,
                CRM_Mobile.Domain.Contexto.Instance.DataHoraAtual
            };

            // Anything other than exactly one inserted row is an error. For example, 0 rows
            // produces the exception below instead of returning the ID.
            if (Insert(@"INSERT 
                           INTO CORREIOMENSAGEM (IDCORREIOMENSAGEM, 
                                                 ASSUNTO, 
                                                 MENSAGEM, 
                                                 IDUSUARIO, 
                                                 IDTIPODEATENDIMENTO, 
                                                 DATAHORALEMBRETE, 
                                                 COPIAPOREMAIL, 
                                                 DATACADASTRO) 
                         VALUES (?,?,?,?,?,?,?,?) ", parametros, true, true) != 1)
            {
                throw new Exception("Não foi possível inserir o registro.");
            }

            return idCorreioMensagem;
        }

        /// <summary>
        /// Overwrites subject, body, service type, reminder and e-mail copy flag for one message.
        /// Omitting the optional arguments stores null and 0, so a caller who does not pass them
        /// clears values that were saved earlier.
        /// </summary>
        public void updateCorreioMensagem(long idCorreioMensagem, string assunto, string mensagem, long? idTipoAtendimento = null, decimal copiaPorEmail = 0)
        {
            // This local is never assigned, so every update sets DATAHORALEMBRETE to null.
            DateTime? dataHoraLembrete = null;

            // The values are bound in SET order, with the message ID last for the WHERE clause. If
            // no row has that ID, 0 rows are affected and the exception below is thrown.
            if (Execute(@"UPDATE CORREIOMENSAGEM 
                             SET ASSUNTO = ?, 
                                 MENSAGEM = ?, 
                                 IDTIPODEATENDIMENTO = ?, 
                                 DATAHORALEMBRETE = ?,
                                 COPIAPOREMAIL = ? 
                           WHERE IDCORREIOMENSAGEM = ? ",
                  new object[] { assunto, mensagem, idTipoAtendimento, dataHoraLembrete, copiaPorEmail, idCorreioMensagem }
                , true) != 1)
            {
                throw new Exception("Não foi possível atualizar o registro.");
            }
        }

        /// <summary>
        /// Records when the current user first read a message through their recipient row. A row
        /// already holding a read time keeps it, and a row belonging to another user is left
        /// untouched.
        /// </summary>
        public void updateCorreioMensagemUsuario(long idCorreioMensagemUsuario, DateTime dataHoraLeitura)
        {
            // The count is greater than 0 only when the row exists, is still unread, and belongs
            // to the current user. This guard is what stops a later call from moving the read time
            // forward.
            if (ExecuteScalar<int>(@"SELECT COUNT(*) 
                                       FROM CORREIOMENSAGEMUSUARIO 
                                      WHERE DATAHORALEITURA IS NULL 
                                        AND IDCORREIOMENSAGEMUSUARIO = ? 
                                        AND IDUSUARIO = ?", new object[] { idCorreioMensagemUsuario, MobileContext.Instance.getIdUsuario() }, "") > 0)
            {
                // The affected-row count from this UPDATE is not checked. The method returns
                // nothing in either branch.
                Execute(@"UPDATE CORREIOMENSAGEMUSUARIO 
                             SET DATAHORALEITURA = ? 
                           WHERE IDCORREIOMENSAGEMUSUARIO = ?", new object[] { dataHoraLeitura, idCorreioMensagemUsuario }, true);
            }
        }

        /// <summary>
        /// Removes a single recipient row by its own ID, mapping the boolean result of Delete to 1
        /// or 0. The message itself and its other recipient rows remain.
        /// </summary>
        public int deleteCorreioMensagemUsuario(long idCorreioMensagemUsuario)
        {
            if (!Delete("CORREIOMENSAGEMUSUARIO", "IDCORREIOMENSAGEMUSUARIO", idCorreioMensagemUsuario, true))
            {
                return 0;
            }

            return 1;
        }

        /// <summary>
        /// Lists the users a message was addressed to, with the recipient-row ID needed by
        /// deleteCorreioMensagemUsuario, ordered by user name. It returns an empty list when the
        /// message has no recipients.
        /// </summary>
        public List<domain.correiomensagem.CorreioMensagemUsuario> findCorreioMensagemUsuario(long idCorreioMensagem)
        {
            return Select<domain.correiomensagem.CorreioMensagemUsuario>(@"SELECT USUARIO.IDUSUARIO AS IDUSUARIO, 
                                                           USUARIO.NOME AS NOME, 
                                                           CMU.IDCORREIOMENSAGEMUSUARIO AS IDCORREIOMENSAGEMUSUARIO, 
                                                           CMU.IDCORREIOMENSAGEM AS IDCORREIOMENSAGEM
                                                      FROM USUARIO
                                                     INNER JOIN CORREIOMENSAGEMUSUARIO CMU ON CMU.IDUSUARIO = USUARIO.IDUSUARIO
                                                     WHERE CMU.IDCORREIOMENSAGEM = ? ", idCorreioMensagem, " ORDER BY NOME ");
        }

        /// <summary>
        /// Adds one recipient to an existing message and returns the new recipient-row ID. It is
        /// normally called after insertCorreioMensagem has supplied idCorreioMensagem.
        /// </summary>
        public long? insertCorreioMensagemUsuario(long idCorreioMensagem, long idUsuario)
        {
            // The same ID reservation as in insertCorreioMensagem, here drawn for the recipient
            // table.
            long idCorreioMensagemUsuario = DralaTra.getInstance().getNextID("CORREIOMENSAGEMUSUARIO");

            if (idCorreioMensagemUsuario.Equals(0))
            {
                throw new Exception("Não foi possível inserir o registro. Realize uma sincronização.");
            }

            // The read time is not among the inserted columns, so the new row starts unread. It
            // will then be counted by countCorreioMensagemEntradaNaoLida.
            if (Insert(@"INSERT 
                           INTO CORREIOMENSAGEMUSUARIO (IDCORREIOMENSAGEMUSUARIO, 
                                                        IDCORREIOMENSAGEM, 
                                                        IDUSUARIO) 
                         VALUES (?,?,?) ", new object[] { idCorreioMensagemUsuario, idCorreioMensagem, idUsuario }, true, true) != 1)
            {
                throw new Exception("Não foi possível inserir o registro.");
            }

            return idCorreioMensagemUsuario;
        }

        /// <summary>
        /// Lists the current user's unread inbox messages, newest first, with sender name and
        /// service type description, under the same sync-state filter as the sent queries. The
        /// sender name is returned in column NOME here, not NOME_USUARIO as in the other queries.
        /// </summary>
        public List<domain.correiomensagem.CorreioMensagem> findCorreioMensagemEntradaNaoLida()
        {
            // The unprefixed columns such as ASSUNTO and DATAHORALEITURA resolve to whichever
            // joined table contains them. Adding a column with the same name to another joined
            // table would make those references ambiguous.
            return Select<domain.correiomensagem.CorreioMensagem>(@"SELECT CM.IDCORREIOMENSAGEM, 
                                                     ASSUNTO, 
                                                     MENSAGEM, 
                                                     CM.IDUSUARIO, 
                                                     TA.IDTIPODEATENDIMENTO, 
                                                     DATAHORALEMBRETE, 
                                                     COPIAPOREMAIL, 
                                                     CM.DATACADASTRO, 
                                                     USUARIO.NOME, 
                                                     CMU.DATAHORALEITURA, 
                                                     IDCORREIOMENSAGEMUSUARIO, 
                                                     TA.DESCRICAO AS TIPODEATENDIMENTO 
                                                FROM CORREIOMENSAGEM CM 
                                               INNER JOIN CORREIOMENSAGEMUSUARIO CMU ON (CM.IDCORREIOMENSAGEM = CMU.IDCORREIOMENSAGEM) 
                                               INNER JOIN USUARIO ON (USUARIO.IDUSUARIO = CM.IDUSUARIO) 
                                                LEFT JOIN TIPODEATENDIMENTO TA ON (TA.IDTIPODEATENDIMENTO = CM.IDTIPODEATENDIMENTO) 
                                                LEFT JOIN DCDATACHANGED DC ON DC.ID = CM.IDCORREIOMENSAGEM 
                                                                                                    AND DC.TABLENAME = 'CORREIOMENSAGEM'
                                               WHERE CMU.IDUSUARIO = ?  
                                                 AND " + (DCUtils.VersaoSync() == 1 ? "DC.ID IS NULL" : "CM.SYNCED = 1") + @" 
                                                 AND DATAHORALEITURA IS NULL ", MobileContext.Instance.getIdUsuario(), " ORDER BY CM.DATACADASTRO DESC ");
        }

        /// <summary>
        /// Counts what findCorreioMensagemEntradaNaoLida would list, using the same joins and
        /// filters apart from the service type join. That join is a left join and does not change
        /// the row count. The count runs asynchronously.
        /// </summary>
        public async Task<int> countCorreioMensagemEntradaNaoLida()
        {
            // The user ID is the only bound parameter. The sync condition is inserted as text
            // exactly as in the list query, so both stay consistent for either VersaoSync() value.
            return await ExecuteScalarAsync<int>(@"SELECT COUNT(CM.IDCORREIOMENSAGEM) 
                                                      FROM CORREIOMENSAGEM CM 
                                                     INNER JOIN CORREIOMENSAGEMUSUARIO CMU ON CM.IDCORREIOMENSAGEM = CMU.IDCORREIOMENSAGEM
                                                     INNER JOIN USUARIO ON USUARIO.IDUSUARIO = CM.IDUSUARIO
                                                      LEFT JOIN DCDATACHANGED DC ON DC.ID = CM.IDCORREIOMENSAGEM 
                                                                                                          AND DC.TABLENAME = 'CORREIOMENSAGEM'
                                                     WHERE CMU.IDUSUARIO = ?  
                                                       AND " + (DCUtils.VersaoSync() == 1 ? "DC.ID IS NULL" : "CM.SYNCED = 1") + @" 
                                                       AND CMU.DATAHORALEITURA IS NULL "
            , new object[] { MobileContext.Instance.getIdUsuario() }, "");
        }
    }
}
