using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PROPOSTACREDITO")]
    public class PropostaCredito : SyncEntity
    {
        [Key] [Column("IDPROPOSTACREDITO")]
        public long IDPropostaCredito { get; set; }
        [Column("CODIGO")]
        public string Codigo { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime DataFimVigencia { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime DataInicioVigencia { get; set; }
        [Column("DATACADASTRO")]
        public DateTime Datacadastro { get; set; }
        [Column("DATAVALIDADE")]
        public DateTime Datavalidade { get; set; }
        [Column("OBSERVACAO")]
        public string Observacao { get; set; }
        [Column("PERCENTUALFINANCIAMENTO")]
        public decimal Percentualfinanciamento { get; set; }
        [Column("SITUACAO")]
        public int? Situacao { get; set; }
        [Column("VALORAPROVADO")]
        public decimal Valoraprovado { get; set; }
        [Column("VALORFINANCIADOBANCO")]
        public decimal Valorfinanciadobanco { get; set; }
        [Column("VALORSOLICITADO")]
        public decimal Valorsolicitado { get; set; }
        [Column("IDBANCOCOOPERATIVA")]
        public long idbancocooperativa { get; set; }
        [Column("IDCATEGORIACREDITO")]
        public long idcategoriacredito { get; set; }
        [Column("IDMODALIDADEFINANCIAMENTO")]
        public long idmodalidadefinanciamento { get; set; }
        [Column("IDPARCEIRO")]
        public long idparceiro { get; set; }
        [Column("IDUSUARIO")]
        public long idusuario { get; set; }
    }
}
