namespace CRM.Entidades.container
{
    public class ContainerRelatorioPotencialDeCompra
    {
        public string DESCRICAO { get; set; }
    }
}
