using System.Collections.Generic;

namespace CRM.Entidades.container
{
    public class ContainerCalculaFrete
    {
        public List<ContainerCalculaFreteItens> ListContainerItemCalculaFrete { get; set; }
    }
}
