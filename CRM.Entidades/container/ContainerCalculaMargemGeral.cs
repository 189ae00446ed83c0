namespace CRM.Entidades.container
{
    public class ContainerCalculaMargemGeral
    {
        public decimal? ValorTotal { get; set; }
        public decimal CalculoDaMargem { get; set; }
    }
}
