namespace CRM.Entidades.container
{
    public class ContainerRebanhoPorProfissional_TipoAnimal_Resumo_Cooperados
    {
        public long? IDPARCEIRO { get; set; }
        public string QUANTIDADEDECOOPERADOS { get; set; }
        public string QUANTIDADECOMREBANHO { get; set; }
        public string QUANTIDADESEMREBANHO { get; set; }
    }
}
