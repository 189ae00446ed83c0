/*
 * Declares a single void operation, RemoveCacheBySQL, whose only key is the SQL text.
 */
namespace CRM_Mobile.Domain.com.pelnedex.cm.interfaces
{
    public interface ICacheBO
    {
        void RemoveCacheBySQL(string sql);
    }
}
