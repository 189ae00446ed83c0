using System.Collections.Generic;
using CRM.Entidades.entidades;

namespace CRM.Entidades.container
{
    /// <summary>The channels found by a channel search.</summary>
    public class ContainerBuscaParceiroCanalRetorno
    {
        public List<ParceiroCanal> ReturnListParceiroCanal { get; set; } = new List<ParceiroCanal>();
    }
}
