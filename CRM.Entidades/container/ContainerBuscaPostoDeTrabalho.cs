namespace CRM.Entidades.container
{
    public class ContainerBuscaPostoDeTrabalho
    {
        public long? IDPOSTODETRABALHO { get; set; }
        public string CODIGO { get; set; }
        public string SIGLA { get; set; }
        public string DESCRICAO { get; set; }
        public string NIVELTECNICO { get; set; }
        public string TERCEIRO { get; set; }
        public bool? ATIVO { get; set; }
    }
}
