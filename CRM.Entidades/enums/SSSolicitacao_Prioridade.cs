namespace CRM.Entidades.enums
{
    public enum SSSolicitacao_Prioridade
    {
    }
}
