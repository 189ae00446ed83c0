namespace CRM.Entidades.container
{
    public class ContainerRebanhoPorProfissional_TipoAnimal_Resumo_TipoAnimal
    {
        public string TIPOANIMAL { get; set; }
        public decimal? QUANTIDADE { get; set; }
    }
}
