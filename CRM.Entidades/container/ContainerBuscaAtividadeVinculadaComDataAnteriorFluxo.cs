namespace CRM.Entidades.container
{
    public class ContainerBuscaAtividadeVinculadaComDataAnteriorFluxo
    {
    }
}
