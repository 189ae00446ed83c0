using CRM.Entidades.entidades;

namespace CRM.Entidades.container
{
    public class ContainerMapaIncidencia
    {
        public long IDMapaIncidencia { get; set; }
        public MapaIncidencia MapaIncidenciaEntidade { get; set; }
    }
}
