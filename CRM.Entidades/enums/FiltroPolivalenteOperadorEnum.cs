namespace CRM.Entidades.enums
{
    public enum FiltroPolivalenteOperadorEnum
    {
        Igual,
        Diferente,
        Contem,
        Maior,
        Menor
    }
}
