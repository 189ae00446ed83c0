namespace CRMSync.Client.Enums
{
    /// <summary>
    /// Kind of sync session the server is told about when the session starts: a full sync
    /// (send and receive) or a send of local data only.
    /// </summary>
    public enum TipoSincronizacao
    {
        Sincronizar = 1,
        EnviarDados = 2
    }
}
