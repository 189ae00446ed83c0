using System;

namespace CRM.Entidades.container
{
    public class ContainerDadosPedidoAtendido
    {
        public long IDPVPEDIDO { get; set; }
        public DateTime DATAHORAMOVIMENTO { get; set; }
        public string SIGLA { get; set; }
        public string DIAS { get; set; }
        public long IDPVPEDIDOHISTORICOSITUACAO { get; set; }
        public string NF { get; set; }
        public string OBSERVACAO { get; set; }
    }
}
