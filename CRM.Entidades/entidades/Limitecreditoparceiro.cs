using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("LIMITECREDITOPARCEIRO")]
    public class Limitecreditoparceiro : SyncEntity
    {
        [Key] [Column("IDLIMITECREDITOPARCEIRO")]
        public long IDLimitecreditoparceiro { get; set; }
        [Column("DATACADASTRO")]
        public DateTime? DataCadastro { get; set; }
        [Column("DATAVENCIMENTO")]
        public DateTime? DataVencimento { get; set; }
        [Column("IDLIMITECREDITO")]
        public long? IDLimiteCredito { get; set; }
        [Column("IDPARCEIRO")]
        public long? IDParceiro { get; set; }
        [Column("LC")]
        public string Lc { get; set; }
        [Column("VALORUTILIZADO")]
        public decimal? ValorUtilizado { get; set; }
        [Column("VALORLIMITE", TypeName = "NUMERIC")]
        public decimal? Valorlimite { get; set; }
        [Column("IDAREADENEGOCIO")]
        public long? IDAreaDeNegocio { get; set; }
        [Column("VALORUTILIZADOCARTEIRA", TypeName = "NUMERIC")]
        public decimal? ValorUtilizadoCarteira { get; set; }
    }
}
