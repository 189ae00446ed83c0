namespace CRM.Entidades.enums
{
    public enum EnumUsarLocaldeEntregadoPedido
    {
        Adicionais,
        Fixos
    }
}
