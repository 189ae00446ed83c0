namespace CRM.Entidades.enums
{
    public enum RegraEtapaFaixaTipoDeFaixa
    {
        Obrigatorio
    }
}
