namespace CRMSync.Common.Database
{
    /// <summary>
    /// The transaction of the local database the sync writes through.
    /// </summary>
    public interface IDatabaseTransaction
    {
        void Begin();

        void Commit();

        void Rollback();
    }
}
