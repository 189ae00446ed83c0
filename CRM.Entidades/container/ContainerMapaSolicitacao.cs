namespace CRM.Entidades.container
{
    public class ContainerMapaSolicitacao
    {
        public string Codigo { get; set; }
        public string StatusDescricao { get; set; }
        public string DataAvaliacaoTexto { get; set; }
        public string Processamentos { get; set; }
    }
}
