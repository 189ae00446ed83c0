using System;

namespace CRM.Entidades.container
{
    public class ContainerRelatorioTipoDeParceiro
    {
        public long? IDPARCEIRO { get; set; }
        public string CODIGO { get; set; }
        public string NUMEROMATRICULA { get; set; }
        public string NOME { get; set; }
        public string DESCRICAO { get; set; }
        public DateTime? DATAULTIMAATUALIZACAO { get; set; }
        public int? TIPOPESSOA { get; set; }
        public string OBSERVACAO { get; set; }
        public DateTime? DATACADASTRO { get; set; }
        public string EMAIL { get; set; }
        public string HOMEPAGE { get; set; }
        public long? IDUSUARIOCRIACAO { get; set; }
        public long? IDUSUARIOALTERACAO { get; set; }
        public DateTime? DATAVENCIMENTO { get; set; }
        public bool? UTILIZASERVICOMAQUINATERCEIRO { get; set; }
        public decimal? PRESTASERVICOMAQUINATERCEIRO { get; set; }
        public bool? ATIVO { get; set; }
        public bool? BLOQUEADO { get; set; }
        public string ISCHAVEERP { get; set; }
        public string CHAVEERP { get; set; }
        public long? IDLOCALPADRAO { get; set; }
        public long? IDGRUPOEMPRESARIAL { get; set; }
        public long? IDPARCEIROSUPERIOR { get; set; }
        public long? IDUSUARIOULTIMAALTERACAOGERENTE { get; set; }
        public long? IDUSUARIOULTIMAALTERACAOCONSULTOR { get; set; }
        public string PARECERGERENTE { get; set; }
        public string PARECERCONSULTOR { get; set; }
        public string IMAGEM { get; set; }
        public string PARCEIRO { get; set; }
        public string GRUPODEPARCEIRO { get; set; }
        public string TIPODEPARCEIRO { get; set; }
        public string INICIOVIGENCIA { get; set; }
        public string FIMVIGENCIA { get; set; }
    }
}
