/*
 * Declares the storage contract behind device synchronization. It reads and clears the
 * DCDataChanged and DCDataBaseLog rows for a sync id, and keeps a DCLogState record holding the
 * client log bytes and the bytes transmitted. It also holds the dbid with its last client and
 * server log positions and manages the DralaTra sequence ranges. Raw statements run through
 * insertRegistros, and table keys and columns are read by table name.
 */
using com.pelnedex.crm.domain.dcdatachanged;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using com.pelnedex.crm.domain.dcdatabaselog;

namespace com.pelnedex.crm.contracts.sincronizacao
{
    public interface ISincronizacaoRepository
    {
        Boolean registroExiste(String tabela, String campo, Object id);
        void deleteDataBaseChanged(long syncid);
        void deleteDataBaseLog(long syncid);
        void deleteDCSyncLog();
        void insertDCLogState(long id, DateTime datahorainicio, byte[] logclient, long bytestransmitidos, long dbid);
        void insertDralaTra(long sequencia, long inicioAtual, long finalAtual);
        void insertDbid(long dbid, long lastClientLog, long lastServerLog, long idUsuario);
        /// <summary>
        /// comitar defaults to true. consulta is a statement string, and parametros supplies its
        /// values as an object array.
        /// </summary>
        void insertRegistros(String consulta, Object[] parametros, bool comitar = true);
        Nullable<long> findDbid();
        Nullable<long> findInicioProxSequence();
        Nullable<long> findLastIdDCLogState();
        Nullable<long> findInicioAtualSequence();
        byte[] findLogClient(long id);
        long findLastClientLog();
        long findLastServerLog();
        String findPrimaryKey(String tablename);
        List<String> findColumns(String tablename);
        long findSyncid();
        List<DCDataChanged> findDCDataChanged(long lastClientC, long syncid);
        List<DCDataBaseLog> findDCDataBaseLog(long lastClientC, long syncid);
        /// <summary>
        /// Two overloads update DCLogState by id. One stores the client log bytes and the other the
        /// finish time, each together with the bytes transmitted.
        /// </summary>
        void updateDCLogState(Byte[] logclient, long bytestransmitidos, long id);
        void updateDCLogState(DateTime datahorafim, long bytestransmitidos, long id);
        void updateDralaTra(long inicioProx, long finalProx);
        void updateLastDralaTra();
        void updateLastClientLog(long lastClientLog);
        void updateLastServerLog(long lastServerLog);
        void updateVersion(string version);
        /// <summary>
        /// Vacuum has a Task-returning twin, VacuumAsync, for callers that must not block.
        /// </summary>
        void Vacuum();
        Task VacuumAsync();
    }
}
