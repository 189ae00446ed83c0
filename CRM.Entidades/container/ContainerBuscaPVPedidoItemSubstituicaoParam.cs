using System.Collections.Generic;

namespace CRM.Entidades.container
{
    public class ContainerBuscaPVPedidoItemSubstituicaoParam
    {
        public long? IDParceiro { get; set; }
        public long? IDProduto { get; set; }
        public List<long> ListIDUsuarioCadastro { get; set; }
    }
}
