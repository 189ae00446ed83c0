namespace CRM.Entidades.enums
{
    public enum PlanejamentoMeta
    {
        PlanejamentoDiario,
        PlanejamentoMensal
    }
}
