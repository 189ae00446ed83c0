namespace CRM.Entidades.enums
{
    public enum CondicoesClimaticasEnum
    {
    }
}
