using System.Collections.Generic;

namespace CRM.Entidades.container
{
    /// <summary>
    /// An application map asked for a map request: the incidences to treat, the machinery that
    /// applies it and its flow rate.
    /// </summary>
    public class ContainerMapaAplicacao
    {
        public long IDMapaSolicitacao { get; set; }
        public List<ContainerMapaIncidencia> ListaMapaIncidencia { get; set; }
        public List<ContainerMaquinarioParceira> ListaMaquinarioParceira { get; set; }
        public int? Vazao { get; set; }
    }
}
