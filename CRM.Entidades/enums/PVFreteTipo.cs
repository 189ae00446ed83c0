namespace CRM.Entidades.enums
{
    public enum PVFreteTipo
    {
        FOB,
        REDESPACHO,
        SEM_FRETE,
        SemFrete
    }
}
