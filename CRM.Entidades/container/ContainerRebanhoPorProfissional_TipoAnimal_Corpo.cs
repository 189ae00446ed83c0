namespace CRM.Entidades.container
{
    public class ContainerRebanhoPorProfissional_TipoAnimal_Corpo
    {
        public string TIPOANIMAL { get; set; }
        public string COOPERADO { get; set; }
        public decimal? QUANTIDADE { get; set; }
    }
}
