namespace CRM.Entidades.container.ContainerEstatisticaPelnedex
{
    public class Filial
    {
        public long IDFILIAL { get; set; }
        public string NOME { get; set; }
        public long IDLOCAL { get; set; }
        public long? IDGRUPOEMPRESARIAL { get; set; }
        public string DESCRICAOGRUPOEMPRESARIAL { get; set; }
    }
}
