namespace CRM.Entidades.container
{
    public class ContainerBuscaGrupoXCulturaXMapas
    {
    }
}
