using System.Collections.Generic;

namespace CRM.Entidades.container
{
    public class ContainerBuscaEscoamentoParceiroParam
    {
        public bool? VendaDireta { get; set; }
        public long? IDParceiro { get; set; }
        public long? IDPropriedade { get; set; }
        public long? IDParceiroCanal { get; set; }
        public long? IDProduto { get; set; }
        public List<long> ListIDUsuario { get; set; }
        public long? IDUsuario { get; set; }
    }
}
