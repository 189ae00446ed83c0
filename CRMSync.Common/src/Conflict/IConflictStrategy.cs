namespace CRMSync.Common.Conflict
{
    /// <summary>
    /// What the sync does with a local row the server's changes are about to overwrite or delete.
    /// </summary>
    public interface IConflictStrategy<T>
    {
        void OnDelete(T oldState);

        void OnUpdate(T oldState, T newState);
    }
}
