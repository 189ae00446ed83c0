namespace CRM.Entidades.container
{
    public class ContainerRelatorioAgendaAtendimento
    {
    }
}
