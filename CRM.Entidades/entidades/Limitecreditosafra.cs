using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("LIMITECREDITOSAFRA")]
    public class Limitecreditosafra : SyncEntity
    {
        [Key] [Column("IDLIMITECREDITOSAFRA")]
        public long IDLimiteCreditoSafra { get; set; }
        [Column("DATAVENCIMENTO")]
        public DateTime? DataVencimento { get; set; }
        [Column("IDFILIAL")]
        public long? IDFilial { get; set; }
        [Column("IDPARCEIRO")]
        public long? IDParceiro { get; set; }
        [Column("IDSAFRA")]
        public long? IDSafra { get; set; }
        [Column("VALORLIMITE", TypeName = "NUMERIC")]
        public decimal? ValorLimite { get; set; }
        [Column("VALORUTILIZADO", TypeName = "NUMERIC")]
        public decimal? ValorUtilizado { get; set; }
        [Column("VALORUTILIZADOCARTEIRA", TypeName = "NUMERIC")]
        public decimal? ValorUtilizadoCarteira { get; set; }
    }
}
