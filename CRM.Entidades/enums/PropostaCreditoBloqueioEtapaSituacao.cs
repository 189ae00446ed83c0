namespace CRM.Entidades.enums
{
    /// <summary>
    /// SITUACAO of an approval-blocking stage; a pending stage is 1, as the order stages' SQL
    /// reads it (the DAO lists the pending ones).
    /// </summary>
    public enum PropostaCreditoBloqueioEtapaSituacao
    {
        Pendente = 1
    }
}
