namespace CRM.Entidades.enums
{
    public enum AvaliacaoCampoDemonstrativoBloqueioEtapaSituacao
    {
    }
}
