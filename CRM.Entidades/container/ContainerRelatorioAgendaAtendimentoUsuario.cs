namespace CRM.Entidades.container
{
    public class ContainerRelatorioAgendaAtendimentoUsuario
    {
    }
}
