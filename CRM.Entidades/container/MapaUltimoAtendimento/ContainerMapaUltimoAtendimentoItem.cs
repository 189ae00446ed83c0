namespace CRM.Entidades.container.MapaUltimoAtendimento
{
    public class ContainerMapaUltimoAtendimentoItem
    {
    }
}
