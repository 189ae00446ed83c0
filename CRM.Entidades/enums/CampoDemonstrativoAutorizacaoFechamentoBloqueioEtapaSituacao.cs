namespace CRM.Entidades.enums
{
    public enum CampoDemonstrativoAutorizacaoFechamentoBloqueioEtapaSituacao
    {
    }
}
