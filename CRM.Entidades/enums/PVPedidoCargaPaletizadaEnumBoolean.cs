namespace CRM.Entidades.enums
{
    /// <summary>
    /// The palletized-load choice as the yes/no value the order stores: Nao is false and Sim is
    /// true (cast with (bool)).
    /// </summary>
    public sealed class PVPedidoCargaPaletizadaEnumBoolean
    {
        public static readonly PVPedidoCargaPaletizadaEnumBoolean Nao = new PVPedidoCargaPaletizadaEnumBoolean(false);
        public static readonly PVPedidoCargaPaletizadaEnumBoolean Sim = new PVPedidoCargaPaletizadaEnumBoolean(true);

        private readonly bool valor;

        private PVPedidoCargaPaletizadaEnumBoolean(bool valor)
        {
            this.valor = valor;
        }

        public static explicit operator bool(PVPedidoCargaPaletizadaEnumBoolean opcao) => opcao.valor;
    }
}
