namespace CRM.Entidades.container
{
    public class ContainerRebanhoPorProfissional_CategoriaAnimal_Resumo_Cooperados
    {
        public long? IDPARCEIRO { get; set; }
        public decimal? QUANTIDADEDECOOPERADOS { get; set; }
        public decimal? QUANTIDADECOMREBANHO { get; set; }
        public decimal? QUANTIDADESEMREBANHO { get; set; }
    }
}
