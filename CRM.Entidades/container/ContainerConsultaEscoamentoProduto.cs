namespace CRM.Entidades.container
{
    public class ContainerConsultaEscoamentoProduto
    {
    }
}
