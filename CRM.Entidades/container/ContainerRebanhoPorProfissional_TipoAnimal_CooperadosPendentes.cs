namespace CRM.Entidades.container
{
    public class ContainerRebanhoPorProfissional_TipoAnimal_CooperadosPendentes
    {
        public string COOPERADO { get; set; }
        public long? IDPARCEIRO { get; set; }
    }
}
