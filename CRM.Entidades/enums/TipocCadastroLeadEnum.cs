namespace CRM.Entidades.enums
{
    public enum TipocCadastroLeadEnum
    {
        Nenhum
    }
}
