namespace CRM.Entidades.container
{
    public class ContainerBuscaEscoamentoParceiro
    {
    }
}
