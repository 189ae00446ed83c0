namespace CRM.Entidades.plantiocolheita
{
    /// <summary>
    /// PLANTIOCOLHEITA.TIPO: 0 harvest, 1 planting (the DAOs' SQL reads planting as TIPO = 1).
    /// Kept apart from CRM.Entidades.enums so that files using the older data stack's enum of the
    /// same name beside CRM.Entidades.enums keep one meaning for the name.
    /// </summary>
    public enum TipoPlantioColheita
    {
        Colheita = 0,
        Plantio = 1
    }
}
