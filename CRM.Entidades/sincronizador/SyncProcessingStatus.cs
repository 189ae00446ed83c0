namespace CRM.Entidades.sincronizador
{
    /// <summary>
    /// State of the server's preparation of a table for one sync session (DCLogstateTable.State):
    /// Ready before the server starts, Pending/Processing while rows can be fetched, Synced once
    /// the table is complete, Error when the server's filter failed.
    /// </summary>
    public enum SyncProcessingStatus
    {
        Ready = 0,
        Pending = 1,
        Processing = 2,
        Synced = 3,
        Error = 4
    }
}
