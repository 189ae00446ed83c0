namespace CRM.Entidades.container
{
    public class ContainerNPS
    {
        public string LOGIN { get; set; }
        public string NOME { get; set; }
        public string EMAIL { get; set; }
        public string CARGO { get; set; }
        public string PERFILDEACESSO { get; set; }
        public string TELEFONE { get; set; }
        public string CIDADE { get; set; }
        public string ESTADO { get; set; }
    }
}
