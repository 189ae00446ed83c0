namespace CRM.Entidades.container
{
    public class ContainerConsultaComissao
    {
    }
}
