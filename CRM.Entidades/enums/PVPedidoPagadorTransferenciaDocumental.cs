namespace CRM.Entidades.enums
{
    /// <summary>Who pays the documentary transfer of an order item.</summary>
    public enum PVPedidoPagadorTransferenciaDocumental
    {
        Cliente = 1,
        Empresa = 2
    }
}
