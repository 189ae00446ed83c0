namespace CRM.Entidades.container
{
    public class ContainerRelatorioOnlineCroqui
    {
    }
}
