namespace CRM.Entidades.enums
{
    public enum TiposPVRegraTabelaPreco
    {
        Produto
    }
}
