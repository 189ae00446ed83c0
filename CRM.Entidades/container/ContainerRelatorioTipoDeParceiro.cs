namespace CRM.Entidades.container
{
    public class ContainerRelatorioTipoDeParceiro
    {
    }
}
