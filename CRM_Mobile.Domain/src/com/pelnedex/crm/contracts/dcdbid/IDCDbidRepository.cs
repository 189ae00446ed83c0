/*
 * Declares access to the DCDbid record. insertDbid writes the dbid with both log positions and a
 * user id, and each update method later changes one position.
 */
using com.pelnedex.crm.domain.dcdbid;
using com.pelnedex.crm.contracts;

namespace com.pelnedex.crm.contracts.dcdbid
{
    public interface IDCDbidRepository : IRepository<DCDbid>
    {
        void insertDbid(decimal dbid, decimal lastClientLog, decimal lastServerLog, long idUsuario);

        /// <summary>
        /// The return type is nullable, unlike the two log readers, so callers must handle null.
        /// </summary>
        long? findDbid();
        long findLastClientLog();
        long findLastServerLog();

        void updateLastServerLog(decimal lastServerLog);

        void updateLastClientLog(decimal lastClientLog);
    }
}
