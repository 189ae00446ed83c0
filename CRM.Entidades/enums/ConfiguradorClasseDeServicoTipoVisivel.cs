namespace CRM.Entidades.enums
{
    public enum ConfiguradorClasseDeServicoTipoVisivel
    {
        Exibir,
        Obrigatorio
    }
}
