namespace CRM.Entidades.enums
{
    public enum SSSolicitacao_Exibicao
    {
        Obrigatorio,
        Negado,
        Ocultar
    }
}
