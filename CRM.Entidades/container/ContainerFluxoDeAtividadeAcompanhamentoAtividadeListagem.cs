namespace CRM.Entidades.container
{
    public class ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem
    {
    }
}
