namespace CRM.Entidades.container
{
    public class ContainerConsultaEscoamentoUsuario
    {
    }
}
