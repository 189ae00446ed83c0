using CRM.Entidades.entidades;

namespace CRM.Entidades.container
{
    public class ContainerValidaEdicaoPVPedido
    {
        public PVPedido PVPedido { get; set; }
    }
}
