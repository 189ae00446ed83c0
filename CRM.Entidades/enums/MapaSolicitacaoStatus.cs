namespace CRM.Entidades.enums
{
    public enum MapaSolicitacaoStatus
    {
        EmAndamento,
        Finalizado
    }
}
