namespace CRM.Entidades.enums
{
    public enum TipoOrigemMapa
    {
        OcorrenciaIdentificada,
        CampoDemonstrativo,
        Propriedade,
        AreaTransito
    }
}
