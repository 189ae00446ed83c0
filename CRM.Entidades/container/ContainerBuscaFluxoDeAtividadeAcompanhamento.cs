namespace CRM.Entidades.container
{
    public class ContainerBuscaFluxoDeAtividadeAcompanhamento
    {
    }
}
