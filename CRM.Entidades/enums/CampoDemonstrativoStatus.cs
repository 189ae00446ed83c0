namespace CRM.Entidades.enums
{
    public enum CampoDemonstrativoStatus
    {
        RealizadoComRevisao,
        Rascunho,
        Devolvido,
        ConfirmadoAprovador,
        Rejeitado,
        AguardandoConfirmacao,
        Cancelado,
        Agendado,
        Visitado,
        AGUARDANDO_APROVACAO,
        Finalizado
    }
}
