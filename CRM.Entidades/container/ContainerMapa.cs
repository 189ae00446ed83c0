using System;

namespace CRM.Entidades.container
{
    /// <summary>
    /// A processed-image map of the chosen field: the map request and the date it evaluates.
    /// </summary>
    public class ContainerMapa
    {
        public long IDMapaSolicitacao { get; set; }
        public DateTime? DataAvaliacao { get; set; }
    }
}
