namespace CRM.Entidades.container
{
    public class ContainerRebanhoPorProfissional_CategoriaAnimal_CooperadosPendentes
    {
        public string COOPERADO { get; set; }
        public long? IDPARCEIRO { get; set; }
    }
}
