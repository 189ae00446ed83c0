namespace CRM.Entidades.container
{
    public class ContainerKPITotalDeOportunidadesAtivasPorEtapa
    {
    }
}
