namespace CRM.Entidades.enums
{
    public enum DCTipoNotificacao
    {
        Tarefa,
        MensagemCRMChat,
        MensagemCRM
    }
}
