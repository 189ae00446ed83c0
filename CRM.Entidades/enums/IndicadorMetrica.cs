namespace CRM.Entidades.enums
{
    public enum IndicadorMetrica
    {
        AtendimentosRealizados,
        OportunidadesGanhas
    }
}
