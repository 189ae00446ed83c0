namespace CRM.Entidades.enums
{
    public enum PVTipoMaquinaUsadoEnum
    {
        SomenteNova,
        SomenteUsada,
        NovaEUsada
    }
}
