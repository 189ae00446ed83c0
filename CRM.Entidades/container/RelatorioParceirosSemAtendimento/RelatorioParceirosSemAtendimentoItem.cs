namespace CRM.Entidades.container.RelatorioParceirosSemAtendimento
{
    public class RelatorioParceirosSemAtendimentoItem
    {
    }
}
