namespace CRM.Entidades.enums
{
    public enum TipoRelatorioOnlineService
    {
        PDF
    }
}
