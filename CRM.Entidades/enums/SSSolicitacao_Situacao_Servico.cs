namespace CRM.Entidades.enums
{
    public enum SSSolicitacao_Situacao_Servico
    {
        Finalizada,
        Executado,
        EmAndamento
    }
}
