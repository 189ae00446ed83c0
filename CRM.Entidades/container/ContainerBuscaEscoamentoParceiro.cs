using System;

namespace CRM.Entidades.container
{
    public class ContainerBuscaEscoamentoParceiro
    {
        public long IDEscoamentoParceiro { get; set; }
        public string DescricaoSafra { get; set; }
        public string VendaDiretaDescricao { get; set; }
        public string DescricaoParceiro { get; set; }
        public string DescricaoPropriedade { get; set; }
        public string DescricaoParceiroCanal { get; set; }
        public string Codigo { get; set; }
        public string StatusDescricao { get; set; }
        public int IDParceiroCanal { get; set; }
        public long? IDSAFRA { get; set; }
        public long? IDPARCEIRO { get; set; }
        public long? IDPROPRIEDADE { get; set; }
        public bool VENDADIRETA { get; set; }
        public int? STATUS { get; set; }
        public DateTime DATAHORACADASTRO { get; set; }
    }
}
