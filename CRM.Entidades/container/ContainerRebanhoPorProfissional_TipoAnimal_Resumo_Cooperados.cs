namespace CRM.Entidades.container
{
    public class ContainerRebanhoPorProfissional_TipoAnimal_Resumo_Cooperados
    {
        public long? IDPARCEIRO { get; set; }
        public decimal? QUANTIDADEDECOOPERADOS { get; set; }
        public decimal? QUANTIDADECOMREBANHO { get; set; }
        public decimal? QUANTIDADESEMREBANHO { get; set; }
    }
}
