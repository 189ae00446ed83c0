namespace CRM.Entidades.container
{
    public class ContainerFluxoDeAtividadeAcompanhamentoAtividade
    {
    }
}
