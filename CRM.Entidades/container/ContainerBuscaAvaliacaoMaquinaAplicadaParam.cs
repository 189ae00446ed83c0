namespace CRM.Entidades.container
{
    public class ContainerBuscaAvaliacaoMaquinaAplicadaParam
    {
        public string AvaliacaoMaquinaAplicadaEtapa { get; set; }
        public string AvaliacaoMaquinaAplicadaSituacao { get; set; }
        public long? IDProduto { get; set; }
        public string InicioAvaliacao { get; set; }
        public string FimAvaliacao { get; set; }
    }
}
