namespace CRM.Entidades.container
{
    public class ContainerFiltropolivalenteBuscaParceiro
    {
    }
}
