/*
 * Declares the cascade operations that carry an insert, update or delete of a SyncEntity over to
 * other records; the delete and get-delete calls each come in a pair, one overload of which takes
 * a caller-supplied set of entities.
 */
using CRM.Entidades.entidades;
using CRM.Entidades.sincronizador;
using System.Collections.Generic;

namespace CRMSync.Data.Cascade
{
    public interface ICascadeProcessor
    {
        void CascadeInsert(SyncEntity newEntity);
        void CascadeUpdateSync(SyncEntity newEntity, Dictionary<string, List<string>> dict = null);
        void CascadeUpdate(SyncEntity newEntity, Dictionary<string, List<string>> dict = null);
        /// <summary>
        /// Same as the other CascadeUpdate overloads, plus a forceUpdate flag; dict defaults to
        /// null when omitted.
        /// </summary>
        void CascadeUpdate(SyncEntity newEntity, bool forceUpdate, Dictionary<string, List<string>> dict = null);
        void CascadeDelete(SyncEntity oldEntity, IEnumerable<string> listNameEntities, bool inHierarchicalOrder = false);
        /// <summary>
        /// The caller owns the visited set and can share it across calls.
        /// </summary>
        void CascadeDelete(SyncEntity oldEntity, IEnumerable<string> listNameEntities, HashSet<SyncEntity> visited);
        /// <summary>
        /// Returns DeletedRecord items rather than void.
        /// </summary>
        IEnumerable<DeletedRecord> CascadeGetDelete(SyncEntity oldEntity);
        IEnumerable<DeletedRecord> CascadeGetDelete(SyncEntity oldEntity, HashSet<SyncEntity> visited);
    }
}
