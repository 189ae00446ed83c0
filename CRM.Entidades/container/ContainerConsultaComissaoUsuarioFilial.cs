namespace CRM.Entidades.container
{
    public class ContainerConsultaComissaoUsuarioFilial
    {
    }
}
