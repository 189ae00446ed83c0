using System;

namespace CRM.Entidades.container
{
    public class ContainerAcompanhamentoDeSaldoDeCotas_PedidoVendaCotaProduto
    {
        public long IDPEDIDOVENDACOTAPRODUTO { get; set; }
        public long? IDPEDIDOVENDACOTA { get; set; }
        public long? IDPRODUTO { get; set; }
        public decimal? QUANTIDADE { get; set; }
        public decimal? QUANTIDADERESTANTE { get; set; }
        public DateTime? DATAINICIOVIGENCIA { get; set; }
        public DateTime? DATAFIMVIGENCIA { get; set; }
        public DateTime? DATA { get; set; }
        public string NPEDIDO { get; set; }
        public string RESPONSAVEL { get; set; }
        public string CLIENTE { get; set; }
        public decimal? QTDEVENDIDA { get; set; }
        public int? SITUACAO { get; set; }
    }
}
