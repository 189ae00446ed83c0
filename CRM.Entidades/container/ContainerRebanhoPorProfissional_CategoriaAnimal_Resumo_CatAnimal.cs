namespace CRM.Entidades.container
{
    public class ContainerRebanhoPorProfissional_CategoriaAnimal_Resumo_CatAnimal
    {
        public string CATEGORIAANIMAL { get; set; }
        public decimal? QUANTIDADE { get; set; }
    }
}
