namespace CRM.Entidades.enums
{
    public enum PropostaCreditoBloqueioEtapaSituacao
    {
    }
}
