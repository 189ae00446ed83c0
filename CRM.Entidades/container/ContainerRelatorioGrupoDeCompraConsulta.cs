namespace CRM.Entidades.container
{
    public class ContainerRelatorioGrupoDeCompraConsulta
    {
    }
}
