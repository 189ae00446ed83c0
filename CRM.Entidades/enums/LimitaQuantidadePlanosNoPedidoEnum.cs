namespace CRM.Entidades.enums
{
    public enum LimitaQuantidadePlanosNoPedidoEnum
    {
        Sim
    }
}
