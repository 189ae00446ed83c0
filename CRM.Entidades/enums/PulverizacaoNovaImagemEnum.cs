namespace CRM.Entidades.enums
{
    public enum PulverizacaoNovaImagemEnum
    {
        RECEITA_AGRONOMICA,
        CLIENTE,
        RESPONSAVEL_TECNICO
    }
}
