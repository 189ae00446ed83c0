namespace CRM.Entidades.enums
{
    public enum ConfiguradorCampoDemonstrativoObrigatoriedade
    {
        Obrigatorio,
        Ambiente,
        Sempre
    }
}
