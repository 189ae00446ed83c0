namespace CRM.Entidades.container
{
    public class ContainerPrevisaoDeVendasHistoricoConsulta
    {
        public decimal? VALORATUALDOLAR { get; set; }
    }
}
