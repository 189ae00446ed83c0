namespace CRM.Entidades.enums
{
    public enum ColetaAssinatura
    {
        Obrigatorio,
        ApenasConfigurador
    }
}
