using System.Collections.Generic;

namespace CRM.Entidades.container
{
    public class ContainerBuscaAprovacaoPendenteParam
    {
        public ContainerBuscaAprovacaoPendenteOrigem Origem { get; set; }
        public long IDUsuario { get; set; }
        public List<long> IDsPVPedido { get; set; }
        public List<long> IDsUsuariosPedidoCadastro { get; set; }
        public long[] IDsFiliaisUsuario { get; set; }
    }
}
