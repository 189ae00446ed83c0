namespace CRM.Entidades.container
{
    public class ContainerPrevisaoDeVendasHistoricoConsulta
    {
        public string VALORATUALDOLAR { get; set; }
    }
}
