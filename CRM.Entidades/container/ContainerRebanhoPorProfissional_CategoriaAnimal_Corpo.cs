namespace CRM.Entidades.container
{
    public class ContainerRebanhoPorProfissional_CategoriaAnimal_Corpo
    {
    }
}
