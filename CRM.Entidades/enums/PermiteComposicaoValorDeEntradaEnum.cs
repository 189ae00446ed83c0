namespace CRM.Entidades.enums
{
    public enum PermiteComposicaoValorDeEntradaEnum
    {
        Nao
    }
}
