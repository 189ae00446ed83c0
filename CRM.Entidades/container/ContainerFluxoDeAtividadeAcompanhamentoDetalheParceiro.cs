using System;

namespace CRM.Entidades.container
{
    public class ContainerFluxoDeAtividadeAcompanhamentoDetalheParceiro
    {
        public long? IDPARCEIRO { get; set; }
        public DateTime? DATACADASTRO { get; set; }
        public DateTime? DATAULTIMAATUALIZACAO { get; set; }
        public string TELEFONE { get; set; }
        public string CELULAR { get; set; }
        public string EMAIL { get; set; }
        public string ENDERECO { get; set; }
        public string NOMECONTATO { get; set; }
        public string PERFILPOTENCIAL { get; set; }
        public int? TIPO { get; set; }
        public string COMPORTAMENTOCOMPRA { get; set; }
        public string VISITASPERIODO { get; set; }
        public string NOME { get; set; }
        public string NIVELTECNOLOGICO { get; set; }
        public decimal AREA { get; set; }
        public string PRODUCAOPREVISTA { get; set; }
        public string POTENCIALDECOMPRA { get; set; }
        public decimal? POTENCIALDECOMPRATOTAL { get; set; }
    }
}
