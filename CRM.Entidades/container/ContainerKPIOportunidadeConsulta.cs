namespace CRM.Entidades.container
{
    public class ContainerKPIOportunidadeConsulta
    {
    }
}
