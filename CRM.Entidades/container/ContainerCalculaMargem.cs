using System.Collections.Generic;

namespace CRM.Entidades.container
{
    public class ContainerCalculaMargem
    {
        public List<ContainerCalculaMargemItem> ListItens { get; set; }
        public List<ContainerCalculaMargemClasse> ListClasses { get; set; }
    }
}
