namespace CRM.Entidades.container
{
    public class ContainerOportunidadeMotivoFechamentoCabecalho
    {
        public long? IDOPORTUNIDADE { get; set; }
        public string OPORTUNIDADEDESCRICAO { get; set; }
        public long? IDFILIAL { get; set; }
        public string FILIALDESCRICAO { get; set; }
        public long IDVENDEDOR { get; set; }
        public string VENDEDORDESCRICAO { get; set; }
        public long IDMOTIVONAOFECHAMENTO { get; set; }
        public string MOTIVODESCRICAO { get; set; }
        public long? IDPARCEIRO { get; set; }
        public string PARCEIRODESCRICAO { get; set; }
        public long? IDGRUPOEMPRESARIAL { get; set; }
        public string GRUPOEMPRESARIALDESCRICAO { get; set; }
        public long IDEMPRESA { get; set; }
        public string EMPRESADESCRICAO { get; set; }
        public string MOTIVOCOMPRAOBJECAO { get; set; }
    }
}
