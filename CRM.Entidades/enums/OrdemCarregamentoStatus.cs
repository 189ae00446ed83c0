namespace CRM.Entidades.enums
{
    public enum OrdemCarregamentoStatus
    {
        Aberta,
        Finalizada,
        NaoPreenchida,
        ABERTA,
        Entregue,
        Autorizado,
        Bloqueado,
        Cancelado,
        Todos
    }
}
