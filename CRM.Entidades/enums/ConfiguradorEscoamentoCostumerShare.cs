namespace CRM.Entidades.enums
{
    public enum ConfiguradorEscoamentoCostumerShare
    {
        DispensaInformacao,
        Nao
    }
}
