namespace CRM.Entidades.container
{
    public class ContainerPulverizacaoNovaDados
    {
    }
}
