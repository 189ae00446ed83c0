namespace CRM.Entidades.container
{
    public class ContainerBuscaVinculoLocais
    {
        public long? IDPARCEIRO { get; set; }
        public string PARCEIRO { get; set; }
        public long? IDLOCAL { get; set; }
        public string LOCAL { get; set; }
        public string CIDADE { get; set; }
        public string ESTADO { get; set; }
    }
}
