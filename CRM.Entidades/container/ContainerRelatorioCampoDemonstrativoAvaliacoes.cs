namespace CRM.Entidades.container
{
    public class ContainerRelatorioCampoDemonstrativoAvaliacoes
    {
    }
}
