namespace CRM.Entidades.enums
{
    public enum ConfiguradorCampoDemonstrativoCamposObrigatoriosEnum
    {
        Ciclo,
        Canal,
        Cultivar,
        Espacamento,
        TipoPlantio,
        Observacao
    }
}
