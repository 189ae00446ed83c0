namespace CRM.Entidades.enums
{
    public enum ConfiguradorAvaliacaoTipoAvaliacaoEnum
    {
        TECNICA,
        COMERCIAL,
        FINANCEIRA
    }
}
