using System.Collections.Generic;

namespace CRM.Entidades.container
{
    public class ContainerBuscaSaldoEstoque
    {
        public List<ContainerBuscaSaldoEstoqueFilial> ListaEstoques { get; set; }
    }
}
