namespace CRM.Entidades.container
{
    public class ContainerBuscaTiposDeSolicitacaoDeServicos
    {
    }
}
