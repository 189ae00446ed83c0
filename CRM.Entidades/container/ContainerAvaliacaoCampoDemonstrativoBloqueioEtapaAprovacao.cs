namespace CRM.Entidades.container
{
    public class ContainerAvaliacaoCampoDemonstrativoBloqueioEtapaAprovacao
    {
    }
}
