namespace CRM.Entidades.container
{
    public class ContainerMapaIncidencia
    {
        public long IDMapaIncidencia { get; set; }
        public string MapaIncidenciaEntidade { get; set; }
    }
}
