namespace CRM.Entidades.container
{
    public class ContainerBuscaPVTabelaPreco
    {
        public string VIGENTE { get; set; }
    }
}
