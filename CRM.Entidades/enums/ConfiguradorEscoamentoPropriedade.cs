namespace CRM.Entidades.enums
{
    public enum ConfiguradorEscoamentoPropriedade
    {
        Obrigatorio
    }
}
