namespace CRM.Entidades.container
{
    public class ContainerAcompanhamentoDeSaldoDeCotas
    {
    }
}
