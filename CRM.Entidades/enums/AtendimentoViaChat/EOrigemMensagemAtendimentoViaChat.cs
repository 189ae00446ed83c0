namespace CRM.Entidades.enums.AtendimentoViaChat
{
    public enum EOrigemMensagemAtendimentoViaChat
    {
        ENVIADA,
        RECEBIDA,
        Sistema,
        Parceiro
    }
}
