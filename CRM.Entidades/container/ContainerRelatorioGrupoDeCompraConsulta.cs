namespace CRM.Entidades.container
{
    public class ContainerRelatorioGrupoDeCompraConsulta
    {
        public long? IDTIPOGRUPODECOMPRA { get; set; }
        public string DESCRICAOTIPOGRUPODECOMPRA { get; set; }
        public long IDGRUPODECOMPRA { get; set; }
        public string DESCRICAOGRUPODECOMPRA { get; set; }
        public long? IDPARCEIROSUPERIOR { get; set; }
        public string NOMEPARCEIROSUPERIOR { get; set; }
        public long? IDPARCEIRO { get; set; }
        public string NOMEPARCEIRO { get; set; }
        public decimal? AREACULTIVAVEL { get; set; }
    }
}
