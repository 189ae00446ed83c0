namespace CRM.Entidades.container
{
    public class ContainerPlanejadorDeAtividadesSeletorValor
    {
        public long IDVALOR { get; set; }
        public string DESCRICAOVALOR { get; set; }
        public long IDATIVIDADEECONOMICA { get; set; }
        public string DESCRICAO { get; set; }
        public bool? ATIVO { get; set; }
    }
}
