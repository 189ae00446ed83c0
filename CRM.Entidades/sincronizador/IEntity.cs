namespace CRM.Entidades.sincronizador
{
    /// <summary>
    /// An entity of the server model (mapped by the server's CRMContext).
    /// </summary>
    public interface IEntity
    {
    }

    /// <summary>
    /// An entity stored in the client's SQLite database (mapped by CRMClientContext).
    /// </summary>
    public interface ISQLiteEntity
    {
    }
}
