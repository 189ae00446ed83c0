using System.Collections.Generic;

namespace CRM.Entidades.container
{
    public class ContainerBuscaSaldoEstoqueParam
    {
        public List<long> ListaIDFilial { get; set; }
        public List<long> ListaIDProduto { get; set; }
        public long? IDCicloEstoque { get; set; }
    }
}
