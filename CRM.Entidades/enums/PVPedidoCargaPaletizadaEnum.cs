namespace CRM.Entidades.enums
{
    public enum PVPedidoCargaPaletizadaEnum
    {
        Nao,
        Sim
    }
}
