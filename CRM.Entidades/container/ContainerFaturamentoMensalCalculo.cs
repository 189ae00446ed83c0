namespace CRM.Entidades.container
{
    public class ContainerFaturamentoMensalCalculo
    {
    }
}
