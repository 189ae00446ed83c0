using System;

namespace CRM.Entidades.container
{
    public class ContainerBuscaAprovacaoPendentePVPedidoItens
    {
        public long IDPVPEDIDO { get; set; }
        public string CODIGOPVPEDIDO { get; set; }
        public long? IDPVPEDIDOITEM { get; set; }
        public int? TIPODEMAQUINA { get; set; }
        public string CLASSEDEPRODUTO { get; set; }
        public string DESCRICAOPRODUTO { get; set; }
        public string PRODUTOCHASSIDESCRICAO { get; set; }
        public string CHASSI { get; set; }
        public DateTime DATAINICIOGARANTIA { get; set; }
    }
}
