using CRM.DAO;
using CRM_Mobile.Domain.com.pelnedex.cm.interfaces;

namespace com.pelnedex.crm.fragments.interfacebo
{
    /// <summary>
    /// The query cache the repositories clear after they write (CacheRepository): the cached
    /// results of the DAOs' cache (CacheDAO), dropped by the SQL that filled them.
    /// </summary>
    public class CacheBOImpl : ICacheBO
    {
        public void RemoveCacheBySQL(string sql)
        {
            new CRM.DAO.dao.CacheDAO().RemoveCacheBySQL(sql);
        }
    }
}
