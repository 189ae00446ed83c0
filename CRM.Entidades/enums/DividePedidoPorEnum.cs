namespace CRM.Entidades.enums
{
    public enum DividePedidoPorEnum
    {
        Vencimento
    }
}
