using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using System.Collections.Generic;

namespace CRM.Entidades.container
{
    public class ContainerBuscaCampoDemonstrativoParam
    {
        public List<long> ListIDUsuarioCadastro { get; set; }
        public CampoDemonstrativoStatus? Situacao { get; set; }
        public long? IDFilial { get; set; }
        public long? IDParceiro { get; set; }
        public long? IDClasseDeProduto { get; set; }
        public long? IDProduto { get; set; }
        public List<Produto> ListProdutos { get; set; }
        public string? ChaveBusca { get; set; }
        public int? StartRowIndex { get; set; }
        public int? MaximumRows { get; set; }
    }
}
