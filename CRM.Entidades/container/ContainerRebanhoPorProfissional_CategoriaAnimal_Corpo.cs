namespace CRM.Entidades.container
{
    public class ContainerRebanhoPorProfissional_CategoriaAnimal_Corpo
    {
        public string CATEGORIAANIMAL { get; set; }
        public string COOPERADO { get; set; }
        public decimal? QUANTIDADE { get; set; }
    }
}
