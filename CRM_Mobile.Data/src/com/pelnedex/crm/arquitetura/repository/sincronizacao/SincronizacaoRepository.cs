using com.pelnedex.crm.domain.DCLOG;
using CRM_Mobile.Domain;
using com.pelnedex.crm.contracts.sincronizacao;
using com.pelnedex.crm.domain.pragmatableinfo;
using com.pelnedex.crm.domain.dcdatachanged;
using com.pelnedex.crm.domain.dcdatabaselog;
using com.pelnedex.crm.domain.dclogstate;
using com.pelnedex.crm.domain.dralatra;
using com.pelnedex.crm.domain.dcsyncid;
using com.pelnedex.crm.domain.dcdbid;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace com.pelnedex.crm.arquitetura.repository.sincronizacao
{
    public class SincronizacaoRepository : Repository, ISincronizacaoRepository
    {
        static SincronizacaoRepository _Instance = null;
        public static SincronizacaoRepository Instance
        {
            get
            {
                if (_Instance == null)
                    _Instance = new SincronizacaoRepository();

                return _Instance;
            }
        }

        /// <summary>
        /// Only the value is a bound parameter; the table and column names are concatenated into
        /// the SQL, so they must be valid identifiers.
        /// </summary>
        public bool registroExiste(string tabela, string campo, object id)
        {
            string consulta = "SELECT COUNT(1) FROM " + tabela + " WHERE " + campo + " = ?";

            return ExecuteScalar<int>(consulta, id, "") > 0;
        }

        /// <summary>
        /// Removes every change row up to and including the given syncid.
        /// </summary>
        public void deleteDataBaseChanged(long syncid)
        {
            Execute("DELETE FROM DCDATACHANGED WHERE SYNCID <= ?", syncid);
        }

        public void deleteDataBaseLog(long syncid)
        {
            Execute("DELETE FROM DCDATABASELOG WHERE SYNCID <=  ?", syncid);
        }

        public void deleteDCSyncLog()
        {
            Execute("DELETE FROM DCSYNCLOG");
        }

        /// <summary>
        /// TIPOSINCRONIZACAO and VERSAOSINCRONIZADOR are always written as the constants 0 and 1.
        /// </summary>
        public void insertDCLogState(long id, DateTime datahorainicio, byte[] logclient, long bytestransmitidos, long dbid)
        {
            Insert(@"INSERT INTO DCLOGSTATE (ID, DATAHORAINICIO, LOGCLIENT, BYTESTRANSMITIDOS, DBID, TIPOSINCRONIZACAO, VERSAOSINCRONIZADOR) VALUES (?,?,?,?,?,?,?)", new object[]{id,
                                                                                        datahorainicio,
                                                                                        logclient,
                                                                                        bytestransmitidos,
                                                                                        dbid,
                                                                                        0,
                                                                                        1});
        }

        public void insertDralaTra(long sequencia, long inicioAtual, long finalAtual)
        {
            Insert(@"INSERT INTO DRALATRA (SEQUENCIA, INICIOATUAL, FINALATUAL) VALUES (?,?,?)", new object[]{sequencia,
                                                                                                      inicioAtual,
                                                                                                      finalAtual});
        }

        /// <summary>
        /// Reads DCDBID first and throws if any row exists, so the table holds at most one device
        /// id. The single-row updates of LASTCLIENTLOG and LASTSERVERLOG rely on this.
        /// </summary>
        public void insertDbid(long dbid, long lastClientLog, long lastServerLog, long idUsuario)
        {
            List<DCDbid> lista = Select<DCDbid>("SELECT DBID, LASTCLIENTLOG, LASTSERVERLOG, IDUSUARIO FROM DCDBID");
            if (lista != null && lista.Count > 0)
            {
                throw new System.Exception("Um dispositivo não pode ter mais de um DBID! Reinstale a aplicação e gere uma nova base.");
            }

            Insert(@"INSERT INTO DCDBID (DBID, LASTCLIENTLOG, LASTSERVERLOG, IDUSUARIO) VALUES (?,?,?,?)", new object[]{dbid,
                                                                                                     lastClientLog,
                                                                                                     lastServerLog,
                                                                                                     idUsuario});
        }

        /// <summary>
        /// Forwards the caller's SQL and the comitar flag unchanged to Insert, always with false as
        /// the third argument.
        /// </summary>
        public void insertRegistros(string consulta, object[] parametros, bool comitar = true)
        {
            Insert(consulta, parametros, false, comitar);
        }

        public long? findDbid()
        {
            return Select<DCDbid>("SELECT DBID FROM DCDBID")?.FirstOrDefault()?.dbId;
        }

        public long? findInicioProxSequence()
        {
            return Select<DralaTra>("SELECT INICIOPROX FROM DRALATRA")?.FirstOrDefault()?.inicioProx;
        }

        public long? findLastIdDCLogState()
        {
            // MAX(ID) is aliased DBID so it maps onto the dbId property. The result is null when
            // no row or value comes back.
            return Select<DCLogState>("SELECT MAX(ID) AS DBID FROM DCLOGSTATE")?.FirstOrDefault()?.dbId;
        }

        public long? findInicioAtualSequence()
        {
            return Select<DralaTra>("SELECT INICIOATUAL FROM DRALATRA")?.FirstOrDefault()?.inicioAtual;
        }

        public byte[] findLogClient(long id)
        {
            return Select<DCLogState>("SELECT LOGCLIENT FROM DCLOGSTATE WHERE ID = ?", id)?.FirstOrDefault()?.logClient;
        }

        /// <summary>
        /// Returns 0 instead of null when DCDBID has no row.
        /// </summary>
        public long findLastClientLog()
        {
            return Select<DCDbid>("SELECT LASTCLIENTLOG FROM DCDBID")?.FirstOrDefault()?.lastClientLog ?? 0;
        }

        public long findLastServerLog()
        {
            return Select<DCDbid>("SELECT LASTSERVERLOG FROM DCDBID")?.FirstOrDefault()?.lastServerLog ?? 0;
        }

        Dictionary<string, List<PragmaTableInfo>> colunas = new Dictionary<string, List<PragmaTableInfo>>();

        /// <summary>
        /// Returns the column whose pk is 1, which in a composite key is only the first key column.
        /// A table with no key, or with no columns, makes FirstOrDefault return null. The resulting
        /// exception, like any other in the block, is caught and turned into a null result.
        /// </summary>
        public string findPrimaryKey(string tablename)
        {
            try
            {
                tablename = tablename.Trim().ToUpper();
                if (!colunas.ContainsKey(tablename))
                {
                    List<PragmaTableInfo> lista = Select<PragmaTableInfo>("PRAGMA TABLE_INFO(" + tablename + ")");
                    colunas.Add(tablename, lista);
                }

                return colunas[tablename].Where(s => s.pk == 1).FirstOrDefault().name;
            }
            catch
            {
                return null;
            }
        }

        public List<string> findColumns(string tablename)
        {
            tablename = tablename.Trim().ToUpper();
            if (!colunas.ContainsKey(tablename))
            {
                List<PragmaTableInfo> lista = Select<PragmaTableInfo>("PRAGMA TABLE_INFO(" + tablename + ")");
                colunas.Add(tablename, lista);
            }

            return colunas[tablename].Select(s => s.name).ToList();
        }

        public List<PragmaTableInfo> getAllColumnsDetaulsFromTable(string tablename)
        {
            tablename = tablename.Trim().ToUpper();
            if (!colunas.ContainsKey(tablename))
            {
                List<PragmaTableInfo> lista = Select<PragmaTableInfo>("PRAGMA TABLE_INFO(" + tablename + ")");
                colunas.Add(tablename, lista);
            }

            return colunas[tablename];
        }

        /// <summary>
        /// Returns 0 when DCSYNCID has no row.
        /// </summary>
        public long findSyncid()
        {
            DCSyncId syncid = Select<DCSyncId>("SELECT SYNCID FROM DCSYNCID")?.FirstOrDefault();
            if (syncid != null)
            {
                return syncid.syncId;
            }

            return 0;
        }

        /// <summary>
        /// Both bounds are exclusive. For example, lastClientC 10 and syncid 15 return syncids 11
        /// through 14 in ascending order.
        /// </summary>
        public List<DCDataChanged> findDCDataChanged(long lastClientC, long syncid)
        {
            return Select<DCDataChanged>("SELECT XML, SYNCID, ID, TABLENAME, COMMAND, DBID FROM DCDATACHANGED WHERE SYNCID > ? AND SYNCID < ? ORDER BY SYNCID ASC", new object[] { lastClientC, syncid });
        }

        public List<DCDataBaseLog> findDCDataBaseLog(long lastClientC, long syncid)
        {
            return Select<DCDataBaseLog>("SELECT SYNCID, LOG FROM DCDATABASELOG WHERE SYNCID > ? AND SYNCID < ? ORDER BY SYNCID ASC", new object[] { lastClientC, syncid });
        }

        public List<DCLog> findDCDLog(long lastClientC, long syncid)
        {
            return Select<DCLog>("SELECT SYNCID, LOG FROM DCLOG WHERE SYNCID > ? AND SYNCID < ? ", new object[] { lastClientC, syncid });
        }

        /// <summary>
        /// This overload stores a new client log blob. The DateTime overload below stores the
        /// finish time; both overwrite the byte count.
        /// </summary>
        public void updateDCLogState(byte[] logclient, long bytestransmitidos, long id)
        {
            Execute("UPDATE DCLOGSTATE SET LOGCLIENT = ?, BYTESTRANSMITIDOS = ? WHERE ID = ?", new object[]{logclient,
                                                                                              bytestransmitidos,
                                                                                              id});

        }

        public void updateDCLogState(DateTime datahorafim, long bytestransmitidos, long id)
        {
            Execute("UPDATE DCLOGSTATE SET DATAHORAFIM = ?, BYTESTRANSMITIDOS = ? WHERE ID = ?", new object[] {
                                                                        datahorafim,
                                                                        bytestransmitidos,
                                                                        id});
        }

        /// <summary>
        /// No WHERE clause, so every DRALATRA row gets the same next range.
        /// </summary>
        public void updateDralaTra(long inicioProx, long finalProx)
        {
            Execute("UPDATE DRALATRA SET INICIOPROX = ?, FINALPROX = ?", new object[]{inicioProx,
                                                                        finalProx});
        }

        /// <summary>
        /// Copies SEQUENCIA into ULTIMASEQUENCIA on every DRALATRA row.
        /// </summary>
        public void updateLastDralaTra()
        {
            Execute("UPDATE DRALATRA SET ULTIMASEQUENCIA = SEQUENCIA");
        }

        /// <summary>
        /// No WHERE clause, so it relies on DCDBID holding a single row.
        /// </summary>
        public void updateLastClientLog(long lastClientLog)
        {
            Execute("UPDATE DCDBID SET LASTCLIENTLOG = ?", lastClientLog);
        }

        public void updateLastServerLog(long lastServerLog)
        {
            Execute("UPDATE DCDBID SET LASTSERVERLOG = ?", lastServerLog);
        }

        /// <summary>
        /// No WHERE clause, so it sets the version on every row of VERSION.
        /// </summary>
        public void updateVersion(String version)
        {
            Execute("UPDATE VERSION SET VERSION = ?", version);
        }

        public void Vacuum()
        {

        }

        public async Task VacuumAsync()
        {

        }
    }
}
