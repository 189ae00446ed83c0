/*
 * Passes cache removal by SQL key on to the static _ICacheBO, which must be assigned before
 * RemoveCacheBySQL is called.
 */
using CRM_Mobile.Domain.com.pelnedex.cm.interfaces;

namespace com.pelnedex.crm.arquitetura.repository.cache
{
    public class CacheRepository: ICacheBO
    {
        public static ICacheBO _ICacheBO {get; set;}

        public void RemoveCacheBySQL(string chaveKey)
        {
            _ICacheBO.RemoveCacheBySQL(chaveKey);
        }
    }
}
