namespace CRM.Entidades.enums
{
    public enum LgpdBloqueioEtapaSituacao
    {
    }
}
