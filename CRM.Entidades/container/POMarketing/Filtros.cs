namespace CRM.Entidades.container.POMarketing
{
    public class Filtros
    {
        public string Mes { get; set; }
        public long IDParceiro { get; set; }
        public long IDCultura { get; set; }
        public long IDDor { get; set; }
        public long IDAtividade { get; set; }
    }
}
