namespace CRM.Entidades.enums
{
    public enum ConfiguradorCampoDemonstrativoRegiaoEnum
    {
        Obrigatorio,
        Opcional,
        Oculto
    }
}
