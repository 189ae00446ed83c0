namespace CRM.Entidades.container
{
    public class ContainerConsultaEscoamentoParam
    {
    }
}
