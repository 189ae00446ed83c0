using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("SSSERVICOLANCAMENTO")]
    public class SSServicoLancamento : SyncEntity
    {
        [Key] [Column("IDSSSERVICOLANCAMENTO")]
        public long IDSSServicoLancamento { get; set; }
        [NotMapped]
        public DateTime? DataHoraFim { get; set; }
        [Column("DATAHORAINICIO")]
        public DateTime DataHoraInicio { get; set; }
        [Column("IDSSSERVICO")]
        public long IDSSServico { get; set; }
        [Column("SL")]
        public string Sl { get; set; }
    }
}
