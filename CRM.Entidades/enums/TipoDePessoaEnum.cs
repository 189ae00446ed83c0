namespace CRM.Entidades.enums
{
    public enum TipoDePessoaEnum
    {
        PessoaFisica,
        PessoaJuridica,
        PESSOA_FISICA
    }
}
