namespace CRM.Entidades.enums
{
    public enum PVPedidoCargaPaletizadaEnumBoolean
    {
        Nao,
        Sim
    }
}
