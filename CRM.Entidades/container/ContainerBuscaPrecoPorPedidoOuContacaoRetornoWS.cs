using CRM.Entidades.entidades;

namespace CRM.Entidades.container
{
    public class ContainerBuscaPrecoPorPedidoOuContacaoRetornoWS
    {
        public Filial Filial { get; set; }
    }
}
