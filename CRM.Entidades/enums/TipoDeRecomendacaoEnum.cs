namespace CRM.Entidades.enums
{
    public enum TipoDeRecomendacaoEnum
    {
        EXPEDICAO,
        PorTanque,
        Aeronave
    }
}
