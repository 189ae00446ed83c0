using System;

namespace CRM.Entidades.container
{
    public class ContainerAcompanhamentoDeSaldoDeCotas_PedidoVendaCota
    {
        public long? IDFILIAL { get; set; }
        public long? IDPEDIDOVENDACOTA { get; set; }
        public string CODIGO { get; set; }
        public DateTime? DATAINICIOVIGENCIA { get; set; }
        public DateTime? DATAFIMVIGENCIA { get; set; }
        public string DESCRICAO { get; set; }
        public int? SITUACAO { get; set; }
    }
}
