namespace CRM.Entidades.entidades
{
    /// <summary>
    /// An order's currency data as the item screen reads it: the currency and the currency code
    /// the values are in (1 = the system's default currency).
    /// </summary>
    public class PVPedidoMoedaDados
    {
        public PVMoeda MoedaEntidade { get; set; }
        public int Moeda { get; set; }
    }
}
