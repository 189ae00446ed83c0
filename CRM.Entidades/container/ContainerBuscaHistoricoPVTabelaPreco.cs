using System;

namespace CRM.Entidades.container
{
    public class ContainerBuscaHistoricoPVTabelaPreco
    {
        public long? IDPVTABELAPRECO { get; set; }
        public string PVTABELAPRECO_DESCRICAO { get; set; }
        public long? IDPVTABELAPRECOITEM { get; set; }
        public string DESCRICAOPRODUTO { get; set; }
        public decimal? PRECO { get; set; }
        public DateTime? DATAINICIOVIGENCIA { get; set; }
        public DateTime? DATAFIMVIGENCIA { get; set; }
        public DateTime DATAHORACADASTRO { get; set; }
        public DateTime? DATAALTERACAO { get; set; }
        public string USUARIOALTERACAO { get; set; }
        public bool? INTEGRADO { get; set; }
        public string SIMBOLO { get; set; }
    }
}
