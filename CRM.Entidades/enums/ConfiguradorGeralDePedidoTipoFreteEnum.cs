namespace CRM.Entidades.enums
{
    public enum ConfiguradorGeralDePedidoTipoFreteEnum
    {
        Tipo,
        TIPOPRODUTO,
        NAO,
        Area,
        Produto
    }
}
