namespace CRM.Entidades.enums
{
    public enum TipoPlantioColheita
    {
        Colheita,
        PLANTIO,
        Plantio
    }
}
