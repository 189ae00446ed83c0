namespace CRM.Entidades.container
{
    public class ContainerWidgetResumoNegocios
    {
        public long? IDUSUARIO { get; set; }
        public string CONSULTOR { get; set; }
        public decimal? AREACULTIVAVEL { get; set; }
        public decimal POTENCIAL { get; set; }
        public string INSUMOPLANEJADO { get; set; }
        public string VENDAS { get; set; }
        public long? IDPARCEIRO { get; set; }
        public long? IDLOCAL { get; set; }
    }
}
