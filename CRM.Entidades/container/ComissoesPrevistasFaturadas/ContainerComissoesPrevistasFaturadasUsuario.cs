namespace CRM.Entidades.container.ComissoesPrevistasFaturadas
{
    public class ContainerComissoesPrevistasFaturadasUsuario
    {
        public string NOMEUSUARIO { get; set; }
        public long? IDUSUARIO { get; set; }
        public decimal? COMISSAOTOTAL { get; set; }
    }
}
