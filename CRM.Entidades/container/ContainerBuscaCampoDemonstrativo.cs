using System;

namespace CRM.Entidades.container
{
    public class ContainerBuscaCampoDemonstrativo
    {
        public string SituacaoDescricao { get; set; }
        public int Situacao { get; set; }
        public string Codigo { get; set; }
        public string Parceiro { get; set; }
        public string NomeUsuarioResponsavel { get; set; }
        public string Propriedade { get; set; }
        public decimal AreaTotal { get; set; }
        public string SafraDescricao { get; set; }
        public long? IDCAMPODEMONSTRATIVO { get; set; }
        public long? IDPARCEIRO { get; set; }
        public long? IDPROPRIEDADE { get; set; }
        public string SITUACAOPROCESSOCAMPODEMONSTRATIVO { get; set; }
        public DateTime DATAHORACADASTRO { get; set; }
        public string CODIGO_PEDIDO { get; set; }
        public long? IDLOCAL { get; set; }
    }
}
