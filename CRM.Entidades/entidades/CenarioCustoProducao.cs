namespace CRM.Entidades.entidades
{
    public class CenarioCustoProducao
    {
        public long id { get; set; }
    }
}
