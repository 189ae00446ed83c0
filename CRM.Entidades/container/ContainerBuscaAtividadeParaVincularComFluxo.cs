namespace CRM.Entidades.container
{
    public class ContainerBuscaAtividadeParaVincularComFluxo
    {
        public long? IDPROPRIEDADE { get; set; }
        public string DESCRICAO { get; set; }
        public long IDCHAVE { get; set; }
        public long? IDVARIEDADE { get; set; }
        public long? IDTALHAOFISICO { get; set; }
        public long IDPLANTIO { get; set; }
        public long IDVISTORIA { get; set; }
        public long? IDRECOMENDACAO { get; set; }
        public long? IDOCORRENCIAIDENTIFICADA { get; set; }
        public long IDCOLHEITA { get; set; }
        public long? IDATENDIMENTO { get; set; }
        public long? IDSERVICO { get; set; }
        public long? IDPREPLANTIO { get; set; }
    }
}
