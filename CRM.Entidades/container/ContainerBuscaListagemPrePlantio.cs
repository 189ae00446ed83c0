namespace CRM.Entidades.container
{
    public class ContainerBuscaListagemPrePlantio
    {
    }
}
