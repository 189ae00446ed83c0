namespace CRM.Entidades.container
{
    public class ContainerFluxoDeAtividadeAcompanhamentoDetalheParceiro
    {
    }
}
