namespace CRM.Entidades.container
{
    public class ContainerBuscaAprovacaoPropostaCreditoParam
    {
        public long? IDParceiro { get; set; }
        public string PeriodoInicial { get; set; }
        public string PeriodoFinal { get; set; }
    }
}
