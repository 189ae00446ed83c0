namespace CRM.Entidades.container
{
    public class ContainerAcompanhamentoSafraAssistTecnica_Colheita
    {
    }
}
