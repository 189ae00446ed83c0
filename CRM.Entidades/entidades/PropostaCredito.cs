using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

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
        [Column("PERCENTUALFINANCIAMENTO")]
        public decimal Percentualfinanciamento { get; set; }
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
