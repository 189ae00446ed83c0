namespace CRM.Entidades.enums
{
    public enum ConfiguradorCampoDemonstrativoAvaliacaoResultadosEnum
    {
        Configurador,
        SomenteSafraDoPedido
    }
}
