namespace CRM.Entidades.container
{
    public class ContainerAcompanhamentoSafraAssistTecnica_Fases_Estagio
    {
    }
}
