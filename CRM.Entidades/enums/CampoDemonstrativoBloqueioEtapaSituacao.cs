namespace CRM.Entidades.enums
{
    public enum CampoDemonstrativoBloqueioEtapaSituacao
    {
    }
}
