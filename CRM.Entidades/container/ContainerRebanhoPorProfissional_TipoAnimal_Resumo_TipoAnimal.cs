namespace CRM.Entidades.container
{
    public class ContainerRebanhoPorProfissional_TipoAnimal_Resumo_TipoAnimal
    {
    }
}
