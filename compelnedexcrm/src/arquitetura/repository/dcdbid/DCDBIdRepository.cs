/*
 * A singleton handle for the DBId repository, plus extension methods that pass reads of the last
 * DBId and updates of the finished-transmission flag to TSincDBIDRepository.Instance.
 */
using CRM.Data.Repository;
using Mono.Data.Sqlite.Orm;

namespace com.pelnedex.crm.arquitetura.repository.dcdbid
{
    public class DCDbidRepository
    {
        private DCDbidRepository() { }

        static DCDbidRepository()
        {
            Instance = new DCDbidRepository();
        }

        public static DCDbidRepository Instance { get; }
    }

    public static class DCDbidRepositoryExtension
    {

        public static CRM.Data.TSincDBId getDBIdCurrentUsuario(this DCDbidRepository instance)
        {
            return TSincDBIDRepository.Instance.GetLastId();
        }

        /// <summary>
        /// The sync mode chooses the key property passed along: "DBId" for the new sync, "Id"
        /// otherwise. The instance argument is not used.
        /// </summary>
        public static void updateTrasmisacaoFinalizada(this DCDbidRepository instance, bool isNewSync, bool isTransmissaoFinalizada)
        {
            string constrProperty;
            if (isNewSync) constrProperty = "DBId"; else constrProperty = "Id";
            TSincDBIDRepository.Instance.UpdateTrasmisacaoFinalizada(isTransmissaoFinalizada, constrProperty);
        }

    }
}
