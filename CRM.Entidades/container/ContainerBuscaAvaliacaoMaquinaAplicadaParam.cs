using System;

namespace CRM.Entidades.container
{
    public class ContainerBuscaAvaliacaoMaquinaAplicadaParam
    {
        public long? AvaliacaoMaquinaAplicadaEtapa { get; set; }
        public long? AvaliacaoMaquinaAplicadaSituacao { get; set; }
        public long? IDProduto { get; set; }
        public DateTime? InicioAvaliacao { get; set; }
        public DateTime? FimAvaliacao { get; set; }
    }
}
