namespace CRM.Entidades.container.RelatorioParceirosSemAtendimento
{
    public class ContainerRelatorioParceirosSemAtendimento
    {
    }
}
